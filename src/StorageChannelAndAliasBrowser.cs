/*
 * Hosts a system definition in three tree tabs (channels, aliases, parameters) and a
 * search-results list, and passes selection, double-click and checkbox changes to subscribers as
 * events. Setting StartNode releases the old roots and derives the alias and parameter roots from
 * the node's storage root. It then builds a leaf filter and a branch filter for each tab, can load
 * model DLLs to add parameter nodes, and repopulates every tab. Each repopulation starts a
 * background task that builds a flat list of searchable nodes. Those lists are shared, under
 * locks, with the thread-pool search and with the step-by-step "find next" search. A session
 * counter makes an older background search stop once a newer one starts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using NationalInstruments.VeriStand.Internal;
using NationalInstruments.VeriStand.SystemDefinitionAPI;
using NationalInstruments.VeriStand.SystemDefinitionAPI.CustomCode.ModelSupport;
using NationalInstruments.VeriStand.SystemDefinitionAPI.ModelSupport;
using NationalInstruments.VeriStand.SystemStorage;

namespace NationalInstruments.VeriStand.SystemStorageUI
{
    public partial class StorageChannelAndAliasBrowser : UserControl, IStorageChannelAndAliasBrowser
    {
        /// <summary>
        /// Name of the single placeholder parameter added under a section when its DLL is missing
        /// or cannot be loaded, so the tab shows one entry there instead of parameters.
        /// </summary>
        public const string ModelLoadingFailed = "Model loading failed.";

        /// <summary>
        /// Backs AliasView; also decides whether the alias search list is built during repopulation
        /// and whether the background search scans alias items.
        /// </summary>
        bool m_AliasVisible;
        /// <summary>
        /// Backs ParametersView; it plays the same two roles for the parameters tab as
        /// m_AliasVisible does for aliases, and it is also one of the two conditions for loading
        /// model parameters.
        /// </summary>
        bool m_ParametersVisible;
        bool m_showCheckBox;

        /// <summary>
        /// When true, every channel-view repopulation pushes the computed channel leaf filter into
        /// the tree's display filter, and the public SetTreeViewDisplayFilter is ignored so the two
        /// cannot drift apart.
        /// </summary>
        public bool KeepTreeViewDisplayFilterInSync { get; set; } = true;

        /// <summary>
        /// Per-tab cursors for "find next". Null means the next search starts again from the tab's
        /// current selection, or from the start of its list. They are nulled whenever the list is
        /// rebuilt or cleared, the search text changes, or the selection moves away from the node
        /// they point at.
        /// </summary>
        IEnumerator<BaseNodeType> m_TreeViewEnumerator;
        IEnumerator<BaseNodeType> m_AliasViewEnumerator;
        IEnumerator<BaseNodeType> m_ParametersViewEnumerator;
        /// <summary>
        /// Leaf filters decide which nodes a tab shows and which nodes enter its search list.
        /// Branch filters are assigned only when HideDisabledTargets is true at the moment the
        /// filters are built.
        /// </summary>
        ITraverseNodeFilter _channelLeafFilter;
        ITraverseNodeFilter _channelBranchFilter;
        ITraverseNodeFilter _aliasLeafFilter;
        ITraverseNodeFilter _aliasBranchFilter;
        ITraverseNodeFilter _parameterLeafFilter;
        ITraverseNodeFilter _parameterBranchFilter;
        /// <summary>
        /// Cleared just before model parameters are reloaded in UpdateStartNode.
        /// </summary>
        private List<string> m_modelPaths;
        /// <summary>
        /// Base filters come from the SetSystemDefinitionDisplayFilter overloads; the Assign*Filter
        /// methods combine them with each tab's own rules to produce the leaf filters.
        /// </summary>
        ITraverseNodeFilter m_TreeViewBaseFilter;
        ITraverseNodeFilter m_AliasViewBaseFilter;
        ITraverseNodeFilter m_ParametersViewBaseFilter;
        /// <summary>
        /// Incremented by every BeginSearch; a running background search compares it with the value
        /// it read, and stops once the two differ.
        /// </summary>
        long m_searchSession;
        /// <summary>
        /// Channel-tab root and StartNode value. The alias and parameter roots are derived from its
        /// storage root, and all three are nulled together by ReleaseStartNode.
        /// </summary>
        BaseNodeType m_treeViewRoot;
        BaseNodeType m_aliasViewRoot;
        BaseNodeType m_parametersViewRoot;
        /// <summary>
        /// Last search text that compiled as a regular expression; it is reset to empty when the
        /// text is invalid, and the search button is enabled only while it is non-empty.
        /// </summary>
        string m_searchString;
        /// <summary>
        /// Searchable node lists, one per tab. Each list object also serves as that tab's lock, and
        /// the background builders replace the field with a new list while holding the lock on the
        /// old one.
        /// </summary>
        List<BaseNodeType> m_TreeItemsToSearch;
        List<BaseNodeType> m_AliasItemsToSearch;
        List<BaseNodeType> m_ParameterItemsToSearch;
        /// <summary>
        /// Set to each tab's list-building task so SetCurrentSelectionsAsync can await a finished
        /// list; they start completed so an await before the first repopulation returns at once.
        /// </summary>
        private Task TreeItemsToSearchInitializationTask { get; set; } = Task.CompletedTask;
        private Task AliasItemsToSearchInitializationTask { get; set; } = Task.CompletedTask;
        private Task ParameterItemsToSearchInitializationTask { get; set; } = Task.CompletedTask;

        /// <summary>
        /// Backs MultipleSelection so the getter can report the value applied to all three trees
        /// and the result list.
        /// </summary>
        bool m_multiSelectEnabled;

        /// <summary>
        /// Defaults to false. When true, the channel tab stops excluding the parameter and section
        /// GUIDs, and model parameters load even while the parameters tab is hidden.
        /// </summary>
        public static readonly DependencyProperty AllowParametersInChannelViewProperty =
            DependencyProperty.Register(
                nameof(AllowParametersInChannelView), typeof(bool), typeof(StorageChannelAndAliasBrowser), new PropertyMetadata(false));

        /// <summary>
        /// The alias tab starts visible and the parameters tab hidden, every view uses single
        /// selection, and search stays disabled until valid text is typed. All three trees send
        /// double-clicks and checkbox changes to the same shared handlers.
        /// </summary>
        public StorageChannelAndAliasBrowser()
        {
            InitializeComponent();
            m_AliasVisible = true;
            m_ParametersVisible = false;
            m_TreeItemsToSearch = new List<BaseNodeType>();
            m_AliasItemsToSearch = new List<BaseNodeType>();
            m_ParameterItemsToSearch = new List<BaseNodeType>();
            m_searchSession = 0;
            m_searchString = string.Empty;
            SearchButton.IsEnabled = false;
            TreeView.MultipleSelection = false;
            TreeView.OnTreeItemSelectionChange += TreeView_OnTreeItemsSelectionChange;
            TreeView.OnTreeDblClicked += OnTreeDblClicked;
            TreeView.OnTreeCheckboxChange += OnTreeCheckboxChange;
            AliasTab.MultipleSelection = false;
            AliasTab.OnTreeItemSelectionChange += AliasView_OnTreeItemsSelectionChange;
            AliasTab.OnTreeDblClicked += OnTreeDblClicked;
            AliasTab.OnTreeCheckboxChange += OnTreeCheckboxChange;
            ParametersTab.MultipleSelection = false;
            ParametersTab.OnTreeItemSelectionChange += ParametersView_OnTreeItemsSelectionChange;
            ParametersTab.OnTreeDblClicked += OnTreeDblClicked;
            ParametersTab.OnTreeCheckboxChange += OnTreeCheckboxChange;
            m_modelPaths = new List<string>();
        }

        /// <summary>
        /// Legacy single-node event. The handlers raise it with only the first selected node, and
        /// always before OnItemsSelectionChange.
        /// </summary>
        [Obsolete("Deprecated. Use OnItemsSelectionChange instead.")]
        public event DOnItemSelectionChange OnItemSelectionChange;
        public event DOnItemsSelectionChange OnItemsSelectionChange;
        public event DOnItemDblClicked OnDblClicked;
        /// <summary>
        /// Raised with the combined checked nodes whenever any tree reports a checkbox change.
        /// </summary>
        public event DOnItemsSelectionChange OnCheckBoxSelectionsChange;

        void OnTreeDblClicked(BaseNodeType dblClickedItem)
        {
            OnDblClicked?.Invoke(dblClickedItem);
        }

        /// <summary>
        /// Ignores the tab's own array and rebuilds the result from the channel tree and then the
        /// alias tab, each filtered to nodes meeting its filter requirement. Checked items on the
        /// parameters tab are not part of this result, unlike GetCheckBoxSelections.
        /// </summary>
        void OnTreeCheckboxChange(BaseNodeType[] notUsed)
        {
            if (OnCheckBoxSelectionsChange != null)
            {
                var result =
                    TreeView
                        .GetCheckBoxSelections(true)
                        .Concat(AliasTab.GetCheckBoxSelections(true))
                        .ToArray();
                OnCheckBoxSelectionsChange(result);
            }
        }

        /// <summary>
        /// These three calls act only on the channel tree, not on the alias or parameters tabs.
        /// </summary>
        public void ExpandToGUID(BaseNodeType startNode, string toGUID, bool findAll)
        {
            TreeView.ExpandToGUID(startNode, toGUID, findAll);
        }

        public void ExpandAll()
        {
            TreeView.ExpandAll();
        }

        public void CollapseAll()
        {
            TreeView.CollapseAll();
        }

        /// <summary>
        /// Runs when the selection in the search-results list changes. Each selected entry is
        /// mapped to its Node before the multi-selection event is raised.
        /// </summary>
        void SearchResult_SelectionChange(object sender, SelectionChangedEventArgs args)
        {
            // Call OnItemSelectionChange for backwards compatiblity first,
            // so that it is called the same number of times it used to be
            if (OnItemSelectionChange != null)
            {
                UI_SearchEntry item = ShowSearchResult.SelectedItem as UI_SearchEntry;
                if (item != null)
                {
                    OnItemSelectionChange(item.Node);
                }
            }
            if (OnItemsSelectionChange != null)
            {
                UI_SearchEntry[] selectedItems = ShowSearchResult.SelectedItems.Cast<UI_SearchEntry>().ToArray();
                OnItemsSelectionChange(selectedItems.Select(entry => entry.Node).ToArray());
            }
        }

        /// <summary>
        /// Moves the selection to the node in whichever tab holds it, through SetCurrentSelection,
        /// before raising OnDblClicked. That lookup finishes asynchronously, so the event can fire
        /// before the tab has switched.
        /// </summary>
        void SearchResultItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ListBoxItem item = sender as ListBoxItem;
            if (item != null)
            {
                UI_SearchEntry entry = item.Content as UI_SearchEntry;
                SetCurrentSelection(entry.Node);
                OnDblClicked?.Invoke(entry.Node);
            }
        }

        /// <summary>
        /// Keeps the cached "find next" cursor only while its Current is the newly selected node.
        /// Any other selection, or an empty one, nulls it, so the next search starts from the new
        /// selection. The search button is then re-evaluated from the search text.
        /// </summary>
        void TreeView_OnTreeItemsSelectionChange(BaseNodeType[] selectedItem)
        {
            if (m_TreeViewEnumerator != null)
            {
                try
                {
                    // Cache the tree enumerator with the item for future searching.
                    if (selectedItem.Length == 0 || m_TreeViewEnumerator.Current != selectedItem[0])
                    {
                        // The current item does not match the position of the tree enumerator.
                        m_TreeViewEnumerator = null;
                    }
                }
                catch (InvalidOperationException)
                {
                    // This exception occurs when Current is called and the collection is not valid.
                    m_TreeViewEnumerator = null;
                }
            }

            if (m_TreeViewEnumerator == null)
            {
                // With no cursor, a new search can always begin from the selection, so only the
                // search text decides the button state.
                EnableSearchButton();
            }

            // Call OnItemSelectionChange for backwards compatibility first,
            // so that it is called the same number of times it used to be
            if (OnItemSelectionChange != null && selectedItem.Length > 0)
            {
                // Only support single selection for legacy callback
                OnItemSelectionChange(selectedItem[0]);
            }
            OnItemsSelectionChange?.Invoke(selectedItem);
        }

        /// <summary>
        /// Same cursor bookkeeping and event order as the channel handler, applied to the alias
        /// tab's cursor.
        /// </summary>
        void AliasView_OnTreeItemsSelectionChange(BaseNodeType[] selectedItem)
        {
            if (m_AliasViewEnumerator != null)
            {
                try
                {
                    // Cache the tree enumerator with the item for future searching.
                    if (selectedItem.Length == 0 || m_AliasViewEnumerator.Current != selectedItem[0])
                    {
                        // The current item does not match the position of the tree enumerator.
                        m_AliasViewEnumerator = null;
                    }
                }
                catch (InvalidOperationException)
                {
                    // This exception occurs when Current is called and the collection is not valid.
                    m_AliasViewEnumerator = null;
                }
            }

            if (m_AliasViewEnumerator == null)
            {
                EnableSearchButton();
            }

            // Call OnItemSelectionChange for backwards compatibility first,
            // so that it is called the same number of times it used to be
            if (OnItemSelectionChange != null && selectedItem.Length > 0)
            {
                // Only support single selection for legacy callback
                OnItemSelectionChange(selectedItem[0]);
            }
            OnItemsSelectionChange?.Invoke(selectedItem);
        }

        /// <summary>
        /// Same cursor bookkeeping and event order as the channel handler, applied to the
        /// parameters tab's cursor.
        /// </summary>
        void ParametersView_OnTreeItemsSelectionChange(BaseNodeType[] selectedItem)
        {
            if (m_ParametersViewEnumerator != null)
            {
                try
                {
                    // Cache the tree enumerator with the item for future searching.
                    if (selectedItem.Length == 0 || m_ParametersViewEnumerator.Current != selectedItem[0])
                    {
                        // The current item does not match the position of the tree enumerator.
                        m_ParametersViewEnumerator = null;
                    }
                }
                catch (InvalidOperationException)
                {
                    // This exception occurs when Current is called and the collection is not valid.
                    m_ParametersViewEnumerator = null;
                }
            }

            if (m_ParametersViewEnumerator == null)
            {
                EnableSearchButton();
            }

            // Call OnItemSelectionChange for backwards compatiblity first,
            // so that it is called the same number of times it used to be
            if (OnItemSelectionChange != null && selectedItem.Length > 0)
            {
                // Only support single selection for legacy callback
                OnItemSelectionChange(selectedItem[0]);
            }

            OnItemsSelectionChange?.Invoke(selectedItem);
        }

        /// <summary>
        /// Adds parameter nodes read from model DLLs, but only when a parameters root exists and
        /// parameters are either visible or allowed in the channel view.
        /// </summary>
        void UpdateModelParameters()
        {
            if (m_parametersViewRoot != null)
            {
                if (ParametersView || AllowParametersInChannelView)
                {
                    // We don't want to bother with checking VeriStand models when we aren't looking at parameters.
                    Dictionary<string, List<SectionType>> parameterAccessModels;
                    SearchModelNodes(out parameterAccessModels);
                    // An empty dictionary means no qualifying section was found, so no DLL is
                    // opened.
                    if (parameterAccessModels.Count > 0)
                    {
                        ReadAndFillParametersFromModel(parameterAccessModels);
                    }
                }
            }
        }

        /// <summary>
        /// Scans the ParameterView root and finds the VeriStand Models. Checks the parameterAccess to be equal to 1 and builds a dictionary
        /// with strings and a list of SectionType.
        /// </summary>
        /// <param name="modelsWithAnyParameterAccess">Output of the dictionary with key string being the location (full path) to the vertistand model dll.</param>
        public void SearchModelNodes(out Dictionary<string, List<SectionType>> modelsWithAnyParameterAccess)
        {
            // Both roots are required: parameter sections are searched under the parameters root,
            // and relative DLL paths are resolved against the document of the channel root.
            if (m_treeViewRoot == null || m_parametersViewRoot == null)
            {
                throw new InvalidOperationException("Must set StartNode before searching for ModelNodes");
            }
            // The output is always a new dictionary, empty when no section qualifies.
            modelsWithAnyParameterAccess = new Dictionary<string, List<SectionType>>();
            string[] guids = { "03D3B9C4-1485-13A6-561FC9BB21813875" };
            string item, itemAbsoluteDirectory;
            string relativePath, containingSystemDefinitionPath;
            DependentFilePropertyType dependFileType;
            bool ignoreMissing;
            BaseNodeType[] foundNodeArray;
            // Collects the leaf nodes under the parameters root that carry the fixed type GUID,
            // and the loop below casts each one to SectionType.
            m_parametersViewRoot.FindNodesbyGUID(
                guids, true, TraversalMode.TravIm_Leafs, out foundNodeArray);
            foreach (SectionType node in foundNodeArray)
            {
                RootType Root = m_treeViewRoot.GetNodeRoot();
                // Reads the section's "DLL Path" dependent-file property; only the stored path and
                // its path type are used below.
                node.GetDependentFileValue(
                    "DLL Path", out relativePath, out dependFileType, out item, out ignoreMissing, out string _, out containingSystemDefinitionPath, out string _);

                // Path types other than the three below keep the stored path unchanged. Example:
                // for RelativeToRootDirOrRepoDir with the owning document at C:\Defs\sys.def and
                // stored path Models\m.dll, the result is C:\Defs\Models\m.dll.
                itemAbsoluteDirectory = relativePath; // default to relative path
                if (dependFileType == DependentFilePropertyType.RelativeToRootDirOrRepoDir)
                {
                    itemAbsoluteDirectory = Path.Combine(
                        Path.GetDirectoryName(Root.GetOwningDocumentFilePath()), relativePath);
                }
                if (dependFileType == DependentFilePropertyType.RelativeToCommon)
                {
                    itemAbsoluteDirectory = Path.Combine(
                        DirectoryUtilities.CommmonDocuments, relativePath);
                }
                if (dependFileType == DependentFilePropertyType.RelativeToAppData)
                {
                    itemAbsoluteDirectory = Path.Combine(
                        DirectoryUtilities.CommonApplicationData, relativePath);
                }

                // Finding the owning system definition node
                var cppNode = Utilities.CreateBaseNodeFromSystemStorageNode(node);
                // Walks up the parents from the section until it reaches an ancestor whose
                // TypeGUID equals the fixed value, and that ancestor's ParameterAccess setting is
                // read next.
                while (cppNode.TypeGUID != "03D3B937-1485-13A6-5600F2871E269F9A")
                {
                    cppNode.GetParent(out var parent);
                    cppNode = parent;
                }

                // Finding parameter access level
                cppNode.BaseNodeType.GetI32Property("ParameterAccess", out var parameterAccess);

                // Only ParameterAccess equal to 1 qualifies. Sections whose resolved paths are the
                // same DLL share one key, so that DLL is loaded only once for all of them.
                if (parameterAccess == 1)
                {
                    if (!modelsWithAnyParameterAccess.ContainsKey(itemAbsoluteDirectory))
                    {
                        modelsWithAnyParameterAccess[itemAbsoluteDirectory] = new List<SectionType>();
                    }
                    modelsWithAnyParameterAccess[itemAbsoluteDirectory].Add(node);
                }
            }
        }

        /// <summary>
        /// For each section, finds the first direct child with the fixed GUID (restSection),
        /// indexes what already exists beneath it, and then creates a ParameterType, together with
        /// any missing intermediate sections, for each model parameter not already present there.
        /// </summary>
        void FillModelsWithParameters(List<SectionType> modelList, Dictionary<string, ParameterType> allParametersInFolders)
        {
            foreach (SectionType model in modelList)
            {
                // Create directory for a model. We use this path at parameter read response and find parameters corresponding to this model
                model.FindNodesbyGUID(
                    new[] { "03D3BB0C-1485-13A6-56E10CEFF755E7D3" },
                    false,
                    TraversalMode.TravIm_Leafs,
                    out BaseNodeType[] restNode);
                // The lookup is non-recursive, and only the first match is used as the parent for
                // every node created for this section.
                var restSection = restNode[0] as SectionType;
                restSection.FindNodesbyGUID(
                    new[]
                {
                    "03D3B9A5-1485-13A6-56C6D6209A7E7998",
                    "03D3B9D3-1485-13A6-56351D6DFA577AE9",
                    "6044613d-0461-4bf2-b855-f3a1ff12b214"
                },
                true,
                TraversalMode.TravIm_Leafs,
                out BaseNodeType[] nodesFound);
                // modelPathToOrigin holds nodes that already exist, keyed by their model path.
                // childSections maps each parent to its child section nodes, and it is extended as
                // sections are created, so later parameters reuse them.
                Dictionary<string, BaseNodeType> modelPathToOrigin = new Dictionary<string, BaseNodeType>();
                var childSections = new Dictionary<BaseNodeType, List<BaseNodeType>>();
                foreach (var node in nodesFound)
                {
                    // Channel and parameter nodes are keyed by their "Model Path" so that existing
                    // parameters are skipped. Every other node found is treated as a section and
                    // filed under its parent.
                    if (node is ChannelType || node is ParameterType)
                    {
                        node.GetStringProperty("Model Path", out string modelPath);
                        modelPathToOrigin[modelPath] = node;
                    }
                    else
                    {
                        node.GetParent(out BaseNodeType parent);
                        if (!childSections.ContainsKey(parent))
                        {
                            childSections[parent] = new List<BaseNodeType>();
                        }
                        childSections[parent].Add(node);
                    }
                }

                foreach (var parameterPath in allParametersInFolders.Keys)
                {
                    if (!modelPathToOrigin.ContainsKey(parameterPath))
                    {
                        // Segment 0 of the split path is skipped and the last segment is the
                        // parameter name. Example: for segments [p, "A", "B", "gain"], the walk
                        // matches "A" under restSection and then looks for "B" under A. If "B" is
                        // missing, found ends false with index 2, section B is created under A,
                        // and "gain" is attached to B.
                        var paths = StringArrayToNodePathUtils.NodePathToStringArray(parameterPath);
                        var index = 1;
                        bool found = true;
                        var lastGoodNode = restSection as BaseNodeType;
                        var currentList = childSections.ContainsKey(restSection) ? childSections[restSection] : null;
                        // Each pass either matches one segment and advances, or ends the walk. A
                        // path with two or fewer segments skips the walk and attaches its
                        // parameter straight to restSection.
                        while (found && index < paths.Length - 1)
                        {
                            found = false;
                            if (currentList != null)
                            {
                                // We only look at the direct children of the last node that were matched.
                                // This may require sorting to make sure the sections are first.
                                foreach (BaseNodeType node in currentList)
                                {
                                    if (node.Name == paths[index])
                                    {
                                        found = true;
                                        lastGoodNode = node;
                                        currentList = childSections.ContainsKey(node) ? childSections[node] : null;
                                        index++;
                                        break;
                                    }
                                }
                            }
                        }
                        // When every segment matched, the last matched node becomes the parent;
                        // otherwise lastSection starts at the deepest match and the loop below
                        // extends it.
                        var lastSection = lastGoodNode as SectionType;
                        if (!found)
                        {
                            for (int i = index; i < paths.Length - 1; i++)
                            {
                                var createdSection = new SectionType(paths[i], "03D3B9D3-1485-13A6-56351D6DFA577AE9");
                                lastSection.AttachedChildNodeWithoutCheck(createdSection);
                                if (!childSections.ContainsKey(lastSection))
                                {
                                    childSections[lastSection] = new List<BaseNodeType>();
                                }
                                childSections[lastSection].Add(createdSection);
                                lastSection = createdSection;
                            }
                        }
                        // New parameters get the same fixed GUID as the others, and their
                        // dimensions are copied from the node built for them by
                        // ReadAndFillParametersFromModel.
                        var createdParameter = new ParameterType(paths[paths.Length - 1], "6044613d-0461-4bf2-b855-f3a1ff12b214");
                        createdParameter.SetStringProperty("Model Path", parameterPath);
                        createdParameter.RowDim = allParametersInFolders[parameterPath].RowDim;
                        createdParameter.ColDim = allParametersInFolders[parameterPath].ColDim;
                        lastSection.AttachedChildNodeWithoutCheck(createdParameter);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the size of one dimension and defaults to 1 when it is absent. Example: Dims {3}
        /// gives row 3 and column 1, and null Dims gives 1 by 1.
        /// </summary>
        int GetDim(int[] dims, int dimIndex)
        {
            if (dims == null || dims.Length <= dimIndex)
            {
                return 1;
            }
            else
            {
                return dims[dimIndex];
            }
        }
        /// <summary>
        /// Takes in a dictionary of models and lists of model sections
        /// </summary>
        /// <param name="modelNodes">String and List(SectionType) dictionary. Strings are absolute path to the vertistand models</param>
        void ReadAndFillParametersFromModel(Dictionary<string, List<SectionType>> modelNodes)
        {
            // For every model we found that we can have write access
            foreach (string dllFileName in modelNodes.Keys)
            {
                // A missing DLL gets the placeholder entry under each of its sections and is never
                // loaded.
                if (!File.Exists(dllFileName))
                {
                    AddNotFoundNodesOneModel(modelNodes[dllFileName]);
                    continue;
                }
                try
                {
                    // The using block disposes the loader even when a call inside throws and
                    // control passes to the catch below.
                    using (IModelLoader modelLoader = ModelLoaderFactory.Create(dllFileName))
                    {
                        // ThrowIfError turns a failed DLL initialization into an exception, which
                        // lands in the catch below and adds the placeholder.
                        modelLoader.InitializeModelDLL().ThrowIfError();
                        double baseRate = 0;
                        int outputMessageBufferSize = 0;
                        int parameterBufferSize = 0;
                        int parameterMessageBufferSize = 0;
                        // The model is initialized with 0.0; the rates and buffer sizes it returns
                        // are not used here.
                        modelLoader.InitializeModel(
                            0.0,
                            out baseRate,
                            out outputMessageBufferSize,
                            out parameterBufferSize,
                            out parameterMessageBufferSize);
                        var modelParams = modelLoader.GetParameters(string.Empty);

                        Dictionary<string, ParameterType> allParameters = new Dictionary<string, ParameterType>();

                        // Parameters are keyed by name. When a name repeats, only the first
                        // occurrence is kept, with its dimensions: Dims[0] becomes rows and
                        // Dims[1] becomes columns.
                        foreach (var param in modelParams)
                        {
                            if (!allParameters.ContainsKey(param.Name))
                            {
                                var ParameterNode = new ParameterType(param.Name, "6044613d-0461-4bf2-b855-f3a1ff12b214");
                                allParameters.Add(param.Name, ParameterNode);
                                ParameterNode.ColDim = GetDim(param.Dims, 1);
                                ParameterNode.RowDim = GetDim(param.Dims, 0);
                            }
                        }

                        FillModelsWithParameters(modelNodes[dllFileName], allParameters);

                        // The finalize calls run only when filling succeeded. On an exception the
                        // catch handles the DLL and Dispose is still called by the using block.
                        modelLoader.FinalizeModel();
                        modelLoader.FinalizeLibrary();
                    }
                }
                catch (Exception)
                {
                    // Any failure, whether loading, reading parameters or filling the tree, gives
                    // every section of this DLL the placeholder, and the loop then moves on to the
                    // next DLL.
                    AddNotFoundNodesOneModel(modelNodes[dllFileName]);
                }
            }
        }

        /// <summary>
        /// Adds one ModelLoadingFailed parameter under the first child with the fixed GUID of each
        /// given section. This search is recursive, unlike the one in FillModelsWithParameters.
        /// </summary>
        void AddNotFoundNodesOneModel(List<SectionType> modelNodes)
        {
            // it doesn't make sense to bring back error messages until write is possible.
            foreach (var modelNode in modelNodes)
            {
                string[] guids = { "03D3BB0C-1485-13A6-56E10CEFF755E7D3" };
                modelNode.FindNodesbyGUID(guids, true, TraversalMode.TravIm_Leafs, out BaseNodeType[] restNode);
                var restSection = restNode[0] as SectionType;
                restSection.Parameter.Add(new ParameterType(ModelLoadingFailed, "6044613d-0461-4bf2-b855-f3a1ff12b214"));
            }
        }

        /// <summary>
        /// Maps each toolbar button to a tab index: 0 channels, 1 aliases, 2 search results, 3
        /// parameters. A sender that matches no button falls back to the channels tab.
        /// </summary>
        void OnViewButtonClick(object sender, RoutedEventArgs e)
        {
            int index = 0;
            Button b = sender as Button;
            if (b == ViewTreeButton)
            {
                index = 0;
            }
            else if (b == ViewAliasButton)
            {
                index = 1;
            }
            else if (b == ViewSearchButton)
            {
                index = 2;
            }
            else if (b == ViewParametersButton)
            {
                index = 3;
            }
            FlipTab(index);
        }

        /// <summary>
        /// m_searchString holds only text that compiled as a regex, so a non-empty value is enough
        /// to allow a search.
        /// </summary>
        void EnableSearchButton()
        {
            if (m_searchString != string.Empty)
            {
                SearchButton.IsEnabled = true;
            }
            else
            {
                SearchButton.IsEnabled = false;
            }
        }

        /// <summary>
        /// Clears every toolbar button's highlight, then selects the tab, highlights its button,
        /// and sets the search button. On a tree tab with a cached cursor, it reads the cursor's
        /// Current and disables search if that read throws. Opening the search tab starts a fresh
        /// background search whenever there is search text.
        /// </summary>
        void FlipTab(int index)
        {
            SolidColorBrush SelectedColor = new SolidColorBrush(Colors.LightGray);
            ViewAliasButton.Background = null;
            ViewTreeButton.Background = null;
            ViewSearchButton.Background = null;
            ViewParametersButton.Background = null;

            if (index == 0)
            {
                // See if we still have anything to search on.
                TabControl.SelectedIndex = 0;
                if (m_TreeViewEnumerator != null)
                {
                    try
                    {
                        BaseNodeType tempNode = m_TreeViewEnumerator.Current;
                        EnableSearchButton();
                    }
                    catch (InvalidOperationException)
                    {
                        SearchButton.IsEnabled = false;
                    }
                }
                else
                {
                    EnableSearchButton();
                }
                ViewTreeButton.Background = SelectedColor;

            }
            else if (index == 1)
            {
                // See if we still have anything to search on.
                TabControl.SelectedIndex = 1;
                if (m_AliasViewEnumerator != null)
                {
                    try
                    {
                        BaseNodeType tempNode = m_AliasViewEnumerator.Current;
                        EnableSearchButton();
                    }
                    catch (InvalidOperationException)
                    {
                        SearchButton.IsEnabled = false;
                    }
                }
                else
                {
                    EnableSearchButton();
                }

                ViewAliasButton.Background = SelectedColor;
            }
            else if (index == 2)
            {
                TabControl.SelectedIndex = 2;
                EnableSearchButton();
                if (m_searchString != string.Empty)
                {
                    BeginSearch();
                }

                ViewSearchButton.Background = SelectedColor;
            }
            else if (index == 3)
            {
                TabControl.SelectedIndex = 3;
                if (m_ParametersViewEnumerator != null)
                {
                    try
                    {
                        BaseNodeType tempNode = m_ParametersViewEnumerator.Current;
                        EnableSearchButton();
                    }
                    catch (InvalidOperationException)
                    {
                        SearchButton.IsEnabled = false;
                    }
                }
                else
                {
                    EnableSearchButton();
                }

                ViewParametersButton.Background = SelectedColor;
            }
        }

        /// <summary>
        /// Moves the enumerator forward until Current is the given node by reference. If the node
        /// is not in the list, the enumerator ends past the last item.
        /// </summary>
        void AdvanceEnumeratorToNode(ref IEnumerator<BaseNodeType> enumerator, BaseNodeType node)
        {
            while (enumerator.MoveNext())
            {
                if (enumerator.Current == node)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// "Find next" for the tree tabs: it walks from the cached cursor, or from the current
        /// selection, wraps around once, and selects the first node whose name matches. Example:
        /// list [A, B, C], B selected, only A matches. C fails, the end is reached, the search
        /// wraps to A and A is selected. If nothing matches, the loop stops on returning to B, the
        /// cursor is nulled and search is disabled.
        /// </summary>
        void DoSearch()
        {
            int index = TabControl.SelectedIndex;
            if (index == 0 || index == 1 || index == 3)
            {
                BaseNodeType[] selectedItem;
                SystemDefinitionBrowser currentCursor = null;
                IEnumerator<BaseNodeType> searchEnumerator = null;
                BaseNodeType firstItem = null;
                if (index == 0)
                {
                    currentCursor = TreeView;
                    if (m_TreeViewEnumerator == null)
                    {
                        // Search from the start of the tree
                        selectedItem = TreeView.GetCurrentSelections(false);
                        // A new cursor starts on the selected node, so the first MoveNext in the
                        // loop examines the item after the selection.
                        m_TreeViewEnumerator = m_TreeItemsToSearch.GetEnumerator();
                        if (selectedItem.Length > 0)
                        {
                            AdvanceEnumeratorToNode(ref m_TreeViewEnumerator, selectedItem[0]);
                        }
                    }
                    searchEnumerator = m_TreeViewEnumerator;
                }
                else if (index == 1)
                {
                    currentCursor = AliasTab;
                    if (m_AliasViewEnumerator == null)
                    {
                        // Search from the start of the tree
                        selectedItem = AliasTab.GetCurrentSelections(false);
                        m_AliasViewEnumerator = m_AliasItemsToSearch.GetEnumerator();
                        if (selectedItem.Length > 0)
                        {
                            AdvanceEnumeratorToNode(ref m_AliasViewEnumerator, selectedItem[0]);
                        }
                    }
                    searchEnumerator = m_AliasViewEnumerator;
                }
                else
                {
                    currentCursor = ParametersTab;
                    if (m_ParametersViewEnumerator == null)
                    {
                        // Search from the start of the tree
                        selectedItem = ParametersTab.GetCurrentSelections(false);
                        m_ParametersViewEnumerator = m_ParameterItemsToSearch.GetEnumerator();
                        if (selectedItem.Length > 0)
                        {
                            AdvanceEnumeratorToNode(ref m_ParametersViewEnumerator, selectedItem[0]);
                        }
                    }
                    searchEnumerator = m_ParametersViewEnumerator;
                }

                // firstItem marks where this pass began, and the loop ends when it comes back to
                // it. It is null when nothing was selected, and then reaching the end stops the
                // pass without wrapping.
                firstItem = searchEnumerator.Current;

                if (searchEnumerator.Current == null)
                {
                    // This can occur when calling Current without calling MoveNext before it.
                    searchEnumerator.Reset();
                }

                const RegexOptions options = RegexOptions.IgnoreCase;
                // The pattern is matched case-insensitively against Name. SearchString_TextChanged
                // has already rejected invalid text, so this constructor does not throw here.
                Regex searchExpression = new Regex(m_searchString, options);

                // Loop through enumerators
                //  Search forward to the end and loop back.
                bool matchFound = false;
                bool wrapped = false;
                do
                {

                    if (!searchEnumerator.MoveNext())
                    {
                        // The pass stops when the end is reached a second time, or when it began
                        // with no selection, since then every item has already been visited once.
                        if (wrapped || firstItem == null)
                        {
                            // Nothing to search, done.
                            break;
                        }
                        else
                        {
                            // make sure we didn't just start at the end of the list.
                            searchEnumerator.Reset();
                            if (!searchEnumerator.MoveNext())
                            {
                                // we just started out at the end of the list.
                                break;
                            }
                            wrapped = true;
                        }
                    }

                    // The search enumerator points to the current position,
                    // m_searchString is the search expression.
                    Match match = searchExpression.Match(searchEnumerator.Current.Name);
                    if (match.Success)
                    {
                        // We potentially need to expand the trees, so push this onto the stack.
                        BaseNodeType FoundItem = searchEnumerator.Current;
                        BaseNodeType[] newSelections = { FoundItem };

                        // The node is focused first so its tree can expand to it. If selecting it
                        // raises the tab's selection event, the handler keeps the cursor, because
                        // Current is the selected node, and the next search continues after it.
                        currentCursor.FocusOnNode(FoundItem);
                        currentCursor.SetCurrentSelections(newSelections);

                        matchFound = true;
                        break;
                    }
                } while (searchEnumerator.Current != firstItem);
                // A miss disables the button until the selection or the search text changes and
                // the handlers enable it again.
                SearchButton.IsEnabled = matchFound;

                if (!matchFound)
                {
                    // This means we hit a dead end. Set the current enumerator to be null, back to square 1.
                    if (index == 0)
                    {
                        m_TreeViewEnumerator = null;
                    }
                    else if (index == 1)
                    {
                        m_AliasViewEnumerator = null;
                    }
                    else if (index == 3)
                    {
                        m_ParametersViewEnumerator = null;
                    }
                }
            }
            else
            {
                // On the search-results tab, "find next" runs the full background search instead.
                BeginSearch(); // Search, And Ye Shall Find
            }
        }

        void OnSearchButtonClick(object sender, RoutedEventArgs e)
        {
            DoSearch();
        }

        /// <summary>
        /// Builds the channel leaf filter as an "all of" compound. Unless parameters are allowed in
        /// this view, nodes with the two fixed GUIDs are excluded, and the caller's base filter is
        /// added when one is set.
        /// </summary>
        void AssignChannelFilter()
        {
            List<ITraverseNodeFilter> allFilters = new List<ITraverseNodeFilter>();
            if (!AllowParametersInChannelView)
            {
                string[] guids = { "6044613d-0461-4bf2-b855-f3a1ff12b214", "03D3B9D3-1485-13A6-56351D6DFA577AE9" };
                allFilters.Add(new TravNdNegateResultFilter(new TravNdMatchGUIDFilter(guids)));
            }
            if (m_TreeViewBaseFilter != null)
            {
                allFilters.Add(m_TreeViewBaseFilter);
            }

            _channelLeafFilter = new TravNdCompoundFilter(allFilters.ToArray(), TravNdCompoundFilter.CompoundEvaluation.All);

            // The branch filter is only replaced here, never cleared, so it keeps its last value
            // while HideDisabledTargets is false.
            if (HideDisabledTargets)
            {
                _channelBranchFilter = new TravNdEnabledTargets();
            }
        }

        /// <summary>
        /// When the channel root is not a Target node, aliases must depend on nodes relative to
        /// that root, in addition to the base filter. For a Target root, the base filter alone is
        /// used, and it may be null.
        /// </summary>
        void AssignAliasFilter()
        {
            if (m_treeViewRoot != null && m_treeViewRoot.GetNodeType() != NodeType.Target)
            {

                List<ITraverseNodeFilter> allFilters = new List<ITraverseNodeFilter>();
                allFilters.Add(new TravNdAliasDependentFilter(new TravNdRelativeToFilter(m_treeViewRoot)));

                if (m_AliasViewBaseFilter != null)
                {
                    allFilters.Add(m_AliasViewBaseFilter);
                }

                _aliasLeafFilter = new TravNdCompoundFilter(allFilters.ToArray(), TravNdCompoundFilter.CompoundEvaluation.All);
            }
            else
            {
                _aliasLeafFilter = m_AliasViewBaseFilter;
            }

            if (HideDisabledTargets)
            {
                _aliasBranchFilter = new TravNdEnabledTargets();
            }
        }

        /// <summary>
        /// Parameter leaves must match one of the two fixed GUIDs, and also the base filter when
        /// one is set.
        /// </summary>
        void AssignParametersFilter()
        {
            List<ITraverseNodeFilter> allFilters = new List<ITraverseNodeFilter>();

            string[] guids = { "6044613d-0461-4bf2-b855-f3a1ff12b214", "03D3B9A5-1485-13A6-56C6D6209A7E7998" };
            allFilters.Add(new TravNdMatchGUIDFilter(guids));

            if (m_ParametersViewBaseFilter != null)
            {
                allFilters.Add(m_ParametersViewBaseFilter);
            }

            _parameterLeafFilter = new TravNdCompoundFilter(allFilters.ToArray(), TravNdCompoundFilter.CompoundEvaluation.All);

            if (HideDisabledTargets)
            {
                _parameterBranchFilter = new TravNdEnabledTargets();
            }
        }

        /// <summary>
        /// Setting Text raises TextChanged when the text differs, which validates it and stores it
        /// in m_searchString before BeginSearch reads that field.
        /// </summary>
        public void SetSearchStringAndBeginSearch(string text)
        {
            this.SearchString.Text = text;
            BeginSearch(); // Search, And Ye Shall Find
        }

        /// <summary>
        /// Compiling the text is only a validity check. Valid text is stored, shown in black,
        /// enables the button and nulls every cursor so "find next" starts afresh, but it does not
        /// start the background search.
        /// </summary>
        void SearchString_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox s = sender as TextBox;

            try
            {
                Regex r = new Regex(s.Text, RegexOptions.IgnoreCase);
                m_searchString = s.Text;
                SearchString.Foreground = new SolidColorBrush(Colors.Black);
                EnableSearchButton();

                // clear the enumerators
                m_AliasViewEnumerator = null;
                m_TreeViewEnumerator = null;
                m_ParametersViewEnumerator = null;
            }
            catch (ArgumentException)
            {
                // The regular expression was bad, so make things red.
                SearchString.Foreground = new SolidColorBrush(Colors.Red);
                // Search string is no longer valid, set it to empty.
                m_searchString = string.Empty;
                SearchButton.IsEnabled = false;
            }
        }

        /// <summary>
        /// Return is always consumed. It runs "find next" only when the button is enabled, which on
        /// the results tab starts the background search instead.
        /// </summary>
        void SearchString_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                e.Handled = true;
                if (SearchButton.IsEnabled)
                {
                    DoSearch();
                }
            }
        }

        /// <summary>
        /// Set input focus to the the search text box
        /// </summary>
        /// <returns>True if input focus set successfully, false otherwise</returns>
        public bool FocusSearchBox()
        {
            return SearchString.Focus();
        }

        /// <summary>
        /// The value is applied to all three trees and to the results list, where Extended
        /// selection allows Shift and Ctrl range selection.
        /// </summary>
        public bool MultipleSelection
        {
            get { return m_multiSelectEnabled; }

            set
            {
                TreeView.MultipleSelection = value;
                ParametersTab.MultipleSelection = value;
                AliasTab.MultipleSelection = value;
                ShowSearchResult.SelectionMode = value ? SelectionMode.Extended : SelectionMode.Single;
                m_multiSelectEnabled = value;
            }
        }

        /// <summary>
        /// Rebuilds the display and search list of all three tabs, then starts a background search.
        /// That search waits on the list locks of any builder task still running.
        /// </summary>
        void RepopulateBrowser(bool updateChannelViewDisplayFilter = true)
        {
            RepopulateChannelView(updateChannelViewDisplayFilter);
            RepopulateAliasView();
            RepopulateParameterView();
            BeginSearch(); // Search, And Ye Shall Find
        }

        /// <summary>
        /// Starting the builder task on the UI thread after the filter is set lets the search list
        /// be rebuilt without blocking the UI. The task is kept so selection lookups can wait for
        /// the finished list.
        /// </summary>
        void RepopulateChannelView(bool updateTreeViewDisplayFilter)
        {
            if (updateTreeViewDisplayFilter)
            {
                // We can only set the display filter directly from the UI thread.
                SetTreeViewDisplayFilterCore(_channelLeafFilter);
            }

            var searchTask = new Task(() =>
            {
                // The lock is taken on whichever list is current when the task runs. The field is
                // then replaced with a copy, so readers that take this lock later see the new
                // list.
                lock (m_TreeItemsToSearch)
                {
                    var nameSearchUtility = new NameSearchUtility();
                    nameSearchUtility.SetItemSearchFilter(ISystemDefinitionBrowserFilterType.K_CUSTOM, _channelLeafFilter, ISystemDefinitionBrowserFilterType.K_CUSTOM, _channelBranchFilter);
                    nameSearchUtility.SetSearchRoots(m_treeViewRoot);
                    nameSearchUtility.InvokeRepopulateSearchList();
                    m_TreeItemsToSearch = nameSearchUtility.ItemsToSearchCopy;
                }
            });
            searchTask.Start();
            TreeItemsToSearchInitializationTask = searchTask;

            // The old cursor points into the list being replaced, so it is dropped and the next
            // "find next" builds a new one.
            m_TreeViewEnumerator = null;
        }

        /// <summary>
        /// Sets a filter on the underlying <see cref="SystemDefinitionBrowser"/>. If the <see cref="KeepTreeViewDisplayFilterInSync"/>
        /// property is true, this method does nothing, because the filters will stay in sync.
        /// </summary>
        public void SetTreeViewDisplayFilter(ITraverseNodeFilter filter)
        {
            if (!KeepTreeViewDisplayFilterInSync)
            {
                SetTreeViewDisplayFilterCore(filter);
            }
        }

        /// <summary>
        /// SetSystemDefinitionDisplayFilter and the StartNode assignment run on the UI thread. When
        /// called from another thread they are queued with BeginInvoke, and this method returns
        /// before they run.
        /// </summary>
        void SetTreeViewDisplayFilterCore(ITraverseNodeFilter filter)
        {
            if (this.Dispatcher.CheckAccess())
            {
                // The branch filter is always the current channel branch filter, whichever leaf
                // filter is passed in. StartNode is assigned after the filter is set.
                TreeView.SetSystemDefinitionDisplayFilter(ISystemDefinitionBrowserFilterType.K_NON_EXPLICIT_INPUT, filter, ISystemDefinitionBrowserFilterType.K_NON_EXPLICIT_INPUT, _channelBranchFilter);
                TreeView.StartNode = m_treeViewRoot;
            }
            else
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    TreeView.SetSystemDefinitionDisplayFilter(ISystemDefinitionBrowserFilterType.K_NON_EXPLICIT_INPUT, filter, ISystemDefinitionBrowserFilterType.K_NON_EXPLICIT_INPUT, _channelBranchFilter);
                    TreeView.StartNode = m_treeViewRoot;
                }));
            }
        }

        /// <summary>
        /// The alias display is always updated, but the search list is built only while aliases are
        /// visible and is cleared otherwise. Toggling AliasView does not call this, so the list
        /// follows the visibility at the last repopulation.
        /// </summary>
        void RepopulateAliasView()
        {
            if (this.Dispatcher.CheckAccess())
            {
                AliasTab.SetSystemDefinitionDisplayFilter(ISystemDefinitionBrowserFilterType.K_NON_EXPLICIT_INPUT, _aliasLeafFilter, ISystemDefinitionBrowserFilterType.K_NON_EXPLICIT_INPUT, _aliasBranchFilter);
                AliasTab.StartNode = m_aliasViewRoot;
            }
            else
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    AliasTab.SetSystemDefinitionDisplayFilter(ISystemDefinitionBrowserFilterType.K_NON_EXPLICIT_INPUT, _aliasLeafFilter, ISystemDefinitionBrowserFilterType.K_NON_EXPLICIT_INPUT, _aliasBranchFilter);
                    AliasTab.StartNode = m_aliasViewRoot;
                }));
            }

            if (m_AliasVisible)
            {
                // Build the list of searchable items on a background task.

                var searchTask = new Task(() =>
                {
                    lock (m_AliasItemsToSearch)
                    {
                        var nameSearchUtility = new NameSearchUtility();
                        nameSearchUtility.SetItemSearchFilter(ISystemDefinitionBrowserFilterType.K_CUSTOM, _aliasLeafFilter, ISystemDefinitionBrowserFilterType.K_CUSTOM, _aliasBranchFilter);
                        nameSearchUtility.SetSearchRoots(m_aliasViewRoot);
                        nameSearchUtility.InvokeRepopulateSearchList();
                        m_AliasItemsToSearch = nameSearchUtility.ItemsToSearchCopy;
                    }
                });
                searchTask.Start();
                AliasItemsToSearchInitializationTask = searchTask;
            }
            else
            {
                lock (m_AliasItemsToSearch)
                {
                    m_AliasItemsToSearch.Clear();
                }
            }

            m_AliasViewEnumerator = null;
        }

        /// <summary>
        /// Mirrors RepopulateAliasView for the parameters tab, using m_ParametersVisible to choose
        /// between building and clearing the search list.
        /// </summary>
        void RepopulateParameterView()
        {
            if (this.Dispatcher.CheckAccess())
            {
                ParametersTab.SetSystemDefinitionDisplayFilter(ISystemDefinitionBrowserFilterType.K_NON_EXPLICIT_INPUT, _parameterLeafFilter, ISystemDefinitionBrowserFilterType.K_NON_EXPLICIT_INPUT, _parameterBranchFilter);
                ParametersTab.StartNode = m_parametersViewRoot;
            }
            else
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    ParametersTab.SetSystemDefinitionDisplayFilter(ISystemDefinitionBrowserFilterType.K_NON_EXPLICIT_INPUT, _parameterLeafFilter, ISystemDefinitionBrowserFilterType.K_NON_EXPLICIT_INPUT, _parameterBranchFilter);
                    ParametersTab.StartNode = m_parametersViewRoot;
                }));
            }
            if (m_ParametersVisible)
            {
                // Build the list of searchable items on a background task.

                var searchTask = new Task(() =>
                {
                    lock (m_ParameterItemsToSearch)
                    {
                        var nameSearchUtility = new NameSearchUtility();
                        nameSearchUtility.SetItemSearchFilter(ISystemDefinitionBrowserFilterType.K_CUSTOM, _parameterLeafFilter, ISystemDefinitionBrowserFilterType.K_CUSTOM, _parameterBranchFilter);
                        nameSearchUtility.SetSearchRoots(m_parametersViewRoot);
                        nameSearchUtility.InvokeRepopulateSearchList();
                        m_ParameterItemsToSearch = nameSearchUtility.ItemsToSearchCopy;
                    }
                });
                searchTask.Start();
                ParameterItemsToSearchInitializationTask = searchTask;
            }
            else
            {
                lock (m_ParameterItemsToSearch)
                {
                    m_ParameterItemsToSearch.Clear();
                }
            }

            m_ParametersViewEnumerator = null;
        }

        /// <summary>
        /// The results collection comes from the "SearchResults" data provider resource, and this
        /// property reads it anew on each access.
        /// </summary>
        internal UI_SearchResults SearchResults => (UI_SearchResults)((DataSourceProvider)FindResource("SearchResults")).Data;

        /// <summary>
        /// Indicates whether there are still outstanding searches.
        /// </summary>
        public bool IsSearching => _searchesInProgress != 0;

        /// <summary>
        /// Returns a snapshot copy of the search results.
        /// </summary>
        public ISet<BaseNodeType> GetSearchResultsAsNodeSet()
        {
            // Copies the nodes under the results' own lock, so the background search cannot change
            // them while they are read; duplicate nodes collapse into one entry.
            lock(SearchResults.SyncObject)
            {
                return new HashSet<BaseNodeType>(SearchResults.Select(r => r.Node));
            }
        }

        int _searchesInProgress;
        /// <summary>
        /// Both counters change before the worker is queued, so IsSearching is true at once, and
        /// any running search sees the new session and stops.
        /// </summary>
        void BeginSearch()
        {
            // Invalidate the old search.
            Interlocked.Increment(ref _searchesInProgress);
            Interlocked.Increment(ref m_searchSession);
            // The parameter captures the search text at this moment; later edits do not affect the
            // queued search.
            StorageChanAndAliasBrowserWorkerThreadParam param = new StorageChanAndAliasBrowserWorkerThreadParam(this, m_searchString, m_searchSession);
            ThreadPool.QueueUserWorkItem(SearchProcedure, param);
        }

        /// <summary>
        /// Runs on the thread pool. It takes the three list locks in a fixed order (channels,
        /// aliases, parameters) and then the results lock, clears the results and scans channel
        /// items, then alias and parameter items when visible. Matches are added in batches of up
        /// to 100. Example: 250 matches are added as 100 at match 101, 100 at match 201, and the
        /// last 50 after the loop.
        /// </summary>
        static void SearchProcedure(Object stateInfo)
        {
            StorageChanAndAliasBrowserWorkerThreadParam param = (StorageChanAndAliasBrowserWorkerThreadParam)stateInfo;
            StorageChannelAndAliasBrowser bw = param.uiControl;
            if (bw != null)
            {
                UI_SearchResults searchResults = bw.SearchResults;

                lock (bw.m_TreeItemsToSearch)
                {
                    lock (bw.m_AliasItemsToSearch)
                    {
                        lock (bw.m_ParameterItemsToSearch)
                        {
                            if (searchResults != null)
                            {
                                const RegexOptions options = RegexOptions.IgnoreCase;
                                Regex searchExpression = new Regex(param.searchString, options);

                                // The session is read only after all locks are held, and the loop
                                // stops as soon as m_searchSession differs from the value read
                                // here.
                                long testSearchSession = bw.m_searchSession;

                                lock (bw.SearchResults.SyncObject)
                                {
                                    searchResults.ClearSearchResult();
                                    // Make sure we don't bombard the UI thread, breaking searches up into chunks
                                    // of 100.
                                    if (param.searchString.Trim() != string.Empty)
                                    {
                                        int i = 0;
                                        List<BaseNodeType> resultBatch = new List<BaseNodeType>();
                                        // First search the tree view, as that gives us better "proximity" matching of search results.
                                        var enumerator = bw.m_TreeItemsToSearch.GetEnumerator();
                                        // Priming the first enumerator also detects an empty
                                        // channel list. In that case the scan starts on the alias
                                        // list, or on the parameter list if that is empty too, and
                                        // each list is used only once.
                                        bool searchResultsFound = enumerator.MoveNext(); //  Quick shortcut for some error conditions.

                                        bool searchAliases = bw.m_AliasVisible;
                                        if (!searchResultsFound && searchAliases)
                                        {
                                            // There's nothing in the TreeViewEnumerator.
                                            // Let's check if there's anything from the alias enumerator.
                                            searchAliases = false;
                                            enumerator = bw.m_AliasItemsToSearch.GetEnumerator();
                                            searchResultsFound = enumerator.MoveNext();
                                        }

                                        bool searchParameters = bw.m_ParametersVisible;
                                        if (!searchResultsFound && searchParameters)
                                        {
                                            // Check Parameters view to see if there's any search results
                                            searchParameters = false;
                                            enumerator = bw.m_ParameterItemsToSearch.GetEnumerator();
                                            searchResultsFound = enumerator.MoveNext();
                                        }

                                        // Keep searching for results until no results are found.
                                        while (searchResultsFound)
                                        {
                                            // If search session is out of date, bail out of here.
                                            if (testSearchSession != bw.m_searchSession)
                                            {
                                                break;
                                            }

                                            Match match = searchExpression.Match(enumerator.Current.Name);
                                            if (match.Success)
                                            {
                                                if (i < 100)
                                                {
                                                    resultBatch.Add(enumerator.Current);
                                                    i++;
                                                }
                                                else
                                                {
                                                    searchResults.AddSearchResult(resultBatch);
                                                    resultBatch.Clear();
                                                    resultBatch.Add(enumerator.Current);
                                                    i = 1;
                                                }
                                            }
                                            searchResultsFound = enumerator.MoveNext();

                                            // When one list is used up, the next visible list is
                                            // tried; the flags make sure each list is entered only
                                            // once.
                                            if (!searchResultsFound && searchAliases)
                                            {
                                                // We've iterated through the tree view items, so continue with the
                                                // alias items, after which, if there is nothing more,
                                                // we'll end up in the ParametersView searching.
                                                searchAliases = false;
                                                enumerator = bw.m_AliasItemsToSearch.GetEnumerator();
                                                searchResultsFound = enumerator.MoveNext();
                                            }

                                            if (!searchResultsFound && searchParameters)
                                            {
                                                searchParameters = false;
                                                enumerator = bw.m_ParameterItemsToSearch.GetEnumerator();
                                                searchResultsFound = enumerator.MoveNext();
                                            }
                                        }

                                        // Search results may already be stored, so just try to store any left over.
                                        searchResults.AddSearchResult(resultBatch);
                                    }
                                }
                            }
                        }
                    }
                }
                Interlocked.Decrement(ref bw._searchesInProgress);
            }
        }

        /// <summary>
        /// The getter returns the channel root. The setter always releases the current roots and
        /// lists first, so assigning null leaves every tab empty.
        /// </summary>
        public BaseNodeType StartNode
        {
            get { return m_treeViewRoot; }
            set
            {
                ReleaseStartNode();
                if (value != null)
                {
                    m_treeViewRoot = value;
                    UpdateStartNode();
                }
            }
        }

        /// <summary>
        /// Derives the other roots from the storage root: aliases use the first node with the fixed
        /// GUID, and parameters use the storage root itself. It then rebuilds every filter and
        /// loads model parameters when needed. The finally block repopulates the tabs even if model
        /// loading throws.
        /// </summary>
        void UpdateStartNode()
        {
            RootType storageRoot = m_treeViewRoot.GetNodeRoot();
            BaseNodeType aliasTabRoot = null;
            BaseNodeType paramsTabRoot = null;
            if (storageRoot != null)
            {
                // Let's do the search of the alias and parameter view items now.
                // That way we don't have to do a lookup every time.
                aliasTabRoot = storageRoot.FindNodeMatchGUID("e11f4519-09e6-4fb0-99df-2967c4313d67", false)[0];
                paramsTabRoot = storageRoot;
            }

            // ReleaseStartNode has already nulled both roots, so a root not found here stays null.
            if (aliasTabRoot != null)
            {
                m_aliasViewRoot = aliasTabRoot;
            }

            if (paramsTabRoot != null)
            {
                m_parametersViewRoot = paramsTabRoot;
            }

            AssignChannelFilter();
            AssignAliasFilter();
            AssignParametersFilter();
            try
            {
                if (ParametersView || AllowParametersInChannelView)
                {
                    m_modelPaths.Clear();
                    UpdateModelParameters();
                }
            }
            finally
            {
                RepopulateBrowser();
            }
        }

        /// <summary>
        /// Empties each tab and clears its search list under that list's lock, so no background
        /// search or builder reads a list while it changes. The cursors and roots are then nulled,
        /// and a new search, now over empty lists, clears the visible results.
        /// </summary>
        public void ReleaseStartNode()
        {
            TreeView.ReleaseStartNode();
            lock (m_TreeItemsToSearch)
            {
                m_TreeItemsToSearch.Clear();
            }
            m_TreeViewEnumerator = null;
            AliasTab.ReleaseStartNode();
            lock (m_AliasItemsToSearch)
            {
                m_AliasItemsToSearch.Clear();
            }
            m_AliasViewEnumerator = null;
            ParametersTab.ReleaseStartNode();
            lock (m_ParameterItemsToSearch)
            {
                m_ParameterItemsToSearch.Clear();
            }
            m_ParametersViewEnumerator = null;

            m_treeViewRoot = null;
            m_aliasViewRoot = null;
            m_parametersViewRoot = null;
            BeginSearch();
        }

        /// <summary>
        /// Write-only shortcut that applies one filter type, with no custom filter, through the
        /// two-argument SetSystemDefinitionDisplayFilter.
        /// </summary>
        public ISystemDefinitionBrowserFilterType DisplayFilter
        {
            set
            {
                SetSystemDefinitionDisplayFilter(value, null);
            }
        }

        /// <summary>
        /// Gets the currently applied channel display filter. Null if none applied.
        /// </summary>
        public ITraverseNodeFilter ChannelDisplayFilter
        {
            // Returns the composed leaf filter, including the parameter exclusion, while the alias
            // and parameter getters below return the caller's base filters.
            get { return _channelLeafFilter; }
        }
        /// <summary>
        /// Gets the currently applied alias display filter. Null if none applied.
        /// </summary>
        public ITraverseNodeFilter AliasDisplayFilter
        {
            get { return m_AliasViewBaseFilter; }
        }
        /// <summary>
        /// Gets the currently applied parameter display filter. Null if none applied.
        /// </summary>
        public ITraverseNodeFilter ParametersDisplayFilter
        {
            get { return m_ParametersViewBaseFilter; }
        }

        /// <summary>
        /// The parameters filter is replaced only while the parameters tab is visible; otherwise
        /// its previous base filter stays in place.
        /// </summary>
        public void SetSystemDefinitionDisplayFilter(ISystemDefinitionBrowserFilterType filterType, ITraverseNodeFilter customFilter)
        {
            if (ParametersView)
            {
                SetSystemDefinitionDisplayFilter(filterType, customFilter, filterType, customFilter, filterType, customFilter);
            }
            else
            {
                SetSystemDefinitionDisplayFilter(filterType, customFilter, filterType, customFilter);
            }
        }

        /// <summary>
        /// Leaves the parameters base filter and the parameter leaf filter untouched. The channel
        /// tree's displayed filter is updated only when KeepTreeViewDisplayFilterInSync is true.
        /// </summary>
        public void SetSystemDefinitionDisplayFilter(ISystemDefinitionBrowserFilterType channelViewFilterType, ITraverseNodeFilter channelViewCustomFilter, ISystemDefinitionBrowserFilterType aliasViewFilterType, ITraverseNodeFilter aliasViewCustomFilter)
        {
            m_TreeViewBaseFilter = SystemDefinitionBrowserFilterType.ConvertFilterTypeToFilterObj(channelViewFilterType, channelViewCustomFilter);
            m_AliasViewBaseFilter = SystemDefinitionBrowserFilterType.ConvertFilterTypeToFilterAlias(aliasViewFilterType, aliasViewCustomFilter);
            AssignChannelFilter();
            AssignAliasFilter();
            RepopulateBrowser(KeepTreeViewDisplayFilterInSync);
        }

        public void SetSystemDefinitionDisplayFilter(ISystemDefinitionBrowserFilterType channelViewFilterType, ITraverseNodeFilter channelViewCustomFilter, ISystemDefinitionBrowserFilterType aliasViewFilterType, ITraverseNodeFilter aliasViewCustomFilter, ISystemDefinitionBrowserFilterType parametersViewFilterType, ITraverseNodeFilter parametersViewCustomFilter)
        {
            m_TreeViewBaseFilter = SystemDefinitionBrowserFilterType.ConvertFilterTypeToFilterObj(channelViewFilterType, channelViewCustomFilter);
            m_AliasViewBaseFilter = SystemDefinitionBrowserFilterType.ConvertFilterTypeToFilterAlias(aliasViewFilterType, aliasViewCustomFilter);
            // The parameters filter is converted the same way as the channel filter, not with the
            // alias conversion.
            m_ParametersViewBaseFilter = SystemDefinitionBrowserFilterType.ConvertFilterTypeToFilterObj(parametersViewFilterType, parametersViewCustomFilter);
            AssignChannelFilter();
            AssignAliasFilter();
            AssignParametersFilter();
            RepopulateBrowser(KeepTreeViewDisplayFilterInSync);
        }

        /// <summary>
        ///     Gets the current selection.  Currently, will return only the
        ///     first element (if there are multiple selections).
        /// </summary>
        /// <param name="meetFilterRequirementOnly">if <c>true</c>, returns the first selected node
        /// which only meets the filter requirements (could not be a parent node).
        /// Returns <c>null</c> if no node (or no node satisfying the requirement) was selected.</param>
        /// <returns>
        ///     the first selected TargetNode
        ///     Null if no item was selected/currently being viewed.
        /// </returns>
        public BaseNodeType GetCurrentSelection(bool meetFilterRequirementOnly)
        {
            // Returns null both when the tab reports null and when nothing is selected.
            BaseNodeType[] selections = GetCurrentSelections(meetFilterRequirementOnly);
            if (selections == null || selections.Length == 0)
            {
                return null;
            }
            return selections[0];
        }

        /// <summary>
        ///     Gets all currently selected items.
        /// </summary>
        /// <param name="meetFilterRequirementOnly">if true, returns the selected nodes
        /// which only meets the filter requirements (could not be a parent node).  Return an empty array
        /// if there was no selected node (or no node satisfying the requirement).</param>
        /// <returns>
        ///     An array of TargetNode objects, representing all currently (successfully) selected
        ///     nodes. If no item was selected/currently being viewed, returns an empty array.
        /// </returns>
        public BaseNodeType[] GetCurrentSelections(bool meetFilterRequirementOnly)
        {
            // Tree tabs answer for themselves. On the results tab, entries are mapped to their
            // nodes and, if requested, kept only when IsNodeMeetFilterSelection passes. A tab
            // index outside 0 to 3 returns null.
            int index = TabControl.SelectedIndex;
            BaseNodeType[] selectedItem = null;
            if (index == 0 || index == 1 || index == 3)
            {
                if (index == 0)
                {
                    selectedItem = TreeView.GetCurrentSelections(meetFilterRequirementOnly);
                }
                else if (index == 1)
                {
                    selectedItem = AliasTab.GetCurrentSelections(meetFilterRequirementOnly);
                }
                else
                {
                    selectedItem = ParametersTab.GetCurrentSelections(meetFilterRequirementOnly);
                }
            }
            else if (index == 2)
            {
                IList selected = ShowSearchResult.SelectedItems;
                List<BaseNodeType> selectedList = new List<BaseNodeType>();
                if (selected != null)
                {
                    foreach (object nextSelected in selected)
                    {
                        UI_SearchEntry selectedItemAsObject = nextSelected as UI_SearchEntry;
                        if (selectedItemAsObject != null)
                        {
                            if (!meetFilterRequirementOnly || IsNodeMeetFilterSelection(selectedItemAsObject.Node))
                            {
                                selectedList.Add(selectedItemAsObject.Node);
                            }
                        }
                    }
                }
                selectedItem = selectedList.ToArray();
            }
            return selectedItem;
        }

        /// <summary>
        /// Returns whether the node is OR'ed by the current selection filters.
        /// </summary>
        public bool IsNodeMeetFilterSelection(BaseNodeType node)
        {
            if (node == null)
            {
                return false;
            }

            bool leafCheck = true;
            bool aliasCheck = false;
            bool parameterCheck = false;
            if (_channelLeafFilter != null)
            {
                leafCheck = _channelLeafFilter.CheckWithFilter(node);
            }
            if (_aliasLeafFilter != null)
            {
                aliasCheck = _aliasLeafFilter.CheckWithFilter(node);
            }
            if (_parameterLeafFilter != null)
            {
                parameterCheck = _parameterLeafFilter.CheckWithFilter(node);
            }

            // Filters are OR'ed together
            return (leafCheck || aliasCheck || parameterCheck);
        }

        /// <summary>
        ///     Sets the current selection.
        /// </summary>
        /// <param name="newSelection">The new selection to replace the old selection.</param>
        public void SetCurrentSelection(BaseNodeType newSelection)
        {
            BaseNodeType[] newSelections = { newSelection };
            SetCurrentSelections(newSelections);
        }

        /// <summary>
        /// Sets the current selections
        /// </summary>
        /// <param name="newSelections">The new selections to replace the old selection.</param>
        public void SetCurrentSelections(BaseNodeType[] newSelections)
        {
            // Intentionally not awaiting because intentionally exposing sync interface
            IgnoreAwait(SetCurrentSelectionsAsync(newSelections));
        }

        /// <summary>
        /// Takes the task and does nothing, so the call site discards the task without awaiting it.
        /// </summary>
        static void IgnoreAwait(Task task)
        {
        }

        /// <summary>
        /// Only the first node is looked up, in the alias list first, then the channel list, then
        /// the parameter list. The first list that holds it decides the tab, which is switched to
        /// before all the given nodes are selected. If no list holds it, nothing changes.
        /// </summary>
        async Task SetCurrentSelectionsAsync(BaseNodeType[] newSelections)
        {
            int indexOfNode = -1;
            if (m_AliasVisible)
            {
                await AliasItemsToSearchInitializationTask;
                indexOfNode = m_AliasItemsToSearch.FindIndex(node => node == newSelections[0]);
                if (indexOfNode >= 0)
                {
                    // Found it.
                    FlipTab(1);
                    AliasTab.SetCurrentSelections(newSelections);
                }
            }
            if (indexOfNode < 0)
            {
                await TreeItemsToSearchInitializationTask;
                indexOfNode = m_TreeItemsToSearch.FindIndex(node => node == newSelections[0]);
                if (indexOfNode >= 0)
                {
                    // Found it.
                    FlipTab(0);
                    TreeView.SetCurrentSelections(newSelections);
                }
            }
            if (indexOfNode < 0 && m_ParametersVisible)
            {
                await ParameterItemsToSearchInitializationTask;
                indexOfNode = m_ParameterItemsToSearch.FindIndex(node => node == newSelections[0]);
                if (indexOfNode >= 0)
                {
                    // Found it.
                    FlipTab(3);
                    ParametersTab.SetCurrentSelections(newSelections);
                }
            }
        }

        /// <summary>
        /// Only shows or hides the tab button and restarts the background search, which reads this
        /// flag to decide whether aliases are scanned; the alias search list is not rebuilt here.
        /// </summary>
        public bool AliasView
        {
            set
            {
                if (m_AliasVisible != value)
                {
                    m_AliasVisible = value;
                    if (m_AliasVisible)
                    {
                        ViewAliasButton.Visibility = Visibility.Visible;
                        BeginSearch();
                    }
                    else
                    {
                        ViewAliasButton.Visibility = Visibility.Collapsed;
                        BeginSearch();
                    }
                }
            }
            get
            {
                return m_AliasVisible;
            }
        }

        /// <summary>
        /// Shows or hides the tab button and restarts the search like AliasView. It also decides
        /// whether SetSystemDefinitionDisplayFilter replaces the parameters filter and whether
        /// model parameters load on the next StartNode.
        /// </summary>
        public bool ParametersView
        {
            set
            {
                if (m_ParametersVisible != value)
                {
                    m_ParametersVisible = value;
                    if (m_ParametersVisible)
                    {
                        ViewParametersButton.Visibility = Visibility.Visible;
                        BeginSearch();
                    }
                    else
                    {
                        ViewParametersButton.Visibility = Visibility.Collapsed;
                        BeginSearch();
                    }
                }
            }
            get
            {
                return m_ParametersVisible;
            }
        }

        /// <summary>
        /// Read by the channel filter builder and by model-parameter loading, so a change takes
        /// effect at the next StartNode or filter change.
        /// </summary>
        public bool AllowParametersInChannelView
        {
            get { return (bool)GetValue(AllowParametersInChannelViewProperty); }
            set { SetValue(AllowParametersInChannelViewProperty, value); }
        }

        /// <summary>
        /// Applied to all three trees, and only when the value actually changes.
        /// </summary>
        public bool ShowCheckBox
        {
            set
            {
                if (m_showCheckBox != value)
                {
                    m_showCheckBox = value;
                    AliasTab.ShowCheckBox = value;
                    TreeView.ShowCheckBox = value;
                    ParametersTab.ShowCheckBox = value;
                }
            }
            get
            {
                return m_showCheckBox;
            }
        }

        /// <summary>
        /// Read only while filters are built, so a change has no effect until the next StartNode
        /// assignment or display-filter call.
        /// </summary>
        public bool HideDisabledTargets { get; set; }

        /// <summary>
        /// The getter reads the channel tree. The setter applies the value to all three trees, but
        /// only when it differs from what the channel tree reports.
        /// </summary>
        public bool MaintainExpandedOnRefresh
        {
            get => TreeView.MaintainExpandedOnRefresh;
            set
            {
                if (value != MaintainExpandedOnRefresh)
                {
                    TreeView.MaintainExpandedOnRefresh = value;
                    AliasTab.MaintainExpandedOnRefresh = value;
                    ParametersTab.MaintainExpandedOnRefresh = value;
                }
            }
        }

        /// <summary>
        /// Hidden means Collapsed, so the toolbar takes up no layout space.
        /// </summary>
        public bool HideToolBar
        {
            get { return this.ToolBar.Visibility == Visibility.Collapsed; }
            set
            {
                ToolBar.Visibility = value ? Visibility.Collapsed : Visibility.Visible;
                this.InvalidateVisual();
            }
        }

        /// <summary>
        /// Returns an array of BaseNodeType that the check box is checked for all tree views
        /// </summary>
        /// <param name="returnMeetFilterReqOnly">if true, returns the selected nodes
        /// which only meets the filter requirements (could not be a parent node).</param>
        /// <returns>
        ///     An array of TargetNodes representing all BaseNodeType items that has
        /// its check box checked off in all of the tree views.
        /// </returns>
        public BaseNodeType [] GetCheckBoxSelections(bool returnMeetFilterReqOnly)
        {
            // Concatenates the parameters, alias and channel tabs in that order; a node checked in
            // more than one tab appears once per tab.
            var parametersSelections = ParametersTab.GetCheckBoxSelections(returnMeetFilterReqOnly);
            var aliasSelections = AliasTab.GetCheckBoxSelections(returnMeetFilterReqOnly);
            var treeSelections = TreeView.GetCheckBoxSelections(returnMeetFilterReqOnly);

            return parametersSelections
                .Concat(aliasSelections)
                .Concat(treeSelections)
                .ToArray();
        }

        /// <summary>
        /// Gets the BaseNodeType that their check box is checked for all tree view
        /// </summary>
        /// <param name="returnMeetFilterReqOnly">if true, returns the selected nodes which only meets the filter requirements (could not be a parent node). 
        /// Otherwise, it returns the entire tree of selections. For example, tree item B (child of item A) is selected, 
        /// but tree item A is tristated, returnMeetFilterReqOnly will return only tree item B, whereas if this flag is
        /// set to false, it will return tree item A (and only tree item A) because its child will be resursively added
        /// to the list of selections.</param>
        /// <param name="considerTristate">Indicates whether or not to consider tristate to mean selected node</param>
        /// <returns>An array of TargetNodes representing all BaseNodeType items that has its 
        /// check box checked off in all of the tree views.</returns>
        public BaseNodeType[] GetCheckBoxSelections(bool returnMeetFilterReqOnly, bool considerTristate)
        {
            // Same order and duplicates as the overload above, passing the tristate choice to each
            // tab.
            var parametersSelections = ParametersTab.GetCheckBoxSelections(returnMeetFilterReqOnly, considerTristate);
            var aliasSelections = AliasTab.GetCheckBoxSelections(returnMeetFilterReqOnly, considerTristate);
            var treeSelections = TreeView.GetCheckBoxSelections(returnMeetFilterReqOnly, considerTristate);

            return parametersSelections
                .Concat(aliasSelections)
                .Concat(treeSelections)
                .ToArray();
        }

        /// <summary>
        /// Sets the BaseNodeTypes that need their check box checked
        /// </summary>
        /// <param name="nodes">list of BaseNodeTypes to be set and check boxed</param>
        public void SetCheckBoxSelections(BaseNodeType[] nodes)
        {
            // The same array goes to every tab, and each tab applies it to its own tree.
            this.AliasTab.SetCheckBoxSelections(nodes);
            this.TreeView.SetCheckBoxSelections(nodes);
            this.ParametersTab.SetCheckBoxSelections(nodes);
        }
    }
}
