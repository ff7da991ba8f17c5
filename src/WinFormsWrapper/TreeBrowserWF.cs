/*
 * Lets a WinForms application use the WPF SystemDefinitionBrowser tree by hosting it in an
 * ElementHost docked to fill this control. It implements ISystemDefinitionBrowser by forwarding
 * each member to that single hosted element, which keeps all tree state such as the start node,
 * filters, check boxes and selections. The constructor runs InitializeComponent to create the
 * host, then creates the browser, sets it as the host's child, and subscribes to its
 * selection-change and double-click events. Those events are raised again as this control's
 * events, with the same arguments. DisplayFilter and HeaderText are write-only on this wrapper.
 */
using NationalInstruments.VeriStand.SystemStorageUI.WinFormsWrapper;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

namespace NationalInstruments.VeriStand.SystemStorageUI.WinFormsWrapper
{
    /// <summary>
    /// System definition browser designed for winform application, wrapping SystemDefinitionBrowser
    /// </summary>
    public class TreeBrowserWF : System.Windows.Forms.UserControl, ISystemDefinitionBrowser
    {
        /// <summary>
        /// The single WPF element that every interface member delegates to. It is created once in
        /// the constructor and never replaced.
        /// </summary>
        private SystemDefinitionBrowser m_SysDefBrowserWPFElement;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Integration.ElementHost SysDefBrowserHost;

        /// <summary>
        /// The order matters: SysDefBrowserHost is null until InitializeComponent runs, so the
        /// browser can only be assigned as its child after that.
        /// </summary>
        public TreeBrowserWF()
        {
            this.InitializeComponent();
            m_SysDefBrowserWPFElement = new SystemDefinitionBrowser();
            this.SysDefBrowserHost.Child = m_SysDefBrowserWPFElement;
            m_SysDefBrowserWPFElement.OnTreeItemSelectionChange += m_SysDefBrowserWPFElement_OnTreeItemSelectionChange;
            m_SysDefBrowserWPFElement.OnTreeDblClicked += m_SysDefBrowserWPFElement_OnTreeDblClicked;
        }

        #region internal events handler

        /// <summary>
        /// Re-raises a double-click on a tree node. If no handler is attached, the event is
        /// ignored.
        /// </summary>
        private void m_SysDefBrowserWPFElement_OnTreeDblClicked(SystemStorage.BaseNodeType dblClickedItem)
        {
            if (this.OnTreeDblClicked != null)
            {
                this.OnTreeDblClicked(dblClickedItem);
            }
        }

        /// <summary>
        /// Passes on the array of newly selected nodes exactly as the WPF browser supplied it.
        /// </summary>
        private void m_SysDefBrowserWPFElement_OnTreeItemSelectionChange(SystemStorage.BaseNodeType[] newSelectedItem)
        {
            if (this.OnTreeItemSelectionChange != null)
            {
                this.OnTreeItemSelectionChange(newSelectedItem);
            }
        }
        #endregion internal events handler

        #region ISystemDefinitionBrowser Implementation

        public event DOnItemsSelectionChange OnTreeItemSelectionChange;

        public event DOnItemDblClicked OnTreeDblClicked;

        public SystemStorage.BaseNodeType StartNode
        {
            get { return this.m_SysDefBrowserWPFElement.StartNode; }
            set { this.m_SysDefBrowserWPFElement.StartNode = value; }
        }

        /// <summary>
        /// Hands all three arguments, including findAll, to the WPF browser, which performs the
        /// expansion.
        /// </summary>
        public void ExpandToGUID(SystemStorage.BaseNodeType startNode, string toGUID, bool findAll)
        {
            m_SysDefBrowserWPFElement.ExpandToGUID(startNode, toGUID, findAll);
        }

        public void ReleaseStartNode()
        {
            this.m_SysDefBrowserWPFElement.ReleaseStartNode();
        }

        /// <summary>
        /// This property has no getter, so a filter type set here cannot be read back through this
        /// wrapper.
        /// </summary>
        public ISystemDefinitionBrowserFilterType DisplayFilter
        {
            set { this.m_SysDefBrowserWPFElement.DisplayFilter = value; }
        }

        public SystemStorage.ITraverseNodeFilter AttachedDisplayFilter
        {
            get
            {
                return this.m_SysDefBrowserWPFElement.AttachedDisplayFilter;
            }
        }

        /// <summary>
        /// This overload supplies only a leaf filter.
        /// </summary>
        public void SetSystemDefinitionDisplayFilter
            (ISystemDefinitionBrowserFilterType leafFilterType, SystemStorage.ITraverseNodeFilter leafFilter)
        {
            this.m_SysDefBrowserWPFElement.SetSystemDefinitionDisplayFilter(leafFilterType, leafFilter);
        }

        /// <summary>
        /// This overload adds a separate filter type and filter for branch nodes. Both overloads
        /// pass their arguments through unchanged.
        /// </summary>
        public void SetSystemDefinitionDisplayFilter
             (ISystemDefinitionBrowserFilterType leafFilterType, SystemStorage.ITraverseNodeFilter leafFilter, ISystemDefinitionBrowserFilterType branchFilterType, SystemStorage.ITraverseNodeFilter branchFilter)
        {
            this.m_SysDefBrowserWPFElement.SetSystemDefinitionDisplayFilter(leafFilterType, leafFilter, branchFilterType, branchFilter);
        }

        public void SetNodeDisplayRenderer(INodeRenderer nodeRenderer)
        {
            this.m_SysDefBrowserWPFElement.SetNodeDisplayRenderer(nodeRenderer);
        }

        public bool ShowCheckBox
        {
            get
            {
                return this.m_SysDefBrowserWPFElement.ShowCheckBox;
            }
            set { this.m_SysDefBrowserWPFElement.ShowCheckBox = value; }
        }

        public SystemStorage.BaseNodeType[] GetCheckBoxSelections(bool returnMeetFilterReqOnly)
        {
            return this.m_SysDefBrowserWPFElement.GetCheckBoxSelections(returnMeetFilterReqOnly);
        }

        /// <summary>
        /// Same as the overload above, but also passes considerTristate to the browser.
        /// </summary>
        public SystemStorage.BaseNodeType[] GetCheckBoxSelections(bool returnMeetFilterReqOnly, bool considerTristate)
        {
            return this.m_SysDefBrowserWPFElement.GetCheckBoxSelections(returnMeetFilterReqOnly, considerTristate);
        }

        public void SetCheckBoxSelections(SystemStorage.BaseNodeType[] nodes)
        {
            this.m_SysDefBrowserWPFElement.SetCheckBoxSelections(nodes);
        }

        public SystemStorage.BaseNodeType[] GetCurrentSelections(bool returnMeetFilterReqOnly)
        {
            return this.m_SysDefBrowserWPFElement.GetCurrentSelections(returnMeetFilterReqOnly);
        }

        public void FocusOnNode(SystemStorage.BaseNodeType node)
        {
            this.m_SysDefBrowserWPFElement.FocusOnNode(node);
        }

        /// <summary>
        /// Write-only, so the header text cannot be read back through this wrapper.
        /// </summary>
        public string HeaderText
        {
            set { this.m_SysDefBrowserWPFElement.HeaderText = value; }
        }

        public bool MultipleSelection
        {
            get
            {
                return this.m_SysDefBrowserWPFElement.MultipleSelection;
            }
            set
            {
                this.m_SysDefBrowserWPFElement.MultipleSelection = value;
            }
        }

        public void SetCurrentSelections(SystemStorage.BaseNodeType[] nodes)
        {
            this.m_SysDefBrowserWPFElement.SetCurrentSelections(nodes);
        }

        public bool IsNodeMeetFilterSelection(SystemStorage.BaseNodeType node)
        {
            return this.m_SysDefBrowserWPFElement.IsNodeMeetFilterSelection(node);
        }

        #endregion ISystemDefinitionBrowser Implementation

        /// <summary>
        /// The host is disposed explicitly, and the WPF browser is reached only through it.
        /// Subscriptions on the browser's events are not removed here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
                if (this.SysDefBrowserHost != null)
                {
                    this.SysDefBrowserHost.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Child is left null here, and the constructor attaches the browser afterwards. Dock Fill
        /// means the 507x234 size only matters before the control is laid out.
        /// </summary>
        private void InitializeComponent()
        {
            this.SysDefBrowserHost = new System.Windows.Forms.Integration.ElementHost();
            this.SuspendLayout();
            this.SysDefBrowserHost.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SysDefBrowserHost.Location = new System.Drawing.Point(0, 0);
            this.SysDefBrowserHost.Name = "SysDefBrowserHost";
            this.SysDefBrowserHost.Size = new System.Drawing.Size(507, 234);
            this.SysDefBrowserHost.TabIndex = 0;
            this.SysDefBrowserHost.Text = "elementHost1";
            this.SysDefBrowserHost.Child = null;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.SysDefBrowserHost);
            this.Name = "SystemDefinitionBrowserWinForm";
            this.Size = new System.Drawing.Size(507, 234);
            this.ResumeLayout(false);
        }
    }
}
