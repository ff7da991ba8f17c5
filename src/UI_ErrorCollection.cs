using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Threading;
using NationalInstruments.VeriStand.SystemStorage;

namespace NationalInstruments.VeriStand.SystemStorageUI
{
    /// <summary>
    /// One node in error.
    /// </summary>
    class UI_ErrorEntry
    {
        public UI_ErrorEntry(BaseNodeType node)
        {
            Node = node;
        }

        public BaseNodeType Node { get; }
    }

    /// <summary>
    /// The error list: an entry for each node in error. It is changed on UIThread only.
    /// </summary>
    class UI_ErrorCollection : ObservableCollection<UI_ErrorEntry>
    {
        /// <summary>
        /// The dispatcher of the thread that created the collection.
        /// </summary>
        public Dispatcher UIThread { get; } = Dispatcher.CurrentDispatcher;

        public void CreateNewErrorEntryForNode(BaseNodeType node)
        {
            Add(new UI_ErrorEntry(node));
        }

        public void RemoveErrorEntryForNode(BaseNodeType node)
        {
            UI_ErrorEntry entry = this.FirstOrDefault(e => e.Node == node);
            if (entry != null)
            {
                Remove(entry);
            }
        }

        /// <summary>
        /// A new entry in the old one's place, so the list shows the node as it is now.
        /// </summary>
        public void RefreshEntryForNode(BaseNodeType node)
        {
            int index = IndexOf(this.FirstOrDefault(e => e.Node == node));
            if (index >= 0)
            {
                this[index] = new UI_ErrorEntry(node);
            }
        }
    }
}
