/*
 * Shows the outcome of a save in a dialog displayed by the function manager, built like the
 * restore result screen but with its own id and label. The static ShowModal finds the manager at a
 * fixed path and forwards the user data unchanged under cResultFromSaveId. When the instance
 * receives that data in SetUserData, a string first item replaces the label text. The dialog's own
 * result is discarded, so the caller cannot tell how it was closed.
 */
using DD.FM;
using DD.FM.Architecture;
using GUILibraryInterfaces.Common.PropertyModel;
using GUILibraryInterfaces.DialogBox;
using System.ComponentModel;
using System.Drawing;

namespace SaveRestoreATV320ConfigurationService.src
{
    /// <summary>
    /// Dialog that shows a save result or error text passed in as the first user-data item.
    /// </summary>
    public class ResultFromSaveScreen : PSDialogBoxStandard
    {
        public const string cResultFromSaveId = "ResultFromSaveId";
        /// <summary>
        /// Same path that the restore service and the two other screens use to find the function
        /// manager.
        /// </summary>
        const string cFunctionManagerBrickPath = "ATV320#FunctionModule#FunctionModule.DD.UserFunctions";
        
        /// <summary>
        /// Does nothing if the function manager is not found. The dialog's result is not returned
        /// to the caller.
        /// </summary>
        public static void ShowModal(ArchitectureLayer.Architecture.IKernel kernel, object[] userData)
        {
            //Get DialogBoxManager and display
            FunctionsManagerBrick functionManagerBrick = kernel.ElementsProvider.GetElement<FunctionsManagerBrick>(cFunctionManagerBrickPath);
            if (functionManagerBrick != null)
            {
                functionManagerBrick.DisplayComplexDialogBox(cResultFromSaveId, userData);
            }
        }

        public ResultFromSaveScreen()
        {
            InitializeComponent();
        }
 
        public override void SetUserData(params object[] userData)
        {
            base.SetUserData(userData);

            // The label changes only when the first item is a string. Otherwise it keeps the text
            // from the resources.
            if (userData != null && userData.Length > 0 && userData[0] is string)
            {
                // A null first item fails the is-check, so this assignment never sets a null text.
                this.lblResultFromSave.Text = userData[0] as string;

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
        /// Position, size and default label text come from the resource manager keyed on this type,
        /// not from code. The picture always shows the info image, even when the label holds an
        /// error text.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ResultFromSaveScreen));
            this.lblResultFromSave = new System.Windows.Forms.Label();
            this.resultPictureBox = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.resultPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // lblResultFromSave
            // 
            resources.ApplyResources(this.lblResultFromSave, "lblResultFromSave");
            this.lblResultFromSave.Name = "lblResultFromSave";
            // 
            // resultPictureBox
            // 
            this.resultPictureBox.BackColor = System.Drawing.Color.Transparent;
            this.resultPictureBox.ErrorImage = null;
            this.resultPictureBox.Image = global::SaveRestoreATV320ConfigurationService.Properties.Resources.info;
            resources.ApplyResources(this.resultPictureBox, "resultPictureBox");
            this.resultPictureBox.InitialImage = null;
            this.resultPictureBox.Name = "resultPictureBox";
            this.resultPictureBox.TabStop = false;
            // 
            // ResultFromSaveScreen
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.resultPictureBox);
            this.Controls.Add(this.lblResultFromSave);
            this.DialogBoxStyle = default(GUILibraryInterfaces.DialogBox.DialogBoxStyle);
            this.Name = "ResultFromSaveScreen";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = default(OperationValue);
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = default(OperationValue);
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = default(OperationValue);
            this.Controls.SetChildIndex(this.lblResultFromSave, 0);
            this.Controls.SetChildIndex(this.resultPictureBox, 0);
            ((System.ComponentModel.ISupportInitialize)(this.resultPictureBox)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label lblResultFromSave;
        private System.Windows.Forms.PictureBox resultPictureBox;
        #endregion
    }

}
