/*
 * Shows system definition errors in a WinForms application by hosting the WPF
 * SystemDefinitionErrorView inside an ElementHost that fills the whole control. The constructor
 * builds the host first, then creates the WPF view, subscribes to its double-click event and sets
 * the view as the host's child. Double-clicks on an error entry are raised again as this control's
 * OnErrorEntryDblClicked event. Attaching and detaching a document is passed straight to the view.
 */
using NationalInstruments.VeriStand.SystemStorageUI.WinFormsWrapper;
using NationalInstruments.VeriStand.SystemStorage;
using System.ComponentModel;
using System.Drawing;

using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

namespace NationalInstruments.VeriStand.SystemStorageUI.WinFormsWrapper
{
    /// <summary>
    /// system defintion error display form for WinForm application
    /// </summary>
    public partial class SystemDefinitionErrorDisplayWinForm : System.Windows.Forms.UserControl, ISystemDefinitionErrorDisplay
    {
        private SystemDefinitionErrorView m_SysDefErrDisplayWPFElement;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Integration.ElementHost SysDefErrHost;

        /// <summary>
        /// InitializeComponent has to run first because it creates SysDefErrHost. Setting Child
        /// before that would dereference a null host.
        /// </summary>
        public SystemDefinitionErrorDisplayWinForm()
        {
            InitializeComponent();
            m_SysDefErrDisplayWPFElement = new SystemDefinitionErrorView();
            m_SysDefErrDisplayWPFElement.OnErrorEntryDblClicked += m_SysDefErrDisplayWPFElement_OnErrorEntryDblClicked;
            SysDefErrHost.Child = m_SysDefErrDisplayWPFElement;
        }

        #region internal event handler

        /// <summary>
        /// Forwards the double-clicked node unchanged. When nothing is subscribed, the null check
        /// means the click is simply dropped.
        /// </summary>
        private void m_SysDefErrDisplayWPFElement_OnErrorEntryDblClicked(BaseNodeType dblClickedItem)
        {
            if (this.OnErrorEntryDblClicked != null)
            {
                this.OnErrorEntryDblClicked(dblClickedItem);
            }
        }

        #endregion internal event handler

        #region ISystemDefinitionErrorDisplay Implementation

        public event DOnItemDblClicked OnErrorEntryDblClicked;

        /// <summary>
        /// attache a document to error viewer
        /// </summary>
        public void AttachDocumentType(DocumentType doc)
        {
            this.m_SysDefErrDisplayWPFElement.AttachDocumentType(doc);
        }

        /// <summary>
        /// detach the document from the error viewer
        /// </summary>
        public void DetachDocumentType()
        {
            this.m_SysDefErrDisplayWPFElement.DetachDocumentType();
        }

        #endregion ISystemDefinitionErrorDisplay Implementation

        /// <summary>
        /// The host is disposed explicitly, and the WPF view is reached only through it. When
        /// disposing is false, only the base class cleanup runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                if (SysDefErrHost != null)
                {
                    SysDefErrHost.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Child is left null here, and the constructor attaches the WPF view afterwards. The host
        /// is docked to fill the control, so the 212x108 size is only the initial size.
        /// </summary>
        private void InitializeComponent()
        {
            this.SysDefErrHost = new System.Windows.Forms.Integration.ElementHost();
            this.SuspendLayout();
            this.SysDefErrHost.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SysDefErrHost.Location = new System.Drawing.Point(0, 0);
            this.SysDefErrHost.Name = "SysDefErrHost";
            this.SysDefErrHost.Size = new System.Drawing.Size(212, 108);
            this.SysDefErrHost.TabIndex = 0;
            this.SysDefErrHost.Text = "elementHost1";
            this.SysDefErrHost.Child = null;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.SysDefErrHost);
            this.Name = "SystemDefinitionErrorDisplayWinForm";
            this.Size = new System.Drawing.Size(212, 108);
            this.ResumeLayout(false);
        }
    }
}
