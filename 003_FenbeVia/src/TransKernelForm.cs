/*
 * A WinForms control hosting the translation panel. When it is resized to 340 pixels wide or less,
 * it sends a synthetic left-button release, then raises FuncSetCTPWidth so a subscriber can reset
 * the task pane width.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Runtime.InteropServices;

namespace FenbeVia
{
    public partial class TransKernelForm : UserControl
    {
        const int MOUSEEVENTF_LEFTUP = 0x0004;

        [DllImport("user32", EntryPoint = "mouse_event")]
        static extern int mouse_event(int dwFlags, int dx, int dy, int cButtons, int dwExtraInfo);

        public event SetCustomTaskPaneWidth FuncSetCTPWidth;
        public TransKernelForm()
        {
            InitializeComponent();
        }

        private void TransKernelForm_SizeChanged(object sender, EventArgs e)
        {
            // Widths above 340, or a missing subscriber, leave the resize untouched.
            if (this.Width <= 340 && FuncSetCTPWidth != null)
            {
                mouse_event(MOUSEEVENTF_LEFTUP, 0, 0, 0, 0);
                FuncSetCTPWidth();
            }
        }
    }
}
