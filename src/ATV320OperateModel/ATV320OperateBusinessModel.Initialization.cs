/*
 * Connects the operate panel's business model to the host's data. The drive's parameters manager
 * and device brick are fetched by their element paths, and the RAM configuration and the state
 * attributes of the environment model are kept in fields. Safety messages are read from the Data
 * folder, and handlers are subscribed to the state attributes whose changes the panel follows.
 * These fields stay unset until InitializeModel has run.
 */
using System;
using System.IO;
using DD.SysDev.Architecture;
using GUIDeviceLibrary.SafetyPopup;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;

namespace ATV320OperateModel
{
    /// <summary>
    /// Business model of the operate panel: settings, monitoring and IO terminals of the drive.
    /// </summary>
    public partial class ATV320OperateBusinessModel
    {
        private const string ModelPath = "ATV320#DEV#Drive#DeviceModule.CD.ParameterModel";
        private const string DevicePath = "ATV320#DEV#Drive";
        private const string ApplicativeStatesPath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#";
        private const string OperateStatesPath = "MDL#Environment|CFG#States|CFG#OperateStates|PRM#";
        private const string DriveStatesPath = "MDL#Environment|CFG#States|CFG#DriveStates|PRM#";
        private const string ValueAttributePath = "|ATB#value";
        private const string SafetyMessagesFile = "SafetyMessages.xml";

        /// <summary>
        /// Finds the drive's model, its RAM configuration and the state attributes, reads the
        /// safety messages, and follows the states that change what the panel shows.
        /// </summary>
        private void InitializeModel()
        {
            // Both lookups go through the kernel's elements provider. When the parameters manager
            // or its DeviceParameters model is missing, the method returns early, leaving the
            // remaining fields unset and no handler attached.
            ParametersManagerBrick parametersManager = businessPresenter.Kernel.ElementsProvider.GetElement<ParametersManagerBrick>(ModelPath);
            deviceBrick = businessPresenter.Kernel.ElementsProvider.GetElement<IDeviceBrick>(DevicePath);
            deviceModel = parametersManager?.GetModel("DeviceParameters");
            if (deviceModel == null)
            {
                return;
            }

            ramConfiguration = deviceModel.GetConfiguration("RAM");
            // Each path is built as prefix, state name and value suffix. For example, Synchronized
            // gives "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value".
            synchronizedAttribute = parametersManager.GetAttribute(ApplicativeStatesPath + "Synchronized" + ValueAttributePath);
            activeTabAttribute = parametersManager.GetAttribute(ApplicativeStatesPath + "ActiveTab" + ValueAttributePath);
            datasetStateAttribute = parametersManager.GetAttribute(ApplicativeStatesPath + "DatasetState" + ValueAttributePath);
            // The as-cast leaves the field null when the attribute is not a BooleanAttribute.
            operateTabVisitedAttribute = parametersManager.GetAttribute(OperateStatesPath + "OperateTabVisited" + ValueAttributePath) as BooleanAttribute;
            editingMode = parametersManager.GetAttribute(OperateStatesPath + "EditingMode" + ValueAttributePath);
            settingsPanelStatusAttribute = parametersManager.GetAttribute(OperateStatesPath + "SettingsPanelStatus" + ValueAttributePath);
            currentDCInjection = parametersManager.GetAttribute(DriveStatesPath + "DCInjection" + ValueAttributePath);
            motorRunningStatus = parametersManager.GetAttribute(DriveStatesPath + "MotorRunning" + ValueAttributePath);
            // True only when the UserLevel value equals ObserverUserLevel exactly (an ordinal
            // comparison). A missing attribute gives false.
            UserIsObserver = string.Equals(parametersManager.GetAttribute(ApplicativeStatesPath + "UserLevel" + ValueAttributePath)?.AsString(), ObserverUserLevel);
            // The file is looked up in the Data folder under the application's base directory, not
            // the current directory.
            safetyMessages = new SafetyMessages(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", SafetyMessagesFile));

            // The subscriptions come after every field is assigned. The DC injection and
            // motor-running attributes share one handler.
            synchronizedAttribute.ValueChanged += OnSynchronizedAttributeValueChanged;
            activeTabAttribute.ValueChanged += OnActiveAttributeValueChanged;
            settingsPanelStatusAttribute.ValueChanged += OnSettingsPanelStatusValueChanged;
            editingMode.ValueChanged += OnEditingModeValueChanged;
            currentDCInjection.ValueChanged += OnStatusAttributeValueChanged;
            motorRunningStatus.ValueChanged += OnStatusAttributeValueChanged;
        }
    }
}
