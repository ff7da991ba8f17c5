namespace NationalInstruments.VeriStand.SystemStorageUI.WinFormsWrapper
{
    partial class NodeBrowserWF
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
                if (WPFElementHost != null)
                {
                    WPFElementHost.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.WPFElementHost = new System.Windows.Forms.Integration.ElementHost();
            this.SuspendLayout();
            // 
            // WPFElementHost
            // 
            this.WPFElementHost.AutoSize = true;
            this.WPFElementHost.Dock = System.Windows.Forms.DockStyle.Fill;
            this.WPFElementHost.Location = new System.Drawing.Point(0, 0);
            this.WPFElementHost.Name = "WPFElementHost";
            this.WPFElementHost.Size = new System.Drawing.Size(150, 150);
            this.WPFElementHost.TabIndex = 0;
            this.WPFElementHost.Text = "elementHost1";
            this.WPFElementHost.Child = null;
            // 
            // NodeBrowserWF
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.WPFElementHost);
            this.Name = "NodeBrowserWF";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Integration.ElementHost WPFElementHost;
    }
}
