using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Media;
using NationalInstruments.VeriStand.SystemStorage;

namespace NationalInstruments.VeriStand.SystemStorageUI
{
    // Interaction logic for SystemDefinitionErrorView.xaml
    /// <summary>
    /// UI Control that is basically an error watcher.
    /// </summary>
    public partial class SystemDefinitionErrorView : UserControl, ISystemDefinitionErrorDisplay
    {
        #region Defines

        private SystemStorageWatcher m_errorWatcher;

        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public SystemDefinitionErrorView()
        {
            InitializeComponent();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Attach Document. In this case just an hook to error watcher.
        /// </summary>
        /// <param name="doc"></param>
        public void AttachDocumentType(DocumentType doc)
        {
            // Any earlier watcher is not unhooked here; call DetachDocumentType first or both
            // watchers will update this list.
            m_errorWatcher = doc.StorageWatcher;
            m_errorWatcher.onSystemErrorChangeEvent += m_errorWatcher_onSystemErrorChangeEvent;

            UI_ErrorCollection errors = GetErrorCollectionResource();
            // Send priority with a synchronous Invoke means the list is rebuilt before this method
            // returns, on the collection's own UI thread.
            errors.UIThread.Invoke(DispatcherPriority.Send, (Action)(() =>
            {
                errors.Clear();
                foreach (BaseNodeType bnt in m_errorWatcher.ErrorInSystem)
                {
                    errors.CreateNewErrorEntryForNode(bnt);
                }
            })
            );
        }

        /// <summary>
        /// Detach Document.
        /// </summary>
        public void DetachDocumentType()
        {
            if (m_errorWatcher != null)
            {
                m_errorWatcher.onSystemErrorChangeEvent -= m_errorWatcher_onSystemErrorChangeEvent;

                UI_ErrorCollection errors = GetErrorCollectionResource();
                errors.UIThread.Invoke(DispatcherPriority.Send, (Action)(() =>
                {
                    errors.Clear();
                })
                );
            }
            // Cleared even when nothing was attached, so a second detach is harmless.
            m_errorWatcher = null;
        }
        #endregion

        #region InternalMethods

        /// <summary>
        /// convert UI resource in ErrorCollection object.
        /// </summary>
        private UI_ErrorCollection GetErrorCollectionResource()
        {
            // Data is filled only after the ObjectDataProvider has created its object; a null here
            // makes the later UIThread access throw.
            return (UI_ErrorCollection)((System.Windows.Data.DataSourceProvider)FindResource("ErrorSource")).Data;
        }

        /// <summary>
        /// Error Watcher Event. All UI operation should be called on the original thread, but we are calling dispatcher invoke anyway.
        /// </summary>
        private void m_errorWatcher_onSystemErrorChangeEvent(OnErrorChangeEventArgs args)
        {
            // Unknown action codes are ignored.
            if (args.m_action == OnErrorChangeEventArgs.K_NEW_NODE_IN_ERR_SYSTEM)
            {
                UI_ErrorCollection errors = GetErrorCollectionResource();
                errors.UIThread.Invoke(DispatcherPriority.Send, (Action)(() =>
                {
                    errors.CreateNewErrorEntryForNode(args.m_node);
                })
                );
            }
            else if (args.m_action == OnErrorChangeEventArgs.K_REMOVE_NODE_FROM_ERR_SYSTEM)
            {
                UI_ErrorCollection errors = GetErrorCollectionResource();
                errors.UIThread.Invoke(DispatcherPriority.Send, (Action)(() =>
                {
                    errors.RemoveErrorEntryForNode(args.m_node);
                })
                );

            }
            else if (args.m_action == OnErrorChangeEventArgs.K_REFRESH_NODE_ERR_LIST) // rebuild
            {
                UI_ErrorCollection errors = GetErrorCollectionResource();

                errors.UIThread.Invoke(DispatcherPriority.Send, (Action)(() =>
                {
                    errors.RefreshEntryForNode(args.m_node);
                })
                );
            }
        }

        /// <summary>
        /// Find ListViewItem in up in the hierarchy. Recursion!
        /// </summary>
        private ListViewItem GetParentListViewItem(DependencyObject item)
        {
            if (item != null)
            {
                DependencyObject parent = VisualTreeHelper.GetParent(item);

                // Walks up from the clicked element until a ListViewItem is found; null at the top
                // of the tree means the click was outside any item.
                return parent as ListViewItem ?? GetParentListViewItem(parent);
            }
            return null;
        }
        #endregion

        #region Events
        /// <summary>
        /// Dispach event if user double clicked on one of the error items.
        /// </summary>
        public event DOnItemDblClicked OnErrorEntryDblClicked;

        /// <summary>
        /// mouse dbl click listener for error watcher item
        /// </summary>
        private void ListView_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ListViewItem listViewItem = GetParentListViewItem(e.OriginalSource as DependencyObject);

            if (listViewItem != null)
            {
                // errorEntry is null if the item holds something other than a UI_ErrorEntry, and
                // .Node below would then throw.
                UI_ErrorEntry errorEntry = listViewItem.Content as UI_ErrorEntry;
                if (OnErrorEntryDblClicked != null)
                {
                    OnErrorEntryDblClicked(errorEntry.Node);
                }
            }
        } 
        #endregion
    }
}
