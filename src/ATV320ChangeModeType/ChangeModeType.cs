/*
 * Lets the user switch the drive between standard and expert mode. ExecuteFunction reads the
 * current Drive_IsStandardMode value from the System_Current topology and passes it to the
 * "ChangeModeType" dialog. If the dialog returns a different choice, the new value is written into
 * the System_Temp topology, the topology is reapplied behind a wait dialog, and the method blocks
 * until the topology is initialized. BeforeRun must fetch the functions manager before
 * ExecuteFunction uses it, and AfterRun releases it again.
 */
using System;
using DD.SysDev.Architecture;
using DD.SysDev.Device;
using ArchitectureLayer.Architecture;
using DD.FM.Architecture;
using System.Windows.Forms;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations;
using ATV320FunctionsTools;
using GUILibraryInterfaces.Common.PropertyModel;

namespace ATV320ChangeModeType
{
    public class ChangeModeType : FunctionService
    {
        private const string _FunctionModelId = "ChangeModeTypeService";
        private const string _ServiceId = "ChangeModeTypeService";

        /// <summary>
        /// System device brick
        /// </summary>
        private readonly SystemDeviceBrick systemDevice;

        /// <summary>
        /// Functions manager brick
        /// </summary>
        private FunctionsManagerBrick functionManager;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="serviceOwner">Service owner</param>
        public ChangeModeType(IArchitectureElement serviceOwner) : base(_FunctionModelId, _ServiceId, serviceOwner)
        {
            // When the owner is not a SystemDeviceBrick, systemDevice stays null.
            SystemDeviceBrick systemDeviceBrick = serviceOwner as SystemDeviceBrick;
            if (null != systemDeviceBrick)
            {
                this.systemDevice = systemDeviceBrick;
            }
        }

        public override bool BeforeRun(params object[] arguments)
        {
            // The manager is looked up on each run and cleared in AfterRun, so ExecuteFunction
            // depends on BeforeRun having run first.
            this.functionManager = this.systemDevice.Kernel.ElementsProvider.GetElement<FunctionsManagerBrick>("ATV320#FunctionModule#FunctionModule.DD.UserFunctions");
            return base.BeforeRun(arguments);
        }

        protected override bool ExecuteFunction() // do my Function
        {
            IAttribute mode = this.systemDevice?.ParametersManager.GetModel("Topology").GetConfiguration("System_Current").GetSubConfiguration("Drive_Current").GetParameter("Drive_Identification").GetAttribute("Drive_IsStandardMode");
            if (null != mode)
            {
                bool isStandardMode = false;
                // The comparison ignores case, so any value other than "YES" (for example "NO")
                // counts as expert mode.
                if(mode.AsString().Equals("YES", StringComparison.OrdinalIgnoreCase))
                {
                    isStandardMode = true;
                }
                // The dialog gets the current mode and returns the chosen mode as a bool in
                // result[0]. A null result or a non-bool first item leaves everything unchanged.
                object[] result = this.functionManager.DisplayComplexDialogBox("ChangeModeType", new object[] { isStandardMode });
                if( null != result && result[0] is bool)
                {
                    IAttribute modeTemp = this.systemDevice?.ParametersManager.GetModel("Topology").GetConfiguration("System_Temp").GetSubConfiguration("Drive_Temp").GetParameter("Drive_Identification").GetAttribute("Drive_IsStandardMode");
                    // Nothing is written or reapplied when the choice matches the current mode.
                    // For example, a current value of "YES" with a returned true changes nothing.
                    if (isStandardMode != (bool)result[0])
                    {
                        if ((bool)result[0])
                        {
                            // The choice goes into the System_Temp configuration, not
                            // System_Current, before the topology is reapplied.
                            modeTemp.ChangeFrom(this, "YES");
                        }
                        else
                        {
                            modeTemp.ChangeFrom(this, "NO");
                        }

                        PleaseDialogBoxManager pleaseDialogBox = new PleaseDialogBoxManager(this.systemDevice);
                        pleaseDialogBox.LaunchWaitDialogBox();

                        if (null != this.systemDevice)
                        {
                            this.systemDevice.ModeChangingBetweenStandardAndExpert = true;
                            this.systemDevice.ApplyTopology(false);
                            // The empty loop holds this thread until IsTopologyInitialized becomes
                            // true, so the tab and function changes below run only after the
                            // reapply has finished.
                            do
                            {
                            }
                            while (!this.systemDevice.IsTopologyInitialized);
                        }

                        if ((bool)result[0])
                        {
                            // Switching to standard mode also hides the System scope tab and marks
                            // the Oscilloscope function as hidden.
                            this.kernel.ServicesManager.ExecuteInternalService("DeviceView.TabsPanel.ShowTab", new object[] { "System", "ScopeTabPage", false });
                            this.functionManager.functionsProvider.ChangeFunctionState("SystemFunctions", "Oscilloscope", "Status.hidden", "true");
                        }
                        pleaseDialogBox.CloseWaitDialogBox();
                    }
                }
            }
            // Returns true on every path, including when the mode is left unchanged.
            return true;
        }


        /// <summary>
        /// This method make tasks after asynchronous call (after has been executed BeforeRun, RunFunction, AfterRun methods)
        /// </summary>
        /// <param name="interupted">Asynchronous call is interupted</param>
        /// <param name="arguments">functions arguments </param>
        /// <returns>
        /// The result of the base implementation
        /// </returns>
        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            // Clearing the reference means each later run must go through BeforeRun again.
            this.functionManager = null;
            return base.AfterRun(interupted, arguments);
        }
    }
}
