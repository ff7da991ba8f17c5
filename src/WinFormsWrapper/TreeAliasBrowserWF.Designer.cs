namespace NationalInstruments.VeriStand.SystemStorageUI.WinFormsWrapper
{
    partial class TreeAliasBrowserWF
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                if (TreeAliasHost != null)
                {
                    TreeAliasHost.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.TreeAliasHost = new System.Windows.Forms.Integration.ElementHost();
            this.SuspendLayout();
            // 
            // TreeAliasHost
            // 
            this.TreeAliasHost.AutoSize = true;
            this.TreeAliasHost.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TreeAliasHost.Location = new System.Drawing.Point(0, 0);
            this.TreeAliasHost.Name = "TreeAliasHost";
            this.TreeAliasHost.Size = new System.Drawing.Size(150, 150);
            this.TreeAliasHost.TabIndex = 0;
            this.TreeAliasHost.Text = "elementHost1";
            this.TreeAliasHost.Child = null;
            // 
            // TreeAliasBrowserWF
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.TreeAliasHost);
            this.Name = "TreeAliasBrowserWF";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Integration.ElementHost TreeAliasHost;
    }
}
