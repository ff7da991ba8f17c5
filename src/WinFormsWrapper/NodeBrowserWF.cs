using NationalInstruments.VeriStand.SystemStorage;
using System.Windows.Controls;

namespace NationalInstruments.VeriStand.SystemStorageUI.WinFormsWrapper
{
    public partial class NodeBrowserWF : System.Windows.Forms.UserControl, IStorageSingleNodeBrowser
    {
        // The underlying wpf control
        private StorageSingleNodeBrowser m_SingleNodeWPFElement;

        public event DOnItemSelectionChange OnItemSelectionChange;

        public NodeBrowserWF()
        {
            // InitializeComponent must run first: it creates WPFElementHost, which the next lines
            // fill with the WPF browser and which Dispose later releases.
            InitializeComponent();

            m_SingleNodeWPFElement = new StorageSingleNodeBrowser();
            // The designer leaves the host's Child null, so nothing is shown until the WPF browser
            // is assigned here.
            WPFElementHost.Child = m_SingleNodeWPFElement;
            // Only the selection event is forwarded; this wrapper offers no double-click event.
            m_SingleNodeWPFElement.OnItemSelectionChange += new DOnItemSelectionChange(m_SingleNodeWPFElement_OnItemSelectionChange);
        }

        private void m_SingleNodeWPFElement_OnItemSelectionChange(BaseNodeType selectedItem)
        {
            // Skips raising when the hosting form has attached no handler, since invoking a null
            // delegate throws.
            if (OnItemSelectionChange != null)
            {
                OnItemSelectionChange(selectedItem);
            }
        }

        #region Interface for SystemExplorer

        /// <summary>
        /// Set browser display filter. 
        /// This interface applys to the browser containg only channels, promoted parameter,
        /// and entire tree should be accessiable, regardless of the filter.
        /// </summary>
        /// <param name="filterType"></param>
        /// <param name="customFilter"></param>
        public void SetDisplayFilter(ISystemDefinitionBrowserFilterType filterType, ITraverseNodeFilter customFilter)
        {
            // The one-filter form applies the same filter type and custom filter to both the
            // channel view and the alias view.
            this.SetDisplayFilter(filterType, customFilter, filterType, customFilter);
        }

        /// <summary>
        /// Set browser display filter for browsers that have more than one views.
        /// The parameters with Channel name is for channel view, with Alias name is for Alias view.
        /// </summary>
        /// <param name="channelViewFilterType"></param>
        /// <param name="channelViewCustomFilter"></param>
        /// <param name="aliasViewFilterType"></param>
        /// <param name="aliasViewCustomFilter"></param>
        public void SetDisplayFilter(ISystemDefinitionBrowserFilterType channelViewFilterType,
                                                        ITraverseNodeFilter channelViewCustomFilter,
                                                        ISystemDefinitionBrowserFilterType aliasViewFilterType,
                                                        ITraverseNodeFilter aliasViewCustomFilter)
        {
            m_SingleNodeWPFElement.SetDisplayFilter(channelViewFilterType, channelViewCustomFilter,
                                                                aliasViewFilterType, aliasViewCustomFilter);
        }

        /// <summary>
        /// Selected Value
        /// </summary>
        public BaseNodeType Value
        {
            // This class keeps no copy of any setting; every property reads and writes the WPF
            // element directly.
            get
            {
                return m_SingleNodeWPFElement.Value;
            }
            set
            {
                m_SingleNodeWPFElement.Value = value;
            }
        }

        /// <summary>
        /// Show the browser dialog
        /// </summary>
        public void ShowDialog()
        {
            m_SingleNodeWPFElement.ShowDialog();
        }

        /// <summary>
        /// Close the browser dialog
        /// </summary>
        public void CloseDialog()
        {
            m_SingleNodeWPFElement.CloseDialog();
        }

        /// <summary>
        /// Specify the starting node in the browser, 
        /// Such node will be duplicated and used as the root of the node browser 
        /// </summary>
        public BaseNodeType StartNode
        {
            get
            {
                return m_SingleNodeWPFElement.StartNode;
            }
            set
            {
                m_SingleNodeWPFElement.StartNode = value;
            }
        }

        /// <summary>
        /// this is for backward compatibility. The interface base on this member is deprecatead
        /// </summary>
        public ISystemDefinitionBrowserFilterType DisplayFilter
        {
            set
            {
                m_SingleNodeWPFElement.DisplayFilter = value;
            }
        }

        /// <summary>
        /// get the channel view filter type, normally ParameterOrChannelReferenceType is used. 
        /// </summary>
        public ITraverseNodeFilter ChannelDisplayFilter => m_SingleNodeWPFElement.ChannelDisplayFilter;

        /// <summary>
        /// get the alias view filter type, normally ParameterAliasType is used.
        /// </summary>
        public ITraverseNodeFilter AliasDisplayFilter => m_SingleNodeWPFElement.AliasDisplayFilter;

        /// <summary>
        /// Set browser to be Alias view, this should be called after the DisplayFilter is set
        /// </summary>
        public bool AliasView
        {
            get
            {
                return m_SingleNodeWPFElement.AliasView;
            }
            set
            {
                m_SingleNodeWPFElement.AliasView = value;

            }
        }

        /// <summary>
        /// Show or hide Browse button;
        /// </summary>
        public bool BrowseButton
        {
            get
            {
                return m_SingleNodeWPFElement.BrowseButton;
            }
            set
            {
                m_SingleNodeWPFElement.BrowseButton = value;
            }
        }

        /// <summary>
        /// Counterpart to setting StartNode; the release itself is done entirely by the WPF
        /// element.
        /// </summary>
        public void ReleaseStartNode()
        {
            m_SingleNodeWPFElement.ReleaseStartNode();
        }

        #endregion
    }//end of class NodeBrowserWF

}
