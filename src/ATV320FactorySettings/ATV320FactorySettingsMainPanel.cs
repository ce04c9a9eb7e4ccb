/*
 * Lets the user pick which parameter groups a factory reset covers and hands the choice back as
 * flag bits. ShowModal stores the caller's option object in a static field, then asks the function
 * manager brick to show the dialog registered under cExeFactorySettingsId. When the user confirms,
 * ValidateDialog records mrOk and FSUpdate turns the five check boxes into bits on that shared
 * option. The CheckedChanged handlers keep "all parameters" exclusive with the specific groups.
 * They also re-check it whenever no box would be checked.
 */
using ArchitectureLayer.Architecture;
using DD.FM.Architecture;
using System;
using System.Windows.Forms;
using ATV320ExeFactorySettings.Properties;

namespace ATV320FactorySettings
{
    /// <summary>
    /// Factory setting reference keeper option data.
    /// </summary>
    public class ATV320FactorySettingOption
    {
        /// <summary>
        /// The Concerned Parameter Value enumeration.
        /// </summary>
        [Flags]
        public enum eConcernedParameters
        {
            /// <summary>
            /// Each group is its own bit, so several can be combined. For example, drive
            /// configuration plus motor control is 0x02 | 0x08 = 0x0A.
            /// </summary>
            cpNone = 0x00,
            cpAllParameters = 0x01,
            cpDriveConf = 0x02,
            cpMotorControl = 0x08,
            cpCommunication = 0x10,
            cpDisplayConf = 0x80,
        }

        /// <summary>
        /// Gets and sets the concerned parameter.
        /// </summary>
        private eConcernedParameters cpConcernedParameters;
        public eConcernedParameters CpConcernedParameters
        {
            get { return cpConcernedParameters; }
            set { cpConcernedParameters = value; }
        }
    }

    /// <summary>
    /// Class containing the panel definition for the ATV320 Factory Setting Main Panel.
    /// </summary>
    public class ATV320FactorySettingsMainPanel : GUILibraryInterfaces.DialogBox.PSDialogBoxStandard
    {
        #region Properties

        /// <summary>
        /// Set by ShowModal from the first user-data item (a new option when that item is not one)
        /// and filled by FSUpdate when the user confirms, so the caller reads the chosen groups
        /// from the object it passed in.
        /// </summary>
        public static ATV320FactorySettingOption ReferenceKeeperFSOption;

        /// <summary>
        /// The functions manager brick path.
        /// </summary>
        private const string cFunctionManagerBrickPath = "ATV320#FunctionModule#FunctionModule.DD.UserFunctions";
 
        /// <summary>
        /// Dialog id passed to DisplayComplexDialogBox to open this panel.
        /// </summary>
        public const string cExeFactorySettingsId = "ExecuteFactorySettingsId";

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.CheckBox cbCommunication;
        private System.Windows.Forms.CheckBox cbMotorControl;
        private System.Windows.Forms.CheckBox cbDriveConfiguration;
        private System.Windows.Forms.CheckBox cbAllParameters;
        private System.Windows.Forms.CheckBox cbDisplayConf;

        /// <summary>
        /// The dialog box result.
        /// </summary>
        public enum ModalResult
        {
            /// <summary>
            /// ShowModal returns mrNone when the brick is not found or returns nothing, and mrError
            /// when its try block throws.
            /// </summary>
            mrCancel = 0,
            mrOk = 1,
            mrNone = 2,
            mrError = 3,
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public ATV320FactorySettingsMainPanel()
        {
            // The designer code leaves cbAllParameters checked, so with these defaults the
            // CheckOptionSelection call below changes nothing.
            InitializeComponent();
            CommandBar.buttonOK.Text = Resources.Launch;
            Title = Resources.FACTORY_SETTINGS_DIALOG_TITLE;
            CommandBar.buttonHelp.Click += buttonHelp_Click;
            CheckOptionSelection();
        }


        private void buttonHelp_Click(object sender, EventArgs e)
        {
            // The help topic comes from the panel's Tag.
            ShowHelp(Tag.ToString());
        }

        #endregion

        #region Methods

        /// <summary>
        /// Displays the factory settings dialog.
        /// </summary>
        public static ModalResult ShowModal(IKernel kernel, object[] userData)
        {
            ModalResult result = ModalResult.mrNone;
            // When the first item is not an ATV320FactorySettingOption, a new one keeps the choice.
            ReferenceKeeperFSOption = userData[0] as ATV320FactorySettingOption ?? new ATV320FactorySettingOption();
            try
            {
                FunctionsManagerBrick brick = kernel.ElementsProvider.GetElement<FunctionsManagerBrick>(cFunctionManagerBrickPath);
                if (brick != null)
                {
                    object[] functionResult = brick.DisplayComplexDialogBox(cExeFactorySettingsId, userData);
                    if (functionResult != null && functionResult.Length > 0)
                    {                        
                        // The first element is unboxed as ModalResult. A value of another type
                        // throws, and the catch turns that into mrError.
                        result = (ModalResult)functionResult[0];
                    }
                    
                }
            }
            catch
            {
                result = ModalResult.mrError;
            }

            return result;
        }


        /// <summary>
        /// Closes the dialog and sends the cancel result.
        /// </summary>
        protected override void CancelOrCloseDialog()
        {
            ((object[])Result)[0] = ModalResult.mrCancel;
        }

        /// <summary>
        /// Closes the dialog and sends the ok result.
        /// </summary>
        protected override bool ValidateDialog()
        {
            ((object[])Result)[0] = ModalResult.mrOk;
            // Runs after mrOk is recorded so the option object carries the chosen groups.
            // CancelOrCloseDialog does not call it.
            FSUpdate();
            return true;
        }

        /// <summary>
        /// Sets designer code to initialize dialog content.
        /// </summary>
        /// <param name="userData">Data to use to initialize dialog content.</param>
        public override void SetUserData(params object[] userData)
        {
            base.SetUserData(userData);
            if ((userData != null) && (userData.Length > 0))
            {
                // A string in the first slot is replaced by the current state of cbAllParameters,
                // so the caller's array then holds a bool there.
                if (userData[0] is string)
                {
                    userData[0] = cbAllParameters.Checked;
                }
            }
            CommandBar.buttonOK.Text = Resources.Launch;
        }

        #endregion
        #region OptionChecking functions

        protected void CheckOptionSelection()
        {
            // Setting Checked here raises cbAllParameters_CheckedChanged. Its
            // CheckAllParameterSelection then finds the other boxes already clear.
            if (cbAllParameters.Checked == false
                && cbDisplayConf.Checked == false
                && cbCommunication.Checked == false
                && cbDriveConfiguration.Checked == false
                && cbMotorControl.Checked == false)
                cbAllParameters.Checked = true;
        }

        protected void CheckAllParameterSelection()
        {
            if (cbAllParameters.Checked == true)
            {
                cbDisplayConf.Checked = false;
                cbCommunication.Checked = false;
                cbDriveConfiguration.Checked = false;
                cbMotorControl.Checked = false;
            }
        }

        /// <summary>
        /// Trace: checking Motor Control while All is checked leaves CheckOptionSelection idle,
        /// then this clears All. All's handler then sees Motor Control checked and changes nothing
        /// more.
        /// </summary>
        protected void UnCheckAllParameter()
        {
            if (cbDisplayConf.Checked == true
                 || cbCommunication.Checked == true
                 || cbDriveConfiguration.Checked == true 
                 || cbMotorControl.Checked == true)
                cbAllParameters.Checked = false;
        }

        public void FSUpdate()
        {
            // Cleared first so bits from an earlier confirmation on the same object do not
            // survive. Display and Communication give 0x80 | 0x10 = 0x90; All alone gives 0x01.
            ReferenceKeeperFSOption.CpConcernedParameters = ATV320FactorySettingOption.eConcernedParameters.cpNone;

            if (cbAllParameters.Checked == true)
                ReferenceKeeperFSOption.CpConcernedParameters = ReferenceKeeperFSOption.CpConcernedParameters | ATV320FactorySettingOption.eConcernedParameters.cpAllParameters;

            if (cbDisplayConf.Checked == true)
                ReferenceKeeperFSOption.CpConcernedParameters = ReferenceKeeperFSOption.CpConcernedParameters | ATV320FactorySettingOption.eConcernedParameters.cpDisplayConf;

            if (cbCommunication.Checked == true)
                ReferenceKeeperFSOption.CpConcernedParameters = ReferenceKeeperFSOption.CpConcernedParameters | ATV320FactorySettingOption.eConcernedParameters.cpCommunication;

            if (cbDriveConfiguration.Checked == true)
                ReferenceKeeperFSOption.CpConcernedParameters = ReferenceKeeperFSOption.CpConcernedParameters | ATV320FactorySettingOption.eConcernedParameters.cpDriveConf;

            if (cbMotorControl.Checked == true)
                ReferenceKeeperFSOption.CpConcernedParameters = ReferenceKeeperFSOption.CpConcernedParameters | ATV320FactorySettingOption.eConcernedParameters.cpMotorControl; 
        }

        /// <summary>
        /// Checking All while other groups are checked clears them. Each cleared box's handler then
        /// finds All checked and does nothing further.
        /// </summary>
        private void cbAllParameters_CheckedChanged(object sender, EventArgs e)
        {
            CheckOptionSelection();
            CheckAllParameterSelection();
        }

        /// <summary>
        /// Unchecking the last checked group makes CheckOptionSelection re-check All first.
        /// UnCheckAllParameter then finds no group checked and leaves All on.
        /// </summary>
        private void cbMotorControl_CheckedChanged(object sender, EventArgs e)
        {
            CheckOptionSelection();
            UnCheckAllParameter();
        }

        private void cbCommunication_CheckedChanged(object sender, EventArgs e)
        {
            CheckOptionSelection();
            UnCheckAllParameter();
        }

        private void cbDriveConfiguration_CheckedChanged(object sender, EventArgs e)
        {
            CheckOptionSelection();
            UnCheckAllParameter();
        }

        private void cbDisplayConf_CheckedChanged(object sender, EventArgs e)
        {
            CheckOptionSelection();
            UnCheckAllParameter();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// cbAllParameters gets Checked = true before its CheckedChanged handler is attached, so no
        /// handler runs while the controls are built.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ATV320FactorySettingsMainPanel));
            this.cbDisplayConf = new System.Windows.Forms.CheckBox();
            this.cbAllParameters = new System.Windows.Forms.CheckBox();
            this.cbDriveConfiguration = new System.Windows.Forms.CheckBox();
            this.cbMotorControl = new System.Windows.Forms.CheckBox();
            this.cbCommunication = new System.Windows.Forms.CheckBox();
            System.Windows.Forms.GroupBox gbMain = new System.Windows.Forms.GroupBox();
            gbMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbMain
            // 
            gbMain.Controls.Add(this.cbDisplayConf);
            gbMain.Controls.Add(this.cbAllParameters);
            gbMain.Controls.Add(this.cbDriveConfiguration);
            gbMain.Controls.Add(this.cbMotorControl);
            gbMain.Controls.Add(this.cbCommunication);
            gbMain.ForeColor = System.Drawing.SystemColors.MenuText;
            resources.ApplyResources(gbMain, "gbMain");
            gbMain.Name = "gbMain";
            gbMain.TabStop = false;
            // 
            // cbDisplayConf
            // 
            resources.ApplyResources(this.cbDisplayConf, "cbDisplayConf");
            this.cbDisplayConf.Name = "cbDisplayConf";
            this.cbDisplayConf.UseVisualStyleBackColor = true;
            this.cbDisplayConf.CheckedChanged += new System.EventHandler(this.cbDisplayConf_CheckedChanged);
            // 
            // cbAllParameters
            // 
            resources.ApplyResources(this.cbAllParameters, "cbAllParameters");
            this.cbAllParameters.Checked = true;
            this.cbAllParameters.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbAllParameters.Name = "cbAllParameters";
            this.cbAllParameters.UseVisualStyleBackColor = true;
            this.cbAllParameters.CheckedChanged += new System.EventHandler(this.cbAllParameters_CheckedChanged);
            // 
            // cbDriveConfiguration
            // 
            resources.ApplyResources(this.cbDriveConfiguration, "cbDriveConfiguration");
            this.cbDriveConfiguration.Name = "cbDriveConfiguration";
            this.cbDriveConfiguration.UseVisualStyleBackColor = true;
            this.cbDriveConfiguration.CheckedChanged += new System.EventHandler(this.cbDriveConfiguration_CheckedChanged);
            // 
            // cbMotorControl
            // 
            resources.ApplyResources(this.cbMotorControl, "cbMotorControl");
            this.cbMotorControl.Name = "cbMotorControl";
            this.cbMotorControl.UseVisualStyleBackColor = true;
            this.cbMotorControl.CheckedChanged += new System.EventHandler(this.cbMotorControl_CheckedChanged);
            // 
            // cbCommunication
            // 
            resources.ApplyResources(this.cbCommunication, "cbCommunication");
            this.cbCommunication.Name = "cbCommunication";
            this.cbCommunication.UseVisualStyleBackColor = true;
            this.cbCommunication.CheckedChanged += new System.EventHandler(this.cbCommunication_CheckedChanged);
            // 
            // ATV320FactorySettingsMainPanel
            // 
            this.Controls.Add(gbMain);
            this.Name = "ATV320FactorySettingsMainPanel";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NONE;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NONE;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NONE;
            resources.ApplyResources(this, "$this");
            this.Title = "FactorySettings";
            this.Controls.SetChildIndex(gbMain, 0);
            gbMain.ResumeLayout(false);
            gbMain.PerformLayout();
            this.ResumeLayout(false);
        }
        
        #endregion

    }
  
}
