using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GUILibraryInterfaces.DialogBox;
using HostStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ATV320.Tests
{
    /// <summary>
    /// Builds the host stand-in and plays the user: ticks the named boxes of each dialog shown,
    /// then clicks OK, or Cancel for the dialog id asked.
    /// </summary>
    internal static class TestHost
    {
        public static Host Build(bool online)
        {
            Host host = Host.Build(online);
            host.Functions.MessageShown += form => form.Close();
            return host;
        }

        /// <returns>Each dialog shown, as its id and then its texts.</returns>
        public static List<string> Answer(Host host, string cancelDialogId = null, params string[] check)
        {
            var shown = new List<string>();
            host.Functions.DialogShown += dialog =>
            {
                foreach (Control control in check.SelectMany(name => dialog.Controls.Find(name, true)))
                {
                    if (control is CheckBox)
                    {
                        ((CheckBox)control).Checked = true;
                    }
                    else
                    {
                        ((RadioButton)control).Checked = true;
                    }
                }
                shown.Add(dialog.Tag + ": " + Texts(dialog));
                (Equals(dialog.Tag, cancelDialogId) ? dialog.CommandBar.buttonCancel : dialog.CommandBar.buttonOK).PerformClick();
            };
            return shown;
        }

        private static string Texts(Control control)
        {
            return string.Join(" | ", control.Controls.Cast<Control>().Where(c => !(c is PSCommandBar)).SelectMany(c => new[] { c.Text, Texts(c) }).Where(t => t.Length > 0));
        }
    }
}
