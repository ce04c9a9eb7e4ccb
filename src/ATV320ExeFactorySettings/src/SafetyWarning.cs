/*
 * Shows a danger popup before factory settings are restored. The constructor sets the hazard and
 * consequence texts from the resources. SetUserData picks the avoidance body from its first
 * argument, "Standard" or "Bundle", and records the choice in isBundle. ChangeUICulture re-reads
 * all three texts and uses isBundle to keep the chosen body.
 */
using DD.FM.Architecture;
using GUIDeviceLibrary.SafetyPopup;
using GUILibraryInterfaces.Common.PropertyModel;
using System.Drawing;
using System.Windows.Forms;

namespace ATV320ExeFactorySettings.src
{
    /// <summary>
    /// Defines a safety dialog box for an ATV320.
    /// </summary>
    public class SafetyWarning : GenericSafetyDialogBox
    {
        /// <summary>
        /// ATV320_STANDARD
        /// </summary>
        private const string ATV320_STANDARD = "Standard";
        /// <summary>
        /// ATV320_BUNDLE
        /// </summary>
        private const string ATV320_BUNDLE = "Bundle";
        /// <summary>
        /// True once SetUserData has chosen the Bundle text, so a culture change keeps it.
        /// </summary>
        private bool isBundle;

        /// <summary>
        /// Initializes a new instance of the <see cref="SafetyWarning"/> class.
        /// </summary>
        public SafetyWarning()
            : base(SafetyParams.eSafetyType.DANGER_MESSAGE,
           ATV320ExeFactorySettings.Properties.Resources.Message_DangerTitle, SafetyParams.ePopupButtonType.DCOI)
        {
            InitializeComponent();

            Title = " ";

            //Set Generic SafetyMessageDialogBox Properties
            StatementOfHazard = ATV320ExeFactorySettings.Properties.Resources.Message_DangerDialogHeader;

            StatementOfConsequence =
               ATV320ExeFactorySettings.Properties.Resources.Message_DangerDialogFailure;
        }

        /// <summary>
        /// Sets the user data on the dialog box.
        /// </summary>
        /// <param name="userData">The user data.</param>
        public override void SetUserData(params object[] userData)
        {
            // userData must hold at least one non-null element, or this line throws. The match is
            // exact and case-sensitive: any value other than the two constants leaves
            // StatementOfAvoidance and isBundle unchanged.
            if (userData[0].ToString() == ATV320_STANDARD)
            {
                StatementOfAvoidance =
                    ATV320ExeFactorySettings.Properties.Resources.Message_DangerDialogBody;
                isBundle = false;
                // Return here so the Bundle test below is skipped once Standard has matched.
                return;
            }

            if (userData[0].ToString() == ATV320_BUNDLE)
            {
                StatementOfAvoidance =
                    ATV320ExeFactorySettings.Properties.Resources.Message_DangerDialogBody_Bundle;
                // ChangeUICulture reads this flag to re-read the same body text after a culture
                // change.
                isBundle = true;
            }
        }

        /// <summary>
        /// Changes the UI culture at runtime
        /// </summary>
        /// <param name="newCulture">The new culture.</param>
        public override void ChangeUICulture(System.Globalization.CultureInfo newCulture)
        {
            //Reset Safety Message Dialog Box Properties
            StatementOfHazard = ATV320ExeFactorySettings.Properties.Resources.Message_DangerDialogHeader;
            // isBundle starts false, so if SetUserData was never called or matched nothing, this
            // sets the Standard body even though none was set before.
            StatementOfAvoidance = isBundle ? ATV320ExeFactorySettings.Properties.Resources.Message_DangerDialogBody_Bundle
                : ATV320ExeFactorySettings.Properties.Resources.Message_DangerDialogBody;
            StatementOfConsequence = ATV320ExeFactorySettings.Properties.Resources.Message_DangerDialogFailure;
        }

        /// <summary>
        /// Initializes the component.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // safetyPopupControl
            // 
            this.safetyPopupControl.PSBackColor.AttributeName = "";
            this.safetyPopupControl.PSBackColor.AttributeType = "";
            this.safetyPopupControl.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.safetyPopupControl.PSVisible.AttributeName = "";
            this.safetyPopupControl.PSVisible.AttributeType = "";
            this.safetyPopupControl.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.safetyPopupControl.PSWidgetIdentifer.AttributeName = "";
            this.safetyPopupControl.PSWidgetIdentifer.AttributeType = "";
            this.safetyPopupControl.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.safetyPopupControl.Size = new System.Drawing.Size(409, 234);
            // 
            // SafetyWarning
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "SafetyWarning";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.ResumeLayout(false);

        }
    }
}
