using System;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

namespace FenbeVia
{
    public partial class TransKernelForm
    {
        private ElementHost ElementHostObj;
        private System.ComponentModel.IContainer components = null;
        public TransPanel TransPanelObj;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.ElementHostObj = new ElementHost();
            this.TransPanelObj = new TransPanel();
            this.SuspendLayout();
            this.ElementHostObj.Dock = DockStyle.Fill;
            this.ElementHostObj.Location = new System.Drawing.Point(0, 0);
            this.ElementHostObj.Name = "ElementHostObj";
            this.ElementHostObj.Size = new System.Drawing.Size(700, 700);
            this.ElementHostObj.TabIndex = 0;
            this.ElementHostObj.Text = "transPanel";
            this.ElementHostObj.Child = this.TransPanelObj;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.ElementHostObj);
            this.Name = "TransKernelForm";
            this.Size = new System.Drawing.Size(700, 700);
            this.SizeChanged += new EventHandler(this.TransKernelForm_SizeChanged);
            this.ResumeLayout(false);
        }
    }
}
