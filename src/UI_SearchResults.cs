using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Data;
using NationalInstruments.VeriStand.SystemStorage;

namespace NationalInstruments.VeriStand.SystemStorageUI
{
    /// <summary>
    /// One node found by the search.
    /// </summary>
    class UI_SearchEntry
    {
        public UI_SearchEntry(BaseNodeType node)
        {
            Node = node;
        }

        public BaseNodeType Node { get; }
    }

    /// <summary>
    /// The Search Results list. It is filled from a thread-pool thread while SyncObject is held,
    /// and WPF takes the same lock to read it on the UI thread.
    /// </summary>
    class UI_SearchResults : ObservableCollection<UI_SearchEntry>
    {
        public UI_SearchResults()
        {
            BindingOperations.EnableCollectionSynchronization(this, SyncObject);
        }

        public object SyncObject { get; } = new object();

        public void ClearSearchResult()
        {
            Clear();
        }

        /// <summary>
        /// The nodes are taken at once: the caller reuses its list.
        /// </summary>
        public void AddSearchResult(List<BaseNodeType> nodes)
        {
            foreach (BaseNodeType node in nodes)
            {
                Add(new UI_SearchEntry(node));
            }
        }
    }
}
