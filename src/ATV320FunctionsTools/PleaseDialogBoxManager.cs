/*
 * Shows at most one modeless wait window, titled with the device's name, and later removes it.
 * Launching while a window is open does nothing, and closing disposes the window and clears the
 * field, so the next launch builds a fresh one.
 */
using System.Drawing;
using System.Windows.Forms;
using DD.SysDev.Architecture;

namespace ATV320FunctionsTools
{
    /// <summary>
    /// Shows a modeless "please wait" box while a function works on a device.
    /// </summary>
    public class PleaseDialogBoxManager
    {
        private readonly DeviceBrick device;
        private Form waitDialogBox;

        public PleaseDialogBoxManager(DeviceBrick device)
        {
            this.device = device;
        }

        public void LaunchWaitDialogBox()
        {
            if (waitDialogBox == null)
            {
                waitDialogBox = new Form
                {
                    Text = device?.Name,
                    Size = new Size(300, 100),
                    FormBorderStyle = FormBorderStyle.FixedDialog,
                    ControlBox = false,
                    StartPosition = FormStartPosition.CenterScreen
                };
                waitDialogBox.Controls.Add(new Label { Text = "Please wait...", Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
                waitDialogBox.Show();
                // Show returns at once, and Refresh paints the label immediately, so the text
                // appears even if the caller then keeps the UI thread busy.
                waitDialogBox.Refresh();
            }
        }

        public void CloseWaitDialogBox()
        {
            if (waitDialogBox != null)
            {
                waitDialogBox.Close();
                waitDialogBox.Dispose();
                waitDialogBox = null;
            }
        }
    }
}
