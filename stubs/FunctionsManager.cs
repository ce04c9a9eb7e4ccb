// Stand-in for the host's functions manager: it creates the dialogs registered for an id and
// shows them in real windows, shows messages and the host's error panel, keeps the state of
// functions, and runs the registered functions.
// Plain replacement written for this plug-in; it is not the host's own code.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using DD.SysDev.Device;
using GUILibraryInterfaces.DialogBox;

namespace DD.FM
{
    public enum MsgIco
    {
        Information,
        ICO_INFO = Information,
        Warning,
        Error
    }

    public enum MsgStyle
    {
        Modal,
        Modeless,
        STYLE_MODAL = Modal,
        STYLE_MODELESS = Modeless
    }

    public enum MsgBt
    {
        Ok,
        OkCancel,
        BUTTON_OK = Ok
    }

    /// <summary>
    /// How a message box looks.
    /// </summary>
    public class MsgConf
    {
        public MsgConf(MsgIco icon, MsgStyle style, MsgBt buttons, string title)
        {
            Icon = icon;
            Style = style;
            Buttons = buttons;
            Title = title;
        }

        public MsgIco Icon { get; }

        public MsgStyle Style { get; }

        public MsgBt Buttons { get; }

        public string Title { get; }
    }
}

namespace DD.FM.Architecture
{
    using DD.FM;

    /// <summary>
    /// The state of each function, as the plug-in set it.
    /// </summary>
    public class FunctionsProvider
    {
        public Dictionary<string, string> States { get; } = new Dictionary<string, string>();

        public void ChangeFunctionState(string functionGroup, string functionId, string state, string value)
        {
            States[functionGroup + "/" + functionId + "/" + state] = value;
        }
    }

    /// <summary>
    /// The host's own panel that shows an error code.
    /// </summary>
    public class ErrorMessageDisplayPanel : PSDialogBoxStandard
    {
        private readonly Label message = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };

        public ErrorMessageDisplayPanel()
        {
            Controls.Add(message);
            DialogBoxStyle = DialogBoxStyle.Ok;
            Title = "Error";
        }

        public override void SetUserData(params object[] userData)
        {
            message.Text = "Error code: " + string.Join(", ", userData);
        }
    }

    /// <summary>
    /// Dialogs by id, functions by id, and the windows they are shown in.
    /// </summary>
    public class FunctionsManagerBrick
    {
        private readonly IKernel kernel;
        private readonly Dictionary<string, Type> dialogs = new Dictionary<string, Type>();
        private readonly Dictionary<string, KeyValuePair<Type, string>> functions = new Dictionary<string, KeyValuePair<Type, string>>();

        public FunctionsManagerBrick(IKernel kernel)
        {
            this.kernel = kernel;
            RegisterDialog("ErrorMessageDisplayPanel", typeof(ErrorMessageDisplayPanel));
        }

        public FunctionsProvider functionsProvider { get; } = new FunctionsProvider();

        /// <summary>
        /// Raised once a dialog's window is on screen.
        /// </summary>
        public event Action<PSDialogBoxStandard> DialogShown;

        /// <summary>
        /// Raised once a message window is on screen.
        /// </summary>
        public event Action<Form> MessageShown;

        /// <summary>
        /// What was shown, in order: dialog ids with their user data, and messages.
        /// </summary>
        public List<string> Shown { get; } = new List<string>();

        public void RegisterDialog(string dialogId, Type dialogType)
        {
            dialogs[dialogId] = dialogType;
        }

        public void RegisterFunction(string functionId, Type functionType, string ownerPath)
        {
            functions[functionId] = new KeyValuePair<Type, string>(functionType, ownerPath);
        }

        public object[] DisplayComplexDialogBox(string dialogId, object[] userData)
        {
            return Display(dialogId, userData, FormBorderStyle.FixedDialog);
        }

        public object[] DisplayComplexDialogBoxNoBorder(string dialogId, object[] userData)
        {
            return Display(dialogId, userData, FormBorderStyle.None);
        }

        public void DisplayMessageDialogBox(MsgConf configuration, List<string> lines)
        {
            Shown.Add("message " + configuration.Title + ": " + string.Join(" ", lines));
            var form = new Form { Text = configuration.Title, Size = new Size(420, 160), StartPosition = FormStartPosition.CenterScreen };
            var button = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            button.Click += (sender, e) => form.Close();
            form.Controls.Add(new Label { Text = string.Join(Environment.NewLine, lines), Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
            form.Controls.Add(button);
            form.Shown += (sender, e) => MessageShown?.Invoke(form);
            if (configuration.Style == MsgStyle.Modeless)
            {
                form.Show();
            }
            else
            {
                form.ShowDialog();
                form.Dispose();
            }
        }

        /// <summary>
        /// Creates the function registered for id with its owner element, and runs it.
        /// </summary>
        public object[] RunFunction(string functionId, params object[] arguments)
        {
            KeyValuePair<Type, string> function = functions[functionId];
            object owner = kernel.ElementsProvider.GetElement<object>(function.Value);
            var service = (FunctionService)Activator.CreateInstance(function.Key, owner);
            return service.Run(arguments);
        }

        private object[] Display(string dialogId, object[] userData, FormBorderStyle border)
        {
            var dialog = (PSDialogBoxStandard)Activator.CreateInstance(dialogs[dialogId]);
            dialog.Tag = dialogId;
            dialog.Result = new object[1];
            dialog.SetUserData(userData);
            Shown.Add("dialog " + dialogId + (userData == null ? "" : ": " + string.Join(", ", userData)));
            bool validated = false;
            using (var form = new Form { Text = dialog.Title ?? dialogId, FormBorderStyle = border, StartPosition = FormStartPosition.CenterScreen })
            {
                form.ClientSize = new Size(Math.Max(dialog.Width, 300), dialog.Height + dialog.CommandBar.Height);
                dialog.Dock = DockStyle.Fill;
                form.Controls.Add(dialog);
                dialog.CommandBar.buttonOK.Click += (sender, e) =>
                {
                    validated = true;
                    dialog.Accept();
                    form.Close();
                };
                dialog.CommandBar.buttonCancel.Click += (sender, e) => form.Close();
                form.FormClosing += (sender, e) =>
                {
                    if (!validated)
                    {
                        dialog.CancelOrClose();
                    }
                };
                form.Shown += (sender, e) => DialogShown?.Invoke(dialog);
                form.ShowDialog();
            }
            return dialog.Result as object[];
        }
    }
}
