using System;
using NationalInstruments.VeriStand.SystemStorage;

namespace NationalInstruments.VeriStand.SystemStorageUI.WinFormsWrapper
{
    public partial class TreeAliasBrowserWF
        : System.Windows.Forms.UserControl, IStorageChannelAndAliasBrowser
    {
        /// The underlying wpf control
        private StorageChannelAndAliasBrowser m_ChanAliasWPFElement;

        [Obsolete("Deprecated. Use OnItemsSelectionChange instead.")]
        public event DOnItemSelectionChange OnItemSelectionChange;

        public event DOnItemsSelectionChange OnItemsSelectionChange;

        public event DOnItemDblClicked OnDblClicked;

        public TreeAliasBrowserWF()
        {
            // InitializeComponent must run first: it creates TreeAliasHost, which the next lines
            // fill with the WPF browser and which Dispose later releases.
            InitializeComponent();


            m_ChanAliasWPFElement = new StorageChannelAndAliasBrowser();
            // The designer leaves the host's Child null, so nothing is shown until the WPF browser
            // is assigned here.
            TreeAliasHost.Child = m_ChanAliasWPFElement;
            // Both WPF events are subscribed once, for the life of this control; the handlers
            // below only re-raise them to the hosting form.
            m_ChanAliasWPFElement.OnItemsSelectionChange += new DOnItemsSelectionChange(m_ChanAliasWPFElement_OnItemsSelectionChange);

            m_ChanAliasWPFElement.OnDblClicked += new DOnItemDblClicked(m_ChanAliasWPFElement_OnDblClicked);
        }

        /// <summary>
        /// Passes the double-clicked node on unchanged.
        /// </summary>
        private void m_ChanAliasWPFElement_OnDblClicked(BaseNodeType dblClickedItem)
        {
            // Skips raising when no handler is attached, since invoking a null delegate throws.
            if (OnDblClicked != null)
            {
                OnDblClicked(dblClickedItem);
            }
        }

        /// <summary>
        /// One WPF selection change raises both public events: the array event first, then the
        /// obsolete single-node event for hosts still subscribed to it.
        /// </summary>
        private void m_ChanAliasWPFElement_OnItemsSelectionChange(BaseNodeType[] selectedItem)
        {
            if (OnItemsSelectionChange != null)
            {
                OnItemsSelectionChange(selectedItem);
            }

            // The obsolete event is checked on its own, so it still fires when only it has a
            // handler.
            if (OnItemSelectionChange != null)
            {
                // The obsolete event receives only the first node of the array; it expects at
                // least one node, since indexing an empty array throws.
                OnItemSelectionChange(selectedItem[0]);
            }
        }

        #region Interface for SystemExplorer

        /// <summary>
        /// the starting node in the browser, usually SystemDefinition is used as the starting node,
        /// </summary>
        public BaseNodeType StartNode
        {
            get
            {
                return m_ChanAliasWPFElement.StartNode;
            }
            set
            {
                m_ChanAliasWPFElement.StartNode = value;
            }
        }

        /// <summary>
        /// Check whether the browser is in multiple selection mode
        /// </summary>
        public bool MultipleSelection
        {
            get
            {
                return m_ChanAliasWPFElement.MultipleSelection;
            }
            set
            {
                m_ChanAliasWPFElement.MultipleSelection = value;
            }
        }

        /// <summary>
        /// Check whether there is a CheckBox associates with each node.
        /// </summary>
        public bool ShowCheckBox
        {
            get
            {
                return m_ChanAliasWPFElement.ShowCheckBox;
            }
            set
            {
                m_ChanAliasWPFElement.ShowCheckBox = value;
            }
        }

        /// <summary>
        /// Get a list of Checked channel, which indicate the user's selection.
        /// </summary>
        /// <param name="returnMeetFilterReqOnly"></param>
        /// <returns></returns>
        public BaseNodeType[] GetCheckBoxSelections(bool returnMeetFilterReqOnly)
        {
            return m_ChanAliasWPFElement.GetCheckBoxSelections(returnMeetFilterReqOnly);
        }

        /// <summary>
        /// Get a list of Checked channel, which indicate the user's selection.
        /// </summary>
        /// <param name="returnMeetFilterReqOnly"></param>
        /// <returns></returns>
        public BaseNodeType[] GetCheckBoxSelections(bool returnMeetFilterReqOnly, bool considerTristate)
        {
            return m_ChanAliasWPFElement.GetCheckBoxSelections(returnMeetFilterReqOnly, considerTristate);
        }
        /// <summary>
        /// Set CheckBox selection. If a node does not meeting the filter requirement (thus not shown in the browser
        /// it is ignored in this check.
        /// </summary>
        /// <param name="nodes"></param>
        public void SetCheckBoxSelections(BaseNodeType[] nodes)
        {
            m_ChanAliasWPFElement.SetCheckBoxSelections(nodes);
        }

        /// <summary>
        /// Expand the tree to the node specified by the GUID
        /// </summary>
        /// <param name="startNode"></param>
        /// <param name="toGUID"></param>
        /// <param name="findAll"></param>
        public void ExpandToGUID(BaseNodeType startNode, string toGUID, bool findAll)
        {
            m_ChanAliasWPFElement.ExpandToGUID(startNode, toGUID, findAll);
        }

        /// <summary>
        /// Release the startNode that was added to the node browser as the root node.
        /// </summary>
        public void ReleaseStartNode()
        {
            m_ChanAliasWPFElement.ReleaseStartNode();
        }

        /// <summary>
        /// this is for backward compatibility. The interface base on this member is deprecatead
        /// </summary>
        public ISystemDefinitionBrowserFilterType DisplayFilter
        {
            set
            {
                m_ChanAliasWPFElement.DisplayFilter = value;
            }
        }

        /// <summary>
        /// get the channel view filter type, normally ParameterOrChannelReferenceType is used. 
        /// </summary>
        public ITraverseNodeFilter ChannelDisplayFilter => m_ChanAliasWPFElement.ChannelDisplayFilter;

        /// <summary>
        /// get the alias view filter type, normally ParameterAliasType is used.
        /// </summary>
        public ITraverseNodeFilter AliasDisplayFilter => m_ChanAliasWPFElement.AliasDisplayFilter;
        /// <summary>
        /// The browser view filter has to set by calling SetDisplayFilter. 
        /// </summary>
        /// <param name="filterType"></param>
        /// <param name="customFilter"></param>
        public void SetSystemDefinitionDisplayFilter(ISystemDefinitionBrowserFilterType filterType, ITraverseNodeFilter customFilter)
        {
            // The one-filter form applies the same filter type and custom filter to both the
            // channel view and the alias view.
            this.SetSystemDefinitionDisplayFilter(filterType, customFilter, filterType, customFilter);
        }

        /// <summary>
        /// The browser view filter has to set by calling SetDisplayFilter. 
        /// </summary>
        /// <param name="channelViewFilterType"></param>
        /// <param name="channelViewCustomFilter"></param>
        /// <param name="aliasViewFilterType"></param>
        /// <param name="aliasViewCustomFilter"></param>
        public void SetSystemDefinitionDisplayFilter(ISystemDefinitionBrowserFilterType channelViewFilterType,
            ITraverseNodeFilter channelViewCustomFilter,
            ISystemDefinitionBrowserFilterType aliasViewFilterType,
            ITraverseNodeFilter aliasViewCustomFilter)
        {
            m_ChanAliasWPFElement.SetSystemDefinitionDisplayFilter(channelViewFilterType, channelViewCustomFilter,
                                                                aliasViewFilterType, aliasViewCustomFilter);
        }

        /// <summary>
        /// Get current selection
        /// </summary>
        /// <param name="meetFilterRequirementOnly">
        /// if true, the return selection meets the filter requirements,
        /// is false param is ignored
        /// </param>
        /// <returns>
        /// user selection
        /// </returns>
        public BaseNodeType GetCurrentSelection(bool meetFilterRequirementOnly)
        {
            return m_ChanAliasWPFElement.GetCurrentSelection(meetFilterRequirementOnly);
        }

        /// <summary>
        /// Get current selection
        /// </summary>
        /// <returns>
        /// user selection
        /// </returns>
        public BaseNodeType[] GetCurrentSelections(bool meetFilterRequirementOnly)
        {
            return m_ChanAliasWPFElement.GetCurrentSelections(meetFilterRequirementOnly);
        }

        /// <summary>
        /// The single-node and multi-node setters are separate calls on the WPF element; this
        /// wrapper does not convert between them.
        /// </summary>
        public void SetCurrentSelection(BaseNodeType newSelection)
        {
            m_ChanAliasWPFElement.SetCurrentSelection(newSelection);
        }

        public void SetCurrentSelections(BaseNodeType[] newSelection)
        {
            m_ChanAliasWPFElement.SetCurrentSelections(newSelection);
        }

        /// <summary>
        /// This function checks whether a node meets the filter criteria, since raw view is not considered.
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public bool IsNodeMeetFilterSelection(BaseNodeType node)
        {
            return m_ChanAliasWPFElement.IsNodeMeetFilterSelection(node);
        }

        /// <summary>
        /// Set browser to be Alias view, this should be called after the DisplayFilter is set
        /// </summary>
        public bool AliasView
        {
            // Reads and writes the WPF element directly; this class keeps no copy of the view
            // mode.
            get
            {
                return m_ChanAliasWPFElement.AliasView;
            }
            set
            {
                m_ChanAliasWPFElement.AliasView = value;

            }
        }

        #endregion
    }//end of class TreeAliasBrowserWF
}
