/*
 * A WPF user control that shows one system-definition node as text and has a Browse button that
 * opens a modal channel/alias dialog. The display filters, start node and alias flag are only
 * stored here and are handed to a new dialog each time one opens. When the dialog is confirmed,
 * its selection replaces the shown node and OnItemSelectionChange is raised. The shown node lives
 * in the data provider resource reached through CurrentNode, and its truncation length is
 * recomputed from the text area's size using a character cell measured once at construction.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using NationalInstruments.VeriStand.SystemStorage;

namespace NationalInstruments.VeriStand.SystemStorageUI
{
    public partial class StorageSingleNodeBrowser : UserControl, IStorageSingleNodeBrowser
    {
        private double m_charHeight;
        private double m_charWidth;
        private bool m_showAlias;
        private bool m_showButton;
        private BaseNodeType m_startBrowseNode;
        private ITraverseNodeFilter m_filter;
        private ITraverseNodeFilter m_aliasFilter;
        private BrowseChannelAliasDialog m_dialog;

        public StorageSingleNodeBrowser()
        {
            InitializeComponent();
            m_showButton = true;
            this.Browse.Visibility = Visibility.Visible;
            // The sample is two characters wide and two lines tall, so halving its size gives the
            // average width of one character and the height of one line in the PathDisplay font.
            FormattedText sizeDetermineText = new FormattedText("Aa\nAa", System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface(this.PathDisplay.FontFamily.ToString()), this.PathDisplay.FontSize, this.PathDisplay.Foreground);
            m_charWidth = sizeDetermineText.Width / 2;
            m_charHeight = sizeDetermineText.Height / 2;
            // This starting limit holds until the first size change supplies a real one.
            this.CurrentNode.SetTruncatedCharsNumber(40);
            m_dialog = null;
            // The grid is white while enabled and light gray while disabled, so a disabled browser
            // looks greyed out.
            this.IsEnabledChanged += new DependencyPropertyChangedEventHandler(StorageSingleNodeBrowser_IsEnabledChanged);
        }

        void StorageSingleNodeBrowser_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                this.StringGrid.Background = new SolidColorBrush(Colors.White);
            }
            else
            {
                this.StringGrid.Background = new SolidColorBrush(Colors.LightGray);
            }
        }

        private void OnBrowseButtonClick(object sender, RoutedEventArgs e)
        {
            if (sender == this.Browse)
            {
                this.ShowDialog();
            }
        }

        private void PathDisplay_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // roughly calculate the number of characters shown in the textblock
            int height = Math.Max((Convert.ToInt32(e.NewSize.Height / m_charHeight)- 2),1);
            int width = Convert.ToInt32(e.NewSize.Width / m_charWidth);
            int singleRowWidth = width - 3;  // the bracket will lengthen the source, so -3
            // the value is for truncate
            if (height == 1)
            {
                this.CurrentNode.SetTruncatedCharsNumber(singleRowWidth);
            }
            else
            {
                // Every row but the last is taken as one character short. Example: with an 8 by 16
                // cell and a 200 by 64 area, height is 64/16-2=2 and width is 25, so the limit is
                // (2-1)*(25-1)+22=46; a single row would give 22.
                this.CurrentNode.SetTruncatedCharsNumber((height - 1) * (width - 1) + singleRowWidth);
            }
        }

        #region IStorageSingleNodeBrowser members

        public event DOnItemSelectionChange OnItemSelectionChange;

        public BaseNodeType StartNode
        {
            get { return m_startBrowseNode; }
            set
            {
                m_startBrowseNode = value;
            }
        }
        /// <summary>
        /// After this, the next dialog opens with a null start node.
        /// </summary>
        public void ReleaseStartNode()
        {
            this.m_startBrowseNode = null;
        }
        /// <summary>
        /// The setter only; it uses the same filter type for the channel and alias views, with no
        /// custom filter.
        /// </summary>
        public ISystemDefinitionBrowserFilterType DisplayFilter
        {
            set
            {
                this.SetDisplayFilter(value, null);
            }
        }

        public ITraverseNodeFilter ChannelDisplayFilter
        {
            get { return m_filter; }
        }

        public ITraverseNodeFilter AliasDisplayFilter
        {
            get { return m_aliasFilter; }
        }

        public void SetDisplayFilter(ISystemDefinitionBrowserFilterType filterType, ITraverseNodeFilter customFilter)
        {
            SetDisplayFilter(filterType, customFilter, filterType, customFilter);
        }

        /// <summary>
        /// The converted filters are only stored, so they take effect the next time ShowDialog
        /// opens a dialog.
        /// </summary>
        public void SetDisplayFilter(ISystemDefinitionBrowserFilterType channelViewFilterType, ITraverseNodeFilter channelViewCustomFilter,
            ISystemDefinitionBrowserFilterType aliasViewFilterType, ITraverseNodeFilter aliasViewCustomFilter)
        {
            m_filter = SystemDefinitionBrowserFilterType.ConvertFilterTypeToFilterObj(channelViewFilterType, channelViewCustomFilter);
            m_aliasFilter = SystemDefinitionBrowserFilterType.ConvertFilterTypeToFilterAlias(aliasViewFilterType, aliasViewCustomFilter);
        }

        /// <summary>
        /// Both accessors go through the resource object, and setting the value does not raise
        /// OnItemSelectionChange.
        /// </summary>
        public BaseNodeType Value
        {
            get
            {
                return this.CurrentNode.Node;
            }
            set
            {
                this.CurrentNode.SetNewNode(value);
            }
        }
        public bool AliasView
        {
            get
            {
                return this.m_showAlias;
            }
            set { m_showAlias = value; }
        }
        public bool BrowseButton
        {
            get
            {
                return this.m_showButton;
            }
            set
            {
                // The constructor starts with true and Visible, so changing visibility only on an
                // actual change keeps the flag and the button in step.
                if (m_showButton != value)
                {
                    m_showButton = value;
                    if (!m_showButton)
                    {
                        this.Browse.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        this.Browse.Visibility = Visibility.Visible;
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// This blocks until the dialog closes. The field holds the dialog only during this call,
        /// which lets CloseDialog close it from elsewhere, and the Browse button stays disabled so
        /// a second dialog cannot be opened meanwhile.
        /// </summary>
        public void ShowDialog()
        {
            m_dialog = new BrowseChannelAliasDialog();
            m_dialog.Browser.AliasView = this.m_showAlias;
            m_dialog.Browser.SetSystemDefinitionDisplayFilter(SystemDefinitionBrowserFilterType.FullSystemDefinition, m_filter, SystemDefinitionBrowserFilterType.FullSystemDefinition, m_aliasFilter);
            m_dialog.Browser.StartNode = this.m_startBrowseNode;
            m_dialog.SetCurrentSelection(this.CurrentNode.Node);
            m_dialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            this.Browse.IsEnabled = false;
            m_dialog.ShowDialog();
            // On cancel, the shown node stays as it was and no event is raised.
            if (!m_dialog.Cancelled)
            {
                this.CurrentNode.SetNewNode(m_dialog.SelectedItem);
                if (this.OnItemSelectionChange != null)
                {
                    this.OnItemSelectionChange(m_dialog.SelectedItem);
                }
            }
            this.Browse.IsEnabled = true;
            m_dialog = null;
        }

        public void CloseDialog()
        {
            // When no dialog is open the field is null, so the call does nothing.
            if (m_dialog != null)
            {
                m_dialog.Close();
            }
        }
        internal SingleNodeBrowserUIResult CurrentNode
        {
            get
            {
                // The resource is looked up on every access, and FindResource throws if the
                // TextDisplayResource key cannot be found.
                return (SingleNodeBrowserUIResult)((DataSourceProvider)this.FindResource("TextDisplayResource")).Data;
            }
        }
    }
}
