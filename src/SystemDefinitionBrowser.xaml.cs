using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using NationalInstruments.VeriStand.SystemStorage;
using ListOfNodeType = System.Collections.Generic.List<NationalInstruments.VeriStand.SystemStorage.BaseNodeType>;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Threading;

namespace NationalInstruments.VeriStand.SystemStorageUI
{
    /// <summary>
    /// Interaction logic for SystemDefinitionBrowser.xaml
    /// </summary>
    public partial class SystemDefinitionBrowser : UserControl, ISystemDefinitionBrowser
    {
        #region Private members
        private object m_lastSelectionChangedSender = null;
        private BaseNodeType m_root = null; // root of the system definition
        private ITraverseNodeFilter _leafDisplayFilter=null; // default to no filter
        private ITraverseNodeFilter _branchDisplayFilter = null; // default to no filter
        private INodeRenderer m_nodeRenderer = null; // controller
        private ObservableCollection<TreeViewItem> systemDefinitionTreeItems = new ObservableCollection<TreeViewItem>();
        private bool m_showCheckBox = false; // default is not showing
        private bool m_programmaticSelection = false;
        private TreeViewItem m_shiftSelectStartNode = null;

        // for multiselect
        private HashSet<TreeViewItem> m_multiSelectedNodes;
        private bool m_multiSelectEnabled = false;
        private HashSet<Guid> _expandedNodes = new HashSet<Guid>();
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public SystemDefinitionBrowser()
        {
            InitializeComponent();

            // DataContext is set to this control so the TreeView's ItemsSource binding resolves to
            // SystemDefinitionTreeItems.
            DataContext = this;

            // Initialize the private data members
            m_root = null;
            _leafDisplayFilter = null;
            m_nodeRenderer = new GlyphNameRenderer();
            m_multiSelectedNodes = new HashSet<TreeViewItem>();

            // skip showing the header
            TreeHeader.Text = string.Empty;
            // The header row is hidden until HeaderText sets a non-empty value.
            TreeHeaderRow.Height = new GridLength(0.0);
            m_multiSelectEnabled = false;
            m_showCheckBox = false;
        }

        #region ISystemDefinitionBrowser Implementation
        private void SystemDefinitionBrowser_MouseButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The handler removes itself so the deferred selection runs only once per press, since
            // it was added only for this one release.
            this.MouseLeftButtonUp -= SystemDefinitionBrowser_MouseButtonUp;
            this.MouseRightButtonUp -= SystemDefinitionBrowser_MouseButtonUp;

            if (m_lastSelectionChangedSender != null)
            {
                // By mouse-up the button is no longer pressed, so this call falls through to the
                // plain-click branch and resets the selection to the clicked item.
                HandleSelectionChanged(m_lastSelectionChangedSender);
            }
        }

        private void HandleSelectionChanged(object sender)
        {
            TreeViewItem item = (sender as TreeView).SelectedItem as TreeViewItem;
            if (item == null || GetBaseNodeType(item) == null)
            {
                return;
            }

            // only do something when the user initiated this
            if (!m_programmaticSelection && this.IsLoaded)
            {
                // Ctrl or Shift only counts when multi-select is on. Otherwise a modified click
                // acts like a plain click and replaces the selection.
                if (!IsCtrlKeyPressed && !IsShiftKeyPressed || !m_multiSelectEnabled)
                {
                    // do nothing when right click on multi-selected and self was multi-selected
                    if (Mouse.RightButton == MouseButtonState.Pressed && m_multiSelectedNodes.Contains(item))
                    {
                        // do nothing
                    }
                    else if (Mouse.LeftButton == MouseButtonState.Pressed && m_multiSelectedNodes.Contains(item))
                    {
                        // The sender is stored so the deferred mouse-up can ask the same TreeView
                        // for its selected item.
                        m_lastSelectionChangedSender = sender;
                        this.MouseRightButtonUp += SystemDefinitionBrowser_MouseButtonUp;
                        this.MouseLeftButtonUp += SystemDefinitionBrowser_MouseButtonUp;
                        // do nothing
                    }
                    else
                    {
                        // if Control key is not held down while the change operation occurred, clear everything else

                        ResetMultiselection();
                        AddNodeToMultiselection(item, true);
                    }
                    
                }
                else
                {
                    if (IsCtrlKeyPressed)
                    {

                        if (m_multiSelectedNodes.Contains(item))
                        {
                            RemoveNodeFromMultiselection(item);
                            // The anchor moves to a Ctrl-deselected item, so a following
                            // Shift-click ranges from there.
                            m_shiftSelectStartNode = item;
                        }
                        else
                            AddNodeToMultiselection(item, true);

                    }
                    else
                    {
                        ResetMultiselection();
                        // A Shift range is only built between siblings under the same TreeViewItem
                        // parent. Across parents, or at the top level where Parent is the
                        // TreeView, it falls back to selecting just the clicked item.
                        if (m_shiftSelectStartNode == null || m_shiftSelectStartNode.Parent != item.Parent ||
                            !(m_shiftSelectStartNode.Parent is TreeViewItem))
                        {
                            AddNodeToMultiselection(item, true);
                        }
                        else
                        {
                            TreeViewItem parent = m_shiftSelectStartNode.Parent as TreeViewItem;
                            if ( parent != null)
                            {
                                var children = parent.Items;
                                int startIdx = children.IndexOf(m_shiftSelectStartNode);
                                int endIdx = children.IndexOf(item);
                                // The indices are put in ascending order so a range picked upward
                                // works too. For example, an anchor at 5 and a click at 2 selects
                                // items 2 to 5.
                                if (startIdx > endIdx)
                                {
                                    var tempIdx = startIdx;
                                    startIdx = endIdx;
                                    endIdx = tempIdx;
                                }
                                for (int ivar = startIdx; ivar <= endIdx; ivar++)
                                {
                                    // Range members are added without moving the anchor, so
                                    // repeated Shift-clicks keep ranging from the original start
                                    // node.
                                    AddNodeToMultiselection(children[ivar] as TreeViewItem, false);
                                }
                            }
                        }
                        
                    }
                    
                }
            }
            // triggers the selection change event
            if (OnTreeItemSelectionChange != null)
            {
                List<BaseNodeType> nodes = new List<BaseNodeType>();
                foreach (TreeViewItem selectedItem in m_multiSelectedNodes)
                {
                    nodes.Add(GetBaseNodeType(selectedItem));
                }
                OnTreeItemSelectionChange(nodes.ToArray());
            }
        }

        private void SystemDefinitionTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            HandleSelectionChanged(sender);
        }

        private void RemoveNodeFromMultiselection(TreeViewItem treeItem)
        {
            treeItem.IsSelected = false;
            treeItem.Style = (Style)FindResource("UnSelectedStyle");
            m_multiSelectedNodes.Remove(treeItem);
        }
    
        private void AddNodeToMultiselection(TreeViewItem treeItem, bool isStartNode)
        {
            m_multiSelectedNodes.Add(treeItem);
            treeItem.Style = (Style)FindResource("SelectedStyle");
            if (isStartNode)
            {
                m_shiftSelectStartNode = treeItem;
            }
        }
    

        private void ResetMultiselection()
        {
            foreach (TreeViewItem rmItem in m_multiSelectedNodes)
            {
                rmItem.Style = (Style)FindResource("UnSelectedStyle");
            }
            m_multiSelectedNodes.Clear();
        }
        

        /// <summary>
        /// When the List of TreeViewItems has changed
        /// </summary>
        public ObservableCollection<TreeViewItem> SystemDefinitionTreeItems
        {
            get
            {
                return systemDefinitionTreeItems;
            }
        }

        /// <summary>
        /// On tree item selection changed.
        /// </summary>
        public event DOnItemsSelectionChange OnTreeItemSelectionChange;

        /// <summary>
        /// On tree check-box changed
        /// </summary>
        public event DOnItemsSelectionChange OnTreeCheckboxChange;

        /// <summary>
        /// On Tree Item double clicked
        /// </summary>
        public event DOnItemDblClicked OnTreeDblClicked;

        /// <summary>
        /// Set Browser with the starting System Defintion Node
        /// WARNING: this may take a long time when there are a lot of nodes inside the System Definition tree
        /// </summary>
        public BaseNodeType StartNode
        {
            get { return m_root; }
            set { UpdateStartNode(value); }
        }
        private void UpdateStartNode(BaseNodeType startNode)
        {
            // unregister the startnode
            ReleaseStartNode();

            // assign the new startnode
            m_root = startNode;
            if (m_root != null)
            {
                // add one TreeViewItem under the root display
                TreeViewItem treeRoot = InitializeNewTreeViewItem(m_root);
                SystemDefinitionTreeItems.Add(treeRoot);
                // do not recursively expand to every level,
                // though drill down partially when this function is called.

                // foreach branch under root, expand the first node, and select the first leaf.
                // the root(i.e. system definition), and its first branch(i.e. system definition item type) will be expanded. 
                // The first leaf item under root will be selected and shown in blue.
                BaseNodeType nodeToExpandTo = null;

                //get the first branch under root, will add one "system definition" branch under "root". this is just one layer deep by default

                BaseNodeType[] branches = m_root.GetNodeChildren(false, TraversalMode.CHILD_ONLY);
                // check whether there are branches under root for startNode, usually there is one
                if (branches.Count() != 0)
                {
                    // get leafs under branches[0]
                    BaseNodeType[] leafs = branches[0].GetNodeChildren(false, TraversalMode.CHILD_ONLY);

                    // may not have leafs located under branches[0], mostly there will be leaf, but unlikely
                    if (leafs.Count() != 0)
                    {
                        // get first leaf, which will be selected in blue by default, which means it will be found somewhere in the tree later.
                        nodeToExpandTo = leafs[0];
                    }
                    else
                    {
                        nodeToExpandTo = branches[0];
                    }

                    // The Task only queues Background-priority work onto the dispatcher. That lets
                    // the new root item be laid out before expanding and focusing, which need
                    // generated containers and UpdateLayout.
                    Task expandTask = new Task(() => 
                    {
                        this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                        {
                            // expand the status tree that already expanded
                            if(MaintainExpandedOnRefresh)
                            {
                                // Saved expansion is restored before the first leaf is focused.
                                // This expansion only follows items that are already populated,
                                // because it never loads placeholder children.
                                ExpandTreeFromSavedState(treeRoot);
                            }
                            // expand the first node and highlight it with blue
                            TreeViewItem treeItem = FindNodeInTree(nodeToExpandTo, treeRoot);
                            FocusOnTreeViewItem(treeItem);
                        }));
                    });

                    expandTask.Start();
                }
            }
        }
        
        /// <summary>
        /// Expand to the guid of the tree
        /// </summary>
        public void ExpandToGUID(BaseNodeType startNode, string toGUID, bool findAll)
        {
            // With findAll true, every match is focused in turn, so the last one found stays in
            // view. Matches that the filters hide are silently skipped.
            BaseNodeType[] foundNodes = startNode.FindNodeMatchGUID(toGUID, findAll);
			// WARNING: there may not exist a corresponding custom device within the particular model that expanding to.
            // but the nodes include matching guid anyway. 
			// this expanding node command won't show anything after it peforms. 
            // user needs to expand one layer between the root and this particular startNode in this mapping model.
            if (findAll)
            {
                foreach(BaseNodeType node in foundNodes)
                {
                    FocusOnNode(node);
                }
            }
            else
            {
                if (foundNodes.Length > 0)
                {
                    FocusOnNode(foundNodes[0]);
                }
            }
        }

        /// <summary>
        /// Expand all values inside the tree
        /// </summary>
        public void ExpandAll()
        {
            foreach (TreeViewItem item in SystemDefinitionTreeItems.OfType<TreeViewItem>())
            {
                ExpandTree(item);
            }
        }
        private void ExpandTree(TreeViewItem item)
        {
            // Only items with children are expanded. Placeholder children expand the item but are
            // not loaded here, so the placeholder's own pass changes nothing.
            item.IsExpanded = item.HasItems;
            item.UpdateLayout();

            foreach (TreeViewItem subItem in item.Items.OfType<TreeViewItem>())
            {
                ExpandTree(subItem);
            }
        }

        /// <summary>
        /// Collapse all values inside the tree
        /// </summary>
        public void CollapseAll()
        {
            foreach (TreeViewItem item in SystemDefinitionTreeItems.OfType<TreeViewItem>())
            {
                CollapseTree(item);
            }
        }

        private void CollapseTree(TreeViewItem item)
        {
            foreach (TreeViewItem subItem in item.Items.OfType<TreeViewItem>())
            {
                CollapseTree(subItem);
            }
            item.IsExpanded = false;
            item.UpdateLayout();
        }

        /// <summary>
        /// Release the startnode and remove the whole system definition tree from memory/screen
        /// </summary>
        public void ReleaseStartNode()
        {
            // Expansion has to be saved before the items are cleared. Once cleared, there is
            // nothing left to read.
            if (MaintainExpandedOnRefresh && m_root != null)
            {
                SaveExpandedState();
            }

            m_multiSelectedNodes.Clear();
            m_shiftSelectStartNode = null;
            m_root = null;
            SystemDefinitionTreeItems.Clear();
        }

        /// <summary>
        /// Set Display filter to the tree
        /// set by the filter type will construct the filter
        /// </summary>
        public ISystemDefinitionBrowserFilterType DisplayFilter
        {
            set { SetSystemDefinitionDisplayFilter(value, null);}
        }
        /// <summary>
        /// Only the leaf filter is exposed here. The branch filter cannot be read back.
        /// </summary>
        public ITraverseNodeFilter AttachedDisplayFilter
        {
            get { return _leafDisplayFilter; }
        }

        /// <summary>
        /// Set display filter for the given filterType and direct filter (if filter of the given type is DirectFilter)
        /// </summary>
        /// <param name="leafFilterType">Filter type to use</param>
        /// <param name="leafFilter">Direct filter to be used (only applies if filter type is DirectFilter)</param>
        public void SetSystemDefinitionDisplayFilter(ISystemDefinitionBrowserFilterType leafFilterType, ITraverseNodeFilter leafFilter)
        {
            // when set to display, it means that the filter should only apply to leaf node
            _leafDisplayFilter = SystemDefinitionBrowserFilterType.ConvertFilterTypeToFilterObj(leafFilterType, leafFilter);
        }

        /// <summary>
        /// Set display filter for the given filterType and direct filter (if filter of the given type is DirectFilter)
        /// </summary>
        /// <param name="leafFilterType">Filter type to use</param>
        /// <param name="leafFilter">Direct filter to be used (only applies if filter type is DirectFilter)</param>
        /// <param name="branchFilterType">Filter type to use</param>
        /// <param name="branchFilter">Direct filter to be used (only applies if filter type is DirectFilter)</param>
        public void SetSystemDefinitionDisplayFilter(
            ISystemDefinitionBrowserFilterType leafFilterType, ITraverseNodeFilter leafFilter, 
            ISystemDefinitionBrowserFilterType branchFilterType, ITraverseNodeFilter branchFilter)
        {
            _leafDisplayFilter = SystemDefinitionBrowserFilterType.ConvertFilterTypeToFilterObj(leafFilterType, leafFilter);
            _branchDisplayFilter = SystemDefinitionBrowserFilterType.ConvertFilterTypeToFilterObj(branchFilterType, branchFilter);
        }
        
        /// <summary>
        /// Declare how to display node inside the system definition tree, if not assigned, it renders as type:name
        /// </summary>
        public void SetNodeDisplayRenderer(INodeRenderer nodeRenderer)
        {
            m_nodeRenderer = nodeRenderer;

            // if items already rendered, reset the content of the headerstack panel and the textblock inside
            if (SystemDefinitionTreeItems.Count > 0)
            {
                TreeViewItem treeItem = SystemDefinitionTreeItems[0];
                if (treeItem != null)
                {
                    RerenderTreeViewItem(treeItem);
                }
            }
        }

        /// <summary>
        /// Get/Set - whether to show the checkbox support
        /// </summary>
        public bool ShowCheckBox
        {
            get { return m_showCheckBox; }
            set
            {
                if (m_showCheckBox != value)
                {
                    m_showCheckBox = value;

                    // if items already rendered, reset the content of the headerstack panel and the textblock inside
                    if (SystemDefinitionTreeItems.Count > 0)
                    {
                        TreeViewItem treeItem = SystemDefinitionTreeItems[0];
                        if (treeItem != null)
                        {
                            RerenderTreeViewItem(treeItem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Get all the nodes that's checked.
        /// </summary>
        /// <param name="returnMeetFilterReqOnly">
        /// true: Only return nodes that meets the display requirement
        /// false: Return everything that's being checked
        /// </param>
        /// <returns>Array of checked nodes</returns>
        public BaseNodeType[] GetCheckBoxSelections(bool returnMeetFilterReqOnly)
        {
            return GetCheckBoxSelections(returnMeetFilterReqOnly, false);
        }

        /// <summary>
        /// Get all the nodes that's checked, have option about whether to consider tri-state checkbox.
        /// </summary>
        /// <param name="returnMeetFilterReqOnly">
        /// true: Only return nodes that meets the display requirement
        /// false: Return everything that's being checked
        /// </param>
        /// <param name="considerTristate">
        /// true: the returnMeetFilterReqOnly applies to tristate checkbox nodes as well
        /// false: for tristate checkbox nodes, the return won't be filtered
        /// </param>
        /// <returns>
        /// Array of checked nodes
        /// </returns>
        public BaseNodeType[] GetCheckBoxSelections(bool returnMeetFilterReqOnly, bool considerTristate)
        {
            List<BaseNodeType> checkedItems = new List<BaseNodeType>();
            if (SystemDefinitionTreeItems.Count > 0)
            {
                TreeViewItem parentTreeNode = SystemDefinitionTreeItems[0];
                if (parentTreeNode != null)
                {
                    GetAllCheckBoxItems(parentTreeNode, returnMeetFilterReqOnly, considerTristate, ref checkedItems);
                }
            }
            return checkedItems.ToArray();
        }

        private void GetAllCheckBoxItems(BaseNodeType parentNode, bool returnMeetFilterReqOnly, ref ListOfNodeType itemsChecked)
        {
            GetAllCheckBoxItems(parentNode, returnMeetFilterReqOnly, false, ref itemsChecked);
        }
        private void GetAllCheckBoxItems(BaseNodeType parentNode, bool returnMeetFilterReqOnly, bool considerTristate, ref ListOfNodeType itemsChecked)
        {
            if (returnMeetFilterReqOnly)
            {
                using (TraverseNodes showCheckBoxForNode = new TraverseNodes(TraversalMode.DEPTH_FIRST, parentNode, _leafDisplayFilter))
                {
                    while (showCheckBoxForNode.Next())
                    {
                        // although the expectation here is to return that leaf node, but cannot gurantee that the 
                        // same instance stored here will be referenced by the browser. Therefore, should grab a new instance of 
                        // base node type here; otherwise, the downstream may not work as expected.
                        itemsChecked.Add(showCheckBoxForNode.Current());
                    }
                }
            }
            else
            {
                // partially traversal to make sure all the ones that their given child may meet the meet criteria
                // you can try to check notch filter under single process dut where there's lot of notches and having string header filter to find the items
                IEnumerator<BaseNodeType> chk = parentNode.ChildOnlyEnumerator;
                while (chk.MoveNext())
                {
                    using (TraverseNodes showCheckBoxForNode = new TraverseNodes(TraversalMode.DEPTH_FIRST, chk.Current, _leafDisplayFilter))
                    {
                        if (showCheckBoxForNode.Next())
                        {
                            // there's at least one child matches the criteria.
                            itemsChecked.Add(chk.Current);
                            // move on to next child
                            if (showCheckBoxForNode.Current() != chk.Current || NeedToAddDummyItem(chk.Current))
                            {
                                GetAllCheckBoxItems(chk.Current, returnMeetFilterReqOnly, considerTristate, ref itemsChecked);
                            }
                        }
                    }
                }
            }
        }

        private void GetAllCheckBoxItems(TreeViewItem treeItem, bool returnMeetFilterReqOnly, ref ListOfNodeType itemsChecked)
        {
            GetAllCheckBoxItems(treeItem, returnMeetFilterReqOnly, false, ref itemsChecked);
        }
        private void GetAllCheckBoxItems(TreeViewItem treeItem, bool returnMeetFilterReqOnly, bool considerTristate, ref ListOfNodeType itemsChecked)
        {
            if (treeItem != null)
            {
                CheckBox chkBxState = FindCheckBoxForTreeViewItem(treeItem);
                // an unchecked item has no checked children, skip the whole branch
                if (chkBxState.IsChecked == false)
                {
                    return;
                }

                BaseNodeType node = GetBaseNodeType(treeItem);
                if (chkBxState.IsChecked == true || considerTristate)       // either checkbox is true, or tristate is considered
                {
                    if (returnMeetFilterReqOnly)
                    {
                        if (_leafDisplayFilter == null || _leafDisplayFilter.CheckWithFilter(node))
                        {
                            itemsChecked.Add(node);
                        }
                    }
                    else
                    {
                        itemsChecked.Add(node);
                    }
                }

                // if the given TreeView Item hasn't expanded, that means there's no more child
                if (IsChildDummyItem(treeItem))
                {
                    GetAllCheckBoxItems(node, returnMeetFilterReqOnly, considerTristate, ref itemsChecked);
                }
                else
                {
                    foreach (TreeViewItem subItem in treeItem.Items)
                    {
                        GetAllCheckBoxItems(subItem, returnMeetFilterReqOnly, considerTristate, ref itemsChecked);
                    }
                }
            }
        }

        /// <summary>
        /// Pre-selects the tree according to nodes provided by the user in the array
        /// won't show in blue if they are multiselect enabled
        /// </summary>
        public void SetCheckBoxSelections(BaseNodeType[] nodes)
        {
            if (SystemDefinitionTreeItems.Count > 0)
            {
                TreeViewItem treeRoot = SystemDefinitionTreeItems[0];
                if (treeRoot != null)
                {
                    // remove everything currently checked (in case some change is made to the given array)
                    ChangeChildrenCheckBox(treeRoot, false);

                    // gather all the potential combination that the given nodes may be in:
                    // check the parent layer fist, check them until the 1st layer is set
                    HashSet<BaseNodeType> parentsToCheck = new HashSet<BaseNodeType>();

                    // find the BaseNode in the tree then check the proper entities
                    foreach (BaseNodeType nodeToFind in nodes)
                    {
                        // if the given node doesn't meet the graphing filter, skip it. 
                        if (_leafDisplayFilter != null && _leafDisplayFilter.CheckWithFilter(nodeToFind) == false)
                        {
                            continue;
                        }

                        TreeViewItem tvItem = FindNodeInTree(nodeToFind, treeRoot);
                        if (tvItem != null)
                        {
                            // if selected (inside the preselected list), change the checkbox to true always/no matter what
                            CheckBox chkBx = FindCheckBoxForTreeViewItem(tvItem);
                            chkBx.IsChecked = true;

                            IEnumerator<BaseNodeType> itParent = nodeToFind.TravParentEnumerator;
                            while (itParent.MoveNext())
                            {
                                // can break since the same parent structure already gets handled by this function
                                if (parentsToCheck.Add(itParent.Current) == false)
                                    break;

                                // don't need to check further after found the root (which may be System Definition)
                                // the treeRoot may not be the real root, due to the filtered tree. it's not necessary to get to the 
                                // real root, as long as it's above the tree.
                                if (itParent.Current == GetBaseNodeType(treeRoot))
                                    break;
                            }
                        }
                    }

                    // then we fix the parentsToCheck: according to the size of list, max layer to min layer.
                    // check the parents check-box state considering dummy item
                    List<BaseNodeType> sortedParentsList = parentsToCheck.ToList();
                    // sort: from max layer to the least layer
                    sortedParentsList.Sort(
                        delegate (BaseNodeType node1, BaseNodeType node2)
                        {
                            // Path length is the depth. After sorting and reversing, the deepest
                            // parents come first, so each parent is fixed only after its child
                            // parents have been settled.
                            return node1.NodePathArray.Length.CompareTo(node2.NodePathArray.Length);
                        });
                    sortedParentsList.Reverse();

                    foreach (BaseNodeType parentToCheck in sortedParentsList)
                    {
                        TreeViewItem parentsTvItem = FindNodeInTree(parentToCheck, treeRoot);
                        // Checking or unchecking a box also raises the item handlers, which
                        // already fix the parents. This pass still makes sure every recorded
                        // ancestor agrees with its children.
                        FixNodeWithChildCheckBoxState(parentsTvItem);
                    }
                }
            }
        }

        /// <summary>
        /// Get all the nodes that's selected.
        /// </summary>
        /// <param name="returnMeetFilterReqOnly">
        /// true: Only return nodes that meets the display requirement
        /// false: Return everything that's being checked
        /// </param>
        /// <returns>Array of the selected nodes</returns>
        public BaseNodeType[] GetCurrentSelections(bool returnMeetFilterReqOnly)
        {
            List<BaseNodeType> selectedNodes = new List<BaseNodeType>();
            foreach (TreeViewItem item in m_multiSelectedNodes)
            {
                BaseNodeType node = GetBaseNodeType(item);
                if (returnMeetFilterReqOnly)
                {
                    if (_leafDisplayFilter == null || _leafDisplayFilter.CheckWithFilter(node))
                    {
                        selectedNodes.Add(node);
                    }
                }
                else
                {
                    selectedNodes.Add(node);
                }
            }
            return selectedNodes.ToArray();
        }

        /// <summary>
        /// Set the highlighted nodes in the tree according to the user input
        /// </summary>
        public void SetCurrentSelections(BaseNodeType[] nodes)
        {
            // The styles below belong to the tree items, so a call from another thread is made
            // on the UI thread as a whole.
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => SetCurrentSelections(nodes)));
                return;
            }

            // first, turn off everything
            foreach (TreeViewItem item in m_multiSelectedNodes)
            {
                item.Style = (Style)FindResource("UnSelectedStyle");
            }
            m_multiSelectedNodes.Clear();
            m_shiftSelectStartNode = null;

            // then, find the node and turn the color blue
            if (SystemDefinitionTreeItems.Count > 0)
            {
                SetCurrentSelectionsHelper(nodes);
            }
        }

        private void SetCurrentSelectionsHelper(BaseNodeType[] nodes)
        {
            // This flag keeps setting IsSelected below from being handled as a user click by
            // HandleSelectionChanged.
            m_programmaticSelection = true;
            TreeViewItem treeRoot = SystemDefinitionTreeItems[0];

            // place them in the selectedtreeview
            // turn to blue the selected one
            foreach (BaseNodeType nodeToFind in nodes)
            {
                TreeViewItem treeItem = FindNodeInTree(nodeToFind, treeRoot);
                if (treeItem != null)
                {
                    m_multiSelectedNodes.Add(treeItem);
                    treeItem.Style = (Style)FindResource("SelectedStyle");
                }
            }

            // remove whatever previously selected if there's at least one identifier to reside (due to multiselect settings)
            if (m_multiSelectedNodes.Count > 0)
            {
                // The first item taken from the HashSet becomes the real TreeView selection. Which
                // item that is follows set order, not the order of the nodes array.
                TreeViewItem chosenItem = (m_multiSelectedNodes.ToArray())[0];
                chosenItem.IsSelected = true;
                FocusOnTreeViewItem(chosenItem);
            }
            // otherwise, retain whatever previously selected
            else if (SystemDefinitionTree.SelectedItem != null)
            {
                TreeViewItem treeItem = (SystemDefinitionTree.SelectedItem as TreeViewItem);
                m_multiSelectedNodes.Add(treeItem);
                treeItem.Style = (Style)FindResource("SelectedStyle");
                FocusOnTreeViewItem(treeItem);
            }

            m_programmaticSelection = false;
        }

        /// <summary>
        /// Focus on certain item that's inside the tree
        /// </summary>
        public void FocusOnNode(BaseNodeType node)
        {
            // then, find the node and turn the color blue
            if (SystemDefinitionTreeItems.Count > 0)
            {
                // place them in the selectedtreeview (usually only one assuming we already filtered the tree with filter first)
                // turn to blue the selected one
                TreeViewItem treeItem = FindNodeInTree(node, SystemDefinitionTreeItems[0]);

                if(treeItem != null)
                {
                    FocusOnTreeViewItem(treeItem);
                }
            }
        }

        /// <summary>
        /// Focus on certain item given 
        /// </summary>
        private void FocusOnTreeViewItem(TreeViewItem item)
        {
            if(item != null)
            {
                // traverse all the way to root(exclusive) and expand everything before bringing one into view.
                // this is needed otherwise you can't bring the nth item under the tree into view.
                Stack<TreeViewItem> parents = new Stack<TreeViewItem>();
                TreeViewItem parent = item.Parent as TreeViewItem;
                while (parent != null)
                {
                    parents.Push(parent);

                    parent = parent.Parent as TreeViewItem;
                }

                while(parents.Count >0)
                {
                    TreeViewItem expandingParent = parents.Pop();
                    expandingParent.IsExpanded = true;
                    expandingParent.UpdateLayout();
                }
                item.BringIntoView();
            }
        }

        /// <summary>
        /// Get/Set - whether to allow multiple selection
        /// </summary>
        public bool MultipleSelection
        {
            get { return m_multiSelectEnabled; }
            set
            {
                if (m_multiSelectEnabled != value)
                {
                    // only if the value changes, do something to the previous state
                    if (this.Dispatcher.CheckAccess())
                    {
                        SetMultipleSelectionHelper();
                    }
                    else
                    {
                        // make IsMultipleSelection also working from a seperate thread
                        this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            SetMultipleSelectionHelper();
                        }));
                    }
                }

                m_multiSelectEnabled = value;
            }
        }

        /// <summary>
        /// The helper function to switch between multi-selected to unmulti-selected
        /// </summary>
        private void SetMultipleSelectionHelper()
        {
            // remove everything from being selected first
            foreach (TreeViewItem item in m_multiSelectedNodes)
            {
                // SystemDefinitionTree.SelectedItem may be removed, because at that time selected item is null, but the m_multiSelectedNodes still contains an item..
                if (item != SystemDefinitionTree.SelectedItem)
                {
                    item.Style = (Style)FindResource("UnSelectedStyle");
                }
            }
            m_multiSelectedNodes.Clear();
            m_shiftSelectStartNode = null;

            // then, decide whether select item under SystemDefinitionTree.SelectedItem
            if (SystemDefinitionTree.SelectedItem != null)
            {
                // already exist one selected item, add the multiselect list
                TreeViewItem item = SystemDefinitionTree.SelectedItem as TreeViewItem;
                m_multiSelectedNodes.Add(item);
                item.Style = (Style)FindResource("SelectedStyle");
            }
        }

        /// <summary>
        /// Set the blue header text
        /// </summary>
        public string HeaderText
        {
            set
            {
                if (this.Dispatcher.CheckAccess())
                {
                    SetHeaderTextHelper(value);
                }
                else
                {
                    // make HeaderText also working from a seperate thread
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        SetHeaderTextHelper(value);
                    }));
                }
            }
        }
        private void SetHeaderTextHelper(string value)
        {
            // hide 
            if (value == string.Empty)
            {
                TreeHeaderRow.Height = new GridLength(0.0);
            }
            else
            {
                TreeHeaderRow.Height = new GridLength(1, GridUnitType.Auto);
                TreeHeader.Text = value;
            }
        }

        /// <summary>
        /// Whether the node meets the display requirement or not
        /// </summary>
        public bool IsNodeMeetFilterSelection(BaseNodeType node)
        {
            if (node == null)
            {
                return false;
            }

            // A missing leaf filter means every non-null node passes.
            return _leafDisplayFilter == null || _leafDisplayFilter.CheckWithFilter(node);
        }

        private void RerenderTreeViewItem(TreeViewItem treeItem)
        {
            if (this.Dispatcher.CheckAccess())
            {
                RerenderTreeViewItemFromUIThread(treeItem);
            }
            else
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    RerenderTreeViewItemFromUIThread(treeItem);
                }));
            }
        }
        private void RerenderTreeViewItemFromUIThread(TreeViewItem treeItem)
        {
            BaseNodeType node = GetBaseNodeType(treeItem);
            if (node != null)
            {
                treeItem.Header = CreateHeader(node);
                foreach (TreeViewItem subItem in treeItem.Items)
                {
                    RerenderTreeViewItem(subItem);
                }
            }
        }
        #endregion

        #region Helper functions
        private TreeViewItem InitializeNewTreeViewItem(BaseNodeType node)
        {
            TreeViewItem item = new TreeViewItem()
            {
                Header = CreateHeader(node),
                Tag = node
            };

            // if the node has children, and the filter allows, add/populate
            if (item.Tag != null)
            {
                // trigger the loading of subnode only when expanded
                PopulateOnlyChildrenWithValidItem(item);
            }

            return item;
        }
        private bool NeedToAddDummyItem(BaseNodeType node)
        {
            // 要检查的东西有二层：
            // 1. 该节点有儿子节点 或者没有
            // 2, 有儿子节点的话， 这个儿子节点 要不要出现 ，这用什么来判断
            // 3, 出现的话， 要不要打dummy item。

            // 1. 该节点是否有儿子节点，
            // 2, 此时的 2 3 情况是：如果没有儿子节点，则无法判断儿子节点要出现或存在，也就无法决定要不要打dummy标记。
            // 2"。 如果有儿子节点，则儿子节点是否满足显示条件，不满足显示条件的dummy item 不该打。
            // 3, 如果有儿子节点， 且满足显示条件，那么dummy item 需要打。
            // 通过部分遍历而不是完整遍历来加快速度。

            IEnumerator<BaseNodeType> chk = node.ChildOnlyEnumerator;
            while (chk.MoveNext())
            {
                // The walk stops at the first match found, so the cost is a partial traversal
                // instead of listing the whole subtree.
                using (TraverseNodes showCheckBoxForNode = new TraverseNodes(TraversalMode.DEPTH_FIRST, chk.Current, _leafDisplayFilter))
                {
                    if (showCheckBoxForNode.Next())
                    {
                        // there's at least one child matches the criteria.
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Handler to add all children under the parent tree item, only show items that fit the filter criteria
        /// </summary>
        private void PopulateOnlyChildrenWithValidItem(TreeViewItem parentItem)
        {
            BaseNodeType node = GetBaseNodeType(parentItem);
            CheckBox parentCheckBox = FindCheckBoxForTreeViewItem(parentItem);

            // Children are filtered by the leaf and branch filters and sorted, except for node
            // types listed in NonSortableGUID. A new child inherits the parent's checkbox state,
            // including indeterminate.
            foreach (BaseNodeType tn in node.GetSortedNodeChildren(false, true, XSDCache.theInstance.NonSortableGUID.ToArray(), _leafDisplayFilter, _branchDisplayFilter))	// sub-branches/sub-leaves
            {
                TreeViewItem childItem = CreateTreeViewItemChildUnderParent(parentItem, tn);

                if (parentCheckBox != null)
                {
                    // if parent CheckBox has value, change the state accordingly

                    FindCheckBoxForTreeViewItem(childItem).IsChecked = parentCheckBox.IsChecked;
                }

                // only there's at least one matched children, and this matched children's portion haven't added and traversed entirely
                // I think this should be true: 
                // if grand children is matched, and some of its parents/grand-parent; doesn't match at all, then showCheckBox.Current
                // may not traverse each time. eg: parent doesn't match criteria, won't be added to the tree at all, therefore, 
                // cannot find dummy label there.
                if (NeedToAddDummyItem(tn))
                {
                    AddDummyItemToTreeViewItem(childItem);
                }
            }
        }

        /// <summary>
        /// handler to add a dummy to a node that contains something
        /// </summary>
        private void AddDummyItemToTreeViewItem(TreeViewItem parentItem)
        {
            TreeViewItem subitem = new TreeViewItem();
            subitem.Header = new TextBlock() { Text = "Populating..." };
            subitem.Tag = null; // this makes it dummy

            parentItem.Items.Add(subitem);

            // see if the user clicks the node, then repopulate it after expanding
            parentItem.Expanded += OnExpanded;
        }

        private void OnExpanded(object sender, RoutedEventArgs e)
        {
            TreeViewItem parentItem = sender as TreeViewItem;
            if (parentItem != null)
            {
                // since quote from MSDN: "The collection produced by the call to the GetNodeChildren 
                // method on the System Definition object or on one of its children is evaluated 
                // lazily, with each item in the collection instantiated on demand." 
                // the following loop needs to enumerate the entire child first, which can be a lot of items
                // therefore populate only when expanded. 
                parentItem.Items.Clear();
                PopulateOnlyChildrenWithValidItem(parentItem);
                // one hit, and close forever
                parentItem.Expanded -= OnExpanded;
            }
        }

        /// <summary>
        /// Handler for creating the header of the tree view item (which is stack panel
        /// in this version it is the icon + node name
        /// </summary>
        private StackPanel CreateHeader(BaseNodeType node)
        {
            StackPanel panel;
            if (m_showCheckBox)
            {
                // create a parent the stack panel including whole customize tree view item
                panel = new StackPanel
                {
                    Orientation = Orientation.Horizontal,
                    HorizontalAlignment = HorizontalAlignment.Center
                };

                // The CheckBox must stay the first child of the panel, because
                // FindCheckBoxForTreeViewItem reads Children[0].
                CheckBox checkBox = new CheckBox() { Margin = new Thickness(0, 0, 3, 0) };
                panel.Children.Add(checkBox);
                checkBox.Checked += SystemDefinitionTree_ItemChecked;
                checkBox.Unchecked += SystemDefinitionTree_ItemUnChecked;

                StackPanel renderer = m_nodeRenderer.RenderToStackPanel(node);
                panel.Children.Add(renderer);
            }
            else
            {
                panel = m_nodeRenderer.RenderToStackPanel(node);
            }

            return panel;
        }

        /// <summary>
        /// generate the tree defintion according the given node root
        /// </summary>
        /// <param name="parent">given node root</param>
        /// <returns>the created tree view item</returns>
        private TreeViewItem CreateTreeViewItemChildUnderParent(TreeViewItem parent, BaseNodeType node)
        {
            TreeViewItem treeItem = new TreeViewItem();

            treeItem.Header = CreateHeader(node);
            treeItem.Tag = node; // a BaseNodeType

            parent.Items.Add(treeItem);
            // UpdateLayout makes the child container generate now, so the checkbox and header are
            // available right away to callers such as FindNodeInTree and FocusOnTreeViewItem.
            parent.UpdateLayout();

            return treeItem;
        }

        /// <summary>
        /// Check if the children is the dummy item
        /// </summary>
        private bool IsChildDummyItem(TreeViewItem currTreeViewItem)
        {
            // A child whose Tag is null marks an unopened branch: only a placeholder child has a
            // null Tag, and real children always carry their node. This relies on every child
            // being a TreeViewItem, which holds because only TreeViewItems are ever added.
            return (currTreeViewItem.Items != null &&
                                currTreeViewItem.Items.Count > 0 &&
                                (currTreeViewItem.Items[0] as TreeViewItem).Tag == null);
        }

        /// <summary>
        /// Find node inside the tree upon requested
        /// </summary>
        /// <param name="nodeToFind">node that attempt to find</param>
        /// <param name="startTreeViewItem">start searching from</param>
        private TreeViewItem FindNodeInTree(BaseNodeType nodeToFind, TreeViewItem startTreeViewItem)
        {
            // No1.: Expanded the path to the node (don't need to have callback for the expanding.
            if (nodeToFind == null)
            {
                return null;
            }

            BaseNodeType currentBaseNodeRoot = GetBaseNodeType(startTreeViewItem);     // might be same as nodeToFind, 
            // since sometimes only one checkbox will land in this function and the root of the find node and 
            // the current root will be the same (speical cases).

            // traverse through all the parents until we find the first common parent. NOTE: "common parent" node instance 
            // expanded or finding may be different, but they are corresponding to the same node in system definition 
            // (since we can only use path.)
            ListOfNodeType common2Parents = new ListOfNodeType();
            common2Parents.Add(nodeToFind);
            // The chain of ancestors is built up to the start item's node. Each step is compared
            // by reference, so the start node must be the same instance the search reaches, or the
            // search returns null.
            if (nodeToFind != currentBaseNodeRoot)
            {
                IEnumerator<BaseNodeType> itParent = nodeToFind.TravParentEnumerator;
                while (itParent.MoveNext())
                {
                    common2Parents.Add(itParent.Current);
                    if (itParent.Current == currentBaseNodeRoot)
                        break;
                }
                common2Parents.Reverse(); // reverse it to search from the beginning of root (what we got and common)
            }

            // After the reverse, element 0 is the start node only when it was found among the
            // ancestors. Otherwise the target is not under this start item.
            if (common2Parents[0] == currentBaseNodeRoot)
            {
                TreeViewItem prev = startTreeViewItem;
                common2Parents.RemoveAt(0);
                foreach (BaseNodeType node in common2Parents)
                {
                    if (prev.Items != null)
                    {
                        // check if this previously searched node has non-populated node
                        if (IsChildDummyItem(prev))
                        {
                            // since quote from MSDN: "The collection produced by the call to the GetNodeChildren 
                            // method on the System Definition object or on one of its children is evaluated 
                            // lazily, with each item in the collection instantiated on demand." 
                            // the following loop needs to enumerate the entire child first, which can be a lot of items
                            // therefore populate only when needed. 
                            prev.Items.Clear();
                            PopulateOnlyChildrenWithValidItem(prev);
                            // one hit, and close forever
                            prev.Expanded -= OnExpanded;
                        }

                        // do a forward check, better save the in between nodes
                        bool prevFound = false;
                        foreach (TreeViewItem checkItem in prev.Items)
                        {
                            // Child items are also matched by node reference, so a node instance
                            // created again will not match.
                            if (GetBaseNodeType(checkItem) == node)
                            {
                                prev = checkItem;
                                prevFound = true;
                                break;
                            }
                        }

                        // The search gives up when a link in the path is hidden by the filters.
                        if (!prevFound)
                        {
                            return null;
                        }
                    }
                }

                // now prev is what we've found
                return prev;
            }
            else
            {
                // not found whatsoever
                return null;
            }
        }
        #endregion

        #region TreeView event handler
        /// <summary>
        /// Fire event when tree item get double clicked
        /// </summary>
        private void SystemDefinitionTree_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            TreeViewItem item = GetParentTreeViewItem(e.OriginalSource as DependencyObject);

            if (item != null)
            {
                BaseNodeType node = GetBaseNodeType(item);

                // trigger the browser item double clicked callback (if there's one attached to the event)
                item.Focus();
                // The node comes from the TreeViewItem under the pointer, found from the click
                // source, not from the current selection. Double-clicks outside any item are
                // ignored.
                OnTreeDblClicked?.Invoke(node);
            }
        }

        /// <summary>
        /// Event handler of tree item is being checked
        /// </summary>
        private void SystemDefinitionTree_ItemChecked(object sender, RoutedEventArgs e)
        {
            DependencyObject chkBox = e.OriginalSource as DependencyObject;

            TreeViewItem item = GetParentTreeViewItem(chkBox);
            if (item != null)
            {
                // clean out all the previous checking under the parent
                ChangeChildrenCheckBox(item, true);

                // reset parent status (parent will deselect)
                FixParentsCheckBox(item);
            }

            // trigger the event whenever check box changed
            OnTreeCheckboxChange?.Invoke(GetCheckBoxSelections(true));
        }

        /// <summary>
        /// Event handler of tree item is being UNChecked
        /// </summary>
        private void SystemDefinitionTree_ItemUnChecked(object sender, RoutedEventArgs e)
        {
            DependencyObject chkBox = e.OriginalSource as DependencyObject;

            TreeViewItem item = GetParentTreeViewItem(chkBox);
            if (item != null)
            {
                ChangeChildrenCheckBox(item, false);

                // reset parent status (parent will deselect)
                FixParentsCheckBox(item);
            }

            // trigger the event whenever check box changed
            OnTreeCheckboxChange?.Invoke(GetCheckBoxSelections(true));
        }

        /// <summary>
        /// Handler to change all children checkbox to the same state
        /// </summary>
        private void ChangeChildrenCheckBox(TreeViewItem treeItem, bool checkboxState)
        {
            // if the given TreeView Item hasn't expanded, that means there's no more child
            if (!IsChildDummyItem(treeItem))
            {
                foreach (TreeViewItem subItem in treeItem.Items)
                {
                    CheckBox checkBox = FindCheckBoxForTreeViewItem(subItem);
                    // Recursion happens only when a box actually changes. Setting IsChecked raises
                    // Checked/Unchecked, and that handler runs this method again for the subtree,
                    // so stopping early on unchanged boxes keeps the cascade from repeating
                    // without end.
                    if (checkBox.IsChecked != checkboxState)
                    {
                        checkBox.IsChecked = checkboxState;

                        // apply the same to the node under it
                        ChangeChildrenCheckBox(subItem, checkboxState);
                    }
                }
            }
        }

        /// <summary>
        /// Handler to change all the parent checkbox if everything went unchecked/checked
        /// </summary>
        private void FixParentsCheckBox(TreeViewItem treeItem)
        {
            // GetParentTreeViewItem takes the logical parent first, so for a TreeViewItem this
            // returns the enclosing TreeViewItem and skips the item itself.
            TreeViewItem tviParent = GetParentTreeViewItem(treeItem);
            if (tviParent != null)
            {
                // The walk goes upward only while a parent's state changes. Once a level stays the
                // same, the ancestors above it cannot change either.
                if (FixNodeWithChildCheckBoxState(tviParent))
                {
                    FixParentsCheckBox(tviParent);
                }
            }
        }

        /// <summary>
        ///  Set/Fix the CheckBox state 
        /// </summary>
        /// <param name="treeItem">The treeItem that you want to change based on its children</param>
        /// <returns>
        ///  True  - if its checkbox state is changed
        ///  False - if its checkbox state did not change.
        /// </returns>
        /// <remarks> The semantics of the checkbox for treeview items: treeitemChecked:= All children being Checked</remarks>
        private bool FixNodeWithChildCheckBoxState(TreeViewItem treeItem)
        {
            if (treeItem != null)
            {
                CheckBox chkBxState = FindCheckBoxForTreeViewItem(treeItem);
                bool firstCheck = false;
                bool allChildrenEqual = false;
                int iCountSkip = 0;

                foreach (TreeViewItem subItem in treeItem.Items)
                {
                    CheckBox checkBox = FindCheckBoxForTreeViewItem(subItem);

                    if (iCountSkip == 0)
                    {
                        // set the first value of the flag
                        if (checkBox.IsChecked == null)
                        {
                            // If the first child is already indeterminate, the parent must be
                            // indeterminate too, so the other children need not be read.
                            allChildrenEqual = true;	// its children are also TriState
                            break;
                        }

                        firstCheck = (bool)checkBox.IsChecked;

                        // skip this step next time
                        iCountSkip++;
                    }
                    else
                    {
                        // compare subsequent values 
                        if (checkBox.IsChecked == null)
                        {
                            allChildrenEqual = true;
                        }
                        else
                        {
                            // This flag means "mixed" rather than "equal". It turns true once a
                            // child differs from the first child, and the loop stops there. With
                            // children true, true, false the flag ends true and the parent becomes
                            // indeterminate.
                            allChildrenEqual = checkBox.IsChecked != firstCheck;  // != acts like XOR
                        }

                        if (allChildrenEqual)
                        {
                            break; //kick out checking early	if one mis-match
                        }
                    }
                }

                // then figure out whether the subitem is all checked
                if (allChildrenEqual)
                {
                    if (chkBxState.IsChecked != null)
                    {
                        // children isn't all checked/unchecked, then the parent needs to be tristate
                        chkBxState.IsChecked = null;
                        return true;
                    }
                }
                else
                {
                    // parent needs to be either check/uncheck
                    if (chkBxState.IsChecked != firstCheck)
                    {
                        chkBxState.IsChecked = firstCheck;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Find the corresponding checkbox in the treeview's subitem
        /// </summary>
        private CheckBox FindCheckBoxForTreeViewItem(TreeViewItem item)
        {
            CheckBox chkBoxToFind = null;
            if (m_showCheckBox)
            {
                // This assumes the checkbox header layout from CreateHeader, with the CheckBox as
                // the first child. It returns null when checkboxes are hidden, and callers that
                // dereference the result then need ShowCheckBox to be on.
                chkBoxToFind = (item.Header as StackPanel).Children[0] as CheckBox;
            }
            return chkBoxToFind;
        }
        #endregion

        #region static helper method
        private bool IsCtrlKeyPressed
        {
            get { return Keyboard.Modifiers.HasFlag(ModifierKeys.Control); }
        }

        private bool IsShiftKeyPressed
        {
            get { return Keyboard.Modifiers.HasFlag(ModifierKeys.Shift); }
        }

        /// <summary>
        /// Get the system definition node stored in the tree view item
        /// </summary>
        internal static BaseNodeType GetBaseNodeType(TreeViewItem item)
        {
            return item?.Tag as BaseNodeType;
        }

        /// <summary>
        /// Get the parent tree view item, if it's not a TreeViewItem, then traverse up until finding one
        /// (depending on the UI structure, a Checkbox may not be the child of the TreeViewItem
        /// </summary>
        private TreeViewItem GetParentTreeViewItem(DependencyObject item)
        {
            if (item != null)
            {
                DependencyObject parent = LogicalTreeHelper.GetParent(item);

                // The walk goes up the logical tree until a TreeViewItem is found. A CheckBox sits
                // in a StackPanel header, so it takes more than one step, and null is returned at
                // the top.
                return (parent as TreeViewItem) ?? GetParentTreeViewItem(parent);
            }
            return null;
        }
        #endregion

        #region Expand Tree Pathway and Content
        /// <summary>
        /// Set by user if they'd like refresh to have tree state maintained
        /// </summary>
        public bool MaintainExpandedOnRefresh { get; set; } = false;

        /// <summary>
        /// Save tree's state
        /// </summary>
        private void SaveExpandedState()
        {
            _expandedNodes.Clear();
            SaveExpandedState(SystemDefinitionTreeItems.FirstOrDefault());
            // Placeholder or untagged items map to Guid.Empty, which is removed so it can never
            // match on restore.
            _expandedNodes.Remove(Guid.Empty);
        }

        /// <summary>
        /// Expand the current tree based on all previous tree's expanded node's guid
        /// </summary>
        private void ExpandTreeFromSavedState(TreeViewItem root)
        {
            // Restore only descends through items saved as expanded. Children of collapsed items
            // are never visited.
            if (_expandedNodes.Contains(GetIdentifier(root)))
            {
                root.IsExpanded = true;
                // Cast assumes every child is a TreeViewItem. That holds because only
                // TreeViewItems and placeholder TreeViewItems are ever added.
                foreach (TreeViewItem childItem in root.Items.Cast<TreeViewItem>())
                {
                    ExpandTreeFromSavedState(childItem);
                }
            }
        }

        /// <summary>
        /// Save all the expanded node into the hashset/identifier guid
        /// </summary>
        private void SaveExpandedState(TreeViewItem root)
        {
            if (root?.IsExpanded == true)
            {
                _expandedNodes.Add(GetIdentifier(root));
                foreach (TreeViewItem childItem in root.Items.Cast<TreeViewItem>())
                {
                    SaveExpandedState(childItem);
                }
            }
        }

        /// <summary>
        /// return the empty guid or the guid
        /// </summary>
        private static Guid GetIdentifier(TreeViewItem item)
        {
            // Items with no node, such as placeholders, get Guid.Empty.
            return GetBaseNodeType(item)?.Identifier ?? Guid.Empty;
        }
        #endregion
    }
}
