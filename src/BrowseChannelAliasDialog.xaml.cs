using System.Windows;
using NationalInstruments.VeriStand.SystemStorage;

namespace NationalInstruments.VeriStand.SystemStorageUI
{
    /// <summary>
    /// The dialog of the single-node picker: the channel and alias browser, OK and Cancel.
    /// </summary>
    public partial class BrowseChannelAliasDialog : Window
    {
        public BrowseChannelAliasDialog()
        {
            InitializeComponent();
            Cancelled = true;
        }

        /// <summary>
        /// True unless OK was pressed, so closing the window is a cancel.
        /// </summary>
        public bool Cancelled { get; private set; }

        public BaseNodeType SelectedItem { get; private set; }

        public void SetCurrentSelection(BaseNodeType node)
        {
            Browser.SetCurrentSelection(node);
        }

        private void OnOKButtonClick(object sender, RoutedEventArgs e)
        {
            // OK accepts a node only: with none selected the dialog stays open.
            BaseNodeType node = Browser.GetCurrentSelection(true);
            if (node == null)
            {
                return;
            }
            SelectedItem = node;
            Cancelled = false;
            Close();
        }
    }
}
