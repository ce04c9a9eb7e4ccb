// Stand-in for the host's GUI library: the standard dialog box with its command bar, the
// widget properties the designer sets, and the generic safety dialog with its messages.
// Plain replacement written for this plug-in; it is not the host's own code.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace GUILibraryInterfaces.Common.PropertyModel
{
    /// <summary>
    /// How a widget property combines with the model.
    /// </summary>
    public enum OperationValue
    {
        None = 0,
        NONE = None,
        Add
    }

    /// <summary>
    /// A widget property bound to a model attribute.
    /// </summary>
    public class PSProperty
    {
        public string AttributeName { get; set; }

        public string AttributeType { get; set; }

        public OperationValue Operation { get; set; }
    }
}

namespace GUILibraryInterfaces.DialogBox
{
    using GUILibraryInterfaces.Common.PropertyModel;

    public enum DialogBoxStyle
    {
        Ok,
        OkCancel
    }

    /// <summary>
    /// The OK, Cancel and Help buttons at the bottom of a dialog.
    /// </summary>
    public class PSCommandBar : FlowLayoutPanel
    {
        public readonly Button buttonOK = new Button { Text = "OK", Name = "buttonOK" };
        public readonly Button buttonCancel = new Button { Text = "Cancel", Name = "buttonCancel" };
        public readonly Button buttonHelp = new Button { Text = "Help", Name = "buttonHelp" };

        public PSCommandBar()
        {
            Dock = DockStyle.Bottom;
            Height = 36;
            FlowDirection = FlowDirection.RightToLeft;
            Controls.AddRange(new Control[] { buttonHelp, buttonCancel, buttonOK });
        }
    }

    /// <summary>
    /// A dialog the functions manager shows in a window: user data in, Result out.
    /// </summary>
    public class PSDialogBoxStandard : UserControl
    {
        private DialogBoxStyle dialogBoxStyle = DialogBoxStyle.OkCancel;

        public PSDialogBoxStandard()
        {
            Size = new Size(428, 194);
            Controls.Add(CommandBar);
        }

        public PSCommandBar CommandBar { get; } = new PSCommandBar();

        public string Title { get; set; }

        public object Result { get; set; }

        /// <summary>
        /// The help topic last asked for.
        /// </summary>
        public string HelpTopic { get; private set; }

        public DialogBoxStyle DialogBoxStyle
        {
            get { return dialogBoxStyle; }
            set
            {
                dialogBoxStyle = value;
                CommandBar.buttonCancel.Visible = value == DialogBoxStyle.OkCancel;
            }
        }

        public PSProperty PSBackColor { get; } = new PSProperty();

        public PSProperty PSVisible { get; } = new PSProperty();

        public PSProperty PSWidgetIdentifer { get; } = new PSProperty();

        public virtual void SetUserData(params object[] userData)
        {
        }

        protected virtual bool ValidateDialog()
        {
            return true;
        }

        protected virtual void CancelOrCloseDialog()
        {
        }

        public void ShowHelp(string topic)
        {
            HelpTopic = topic;
        }

        internal bool Accept()
        {
            return ValidateDialog();
        }

        internal void CancelOrClose()
        {
            CancelOrCloseDialog();
        }
    }
}

namespace GUIDeviceLibrary.SafetyPopup
{
    using GUILibraryInterfaces.Common.PropertyModel;
    using GUILibraryInterfaces.DialogBox;

    public static class SafetyParams
    {
        public enum eSafetyType
        {
            DANGER_MESSAGE,
            WARNING_MESSAGE,
            CAUTION_MESSAGE
        }

        public enum ePopupButtonType
        {
            DCOI,
            OK
        }
    }

    /// <summary>
    /// The body of a safety dialog: hazard, consequence and avoidance texts.
    /// </summary>
    public class SafetyPopupControl : UserControl
    {
        internal readonly Label Hazard = new Label { Dock = DockStyle.Top, Font = new Font(FontFamily.GenericSansSerif, 10, FontStyle.Bold), Height = 28 };
        internal readonly Label Avoidance = new Label { Dock = DockStyle.Top, Height = 80 };
        internal readonly Label Consequence = new Label { Dock = DockStyle.Top, Height = 60 };

        public SafetyPopupControl()
        {
            Controls.AddRange(new Control[] { Consequence, Avoidance, Hazard });
        }

        public PSProperty PSBackColor { get; } = new PSProperty();

        public PSProperty PSVisible { get; } = new PSProperty();

        public PSProperty PSWidgetIdentifer { get; } = new PSProperty();
    }

    /// <summary>
    /// A safety dialog of a given type and buttons.
    /// </summary>
    public class GenericSafetyDialogBox : PSDialogBoxStandard
    {
        protected SafetyPopupControl safetyPopupControl = new SafetyPopupControl { Dock = DockStyle.Fill };

        public GenericSafetyDialogBox(SafetyParams.eSafetyType type, string title, SafetyParams.ePopupButtonType buttons)
        {
            Title = title;
            Controls.Add(safetyPopupControl);
            safetyPopupControl.BringToFront();
            CommandBar.buttonHelp.Visible = false;
        }

        public string StatementOfHazard
        {
            get { return safetyPopupControl.Hazard.Text; }
            set { safetyPopupControl.Hazard.Text = value; }
        }

        public string StatementOfConsequence
        {
            get { return safetyPopupControl.Consequence.Text; }
            set { safetyPopupControl.Consequence.Text = value; }
        }

        public string StatementOfAvoidance
        {
            get { return safetyPopupControl.Avoidance.Text; }
            set { safetyPopupControl.Avoidance.Text = value; }
        }

        public virtual void ChangeUICulture(CultureInfo newCulture)
        {
        }
    }

    /// <summary>
    /// Safety messages by parameter id, read from a safety messages file.
    /// </summary>
    public class SafetyMessages
    {
        public class SafetyCategory
        {
            public string StatementOfConsequence { get; set; }

            public string Title { get; set; }

            public SafetyParams.eSafetyType Type { get; set; }
        }

        public class SafetyParameter
        {
            public string Mnemo { get; set; }

            public string StatementOfAvoidance { get; set; }

            public string StatementOfHazard { get; set; }

            public SafetyCategory Category { get; set; }
        }

        public SafetyMessages(string file)
        {
            XElement root = XDocument.Load(file).Root;
            var categories = root.Elements("Category").ToDictionary(c => (string)c.Attribute("id"), c => new SafetyCategory
            {
                Title = (string)c.Attribute("title"),
                StatementOfConsequence = (string)c.Attribute("consequence"),
                Type = (SafetyParams.eSafetyType)Enum.Parse(typeof(SafetyParams.eSafetyType), (string)c.Attribute("type"))
            });
            foreach (XElement message in root.Elements("Message"))
            {
                SafetyParameters[(string)message.Attribute("parameter")] = new SafetyParameter
                {
                    Mnemo = (string)message.Attribute("parameter"),
                    StatementOfHazard = (string)message.Attribute("hazard"),
                    StatementOfAvoidance = (string)message.Attribute("avoidance"),
                    Category = categories[(string)message.Attribute("category")]
                };
            }
        }

        public Dictionary<string, SafetyParameter> SafetyParameters { get; } = new Dictionary<string, SafetyParameter>();
    }
}
