// A stand-in for the host application's API: an in-memory system definition tree with only the
// members that the library, its example and its tests call. It is no part of the library.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace NationalInstruments.VeriStand.SystemStorage
{
    public enum NodeType { Root, Section, Target, Channel, WaveformChannel, Alias, Parameter }

    public enum TraversalMode { CHILD_ONLY, DEPTH_FIRST, TravIm_Leafs }

    public enum WaveformTypeDataType { DBL, CDB }

    public enum DependentFilePropertyType { Absolute, RelativeToRootDirOrRepoDir, RelativeToCommon, RelativeToAppData }

    /// <summary>
    /// A node of the tree. Each node is one object for its life, so nodes compare by reference.
    /// </summary>
    public class BaseNodeType : INotifyPropertyChanged
    {
        internal const char PathSeparator = '/';

        private readonly List<BaseNodeType> m_children = new List<BaseNodeType>();
        private readonly Dictionary<string, string> m_properties = new Dictionary<string, string>();
        private readonly NodeType m_nodeType;
        private BaseNodeType m_parent;
        private string m_name;

        public BaseNodeType(string name, string typeGuid, NodeType nodeType)
        {
            m_name = name;
            TypeGUID = typeGuid;
            m_nodeType = nodeType;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Name
        {
            get { return m_name; }
            set
            {
                m_name = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Name"));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("NodePath"));
            }
        }

        public string TypeGUID { get; }

        public Guid Identifier { get; } = Guid.NewGuid();

        /// <summary>
        /// Shown or hidden in the host's views.
        /// </summary>
        public bool Visible { get; set; } = true;

        public string[] NodePathArray
        {
            get { return Ancestors().Reverse().Concat(new[] { this }).Select(node => node.Name).ToArray(); }
        }

        public string NodePath
        {
            get { return string.Join(PathSeparator.ToString(), NodePathArray); }
        }

        public NodeType GetNodeType()
        {
            return m_nodeType;
        }

        public bool GetParent(out BaseNodeType parent)
        {
            parent = m_parent;
            return parent != null;
        }

        public RootType GetNodeRoot()
        {
            return (Ancestors().LastOrDefault() ?? this) as RootType;
        }

        public IEnumerator<BaseNodeType> ChildOnlyEnumerator
        {
            get { return m_children.ToList().GetEnumerator(); }
        }

        /// <summary>
        /// The parent, the grandparent and so on up to the root.
        /// </summary>
        public IEnumerator<BaseNodeType> TravParentEnumerator
        {
            get { return Ancestors().GetEnumerator(); }
        }

        /// <summary>
        /// The children in their own order: the library asks for CHILD_ONLY, unsorted.
        /// </summary>
        public BaseNodeType[] GetNodeChildren(bool sorted, TraversalMode mode)
        {
            return m_children.ToArray();
        }

        /// <summary>
        /// The children that a tree shows: those that pass the branch filter and hold, in
        /// themselves or below them, a node that passes the leaf filter (the branch filter also
        /// prunes that search). Children whose type GUID is in notSorted come first, in their own
        /// order; the rest follow by name, ignoring case. The library asks for that order only, so
        /// the two flags change nothing here.
        /// </summary>
        public BaseNodeType[] GetSortedNodeChildren(bool descending, bool ignoreCase, string[] notSorted, ITraverseNodeFilter leafFilter, ITraverseNodeFilter branchFilter)
        {
            BaseNodeType[] shown = m_children.Where(child => child.HoldsLeaf(leafFilter, branchFilter)).ToArray();
            IEnumerable<BaseNodeType> sorted = shown.Where(child => !child.TypeMatches(notSorted)).OrderBy(node => node.Name, StringComparer.OrdinalIgnoreCase);
            return shown.Where(child => child.TypeMatches(notSorted)).Concat(sorted).ToArray();
        }

        public BaseNodeType[] FindNodeMatchGUID(string guid, bool findAll)
        {
            IEnumerable<BaseNodeType> found = new[] { this }.Concat(Descendants()).Where(node => node.TypeMatches(new[] { guid }));
            return (findAll ? found : found.Take(1)).ToArray();
        }

        /// <summary>
        /// The nodes below this one whose type GUID is one of guids: all of them when recursive,
        /// else the direct children only.
        /// </summary>
        public bool FindNodesbyGUID(string[] guids, bool recursive, TraversalMode mode, out BaseNodeType[] found)
        {
            found = (recursive ? Descendants() : m_children).Where(node => node.TypeMatches(guids)).ToArray();
            return found.Length > 0;
        }

        /// <summary>
        /// A property that was never set reads as an empty string.
        /// </summary>
        public bool GetStringProperty(string name, out string value)
        {
            bool found = m_properties.TryGetValue(name, out value);
            value = value ?? string.Empty;
            return found;
        }

        public void SetStringProperty(string name, string value)
        {
            m_properties[name] = value;
        }

        /// <summary>
        /// Reads a property stored with SetStringProperty as a number.
        /// </summary>
        public bool GetI32Property(string name, out int value)
        {
            value = 0;
            return GetStringProperty(name, out string text) && int.TryParse(text, out value);
        }

        public void AttachedChildNodeWithoutCheck(BaseNodeType child)
        {
            child.m_parent = this;
            m_children.Add(child);
        }

        internal IEnumerable<BaseNodeType> Ancestors()
        {
            for (BaseNodeType node = m_parent; node != null; node = node.m_parent)
            {
                yield return node;
            }
        }

        /// <summary>
        /// Every node below this one, depth first.
        /// </summary>
        internal IEnumerable<BaseNodeType> Descendants()
        {
            foreach (BaseNodeType child in m_children.ToList())
            {
                yield return child;
                foreach (BaseNodeType node in child.Descendants())
                {
                    yield return node;
                }
            }
        }

        internal bool TypeMatches(IEnumerable<string> guids)
        {
            return guids.Any(guid => string.Equals(guid, TypeGUID, StringComparison.OrdinalIgnoreCase));
        }

        private bool HoldsLeaf(ITraverseNodeFilter leafFilter, ITraverseNodeFilter branchFilter)
        {
            return (branchFilter == null || branchFilter.CheckWithFilter(this)) &&
                ((leafFilter == null || leafFilter.CheckWithFilter(this)) || m_children.Any(child => child.HoldsLeaf(leafFilter, branchFilter)));
        }
    }

    /// <summary>
    /// The root of a system definition. It always holds the Targets section, then the Aliases section.
    /// </summary>
    public class RootType : BaseNodeType
    {
        private const string AliasesGuid = "e11f4519-09e6-4fb0-99df-2967c4313d67";

        private readonly string m_documentFilePath;

        public RootType(string name, string documentFilePath) : base(name, "RootType", NodeType.Root)
        {
            m_documentFilePath = documentFilePath;
            Targets = new SectionType("Targets", "Targets");
            AttachedChildNodeWithoutCheck(Targets);
            Aliases = new SectionType("Aliases", AliasesGuid);
            AttachedChildNodeWithoutCheck(Aliases);
        }

        public SectionType Targets { get; }

        public SectionType Aliases { get; }

        public string GetOwningDocumentFilePath()
        {
            return m_documentFilePath;
        }
    }

    public class SectionType : BaseNodeType
    {
        public SectionType(string name, string typeGuid) : base(name, typeGuid, NodeType.Section)
        {
            Parameter = new NodeList(this);
        }

        /// <summary>
        /// The section's parameters: Add attaches one as a child.
        /// </summary>
        public NodeList Parameter { get; }

        /// <summary>
        /// The file named by the string property of that name: a rooted path is absolute, any
        /// other is relative to the folder of the owning system definition file.
        /// </summary>
        public bool GetDependentFileValue(string name, out string path, out DependentFilePropertyType type, out string item,
            out bool ignoreMissing, out string version, out string containingSystemDefinitionPath, out string repositoryPath)
        {
            bool found = GetStringProperty(name, out path);
            type = System.IO.Path.IsPathRooted(path) ? DependentFilePropertyType.Absolute : DependentFilePropertyType.RelativeToRootDirOrRepoDir;
            item = System.IO.Path.GetFileName(path);
            ignoreMissing = false;
            version = string.Empty;
            containingSystemDefinitionPath = GetNodeRoot()?.GetOwningDocumentFilePath();
            repositoryPath = string.Empty;
            return found;
        }
    }

    public class NodeList
    {
        private readonly BaseNodeType m_owner;

        public NodeList(BaseNodeType owner)
        {
            m_owner = owner;
        }

        public void Add(BaseNodeType node)
        {
            m_owner.AttachedChildNodeWithoutCheck(node);
        }
    }

    public class ParameterType : BaseNodeType
    {
        public ParameterType(string name, string typeGuid) : base(name, typeGuid, NodeType.Parameter)
        {
        }

        public int RowDim { get; set; }

        public int ColDim { get; set; }
    }

    public class TargetType : BaseNodeType
    {
        public TargetType(string name, bool enabled) : base(name, "TargetType", NodeType.Target)
        {
            Enabled = enabled;
        }

        public bool Enabled { get; }
    }

    /// <summary>
    /// A channel is read-only unless writable. A waveform channel has its data type.
    /// </summary>
    public class ChannelType : BaseNodeType
    {
        public ChannelType(string name, bool writable) : base(name, "ChannelType", NodeType.Channel)
        {
            Writable = writable;
        }

        public ChannelType(string name, WaveformTypeDataType waveformDataType) : base(name, "WaveformChannelType", NodeType.WaveformChannel)
        {
            WaveformDataType = waveformDataType;
        }

        public bool Writable { get; }

        public bool CanFault { get; set; }

        public bool Volatile { get; set; }

        public WaveformTypeDataType? WaveformDataType { get; }
    }

    public class AliasType : BaseNodeType
    {
        public AliasType(string name, BaseNodeType linkedNode) : base(name, "AliasType", NodeType.Alias)
        {
            LinkedNode = linkedNode;
        }

        public BaseNodeType LinkedNode { get; }
    }

    /// <summary>
    /// Passes over a start node and the nodes below it, depth first (the library's only mode),
    /// those that pass the filter only.
    /// </summary>
    public class TraverseNodes : IDisposable
    {
        private readonly IEnumerator<BaseNodeType> m_nodes;

        public TraverseNodes(TraversalMode mode, BaseNodeType start, ITraverseNodeFilter filter)
        {
            m_nodes = new[] { start }.Concat(start.Descendants()).Where(node => filter == null || filter.CheckWithFilter(node)).GetEnumerator();
        }

        public bool Next()
        {
            return m_nodes.MoveNext();
        }

        public BaseNodeType Current()
        {
            return m_nodes.Current;
        }

        public void Dispose()
        {
            m_nodes.Dispose();
        }
    }

    public static class StringArrayToNodePathUtils
    {
        /// <summary>
        /// The names that NodePath joins.
        /// </summary>
        public static string[] NodePathToStringArray(string nodePath)
        {
            return nodePath.Split(BaseNodeType.PathSeparator);
        }
    }
}
