/*
 * Dialog that lets the user pick which of two stored configurations to restore, handing the choice
 * back through static fields. ShowModal loads the two configuration names and CONFMODE into
 * statics, records the mode, and asks the function manager to display the dialog by its id.
 * SetUserData then labels the radio buttons and gates the OK button from those statics, so
 * ShowModal's loading must come first. ValidateDialog writes mrOk into the result and stores the
 * chosen button in checkedConf, which the restore service reads afterwards; cancelling or closing
 * writes mrCancel instead.
 */
using ATV320FactorySettings.CommunicationUtilities;
using DD.FM;
using DD.FM.Architecture;
using GUILibraryInterfaces.Common.PropertyModel;
using GUILibraryInterfaces.DialogBox;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using System;
using System.ComponentModel;
using System.Drawing;

namespace SaveRestoreATV320ConfigurationService.src
{
    public class RestoreFactorySettingsScreen : PSDialogBoxStandard
    {
        /// <summary>
        /// Values are stored into Result[0] as ints and cast back to ModalResult in ShowModal.
        /// </summary>
        public enum ModalResult { mrCancel, mrOk, mrHelp, mrNone, mrError, mrCancelConfirm }
        public enum storageConfiguration
        {
            conf1,
            conf2
        }

        public const string cRestoreFactorySettingsId = "RestoreFactorySettingsId"; 
        /// <summary>
        /// Read by the restore service after the dialog closes. It is updated only on OK, so a
        /// cancel keeps the previous choice, which is conf1 at start.
        /// </summary>
        public static storageConfiguration checkedConf = storageConfiguration.conf1;
        public static FactorySettingsMode factorySettingsMode = FactorySettingsMode.OEM;
        static IAttribute confName1 = null;
        static IAttribute confName2 = null;
        /// <summary>
        /// Public so that the service can check CONFMODE again after the dialog closes.
        /// </summary>
        public static IAttribute confMode = null;

        private static ParametersManagerBrick provider=null;
        
        const string cFunctionManagerBrickPath = "ATV320#FunctionModule#FunctionModule.DD.UserFunctions";
        const string BRICK_PATH = "ATV320#DEV#Drive#DeviceModule.CD.ParameterModel";
        private const string MODEL_PATH = "ATV320#DEV#Drive#DeviceModule.CD.ParameterModel";

        /// <summary>
        /// Returns mrNone when the function manager is missing or the dialog gives no result. It
        /// returns mrError when any lookup throws, such as a missing parameter model leaving
        /// provider null.
        /// </summary>
        public static ModalResult ShowModal(FactorySettingsMode factorySettingMode, ArchitectureLayer.Architecture.IKernel kernel, object[] userData)
        {
            ModalResult result = ModalResult.mrNone;
            try
            {
                //Get DialogBoxManager and display
                FunctionsManagerBrick functionManagerBrick = kernel.ElementsProvider.GetElement<FunctionsManagerBrick>(cFunctionManagerBrickPath);
                provider = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(MODEL_PATH);

                confName1 = provider.parameterManagerPort.GetModel("DeviceParameters").GetConfiguration("CfgConfigNameZoneVar").GetParameter("ConfigurationName").GetAttribute("ConfName1");
                confName2 = provider.parameterManagerPort.GetModel("DeviceParameters").GetConfiguration("CfgConfigNameZoneVar").GetParameter("ConfigurationName").GetAttribute("ConfName2");
                confMode = provider.parameterManagerPort.GetModel("DeviceParameters").GetConfiguration("ConfModeInfo").GetParameter("CONFMODE").GetAttribute("Value");

                // Stored statically because SetUserData reads it to enable or disable OK.
                factorySettingsMode = factorySettingMode;

                if (functionManagerBrick != null)
                {
                    object[] theResult = functionManagerBrick.DisplayComplexDialogBox(cRestoreFactorySettingsId, userData);
                    // Only the first element of the dialog result is used, taken as the
                    // ModalResult.
                    if (theResult != null && theResult.Length > 0)
                        result = (ModalResult)theResult[0];
                }
            }
            catch (Exception)
            {
                result = ModalResult.mrError;
            }

            return result;
        }

        public RestoreFactorySettingsScreen() 
        { 
            InitializeComponent();
           //Necessary to full size the screen
            Dock = System.Windows.Forms.DockStyle.Fill;
            CommandBar.buttonHelp.Click += new EventHandler(buttonHelp_Click);
        }
 
        /// <summary>
        /// Opens help on the topic named by this control's Tag.
        /// </summary>
        private void buttonHelp_Click(object sender, EventArgs e)
        {
            ShowHelp(Tag.ToString());
        }

        /// <summary>
        /// Marks the dialog as accepted and records the choice: radioButton1 checked gives conf1,
        /// and otherwise conf2. Returning true accepts the dialog.
        /// </summary>
        protected override bool ValidateDialog()
        {
            ((object[])Result)[0] = (int)ModalResult.mrOk;
 
            if (radioButton1.Checked)
            {
              RestoreFactorySettingsScreen.checkedConf = storageConfiguration.conf1;
            }
            else
            {
                RestoreFactorySettingsScreen.checkedConf = storageConfiguration.conf2;
            }
            return true;
        }

        /// <summary>
        /// Only the result changes; checkedConf keeps its previous value.
        /// </summary>
        protected override void CancelOrCloseDialog()
        {
            ((object[])Result)[0] = (int)ModalResult.mrCancel;
        }

        public override void SetUserData(params object[] userData)
        {
            base.SetUserData(userData);            
            
            // Each label joins the RestoreInfo text with a stored configuration name; confName1
            // and confName2 must already have been loaded by ShowModal.
            radioButton1.Text = Properties.Resources.RestoreInfo + " " + confName1.AsString();
            radioButton2.Text = Properties.Resources.RestoreInfo + " " + confName2.AsString();
            // The mode gates OK only in SINGLE mode: CUS enables it, OEM disables it, and any
            // other mode leaves it as it was.
            if (confMode.AsString() == "SINGLE")
            {
                switch (factorySettingsMode)
                {
                    case FactorySettingsMode.CUS:
                        CommandBar.buttonOK.Enabled = true;
                        break;
                    case FactorySettingsMode.OEM:
                        CommandBar.buttonOK.Enabled = false;
                        break;
                    default:
                        break;
                }
            }      
        }
        #region Code genéré de sélection du concepteur

        /// <summary> 
        /// Variable nécessaire au concepteur.
        /// </summary>
        private IContainer components = null;

        /// <summary> 
        /// Nettoyage des ressources utilisées.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// radioButton1 starts checked, so conf1 is chosen unless the user switches.
        /// </summary>
        private void InitializeComponent()
        {
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.radioButton2 = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // radioButton1
            // 
            this.radioButton1.AutoSize = true;
            this.radioButton1.Checked = true;
            this.radioButton1.Location = new System.Drawing.Point(142, 31);
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.Size = new System.Drawing.Size(146, 17);
            this.radioButton1.TabIndex = 1;
            this.radioButton1.TabStop = true;
            this.radioButton1.Text = "ReStore in Configuration1";
            this.radioButton1.UseVisualStyleBackColor = true;
            // 
            // radioButton2
            // 
            this.radioButton2.AutoSize = true;
            this.radioButton2.Location = new System.Drawing.Point(142, 78);
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.Size = new System.Drawing.Size(146, 17);
            this.radioButton2.TabIndex = 2;
            this.radioButton2.Text = "ReStore in Configuration2";
            this.radioButton2.UseVisualStyleBackColor = true;
            // 
            // RestoreFactorySettingsScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.radioButton2);
            this.Controls.Add(this.radioButton1);
            this.Name = "RestoreFactorySettingsScreen";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = default(OperationValue);
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = default(OperationValue);
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = default(OperationValue);
            this.Size = new System.Drawing.Size(428, 194);
            this.Controls.SetChildIndex(this.radioButton1, 0);
            this.Controls.SetChildIndex(this.radioButton2, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.RadioButton radioButton1;
        private System.Windows.Forms.RadioButton radioButton2;
        #endregion
    }
}
