/*
 * Declares the delegate signatures and interfaces that system definition browser controls use to
 * hand node selections and double-clicks back to their hosts. Hosts also use them to set a start
 * node, display filters built from an ISystemDefinitionBrowserFilterType value plus an optional
 * ITraverseNodeFilter, checkbox state and a custom node renderer. The only type here that shows a
 * host-supplied type in its signature is INodeRenderer.
 */
using NationalInstruments.VeriStand.SystemStorage;

namespace NationalInstruments.VeriStand.SystemStorageUI
{
    /// <summary>
    /// Carries the one node that was double-clicked; OnTreeDblClicked, OnDblClicked and
    /// OnErrorEntryDblClicked all use this signature.
    /// </summary>
    public delegate void DOnItemDblClicked(BaseNodeType dblClickedItem);
    /// <summary>
    /// Carries every selected node as an array, for the browsers that declare MultipleSelection.
    /// </summary>
    public delegate void DOnItemsSelectionChange(BaseNodeType[] selectedItems);
    /// <summary>
    /// Single-node form, used only by IStorageSingleNodeBrowser, which exposes one Value rather
    /// than a selection array.
    /// </summary>
    public delegate void DOnItemSelectionChange(BaseNodeType selectedItem);

    /// <summary>
    /// A host passes an implementation through SetNodeDisplayRenderer to supply the WPF StackPanel
    /// shown for a node.
    /// </summary>
    public interface INodeRenderer
    {
        System.Windows.Controls.StackPanel RenderToStackPanel(BaseNodeType node);
    }

    interface ISystemDefinitionBrowser
    {
        event DOnItemsSelectionChange OnTreeItemSelectionChange;
        event DOnItemDblClicked OnTreeDblClicked;

        BaseNodeType StartNode { get; set; }
        void ReleaseStartNode();

        ISystemDefinitionBrowserFilterType DisplayFilter { set; }
        /// <summary>
        /// Each filter type is paired with an ITraverseNodeFilter, which the enum documents as the
        /// custom filter that K_CUSTOM uses; this overload sets only the leaf pair.
        /// </summary>
        void SetSystemDefinitionDisplayFilter(ISystemDefinitionBrowserFilterType leafFilterType, ITraverseNodeFilter leafFilter);
        /// <summary>
        /// Adds a second type-and-filter pair for branch nodes alongside the leaf pair.
        /// </summary>
        void SetSystemDefinitionDisplayFilter(ISystemDefinitionBrowserFilterType leafFilterType, ITraverseNodeFilter leafFilter,
                                            ISystemDefinitionBrowserFilterType branchFilterType, ITraverseNodeFilter branchFilter);
        void SetNodeDisplayRenderer(INodeRenderer nodeRenderer);

        bool ShowCheckBox { get; set; }
        BaseNodeType[] GetCheckBoxSelections(bool returnMeetFilterReqOnly);

        void SetCheckBoxSelections(BaseNodeType[] nodes);

        BaseNodeType[] GetCurrentSelections(bool returnMeetFilterReqOnly);
        void SetCurrentSelections(BaseNodeType[] nodes);

        bool MultipleSelection { get; set; }

        void FocusOnNode(BaseNodeType node);
        string HeaderText { set; }
        bool IsNodeMeetFilterSelection(BaseNodeType node);
    }

    interface IStorageSingleNodeBrowser
    {
        
        event DOnItemSelectionChange OnItemSelectionChange;
        BaseNodeType StartNode { get; set; }
        ISystemDefinitionBrowserFilterType DisplayFilter { set; }
        void SetDisplayFilter(ISystemDefinitionBrowserFilterType filterType, ITraverseNodeFilter customFilter);
        BaseNodeType Value { get; set; }

        bool AliasView { get; set; }

        bool BrowseButton { get; set; }
        void ReleaseStartNode();
        void ShowDialog();
        void CloseDialog();
    }
    
    internal interface IStorageChannelAndAliasBrowser
    {
        event DOnItemsSelectionChange OnItemsSelectionChange;
        event DOnItemDblClicked OnDblClicked;
        BaseNodeType StartNode
        {
            get;
            set;
        }
        void ReleaseStartNode();

        ISystemDefinitionBrowserFilterType DisplayFilter
        {
            set;
        }

        void SetSystemDefinitionDisplayFilter(ISystemDefinitionBrowserFilterType filterType, ITraverseNodeFilter customFilter);

        /// <summary>
        /// Gives the channel view and the alias view their own type-and-filter pairs, where the
        /// overload above takes a single pair.
        /// </summary>
        void SetSystemDefinitionDisplayFilter(ISystemDefinitionBrowserFilterType channelViewFilterType, ITraverseNodeFilter channelViewCustomFilter,
                                    ISystemDefinitionBrowserFilterType aliasViewFilterType, ITraverseNodeFilter aliasViewCustomFilter);
        BaseNodeType GetCurrentSelection(bool meetFilterRequirementOnly);
        BaseNodeType[] GetCurrentSelections (bool returnMeetFilterReqOnly);
        void SetCurrentSelection(BaseNodeType newSelection);
        void SetCurrentSelections(BaseNodeType[] newSelection);

        bool IsNodeMeetFilterSelection(BaseNodeType node);

        bool MultipleSelection { get; set; }
        bool AliasView { get; set; }
        bool ShowCheckBox { get; set; }
        BaseNodeType [] GetCheckBoxSelections(bool returnMeetFilterReqOnly);

        /// <summary>
        /// Same as the overload above, with an extra flag for how tristate checkboxes are counted.
        /// </summary>
        BaseNodeType [] GetCheckBoxSelections(bool returnMeetFilterReqOnly, bool considerTristate);
        void SetCheckBoxSelections (BaseNodeType[] nodes);
    }

    interface ISystemDefinitionErrorDisplay
    {
        event DOnItemDblClicked OnErrorEntryDblClicked;

        /// <summary>
        /// Paired with DetachDocumentType, which takes no argument, so one document is attached at
        /// a time.
        /// </summary>
        void AttachDocumentType(DocumentType doc);
        void DetachDocumentType();
    }
}
