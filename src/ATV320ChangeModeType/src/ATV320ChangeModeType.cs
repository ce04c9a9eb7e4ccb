using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GUILibraryInterfaces.DialogBox;

namespace ATV320ChangeModeType.src
{
    /// <summary>
    /// Mode selection dialog: the user data in holds the current mode, the result out holds the
    /// chosen one.
    /// </summary>
    public class ATV320ChangeModeType : PSDialogBoxStandard
    {
        private System.ComponentModel.IContainer components;
        private RadioButton radioBtnStandard;
        private RadioButton radioBtnExpert;

        public ATV320ChangeModeType()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Set the runtime user data value as an array of value
        /// </summary>
        /// <param name="userData">Representation as an array of object that contains the runtime datas</param>
        public override void SetUserData(params object[] userData)
        {
            // userData[0] must be a bool (true = standard); the caller passes exactly that.
            if ((bool)userData[0])
            {
                radioBtnStandard.Checked = true;
            }
            else
            {
                radioBtnExpert.Checked = true;
            }

            base.SetUserData(userData);
        }


        /// <summary>
        /// Validate dialog
        /// </summary>
        /// <returns>True, so either mode can be confirmed; the chosen mode goes in the result</returns>
        protected override bool ValidateDialog()
        {
            bool isStandardMode = false;
            // Standard is reported only when its button is checked and expert is not; any other
            // state yields expert.
            if (radioBtnStandard.Checked && !radioBtnExpert.Checked)
            {
                isStandardMode = true;
            }

            ((Object[])this.Result)[0] = isStandardMode;
            return true;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Code généré par le Concepteur de composants

        /// <summary>
        /// Méthode requise pour la prise en charge du concepteur - ne modifiez pas
        /// le contenu de cette méthode avec l'éditeur de code.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ATV320ChangeModeType));
            this.radioBtnStandard = new System.Windows.Forms.RadioButton();
            this.radioBtnExpert = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // radioBtnStandard
            // 
            resources.ApplyResources(this.radioBtnStandard, "radioBtnStandard");
            this.radioBtnStandard.Name = "radioBtnStandard";
            this.radioBtnStandard.TabStop = true;
            this.radioBtnStandard.UseVisualStyleBackColor = true;
            // 
            // radioBtnExpert
            // 
            resources.ApplyResources(this.radioBtnExpert, "radioBtnExpert");
            this.radioBtnExpert.Name = "radioBtnExpert";
            this.radioBtnExpert.TabStop = true;
            this.radioBtnExpert.UseVisualStyleBackColor = true;
            // 
            // ATV320ChangeModeType
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.radioBtnExpert);
            this.Controls.Add(this.radioBtnStandard);
            this.DialogBoxStyle = GUILibraryInterfaces.DialogBox.DialogBoxStyle.OkCancel;
            this.Name = "ChangeModeType";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Add;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Add;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Add;
            this.Controls.SetChildIndex(this.radioBtnStandard, 0);
            this.Controls.SetChildIndex(this.radioBtnExpert, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
