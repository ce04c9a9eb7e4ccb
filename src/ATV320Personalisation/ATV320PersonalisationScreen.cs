/*
 * A confirmation dialog for the personalisation download, displayed through the functions manager
 * found at its element path. The dialog writes its outcome into the first slot of its Result
 * array: ValidateDialog writes mrOk and CancelOrCloseDialog writes mrCancel. ShowModal reads that
 * slot back as a ModalResult.
 */
using System;
using ArchitectureLayer.Architecture;
using DD.FM.Architecture;
using GUILibraryInterfaces.DialogBox;

namespace ATV320Personalisation
{
    /// <summary>
    /// Asks the user to confirm the download of the personalisation to the drive.
    /// </summary>
    public class ATV320PersonalisationScreen : PSDialogBoxStandard
    {
        /// <summary>
        /// The id under which ShowModal asks the functions manager to display this dialog.
        /// </summary>
        public const string cPersonalisationScreenId = "ATV320PersonalisationScreenId";
        private const string cFunctionManagerBrickPath = "ATV320#FunctionModule#FunctionModule.DD.UserFunctions";

        /// <summary>
        /// The dialog box result.
        /// </summary>
        public enum ModalResult
        {
            mrCancel = 0,
            mrOk = 1,
            mrNone = 2,
            mrError = 3,
        }

        private System.Windows.Forms.Label lblQuestion;

        public ATV320PersonalisationScreen()
        {
            InitializeComponent();
            CommandBar.buttonHelp.Click += buttonHelp_Click;
        }

        private void buttonHelp_Click(object sender, EventArgs e)
        {
            // Tag must hold the help topic; a null Tag throws here.
            ShowHelp(Tag.ToString());
        }

        /// <summary>
        /// Shows the screen through the functions manager; mrNone when it is not found, mrError
        /// when the display fails.
        /// </summary>
        public static ModalResult ShowModal(IKernel kernel, object[] userData)
        {
            // Stays mrNone when the functions manager is not found, or when it returns no result
            // or a null first element.
            ModalResult result = ModalResult.mrNone;
            try
            {
                FunctionsManagerBrick brick = kernel.ElementsProvider.GetElement<FunctionsManagerBrick>(cFunctionManagerBrickPath);
                if (brick != null)
                {
                    object[] functionResult = brick.DisplayComplexDialogBox(cPersonalisationScreenId, userData);
                    if (functionResult != null && functionResult.Length > 0 && functionResult[0] != null)
                    {
                        // An element of another type makes the cast throw, and the catch turns
                        // that into mrError.
                        result = (ModalResult)functionResult[0];
                    }
                }
            }
            catch (Exception)
            {
                result = ModalResult.mrError;
            }
            return result;
        }

        protected override bool ValidateDialog()
        {
            ((object[])Result)[0] = ModalResult.mrOk;
            return true;
        }

        protected override void CancelOrCloseDialog()
        {
            ((object[])Result)[0] = ModalResult.mrCancel;
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ATV320PersonalisationScreen));
            this.lblQuestion = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblQuestion
            // 
            resources.ApplyResources(this.lblQuestion, "lblQuestion");
            this.lblQuestion.Name = "lblQuestion";
            // 
            // ATV320PersonalisationScreen
            // 
            resources.ApplyResources(this, "$this");
            this.Title = resources.GetString("$this.Text");
            this.Controls.Add(this.lblQuestion);
            this.Name = "ATV320PersonalisationScreen";
            this.ResumeLayout(false);
        }
    }
}
