// A stand-in for the host application's API: the node filters that the library builds. It is no
// part of the library.
using System.Linq;

namespace NationalInstruments.VeriStand.SystemStorage
{
    public interface ITraverseNodeFilter
    {
        bool CheckWithFilter(BaseNodeType node);
    }

    public class TravNdMatchChannelFilter : ITraverseNodeFilter
    {
        public enum ChannelFilterType { ReadOnly, WriteOnly, Fault, Volatile }

        private readonly ChannelFilterType m_type;

        public TravNdMatchChannelFilter(ChannelFilterType type)
        {
            m_type = type;
        }

        public bool CheckWithFilter(BaseNodeType node)
        {
            ChannelType channel = node as ChannelType;
            switch (m_type)
            {
                case ChannelFilterType.ReadOnly:
                    return channel != null && !channel.Writable;
                case ChannelFilterType.WriteOnly:
                    return channel != null && channel.Writable;
                case ChannelFilterType.Fault:
                    return channel != null && channel.CanFault;
                default:
                    return channel != null && channel.Volatile;
            }
        }
    }

    /// <summary>
    /// And and All pass a node that every member passes, so an empty one passes every node; Or
    /// passes a node that one member passes.
    /// </summary>
    public class TravNdCompoundFilter : ITraverseNodeFilter
    {
        public enum CompoundEvaluation { And, Or, All }

        private readonly ITraverseNodeFilter[] m_filters;
        private readonly CompoundEvaluation m_evaluation;

        public TravNdCompoundFilter(ITraverseNodeFilter[] filters, CompoundEvaluation evaluation)
        {
            m_filters = filters;
            m_evaluation = evaluation;
        }

        public bool CheckWithFilter(BaseNodeType node)
        {
            if (m_evaluation == CompoundEvaluation.Or)
            {
                return m_filters.Any(filter => filter.CheckWithFilter(node));
            }
            return m_filters.All(filter => filter.CheckWithFilter(node));
        }
    }

    public class TravNdVisibleNodes : ITraverseNodeFilter
    {
        public bool CheckWithFilter(BaseNodeType node)
        {
            return node.Visible;
        }
    }

    public class TravNdMatchNodeTypeFilter : ITraverseNodeFilter
    {
        private readonly NodeType m_nodeType;

        public TravNdMatchNodeTypeFilter(NodeType nodeType)
        {
            m_nodeType = nodeType;
        }

        public bool CheckWithFilter(BaseNodeType node)
        {
            return node.GetNodeType() == m_nodeType;
        }
    }

    public class TravNdMatchWFMDataType : ITraverseNodeFilter
    {
        private readonly WaveformTypeDataType m_dataType;

        public TravNdMatchWFMDataType(WaveformTypeDataType dataType)
        {
            m_dataType = dataType;
        }

        public bool CheckWithFilter(BaseNodeType node)
        {
            return (node as ChannelType)?.WaveformDataType == m_dataType;
        }
    }

    /// <summary>
    /// Passes an alias whose linked node passes the inner filter.
    /// </summary>
    public class TravNdAliasDependentFilter : ITraverseNodeFilter
    {
        private readonly ITraverseNodeFilter m_inner;

        public TravNdAliasDependentFilter(ITraverseNodeFilter inner)
        {
            m_inner = inner;
        }

        public bool CheckWithFilter(BaseNodeType node)
        {
            BaseNodeType linked = (node as AliasType)?.LinkedNode;
            return linked != null && m_inner.CheckWithFilter(linked);
        }
    }

    public class TravNdNegateResultFilter : ITraverseNodeFilter
    {
        private readonly ITraverseNodeFilter m_inner;

        public TravNdNegateResultFilter(ITraverseNodeFilter inner)
        {
            m_inner = inner;
        }

        public bool CheckWithFilter(BaseNodeType node)
        {
            return !m_inner.CheckWithFilter(node);
        }
    }

    public class TravNdMatchGUIDFilter : ITraverseNodeFilter
    {
        private readonly string[] m_guids;

        public TravNdMatchGUIDFilter(string[] guids)
        {
            m_guids = guids;
        }

        public bool CheckWithFilter(BaseNodeType node)
        {
            return node.TypeMatches(m_guids);
        }
    }

    /// <summary>
    /// Fails a disabled target and passes every other node.
    /// </summary>
    public class TravNdEnabledTargets : ITraverseNodeFilter
    {
        public bool CheckWithFilter(BaseNodeType node)
        {
            return !(node is TargetType target) || target.Enabled;
        }
    }

    /// <summary>
    /// Passes the given node and the nodes below it.
    /// </summary>
    public class TravNdRelativeToFilter : ITraverseNodeFilter
    {
        private readonly BaseNodeType m_node;

        public TravNdRelativeToFilter(BaseNodeType node)
        {
            m_node = node;
        }

        public bool CheckWithFilter(BaseNodeType node)
        {
            return node == m_node || node.Ancestors().Contains(m_node);
        }
    }
}
