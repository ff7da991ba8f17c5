// A stand-in for the host application's API: its node wrapper and its model loader. A compiled
// model can't be loaded here, so the loader reads a model's parameters from a text file, one
// parameter a line: its name, then its dimensions. It is no part of the library.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NationalInstruments.VeriStand.SystemDefinitionAPI.CustomCode.ModelSupport;
using NationalInstruments.VeriStand.SystemStorage;

namespace NationalInstruments.VeriStand.SystemDefinitionAPI
{
    public class BaseNode
    {
        public BaseNode(BaseNodeType node)
        {
            BaseNodeType = node;
        }

        public BaseNodeType BaseNodeType { get; }

        public string TypeGUID
        {
            get { return BaseNodeType.TypeGUID; }
        }

        public void GetParent(out BaseNode parent)
        {
            parent = BaseNodeType.GetParent(out BaseNodeType node) ? new BaseNode(node) : null;
        }
    }

    public static class Utilities
    {
        public static BaseNode CreateBaseNodeFromSystemStorageNode(BaseNodeType node)
        {
            return new BaseNode(node);
        }
    }
}

namespace NationalInstruments.VeriStand.SystemDefinitionAPI.CustomCode.ModelSupport
{
    public class ModelParameter
    {
        public string Name { get; set; }

        public int[] Dims { get; set; }
    }

    public class ModelStatus
    {
        public string Error { get; set; }

        public void ThrowIfError()
        {
            if (Error != null)
            {
                throw new InvalidOperationException(Error);
            }
        }
    }

    public interface IModelLoader : IDisposable
    {
        ModelStatus InitializeModelDLL();

        void InitializeModel(double time, out double baseRate, out int outputMessageBufferSize, out int parameterBufferSize, out int parameterMessageBufferSize);

        IEnumerable<ModelParameter> GetParameters(string path);

        void FinalizeModel();

        void FinalizeLibrary();
    }
}

namespace NationalInstruments.VeriStand.SystemDefinitionAPI.ModelSupport
{
    public static class ModelLoaderFactory
    {
        public static IModelLoader Create(string path)
        {
            // This stub always returns the text loader, while the host's factory opens the
            // compiled model at the path.
            return new TextModelLoader(path);
        }
    }

    class TextModelLoader : IModelLoader
    {
        private readonly string m_path;
        private List<ModelParameter> m_parameters;

        public TextModelLoader(string path)
        {
            m_path = path;
        }

        /// <summary>
        /// Fails on a line that is not a name followed by whole numbers.
        /// </summary>
        public ModelStatus InitializeModelDLL()
        {
            m_parameters = new List<ModelParameter>();
            // Blank lines are skipped, and a line such as "Gain 1 3" gives a parameter named Gain
            // with dims [1, 3].
            foreach (string line in File.ReadAllLines(m_path).Where(text => text.Trim().Length > 0))
            {
                string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                int[] dims = new int[words.Length - 1];
                for (int i = 1; i < words.Length; i++)
                {
                    if (!int.TryParse(words[i], out dims[i - 1]))
                    {
                        return new ModelStatus { Error = m_path + " is no model: " + line };
                    }
                }
                m_parameters.Add(new ModelParameter { Name = words[0], Dims = dims });
            }
            return new ModelStatus();
        }

        public void InitializeModel(double time, out double baseRate, out int outputMessageBufferSize, out int parameterBufferSize, out int parameterMessageBufferSize)
        {
            // Here the base rate and both message buffer sizes are fixed at zero, and the
            // parameter buffer size is only the count of lines read, not values taken from a
            // model.
            baseRate = 0;
            outputMessageBufferSize = 0;
            parameterBufferSize = m_parameters.Count;
            parameterMessageBufferSize = 0;
        }

        /// <summary>
        /// The parameters whose names start with the given path.
        /// </summary>
        public IEnumerable<ModelParameter> GetParameters(string path)
        {
            return m_parameters.Where(parameter => parameter.Name.StartsWith(path, StringComparison.Ordinal)).ToList();
        }

        public void FinalizeModel()
        {
        }

        public void FinalizeLibrary()
        {
            m_parameters = null;
        }

        public void Dispose()
        {
        }
    }
}
