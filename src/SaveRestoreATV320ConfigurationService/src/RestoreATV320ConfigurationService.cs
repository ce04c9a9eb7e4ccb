/*
 * Restores an ATV320 drive from one of two stored customer configurations. The constructor finds
 * the root device and the function manager. BeforeRun must run before ExecuteFunction, because it
 * creates the factorySettingsOnline helper that ExecuteFunction and RestoreConfigurationOnline use
 * without a null check. ExecuteFunction works out the factory-settings mode, raises a suspend flag
 * and asks the user through RestoreFactorySettingsScreen. It then tries the online restore, falls
 * back to the offline XML restore, refreshes the sub-device and reports through ResultFromRestore.
 * The service and the screen share state through the screen's static fields checkedConf and
 * confMode, while m_ErrorMessage carries the outcome from the restore methods to
 * ResultFromRestore.
 */
using ATV320FactorySettings;
using ATV320FactorySettings.CommunicationUtilities;
using ATV320FunctionsTools;
using ATV320ParametersManager;
using DD.FM;
using DD.FM.Architecture;
using DD.SysDev;
using DD.SysDev.Architecture;
using DD.SysDev.Device;
using GUILibraryInterfaces.Common.PropertyModel;
using GUILibraryInterfaces.DialogBox;
using ParametersManager.Architecture;
using ParametersManager.Tools;
using ParametersManager.Valorizations.Attributes;
using System;
using System.Collections.Generic;

namespace SaveRestoreATV320ConfigurationService.src
{
    public class RestoreATV320ConfigurationService : FunctionService
    {
        private const string _ServiceId = "RestoreATV320ConfigurationService";
        public const string _functionModelId = "RestoreATV320ConfigurationService";

        private readonly IDeviceBrick systemDevice;

        private const string _ATTRIBUTE_USERFSVALUE = "UserFactoryValue";
        private const string _ATTRIBUTE_VALUE       = "Value";
        private readonly FunctionsManagerBrick functionManager;
        private ATV320FactorySettings.FactorySettingsOnline factorySettingsOnline;
        private BooleanAttribute parameterStopAttribute;
        private ParametersManagerBrick parametersManager;
        private const string MODEL_PATH = "ATV320#DEV#Drive#DeviceModule.CD.ParameterModel";
        /// <summary>
        /// Outcome text shared by the restore methods and ResultFromRestore; each restore method
        /// resets it before working, and its value when ResultFromRestore runs decides which dialog
        /// is shown.
        /// </summary>
        private string m_ErrorMessage = Properties.Resources.ErrorNoErrorRestoreConfiguration;
        /// <summary>
        /// Set by ExecuteFunction from the online device or from the CGTY value, then read by
        /// AskForRestore and RestoreConfigurationOffLine; RestoreConfigurationOnline overwrites it
        /// with the mode the online device reports.
        /// </summary>
        private FactorySettingsMode factorySettingsMode = FactorySettingsMode.OEM;
        private IAttribute ConfModeAttribute;
        private IDeviceBrick currentDevice;
        private readonly ParametersManagerElementCopier modelCopier = new ParametersManagerElementCopier();
        private static readonly string[] _DEVICE_CONFIG = { "Conf0", "Conf1", "RAM" };

        /// <summary>
        /// Constructor : precise functionModelId that points out the model describing the role 
        /// of this service.
        /// </summary>
        public RestoreATV320ConfigurationService(ArchitectureLayer.Architecture.IArchitectureElement serviceOwner) :
            base(_ServiceId, _ServiceId, serviceOwner)
        {

            this.functionModelId = _functionModelId;
            if (serviceOwner != null)
            {
                DeviceBrick deviceBrick = serviceOwner as DeviceBrick;
                if (deviceBrick != null)
                {
                    // Bricks are looked up through the root device's kernel, so the owner is first
                    // walked up to the top of its device tree.
                    systemDevice = GetRootDevice(deviceBrick);

                    // functionManager is set only when the owner is a DeviceBrick with a root
                    // device; otherwise it stays null.
                    if (systemDevice != null)
                    {
                        const string cFunctionManagerBrickPath = "ATV320#FunctionModule#FunctionModule.DD.UserFunctions";
                        functionManager =
                            systemDevice.Kernel.ElementsProvider.GetElement<FunctionsManagerBrick>(
                                cFunctionManagerBrickPath);
                    }
                }
            }
        }

        /// <summary>
        /// Follows ParentDevice links upward and stops at a device with no parent or whose parent
        /// is itself, so a self-referencing root ends the walk. For example, drive -&gt; module
        /// -&gt; root with a null parent returns root, and a device with no parent is returned as
        /// is.
        /// </summary>
        protected IDeviceBrick GetRootDevice(DeviceBrick _deviceBrick)
        {
            IDeviceBrick deviceBrick = _deviceBrick;
            while (deviceBrick.ParentDevice != null && deviceBrick.ParentDevice != deviceBrick)
            {
                deviceBrick = deviceBrick.ParentDevice;
            }
            return deviceBrick;
        }

        /// <summary>
        /// Check if the service can be launched.
        /// </summary>
        /// <param name="arguments">arguments : not used in this service</param>
        /// <returns>true if the service can be launched, false otherwise</returns>
        public override bool BeforeRun(params object[] arguments)
        {
            // A new helper is built on every run from the kernel and the root device;
            // ExecuteFunction and RestoreConfigurationOnline dereference factorySettingsOnline, so
            // this call must come first.
            factorySettingsOnline = new ATV320FactorySettings.FactorySettingsOnline(kernel, systemDevice);

            // The caller's arguments are not forwarded; the base check receives only an empty
            // string.
            return base.BeforeRun(string.Empty);
        }

        protected override bool ExecuteFunction()
        {
            bool success = true;
            // When the parameters manager cannot be found, nothing below runs and the method still
            // returns true.
            parametersManager = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(MODEL_PATH);
            if (parametersManager != null)
            {
                // CGTY in the RAM configuration gives the mode used when the drive is not online.
                IAttribute valueAttribute =  
                    parametersManager.
                        parameterManagerPort.
                            GetModel("DeviceParameters").
                                GetConfiguration("RAM").
                                    GetParameter("CGTY").
                                        GetAttribute(_ATTRIBUTE_VALUE);
                // Kept in a field because AskForRestore reads CONFMODE to decide whether a restore
                // is offered at all.
                ConfModeAttribute = parametersManager.
                    parameterManagerPort.
                        GetModel("DeviceParameters").
                            GetConfiguration("ConfModeInfo").
                                GetParameter("CONFMODE").
                                    GetAttribute(_ATTRIBUTE_VALUE);

                // Online, the drive reports its own mode. Offline, CGTY text "CUS" gives CUS,
                // "OEM" gives OEM, and any other text, empty included, gives BB.
                if (factorySettingsOnline.IsOnline())
                {
                    factorySettingsMode = factorySettingsOnline.GetFactorySettingsMode();
                }
                else if (valueAttribute.AsString().Equals("CUS"))
                {
                    factorySettingsMode = FactorySettingsMode.CUS;
                }
                else if (valueAttribute.AsString().Equals("OEM"))
                {
                    factorySettingsMode = FactorySettingsMode.OEM;
                }
                else
                {
                    factorySettingsMode = FactorySettingsMode.BB;
                }

                const string EXTRADATAPARAMEMTERMANAGER_STOPATTRIBUTE_PATH =
                    "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#FCSStates|PRM#suspendDuringFCS|ATB#value";

                // Set Stop
                DeviceBrick currentDevice = systemDevice as DeviceBrick;

                // The local currentDevice shadows the field of the same name, which only
                // RefreshConf sets. The suspend flag is read from the device's extra-data
                // parameters, not from the drive model.
                if (currentDevice != null)
                {
                    parameterStopAttribute =
                        (BooleanAttribute)currentDevice?.extraDataParametersManager.
                            GetAttribute(EXTRADATAPARAMEMTERMANAGER_STOPATTRIBUTE_PATH);
                }

                // parameterStopAttribute is a field, so when no DeviceBrick is found it keeps the
                // value from a previous run. The prompt and the restore run only when the flag is
                // available.
                if (parameterStopAttribute != null)
                {
                    // The flag is raised before prompting and lowered after the block, whether or
                    // not the user confirms. The condition below calls AskForRestore first;
                    // because && short-circuits, RestoreFactorySettingsScreen.confMode is read
                    // only after ShowModal has reloaded it.
                    parameterStopAttribute.ChangeFrom(this, true);
                    // Ask for restore

                    if (AskForRestore("restore") &&
                        RestoreFactorySettingsScreen.confMode != null &&
                        RestoreFactorySettingsScreen.confMode.AsString() == "SINGLE")
                    {
                        DeviceBrick systemDeviceBrick = this.systemDevice as DeviceBrick;
                        if (systemDeviceBrick != null)
                        {
                            //Function specific code

                            PleaseDialogBoxManager pleaseDialogBoxManagerDisplayInfo =
                                new PleaseDialogBoxManager(systemDeviceBrick);

                            // The wait box stays open through the restore and the refresh, and it
                            // is closed before the result dialog appears.
                            pleaseDialogBoxManagerDisplayInfo.LaunchWaitDialogBox();
                            ATV320ParametersManager.ATV320ParametersManagerBrick pm = null;

                            // Consistency is toggled only when the manager is the ATV320 subtype:
                            // it is disabled around both restore attempts and re-enabled before
                            // RefreshConf.
                            if ((this.parametersManager != null) &&
                                (this.parametersManager is ATV320ParametersManager.ATV320ParametersManagerBrick))
                            {
                                pm = (this.parametersManager as ATV320ParametersManager.ATV320ParametersManagerBrick);
                            }

                            if (pm != null)
                            {
                                pm.DisableConsistency();
                            }

                            // success starts true, so &= simply takes the online result. If the
                            // online restore fails or the drive is offline, the offline XML
                            // restore runs and its result replaces success, so an online failure
                            // followed by an offline success counts as success.
                            success &= RestoreConfigurationOnline();
                            if (!success)
                            {
                                success = RestoreConfigurationOffLine();
                            }

                            if (pm != null)
                            {
                                pm.EnableConsistency();
                            }

                            // A refresh failure turns the overall result false even after a
                            // successful restore, as does any layout other than exactly one
                            // sub-device.
                            success &= RefreshConf();

                            pleaseDialogBoxManagerDisplayInfo.CloseWaitDialogBox();
                            // Reports whatever message the last restore method left in
                            // m_ErrorMessage.
                            ResultFromRestore();
                        }
                    }

                    // reset Stop
                    parameterStopAttribute.ChangeFrom(this, false);
                }
            }

            return success;
        }

        /// <summary>
        /// Runs the synchronous RefreshConfigurationDevice service on the only sub-device and
        /// returns the first element of its result. With zero or several sub-devices, or when the
        /// service does not exist, it returns false. The arguments are ignored, and callOnShow is
        /// passed as false.
        /// </summary>
        public bool RefreshConf(params object[] arguments)
        {
            bool refreshGlobalSuccess = false;
            bool callOnShow = false;

            if (systemDevice.SubDevices != null && systemDevice.SubDevices.Count == 1)
            {
                foreach (IDeviceBrick deviceBrick in systemDevice.SubDevices.Values)
                {
                    // Stores the sub-device in the currentDevice field; the loop breaks after the
                    // first entry because the count is known to be one.
                    currentDevice = deviceBrick;
                    if (currentDevice.SynchronousServiceExists("RefreshConfigurationDevice"))
                    {
                        currentDevice.InitSynchronousDeviceService("RefreshConfigurationDevice", null);
                        refreshGlobalSuccess = (bool)currentDevice.ExecuteSynchronousDeviceService(
                                                                            "RefreshConfigurationDevice", callOnShow)[0];
                    }

                    currentDevice.EndSynchronousDeviceService("RefreshConfigurationDevice");
                    break;
                }
            }

            return refreshGlobalSuccess;
        }

        /// <summary>
        /// Returns true only when the drive is online, its mode is CUS, the test load passes and
        /// the load of the selected configuration passes; the factory RefreshConf service then
        /// runs. Offline, OEM and BB all return false, which sends ExecuteFunction to the offline
        /// path.
        /// </summary>
        private bool RestoreConfigurationOnline()
        {
            bool success = false;
            // Reset so that no message from an earlier run survives; when the drive is offline,
            // the message stays at no-error.
            m_ErrorMessage = Properties.Resources.ErrorNoErrorRestoreConfiguration;
            if (factorySettingsOnline.IsOnline())
            {
                factorySettingsMode = factorySettingsOnline.GetFactorySettingsMode();
                object[] result = null;
                switch (factorySettingsMode)
                {
                    // A test load must pass before the real load. checkedConf, set by the screen's
                    // ValidateDialog, selects ActionLoadConfCUS for conf1 or ActionLoadConfCUS2
                    // for conf2.
                    case FactorySettingsMode.CUS:
                        result =
                            factorySettingsOnline.ExecuteFactorySettingsService(
                                FactorySettingsOnline.FactorySettingsOnlineMode.TestLoadConfCUS);
                        if (result != null && result.Length >= 1 && ((bool)result[0]))
                        {
                            if (RestoreFactorySettingsScreen.checkedConf ==
                                RestoreFactorySettingsScreen.storageConfiguration.conf1)
                            {
                                // result is overwritten with the load's answer, so the check after
                                // the switch tests the load rather than the test.
                                result =
                                    factorySettingsOnline.ExecuteFactorySettingsService(
                                        FactorySettingsOnline.FactorySettingsOnlineMode.ActionLoadConfCUS);
                                if (!(result != null && result.Length >= 1 && ((bool)result[0])))
                                {
                                    m_ErrorMessage = Properties.Resources.ErrorOnlineRestore;
                                    success = false;
                                }
                            }
                            else if (RestoreFactorySettingsScreen.checkedConf ==
                                     RestoreFactorySettingsScreen.storageConfiguration.conf2)
                            {
                                result =
                                    factorySettingsOnline.ExecuteFactorySettingsService(
                                        FactorySettingsOnline.FactorySettingsOnlineMode.ActionLoadConfCUS2);
                                if (!(result != null && result.Length >= 1 && ((bool)result[0])))
                                {
                                    m_ErrorMessage = Properties.Resources.ErrorOnlineRestore;
                                    success = false;
                                }
                            }
                        }
                        else
                        {
                            m_ErrorMessage = Properties.Resources.ErrorOnlineRestore;
                            success = false;
                        }
                        break;
                    // OEM leaves result null and the message at no-error, so false is returned
                    // without an error text.
                    case FactorySettingsMode.OEM:
                        break;
                    case FactorySettingsMode.BB:
                    default:
                        m_ErrorMessage = Properties.Resources.ErrorOnlineRestore;
                        success = false;
                        break;
                }

                // For example, if the test returns true and the load returns true, result[0] is
                // true, so RefreshConf runs and success becomes true. If the load returns false,
                // this is skipped and ErrorOnlineRestore remains. The return value of RefreshConf
                // is not checked.
                if (result != null && result.Length >= 1 && ((bool)result[0]))
                {
                    factorySettingsOnline.ExecuteFactorySettingsService(
                        FactorySettingsOnline.FactorySettingsOnlineMode.RefreshConf);
                    success = (result != null && result.Length >= 1 && ((bool)result[0]));
                    m_ErrorMessage = Properties.Resources.ErrorNoErrorRestoreConfiguration;
                }
            }
            return success;
        }

        /// <summary>
        /// Applies XML factory settings to the root device only in CUS mode. It uses Customer for
        /// conf1 or Customer2 for conf2, then StateStopEmergencyPowerUp and StateSaveCarto, in that
        /// order. An exception from any of these calls gives false with ErrorOfflineRestore.
        /// </summary>
        private bool RestoreConfigurationOffLine()
        {
            bool success = false;

            m_ErrorMessage = Properties.Resources.ErrorOfflineRestore;
            try
            {
                if (RestoreFactorySettingsScreen.checkedConf ==
                    RestoreFactorySettingsScreen.storageConfiguration.conf1 &&
                    factorySettingsMode == FactorySettingsMode.CUS)
                {
                    ATV320FactorySettings.XMLFactorySettings.ApplyFactorySettings(systemDevice,
                        ATV320FactorySettings.XMLFactorySettings.FactorySettingsCopyMode.Customer);
                    ATV320FactorySettings.XMLFactorySettings.ApplyFactorySettings(systemDevice,
                        ATV320FactorySettings.XMLFactorySettings.FactorySettingsCopyMode.StateStopEmergencyPowerUp);
                    ATV320FactorySettings.XMLFactorySettings.ApplyFactorySettings(systemDevice,
                        ATV320FactorySettings.XMLFactorySettings.FactorySettingsCopyMode.StateSaveCarto);
                    m_ErrorMessage = Properties.Resources.ErrorNoErrorRestoreConfiguration;
                }
                else if (RestoreFactorySettingsScreen.checkedConf ==
                         RestoreFactorySettingsScreen.storageConfiguration.conf2 &&
                         factorySettingsMode == FactorySettingsMode.CUS)
                {
                    ATV320FactorySettings.XMLFactorySettings.ApplyFactorySettings(systemDevice,
                        ATV320FactorySettings.XMLFactorySettings.FactorySettingsCopyMode.Customer2);
                    ATV320FactorySettings.XMLFactorySettings.ApplyFactorySettings(systemDevice,
                        ATV320FactorySettings.XMLFactorySettings.FactorySettingsCopyMode.StateStopEmergencyPowerUp);
                    ATV320FactorySettings.XMLFactorySettings.ApplyFactorySettings(systemDevice,
                        ATV320FactorySettings.XMLFactorySettings.FactorySettingsCopyMode.StateSaveCarto);
                    m_ErrorMessage = Properties.Resources.ErrorNoErrorRestoreConfiguration;
                }

                // In any mode other than CUS, no settings are applied, yet success is true while
                // m_ErrorMessage keeps ErrorOfflineRestore, which ResultFromRestore then shows.
                success = true;
            }
            catch (Exception)
            {
                m_ErrorMessage = Properties.Resources.ErrorOfflineRestore;
                success = false;
            }

            return success;
        }

        /// <summary>
        /// OEM mode, or a CONFMODE other than SINGLE, shows a modeless unavailable message and
        /// returns false. Otherwise the selection screen opens modally, and only mrOk counts as
        /// consent. param is passed to the screen as its user data, and ConfModeAttribute must
        /// already have been read by ExecuteFunction.
        /// </summary>
        private bool AskForRestore(object param)
        {
            if ((factorySettingsMode == FactorySettingsMode.OEM) || (!ConfModeAttribute.AsString().Equals("SINGLE")))
            {
                functionManager.DisplayMessageDialogBox(new MsgConf(MsgIco.Information, MsgStyle.Modeless, MsgBt.Ok, Properties.Resources.RestoreUnavailableTitle), new List<string>{Properties.Resources.StoreRestoreUnavailable});
                return false;
            }
            else
            {
                return RestoreFactorySettingsScreen.ShowModal(factorySettingsMode, this.kernel, new object[] { param }) == RestoreFactorySettingsScreen.ModalResult.mrOk;
            }
        }

        /// <summary>
        /// ErrorOnlineRestore is shown through the ErrorMessageDisplayPanel with "Error1028", and
        /// only when functionManager is set. Every other message, no-error included, goes to
        /// ResultFromRestoreScreen.
        /// </summary>
        private void ResultFromRestore()
        {
            if (m_ErrorMessage == Properties.Resources.ErrorOnlineRestore)
            {
                if (this.functionManager != null)
                {
                    this.functionManager.DisplayComplexDialogBoxNoBorder("ErrorMessageDisplayPanel",
                                                                    new object[] { "Error1028" });
                }
            }
            else
            {
                ResultFromRestoreScreen.ShowModal(this.kernel, new object[] { m_ErrorMessage });
            }
        }
    } //class
} //namespace
