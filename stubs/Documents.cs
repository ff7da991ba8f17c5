// A stand-in for the host application's API: a document and the watcher of its nodes in error. It
// is no part of the library.
using System.Collections.Generic;

namespace NationalInstruments.VeriStand.SystemStorage
{
    public class DocumentType
    {
        public SystemStorageWatcher StorageWatcher { get; } = new SystemStorageWatcher();
    }

    public delegate void DOnSystemErrorChange(OnErrorChangeEventArgs args);

    public class OnErrorChangeEventArgs
    {
        public const int K_NEW_NODE_IN_ERR_SYSTEM = 0;
        public const int K_REMOVE_NODE_FROM_ERR_SYSTEM = 1;
        public const int K_REFRESH_NODE_ERR_LIST = 2;

        public int m_action;
        public BaseNodeType m_node;

        public OnErrorChangeEventArgs(int action, BaseNodeType node)
        {
            m_action = action;
            m_node = node;
        }
    }

    public class SystemStorageWatcher
    {
        private readonly List<BaseNodeType> m_errorInSystem = new List<BaseNodeType>();

        public event DOnSystemErrorChange onSystemErrorChangeEvent;

        public BaseNodeType[] ErrorInSystem
        {
            get { return m_errorInSystem.ToArray(); }
        }

        /// <summary>
        /// The host's report on a node: into error (again, which refreshes it) or out of it.
        /// </summary>
        public void ReportNodeError(BaseNodeType node, bool inError)
        {
            int action;
            if (!inError)
            {
                if (!m_errorInSystem.Remove(node))
                {
                    return;
                }
                action = OnErrorChangeEventArgs.K_REMOVE_NODE_FROM_ERR_SYSTEM;
            }
            else if (m_errorInSystem.Contains(node))
            {
                action = OnErrorChangeEventArgs.K_REFRESH_NODE_ERR_LIST;
            }
            else
            {
                m_errorInSystem.Add(node);
                action = OnErrorChangeEventArgs.K_NEW_NODE_IN_ERR_SYSTEM;
            }
            onSystemErrorChangeEvent?.Invoke(new OnErrorChangeEventArgs(action, node));
        }
    }
}
