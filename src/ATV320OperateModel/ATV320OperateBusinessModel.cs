/*
 * Keeps three parameter views (settings, monitoring and input/output terminals) in step with the
 * device model and the HMI. Initialize loads each view's parameters from device model groups into
 * dictionaries keyed by control id and registers a link for each control.
 * NotificationLinkedDataHasChanged later routes each linked change by its control-id prefix to an
 * update method, which re-reads the attribute and pushes the control info to the HMI through
 * SendInfoToHMI. Reads and writes of displayed values go through the parameters manager internal
 * service. Handlers on the synchronized, editing and status attributes refresh which gating-off
 * settings stay enabled.
 */
using ArchitectureLayer;
using ArchitectureLayer.Services;
using DD.SysDev.Architecture;
using GUIDeviceLibrary.SafetyPopup;
using GUILibraryInterfaces.UIPresenter;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Services;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Attributes.Ranges;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using UIMessagesLibrary.UISpecificMessages;
using ATV320OperateCommon;

namespace ATV320OperateModel
{
    partial class ATV320OperateBusinessModel
    {
        #region Private class

        /// <summary>
        /// A control id is one of these prefixes followed by the parameter id, so the prefix
        /// Setting_ and the parameter DEC give Setting_DEC. NotificationLinkedDataHasChanged tells
        /// the three views apart by these prefixes, so none of them may begin with another.
        /// </summary>
        private static class ControlIdPrefixes
        {
            public const string Monitoring = "Monitoring_";

            public const string Setting = "Setting_";

            public const string IOTerminal = "InputOutputTerminal_";
        }

        /// <summary>
        /// Attribute names looked up through GetAttributeOfParameter or IParameter.GetAttribute.
        /// Value is the attribute read and written through the parameters manager service.
        /// DisplayedValue is the attribute linked to setting and monitoring controls, while IO
        /// controls link Value instead. The editing flag is raised and lowered around each write.
        /// </summary>
        private static class AttributeNames
        {
            public const string Value = "Value";

            public const string Editing = "editing";

            public const string LongLabel = "LongLabel";

            public const string MaxValue = "MaxValue";

            public const string MinValue = "MinValue";

            public const string MutableValue = "MutableValue";

            public const string Mnemo = "Mnemo";

            public const string RegisterBit = "RegisterBit";

            public const string RangeChanged = "RangeChanged";

            public const string DisplayedValue = "DisplayedValue";
        }

        /// <summary>
        /// Service ids passed to ExecuteInternalService. WriteSynchronizedParameter is called only
        /// after deviceBrick reports it as an existing synchronous service.
        /// </summary>
        private static class ServicesId
        {
            public const string ParametersManagerServices = "ParametersManagerServices";

            public const string WriteSynchronizedParameter = "WriteSynchronizedParameter";
        }

        /// <summary>
        /// Names of device model groups. The Supported groups hold the parameters offered through
        /// the GetSupported methods, and the Default groups seed the controls on a first visit. The
        /// Current groups hold the chosen set, which the Add methods extend and the unlink methods
        /// shrink.
        /// </summary>
        private static class GroupNames
        {
            public static class Current
            {
                public const string Settings = "OperateSettingsCurrentParameters";
                public const string Monitoring = "OperateMonitoringCurrentParameters";
            }

            public static class Default
            {
                public const string Settings = "OperateSettingsDefaultParameters";

                public const string Monitoring = "OperateMonitoringDefaultParameters";
            }

            public static class TDCParams
            {
                public const string TDC = "VV13_MenuTimeDelayControl";
            }

            public static class MBOParams
            {
                public const string MBO = "V0_Mbo";
            }

            /// <summary>
            /// The LI and Output groups answer the activation lookups of bit controls. The Analog
            /// group decides which ids become analog controls and supplies the RegisterBit
            /// attributes behind analog activation.
            /// </summary>
            public static class IOParams
            {
                public const string LI = "OperateIOLIParameters";

                public const string Output = "OperateIOOutputParameters";

                public const string Analog = "OperateIOAnalogParameters";
            }

            /// <summary>
            /// Supported.Settings is filtered by its MutableValue attribute during initialization,
            /// whereas the supported IO and monitoring lists are taken whole.
            /// </summary>
            public static class Supported
            {
                public const string Settings = "ParametersListDataSources.TVPS3.Settings";

                public const string IO = "OperateIOSupportedParameters";

                public const string Monitoring = "OperateMonitoringSupportedParameters";
            }
        }

        /// <summary>
        /// Values of a parameter's MutableValue attribute. Never and Internal drop a parameter from
        /// the supported settings. GatingOff marks a setting whose control is disabled while
        /// GatingOffHappened is true.
        /// </summary>
        private static class MutableAttributeValues
        {
            public const string Never = "Never";
            public const string Internal = "Internal";

            public const string GatingOff = "GatingOff";
        }

        #endregion Private class

        #region Private members

        /// <summary>
        /// Compared with the synchronized attribute's text using an ordinal, case-sensitive match;
        /// in every check of this class, any other text counts as not synchronized.
        /// </summary>
        private const string SynchronizedYes = "YES";

        private const string Synchronized = "SYNCHRONIZING";

        private const string ObserverUserLevel = "observer";

        /// <summary>
        /// Enum data types are recognised by the name of the data type's base class starting with
        /// this text, which gives the control a ComboBox instead of an IntegerNumericBox.
        /// </summary>
        private const string EnumTypeNamePrefix = "Enum";

        /// <summary>
        /// The four IO parameters IL1R, OL1R, AI1C and AI2C have links registered but never get a
        /// control. A change on IL1R or OL1R refreshes the activation of the whole LI or Output
        /// group instead.
        /// </summary>
        private const string IL1RParameterId = "IL1R";

        private const string OL1RParameterId = "OL1R";

        private const string AI1CParameterId = "AI1C";

        private const string AI2CParameterId = "AI2C";

        /// <summary>
        /// Payload sent with the OnParameterChanged event raised by NotifyToFDTOnParameterChanged.
        /// </summary>
        private const string OnParameterChangedRoot = "<OnParameterChanged/>";

        /// <summary>
        /// Dataset state written after each change to the shown parameter sets.
        /// </summary>
        private const string ValidModified = "VALID_MODIFIED";

        /// <summary>
        /// Appended to a setting control id to form the link id of its RangeChanged attribute.
        /// Setting_ABC becomes Setting_ABC_Range, and UpdateOnSettingRangeChange cuts the suffix
        /// off again.
        /// </summary>
        private const string RangeChangedSuffix = "_Range";

        /// <summary>
        /// Appended to an analog IO control id to form the link id of its RegisterBit attribute;
        /// changes on such ids lead to UpdateAnalogValues.
        /// </summary>
        private const string AnalogIOParameterSuffix = "_Analog";

        /// <summary>
        /// Every service call, link registration and HMI message in this class goes through this
        /// presenter, its Kernel, RegisterLink, UnRegisterLink and NotifyHMIEventOccured.
        /// </summary>
        private readonly ATV320OperateBusinessPresenter businessPresenter;

        /// <summary>
        /// IOLI group parameters.
        /// </summary>
        private IGroup IOLIParametersGroup;

        /// <summary>
        /// IOOutput group parameters.
        /// </summary>
        private IGroup IOOutputParametersGroup;

        /// <summary>
        /// Analog Input parameters group.
        /// </summary>
        private IGroup IOAnalogParametersGroup;

        /// <summary>
        /// Synchronized attribute.
        /// </summary>
        private IAttribute synchronizedAttribute;

        /// <summary>
        /// Operate tab visited attribute.
        /// </summary>
        private BooleanAttribute operateTabVisitedAttribute;

        /// <summary>
        /// Device model.
        /// </summary>
        private IModel deviceModel;

        /// <summary>
        /// Active tab attribute.
        /// </summary>
        private IAttribute activeTabAttribute;

        /// <summary>
        /// List of supported monitoring parameters.
        /// </summary>
        private IList<IParameter> supportedMonitoringParamList;

        /// <summary>
        /// List of supported settings parameters.
        /// </summary>
        private IList<IParameter> supportedSettingParamList;

        /// <summary>
        /// List of supported IO parameters.
        /// </summary>
        private IList<IParameter> supportedIOParamList;

        /// <summary>
        /// List of analog Input output terminal parameter ids.
        /// </summary>
        private IList<string> supportedIOAnalogParamIds;

        /// <summary>
        /// List of Settings parameter ids that are mutable only when gating is off.
        /// </summary>
        private IList<string> mutableSettingParameterIds;

        /// <summary>
        /// Dictionary of current monitoring parameters.
        /// Key: Control Id.
        /// Value: Parameter Info.
        /// </summary>
        private Dictionary<string, ParamControlInfo> currentMonitoringParameters;

        /// <summary>
        /// Dictionary of current settings parameters.
        /// Key: Control Id.
        /// Value: Parameter Info.
        /// </summary>
        private Dictionary<string, SettingParamControlInfo> currentSettingsParameters;

        /// <summary>
        /// Dictionary of current Input output terminal parameters.
        /// Key: Control Id.
        /// Value: Parameter Info.
        /// </summary>
        private Dictionary<string, IOParamControlInfo> currentIOParameters;

        /// <summary>
        /// TDC list of parameters with long label.
        /// </summary>
        private IList<IParameter> TDCParametersWithLongLabelList = new List<IParameter>();

        /// <summary>
        /// MBO list of parameters with long label.
        /// </summary>
        private IList<IParameter> MBOParametersWithLongLabelList = new List<IParameter>();

        /// <summary>
        /// Device brick.
        /// </summary>
        private IDeviceBrick deviceBrick;

        /// <summary>
        /// Ram configuration.
        /// </summary>
        private IConfiguration ramConfiguration;

        /// <summary>
        /// Safety messages.
        /// </summary>
        private SafetyMessages safetyMessages;

        /// <summary>
        /// Editing mode attribute.
        /// </summary>
        private IAttribute editingMode;

        /// <summary>
        /// Current DC Injection attribute.
        /// </summary>
        private IAttribute currentDCInjection;

        /// <summary>
        /// Motor running status attribute.
        /// </summary>
        private IAttribute motorRunningStatus;

        /// <summary>
        /// DatasetState attribute.
        /// </summary>
        private IAttribute datasetStateAttribute;

        /// <summary>
        /// SettingsPanleStatus attribute.
        /// </summary>
        private IAttribute settingsPanelStatusAttribute;

        /// <summary>
        /// Monitoring current parameters group.
        /// </summary>
        private IGroup currentMonitoringParametersGroup;

        /// <summary>
        /// Settings current parameters group.
        /// </summary>
        private IGroup currentSettingsParametersGroup;

        #endregion Private members

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="businessPresenter"></param>
        public ATV320OperateBusinessModel(ATV320OperateBusinessPresenter businessPresenter)
        {
            // Only the presenter is stored here; all loading waits for Initialize.
            this.businessPresenter = businessPresenter;
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Gets or sets a value indicating whether is observer level.
        /// </summary>
        public bool UserIsObserver { get; private set; }

        #endregion Public Properties

        #region Initializations

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public void Initialize()
        {
            // Order matters. Setting initialization creates the settings dictionary and
            // mutableSettingParameterIds before any setting is added. IO initialization reads the
            // analog ids before it adds IO controls. Every later step stops when deviceModel is
            // null and reads its attributes from ramConfiguration, so these steps follow
            // InitializeModel.
            InitializeModel();
            InitializeSettingParameters();
            InitializeIOParameters();
            InitializeMonitoringParameters();
            InitializeTDCParameters();
            InitializeMBOParameters();

            // Initialize the monitoring tab visited or settings tab visited attribute.
            if (operateTabVisitedAttribute != null)
            {
                // The flag is set only after the settings and monitoring steps have read it, so
                // this run still chose between the default and current groups on the old value.
                // Once the flag is true, those steps load the current groups instead of the
                // defaults.
                operateTabVisitedAttribute.ChangeFrom(this, true);
            }
        }

        #endregion Initializations

        #region Public methods

        /// <summary>
        /// Notification linked data has changed.
        /// </summary>
        /// <param name="objectId">Object id.</param>
        /// <param name="newValue">New value.</param>
        public void NotificationLinkedDataHasChanged(object objectId, object newValue)
        {
            // Both arguments must be non-null. The new value itself is not used, because each
            // update method re-reads the attribute from the model by control id.
            if (objectId != null && newValue != null)
            {
                string objId = objectId.ToString();
                // Ids that carry none of the three prefixes are ignored. Only setting controls
                // have a range link, so the suffix test sits under the Setting prefix:
                // Setting_ABC_Range goes to the range update and Setting_ABC goes to the value
                // update.
                if (objId.StartsWith(ControlIdPrefixes.Setting))
                {
                    if (objId.EndsWith(RangeChangedSuffix))
                    {
                        UpdateOnSettingRangeChange(objId);
                    }
                    else
                    {
                        UpdateOnSettingParameterValueChange(objId);
                    }
                }
                else if (objId.StartsWith(ControlIdPrefixes.Monitoring))
                {
                    UpdateOnMonitoringParameterValueChange(objId);
                }
                else if (objId.StartsWith(ControlIdPrefixes.IOTerminal))
                {
                    // IO ids also include the links of the hidden IL1R and OL1R parameters and the
                    // _Analog register-bit links, which UpdateOnIOParameterValueChange tells
                    // apart.
                    UpdateOnIOParameterValueChange(objId);
                }
            }
        }

        /// <summary>
        /// Remove TDC group parameters from Current settings.
        /// </summary>
        /// <param name="tdcGroupParams"></param>
        /// <returns></returns>
        public IList<SettingParamControlInfo> RemoveTDCGroupParamsFromCurrentSettings(IList<IParameter> tdcGroupParams)
        {
            // DEC is kept even though it belongs to the TDC group; every other TDC parameter is
            // taken out of both the current settings group and the control dictionary, and its
            // links are removed.
            foreach (IParameter parameter in tdcGroupParams.Where(tdcParm => tdcParm.Id != "DEC"))
            {
                SettingParamControlInfo controlInfo;
                // Remove Current settings and dictionary  parameters.
                if (currentSettingsParameters.TryGetValue(ControlIdPrefixes.Setting + parameter.Id,
                    out controlInfo))
                {
                    // Both the value link and its range link are dropped before the control leaves
                    // the group and the dictionary, and parameters with no current control are
                    // skipped. Unlike UnlinkSettingParameterNotifications, this raises no
                    // OnParameterChanged event and leaves the dataset state as it is.
                    businessPresenter.UnRegisterLink(controlInfo.Id);
                    businessPresenter.UnRegisterLink(controlInfo.Id + RangeChangedSuffix);
                    currentSettingsParametersGroup?.RemoveParameter(controlInfo.Code);
                    currentSettingsParameters?.Remove(ControlIdPrefixes.Setting + parameter.Id);
                }
            }

            // Adding the updated settings param to control.
            return new List<SettingParamControlInfo>(currentSettingsParameters.Values);
        }

        /// <summary>
        /// Gets the supported monitoring parameters.
        /// </summary>
        /// <returns>List of supported monitoring parameters.</returns>
        public IList<string> GetSupportedMonitoringParameters()
        {
            // Each entry is the parameter id, followed by its long label when one is set, as built
            // by GetParameterLongLabelText. The result is null when the supported list was not
            // loaded.
            return GenerateParametersList(supportedMonitoringParamList);
        }

        /// <summary>
        /// Gets the supported IO parameters.
        /// </summary>
        /// <returns>List of Supported IO parameters.</returns>
        public IList<string> GetSupportedIOParameters()
        {
            return GenerateParametersList(supportedIOParamList);
        }

        /// <summary>
        /// Gets the supported settings parameters.
        /// </summary>
        /// <returns></returns>
        public IList<string> GetSupportedSettingParameters()
        {
            return GenerateParametersList(supportedSettingParamList);
        }

        /// <summary>
        /// Gets the current IO parameters.
        /// </summary>
        /// <returns>List of Current IO parameters.</returns>
        public IList<IOParamControlInfo> GetCurrentIOParameters()
        {
            // A new list is returned, so callers can keep it while controls are added or removed.
            // The control info objects inside it are the same instances the dictionary holds, so
            // changes to them show in both.
            return new List<IOParamControlInfo>(currentIOParameters.Values);
        }

        /// <summary>
        /// Gets the current monitoring parameters.
        /// </summary>
        /// <returns>List of Current monitoring parameters.</returns>
        public IList<ParamControlInfo> GetCurrentMonitoringParameters()
        {
            return new List<ParamControlInfo>(currentMonitoringParameters.Values);
        }

        /// <summary>
        /// Gets the current settings parameters.
        /// </summary>
        /// <returns></returns>
        public IList<SettingParamControlInfo> GetCurrentSettingParameters()
        {
            return new List<SettingParamControlInfo>(currentSettingsParameters.Values);
        }

        /// <summary>
        /// Gets the tdc parameters with long label.
        /// </summary>
        /// <returns>List of tdc parameters with long label.</returns>
        public IList<string> GetTDCParametersWithLongLabel()
        {
            // The list starts empty, and InitializeTDCParameters replaces it with the group's own
            // parameter list, which is why the null check is here.
            if(TDCParametersWithLongLabelList != null)
            {
                return GenerateParametersList(TDCParametersWithLongLabelList);
            }

            return new List<string>();
        }

        /// <summary>
        /// Gets the Mbo parameters with long label.
        /// </summary>
        /// <returns>List of mbo parameters with long label.</returns>
        public IList<string> GetMBOParametersWithLongLabel()
        {
            if (MBOParametersWithLongLabelList != null)
            {
                return GenerateParametersList(MBOParametersWithLongLabelList);
            }

            return new List<string>();
        }

        /// <summary>
        /// Gets the tdc parameters mnemo's.
        /// </summary>
        /// <returns>List of tdc parameters mnemos.</returns>
        public IList<string> GetTDCParameters()
        {
            if (TDCParametersWithLongLabelList != null)
            {
                // Returns the bare parameter ids, whereas GetTDCParametersWithLongLabel appends
                // the long labels.
                return TDCParametersWithLongLabelList.Select(x => x.Id).ToList();
            }

            return new List<string>();
        }

        /// <summary>
        /// Gets the mbo parameter mnemos.
        /// </summary>
        /// <returns>List of mbo parameter mnemos.</returns>
        public IList<string> GetMBOParameters()
        {
            if (MBOParametersWithLongLabelList != null)
            {
                return MBOParametersWithLongLabelList.Select(x => x.Id).ToList();
            }

            return new List<string>();
        }

        /// <summary>
        /// Gets the safety message.
        /// </summary>
        /// <param name="parameterId">Parameter id.</param>
        /// <returns>Safety message.</returns>
        public object GetSafetyMessage(string parameterId)
        {
            SafetyMessages.SafetyParameter parameterMessage;
            // The result is a nested object array: mnemo, avoidance statement, hazard statement,
            // then an inner array with the category's consequence, title and type name. The result
            // is null when no safety entry exists for the id.
            if (safetyMessages.SafetyParameters.TryGetValue(parameterId, out parameterMessage))
            {
                return new object[] { parameterMessage.Mnemo, parameterMessage.StatementOfAvoidance,
                    parameterMessage.StatementOfHazard,
                    new object[] { parameterMessage.Category.StatementOfConsequence,
                        parameterMessage.Category.Title, parameterMessage.Category.Type.ToString() } };
            }

            return null;
        }

        /// <summary>
        /// Gets the editing mode value.
        /// </summary>
        /// <param name="parameterId">Parameter id.</param>
        /// <returns>Editing mode value.</returns>
        public string GetEditModeValue(string parameterId)
        {
            if (!string.IsNullOrEmpty(parameterId))
            {
                // The value is the editing displayed value of the Value attribute, taken from the
                // parameters manager service. The method returns null for an empty id, a missing
                // attribute or an empty service result.
                IAttribute valueAttribute = GetAttributeOfParameter(parameterId, AttributeNames.Value);
                if (valueAttribute != null)
                {
                    object[] attributeValue = businessPresenter.Kernel.ServicesManager.ExecuteInternalService(
                        ServicesId.ParametersManagerServices,
                        new object[] { PMServicesType.GetEditingDisplayedAttributeValue, valueAttribute });

                    if (attributeValue != null && attributeValue.Length > 0 && attributeValue[0] != null)
                    {
                        return attributeValue[0].ToString();
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the incremented parameter.
        /// </summary>
        /// <param name="parameterId">Parameter id.</param>
        /// <param name="currentValue">Current value.</param>
        /// <returns>Incremented Editing mode value.</returns>
        public string GetIncrementedEditModeValue(string parameterId, string currentValue)
        {
            if (!string.IsNullOrEmpty(parameterId) && !string.IsNullOrEmpty(currentValue))
            {
                IAttribute valueAttribute = GetAttributeOfParameter(parameterId, AttributeNames.Value);
                if (valueAttribute != null)
                {
                    // The unit is removed by Utilities.GetValueWithoutUnit before the service
                    // steps the value. The method returns null when either input is empty, the
                    // attribute is missing, or the service gives no result.
                    string valueWithoutUnit = Utilities.GetValueWithoutUnit(currentValue);
                    object[] attributeValue = businessPresenter.Kernel.ServicesManager.ExecuteInternalService(
                        ServicesId.ParametersManagerServices,
                        new object[] { PMServicesType.GetIncrementedDisplayedAttributeValue, valueAttribute,
                            valueWithoutUnit });

                    if (attributeValue != null && attributeValue.Length > 0 && attributeValue[0] != null)
                    {
                        return attributeValue[0].ToString();
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the decremented setting parameter.
        /// </summary>
        /// <param name="parameterId">Parameter id.</param>
        /// <param name="currentValue">Current value.</param>
        /// <returns>Decremented Editing mode value.</returns>
        public string GetDecrementedEditModeValue(string parameterId, string currentValue)
        {
            if (!string.IsNullOrEmpty(parameterId) && !string.IsNullOrEmpty(currentValue))
            {
                IAttribute valueAttribute = GetAttributeOfParameter(parameterId, AttributeNames.Value);
                if (valueAttribute != null)
                {
                    // Mirrors GetIncrementedEditModeValue, calling the decrement service instead.
                    string valueWithoutUnit = Utilities.GetValueWithoutUnit(currentValue);
                    object[] attributeValue = businessPresenter.Kernel.ServicesManager.ExecuteInternalService(
                        ServicesId.ParametersManagerServices,
                        new object[] { PMServicesType.GetDecrementedDisplayedAttributeValue, valueAttribute,
                            valueWithoutUnit });

                    if (attributeValue != null && attributeValue.Length > 0 && attributeValue[0] != null)
                    {
                        return attributeValue[0].ToString();
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Restores the previously validated numeric value.
        /// </summary>
        /// <param name="parameterId">Parameter id.</param>
        public void RestorePreviouslyValidatedNumericValue(string parameterId)
        {
            if (!string.IsNullOrEmpty(parameterId))
            {
                IAttribute editingAttribute = GetAttributeOfParameter(parameterId, AttributeNames.Editing);
                if (editingAttribute != null)
                {
                    // Only the parameter's editing flag is cleared here; this method writes no
                    // value.
                    editingAttribute.ChangeFrom(this, false);
                }
            }
        }

        /// <summary>
        /// Mark parameter validated status changed.
        /// </summary>
        /// <param name="parameterId">Parameter id.</param>
        /// <param name="controlNotValidated">Whether control is validated.</param>
        public void MarkParameterValidatedStatusChanged(string parameterId, bool controlNotValidated)
        {
            if (!string.IsNullOrEmpty(parameterId))
            {
                IAttribute editingAttribute = GetAttributeOfParameter(parameterId, AttributeNames.Editing);
                if (editingAttribute != null)
                {
                    // The flag is written as passed: true marks the parameter as holding an
                    // unvalidated edit, and false clears it.
                    editingAttribute.ChangeFrom(this, controlNotValidated);
                }
            }
        }

        /// <summary>
        /// Writes the edit mode value.
        /// </summary>
        /// <param name="controlInfo">Control info.</param>
        /// <param name="forceWrite">Send the value regardless IsSynchronized property</param>
        public string WriteEditModeValue(SettingParamControlInfo controlInfo, bool forceWrite)
        {
            // Runs the whole write cycle. It raises the editing flag and writes the new value, or
            // resends the unchanged value when forced. It then clamps a rejected numeric value to
            // its range, lowers the flag, and returns the displayed value read back from the
            // model. The result is null when controlInfo or its Code is missing, when the
            // parameter has no Value attribute, or when the final read gives nothing.
            if (controlInfo != null && !string.IsNullOrEmpty(controlInfo.Code))
            {
                IAttribute valueAttribute = GetAttributeOfParameter(controlInfo.Code, AttributeNames.Value);
                if (valueAttribute != null)
                {
                    // The invariant culture fixes the decimal separator of the text sent to the
                    // service. For numeric boxes the unit is then removed, so only the number is
                    // written.
                    string value = Convert.ToString(controlInfo.Value, CultureInfo.InvariantCulture);
                    if (controlInfo.ValueControlType == ValueControlType.IntegerNumericBox)
                    {
                        value = Utilities.GetValueWithoutUnit(value);
                    }

                    // Trace Write operation on sychronized attribute if needed.
                    bool synchronized = synchronizedAttribute != null &&
                        string.Equals(synchronizedAttribute.AsString(), SynchronizedYes);

                    IAttribute editingAttribute = GetAttributeOfParameter(controlInfo.Code, AttributeNames.Editing);

                    if (editingAttribute != null && synchronized)
                    {
                        // Force the attribute change event for Editing mode, which is required for tracing.
                        if (editingAttribute.AsBoolean())
                        {
                            // Lowering the flag first makes the following change to true a real
                            // change, so the event fires even when editing was already on.
                            editingAttribute.ChangeFrom(this, false);
                        }

                        editingAttribute.ChangeFrom(this, true);
                    }

                    // Outside the synchronized case, the flag is raised only while it is still
                    // off, so no extra change event is produced.
                    if (editingAttribute != null && !editingAttribute.AsBoolean())
                    {
                        editingAttribute.ChangeFrom(this, true);
                    }

                    // The value currently shown in editing mode. It is used only to detect a
                    // forced write of unchanged text.
                    string oldValue = string.Empty;
                    object[] attributeValue = businessPresenter.Kernel.ServicesManager.ExecuteInternalService(
                            ServicesId.ParametersManagerServices,
                            new object[] { PMServicesType.GetEditingDisplayedAttributeValue, valueAttribute });
                    if (attributeValue != null && attributeValue.Length > 0 && attributeValue[0] != null)
                    {
                        oldValue = attributeValue[0].ToString();
                    }

                    // Send WriteSynchronizedParameter whn oldValue similar BL value
                    if (!string.IsNullOrEmpty(oldValue) && forceWrite && string.Equals(oldValue, value)
                        && deviceBrick.SynchronousServiceExists(ServicesId.WriteSynchronizedParameter))
                    {
                        // The whole parameter, not just the attribute, is handed to the device
                        // brick service. A forced write of 50 over an editing value of 50 takes
                        // this path, while 40 over 50, or any write without forceWrite, goes to
                        // SetDisplayedAttributeValue.
                        attributeValue = businessPresenter.Kernel.ServicesManager.ExecuteInternalService(
                            ServicesId.WriteSynchronizedParameter, deviceBrick,
                            new object[] { valueAttribute.Parent as IParameter });
                    }
                    else
                    {
                        attributeValue = businessPresenter.Kernel.ServicesManager.ExecuteInternalService(
                            ServicesId.ParametersManagerServices,
                            new object[] { PMServicesType.SetDisplayedAttributeValue, valueAttribute, value });
                    }

                    // Incase invalid value is entered by the user. Min/max to be set in the respective attributes.
                    if (attributeValue != null && attributeValue.Length > 0 && attributeValue[0] != null
                        && controlInfo.ValueControlType == ValueControlType.IntegerNumericBox)
                    {
                        bool result;
                        // The service result is read as a boolean. Anything that does not parse as
                        // true, including False or a non-boolean object, counts as a rejected
                        // value and starts the clamping.
                        bool isResultTrue = bool.TryParse(Convert.ToString(attributeValue[0],
                            CultureInfo.CurrentCulture), out result);
                        if (!isResultTrue || !result)
                        {
                            // Both bounds are fetched as raw values through GetMinMaxRawValue
                            // before normalization. Both must be non-empty for any clamping to
                            // happen.
                            string maxRawValue = this.GetMinMaxRawValue(controlInfo.Code, false);
                            string minRawValue = this.GetMinMaxRawValue(controlInfo.Code, true);

                            // The normalized displayed value replaces the text the user entered,
                            // and this normalized value is what gets compared against the bounds.
                            attributeValue = businessPresenter.Kernel.ServicesManager.ExecuteInternalService(
                                 ServicesId.ParametersManagerServices, new object[]
                                 { PMServicesType.GetDisplayedAttributeValueWithNormalizeRange,
                                    valueAttribute, value });

                            if (attributeValue != null && attributeValue.Length > 0
                                && attributeValue[0] != null)
                            {
                                value = attributeValue[0].ToString();

                                // Change the parameter values to min, max range values.
                                if (!string.IsNullOrEmpty(maxRawValue) && !string.IsNullOrEmpty(minRawValue))
                                {
                                    bool parseMax = decimal.TryParse(maxRawValue, out decimal decimalMax);
                                    bool parseMin = decimal.TryParse(minRawValue, out decimal decimalMin);
                                    // The value must parse twice: once with a sign and decimal
                                    // point in the current culture, and once with the default
                                    // number style. The result of the second parse is the one
                                    // compared.
                                    bool canConvert = decimal.TryParse(value,
                                                       NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint,
                                        CultureInfo.CurrentCulture, out decimal decimalData);
                                    bool parseValue = decimal.TryParse(value, out decimal decimalValue);
                                    if (canConvert && parseMin && parseMax && parseValue)
                                    {
                                        if (parseMax && parseMin)
                                        {
                                            // Worked case: with raw bounds 0 and 100, a normalized
                                            // 150 writes the raw maximum 100, and -5 writes the
                                            // raw minimum 0. A value inside the range writes
                                            // nothing more, leaving the result of the first write.
                                            if (decimalValue < decimalMin)
                                            {
                                                valueAttribute.ChangeFrom(this, minRawValue);
                                            }
                                            else if (decimalValue > decimalMax)
                                            {
                                                valueAttribute.ChangeFrom(this, maxRawValue);
                                            }
                                        }
                                        else
                                        {
                                            if (decimalValue < decimalMin)
                                            {
                                                valueAttribute.ChangeFromDisplayedString(this, minRawValue);
                                            }
                                            else if (decimalValue > decimalMax)
                                            {
                                                valueAttribute.ChangeFromDisplayedString(this, maxRawValue);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // When the normalized value is not numeric, the min raw
                                        // bound is written.
                                        if (parseMax && parseMin)
                                        {
                                            valueAttribute.ChangeFrom(this, minRawValue);
                                        }
                                        else
                                        {
                                            valueAttribute.ChangeFromDisplayedString(this, minRawValue);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (editingAttribute != null)
                    {
                        // The flag is lowered whenever the attribute exists, closing the edit
                        // cycle opened above before the value is read back.
                        editingAttribute.ChangeFrom(this, false);
                    }

                    // The displayed value is read after any clamping, so the caller gets what the
                    // model now holds rather than the text it sent.
                    attributeValue = businessPresenter.Kernel.ServicesManager.ExecuteInternalService(
                        ServicesId.ParametersManagerServices,
                        new object[] { PMServicesType.GetDisplayedAttributeValue, valueAttribute });

                    if (attributeValue != null && attributeValue.Length > 0 && attributeValue[0] != null)
                    {
                        return attributeValue[0].ToString();
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Unlinks the monitoring parameter notifications.
        /// </summary>
        /// <param name="controlId">Control id.</param>
        public void UnlinkMonitoringParameterNotifications(string controlId)
        {
            if (!string.IsNullOrEmpty(controlId))
            {
                // The link is removed even when the id has no current control, and
                // OnParameterChanged is raised for any non-empty id.
                businessPresenter.UnRegisterLink(controlId);
                ParamControlInfo controlInfo = null;

                // Remove Current monitoring and dictionary  parameters.
                if (currentMonitoringParameters.TryGetValue(controlId, out controlInfo))
                {
                    // Taking the parameter out of the current monitoring group keeps that group
                    // matched to the dictionary. The group is what initialization reloads after a
                    // visit.
                    currentMonitoringParametersGroup.RemoveParameter(controlInfo.Code);
                    currentMonitoringParameters.Remove(controlId);
                }

                NotifyToFDTOnParameterChanged();
            }
        }

        /// <summary>
        /// Unlinks all the parameter notifications.
        /// </summary>
        public void UnlinkAllParameterNotifications()
        {
            // Unlink setting parameters.
            foreach (var param in currentSettingsParameters)
            {
                // Each setting control has two links, the value link and the range link.
                businessPresenter.UnRegisterLink(param.Key);
                businessPresenter.UnRegisterLink(param.Key + RangeChangedSuffix);
            }

            // Unlink monitoring parameters.
            foreach (var param in currentMonitoringParameters)
            {
                businessPresenter.UnRegisterLink(param.Key);
            }

            // Unlink IO parameters, the hidden ones and the register-bit links of analog inputs
            // included.
            foreach (IParameter param in supportedIOParamList)
            {
                // Links are taken from the supported list rather than the dictionary, because the
                // hidden parameters and the analog register-bit links never have dictionary
                // entries.
                businessPresenter.UnRegisterLink(ControlIdPrefixes.IOTerminal + param.Id);
                businessPresenter.UnRegisterLink(ControlIdPrefixes.IOTerminal + param.Id + AnalogIOParameterSuffix);
            }

            // The dictionaries are cleared only after every link is gone, because the setting and
            // monitoring loops above walk their keys.
            currentSettingsParameters.Clear();
            currentMonitoringParameters.Clear();
            currentIOParameters.Clear();

            if (editingMode != null)
            {
                // The attribute handlers are detached last. The current groups in the device model
                // are left untouched, so the chosen sets stay in the model.
                editingMode.ValueChanged -= OnEditingModeValueChanged;
            }

            if (currentDCInjection != null)
            {
                currentDCInjection.ValueChanged -= OnStatusAttributeValueChanged;
            }

            if (motorRunningStatus != null)
            {
                motorRunningStatus.ValueChanged -= OnStatusAttributeValueChanged;
            }

            if (synchronizedAttribute != null)
            {
                synchronizedAttribute.ValueChanged -= OnSynchronizedAttributeValueChanged;
            }
        }

        /// <summary>
        /// Unlinks the setting parameter notifications.
        /// </summary>
        /// <param name="controlId">Control id</param>
        public void UnlinkSettingParameterNotifications(string controlId)
        {
            if (!string.IsNullOrEmpty(controlId))
            {
                // The value and range links go first, then the parameter leaves the current
                // settings group and the dictionary. Its id stays in mutableSettingParameterIds,
                // which UpdateGatingOffStatus handles by looking each id up before use.
                businessPresenter.UnRegisterLink(controlId);
                businessPresenter.UnRegisterLink(controlId + RangeChangedSuffix);
                SettingParamControlInfo controlInfo = null;

                // Remove Current settings and dictionary  parameters.
                if (currentSettingsParameters.TryGetValue(controlId, out controlInfo))
                {
                    currentSettingsParametersGroup.RemoveParameter(controlInfo.Code);
                    currentSettingsParameters.Remove(controlId);
                }

                NotifyToFDTOnParameterChanged();
            }
        }

        /// <summary>
        /// Adds the monitoring parameters.
        /// </summary>
        /// <param name="selectedparamListFromTreeView">Selected parameters from tree view.</param>
        /// <returns>List of monitoring parameter controls to be added.</returns>
        public IList<ParamControlInfo> AddMonitoringParameters(List<string> selectedparamListFromTreeView)
        {
            if (selectedparamListFromTreeView != null)
            {
                List<ParamControlInfo> parameterControlsToBeAdded =
                    new List<ParamControlInfo>(selectedparamListFromTreeView.Count);
                foreach (string parameterId in selectedparamListFromTreeView)
                {
                    // Callers pass ids that are not yet shown. AddMonitoringParameter returns null
                    // for an id already present, and the dictionary lookup below needs the control
                    // id it returns.
                    string controlId = AddMonitoringParameter(parameterId);
                    UpdateMonitoringParameterInfo(controlId);
                    parameterControlsToBeAdded.Add(currentMonitoringParameters[controlId]);
                }

                // One OnParameterChanged event and one dataset state update cover the whole batch.
                NotifyToFDTOnParameterChanged();
                return parameterControlsToBeAdded;
            }

            return null;
        }

        /// <summary>
        /// Adds the setting parameters.
        /// </summary>
        /// <param name="parameterIdsToAdd">List of parameters to be added as settings.</param>
        /// <returns>List of setting parameter controls to be added.</returns>
        public IList<SettingParamControlInfo> AddSettingParameters(List<string> parameterIdsToAdd)
        {
            if (parameterIdsToAdd != null)
            {
                List<SettingParamControlInfo> parameterControlsToBeAdded =
                    new List<SettingParamControlInfo>(parameterIdsToAdd.Count);
                foreach (string parameterId in parameterIdsToAdd)
                {
                    // The same precondition as for monitoring applies: each id must be new,
                    // because the returned control id indexes the dictionary.
                    string controlId = AddSettingParameter(parameterId);
                    UpdateSettingParameterInfo(controlId);
                    parameterControlsToBeAdded.Add(currentSettingsParameters[controlId]);
                }

                NotifyToFDTOnParameterChanged();
                return parameterControlsToBeAdded;
            }

            return null;
        }

        #endregion Public methods

        #region Private methods

        /// <summary>
        /// Initializes the monitoring parameters.
        /// </summary>
        private void InitializeMonitoringParameters()
        {
            // This needs the supported monitoring group, the current monitoring group, and a
            // supported list that is a List<IParameter>; the as-cast gives null for any other list
            // type. If any of these is missing, the dictionary stays unset. The starting controls
            // come from the current group after an earlier visit, and from the default group
            // otherwise.
            if (deviceModel != null)
            {
                IGroup monitoringGroup = deviceModel.GetGroup(GroupNames.Supported.Monitoring);
                if (monitoringGroup != null)
                {
                    currentMonitoringParametersGroup = deviceModel.GetGroup(GroupNames.Current.Monitoring);
                    if (currentMonitoringParametersGroup != null)
                    {
                        supportedMonitoringParamList =
                            monitoringGroup.GetParameters() as List<IParameter>;
                        if (supportedMonitoringParamList != null)
                        {
                            currentMonitoringParameters =
                                new Dictionary<string, ParamControlInfo>(supportedMonitoringParamList.Count);
                            IList<IParameter> defaultMonitoringParameters;
                            if (operateTabVisitedAttribute != null && operateTabVisitedAttribute.AsBoolean())
                            {
                                defaultMonitoringParameters = currentMonitoringParametersGroup.GetParameters();
                            }
                            else
                            {
                                defaultMonitoringParameters = deviceModel.GetGroup
                                    (GroupNames.Default.Monitoring).GetParameters();
                            }

                            if (defaultMonitoringParameters != null)
                            {
                                foreach (IParameter parameter in defaultMonitoringParameters)
                                {
                                    string controlId = AddMonitoringParameter(parameter.Id);
                                    // Each starting parameter gets a control and a link, and
                                    // UpdateMonitoringParameterInfo reads its first displayed
                                    // value.
                                    UpdateMonitoringParameterInfo(controlId);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Initializes the IO parameters.
        /// </summary>
        private void InitializeIOParameters()
        {
            if (deviceModel != null)
            {
                // The analog ids are read before any IO control is added, because AddIOParameter
                // uses them to choose between an analog control and a bit control. They are the
                // Mnemo attribute texts of the analog group, not parameter ids.
                this.supportedIOAnalogParamIds = GetGroupParametersMnemo(GroupNames.IOParams.Analog);
                this.IOAnalogParametersGroup = deviceModel.GetGroup(GroupNames.IOParams.Analog);
                this.IOLIParametersGroup = deviceModel.GetGroup(GroupNames.IOParams.LI);
                this.IOOutputParametersGroup = deviceModel.GetGroup(GroupNames.IOParams.Output);
                IGroup ioGroup = deviceModel.GetGroup(GroupNames.Supported.IO);
                if (ioGroup != null)
                {
                    supportedIOParamList = ioGroup.GetParameters() as List<IParameter>;
                    if (supportedIOParamList != null)
                    {
                        currentIOParameters = new Dictionary<string, IOParamControlInfo>
                            (supportedIOParamList.Count);
                        // Unlike the settings and monitoring views, each supported IO parameter is
                        // added up front, and only the four hidden ids are left without a
                        // dictionary entry.
                        foreach (IParameter parameter in supportedIOParamList)
                        {
                            string controlId =
                                AddIOParameter(parameter.Id);
                            UpdateIOParameterInfo(controlId);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Initializes the setting parameters.
        /// </summary>
        private void InitializeSettingParameters()
        {
            if (deviceModel != null)
            {
                IGroup settingsGroup = deviceModel.GetGroup(GroupNames.Supported.Settings);
                if (settingsGroup != null)
                {
                    currentSettingsParametersGroup = deviceModel.GetGroup
                        (GroupNames.Current.Settings);
                    if (currentSettingsParametersGroup != null)
                    {
                        supportedSettingParamList =
                            settingsGroup.GetParameters() as List<IParameter>;
                        if (supportedSettingParamList != null)
                        {
                            // Parameters are collected first and removed after the loop, because
                            // removing from a List<T> while foreach walks it throws
                            // InvalidOperationException. A parameter stays only when it has a
                            // MutableValue attribute whose value is neither Never nor Internal.
                            // For example, GatingOff stays and a missing attribute drops the
                            // parameter.
                            var removingParamList = new List<IParameter>();
                            foreach (IParameter param in supportedSettingParamList)
                            {
                                IAttribute mutableValueAttribute = GetAttributeOfParameter
                                    (param.Id, AttributeNames.MutableValue);
                                if (mutableValueAttribute != null)
                                {
                                    string mutableValueAttributeValue = mutableValueAttribute.AsString();
                                    if (string.Equals(mutableValueAttributeValue,
                                        MutableAttributeValues.Never) ||
                                        string.Equals(mutableValueAttributeValue,
                                        MutableAttributeValues.Internal))
                                    {
                                        removingParamList.Add(param);
                                    }
                                }
                                else
                                {
                                    removingParamList.Add(param);
                                }
                            }

                            foreach (IParameter param in removingParamList)
                            {
                                supportedSettingParamList.Remove(param);
                            }

                            currentSettingsParameters = new Dictionary<string, SettingParamControlInfo>
                                (supportedSettingParamList.Count);
                            // Filled by AddSettingParameter with each added parameter whose
                            // MutableValue is GatingOff.
                            mutableSettingParameterIds = new List<string>(supportedSettingParamList.Count);
                            IList<IParameter> defaultSettingsParameters;
                            // The same choice as for monitoring: the current group after an
                            // earlier visit, the default group otherwise.
                            if (operateTabVisitedAttribute != null &&
                                operateTabVisitedAttribute.AsBoolean())
                            {
                                defaultSettingsParameters = currentSettingsParametersGroup.GetParameters();
                            }
                            else
                            {
                                defaultSettingsParameters = deviceModel.GetGroup
                                    (GroupNames.Default.Settings).GetParameters();
                            }

                            if (defaultSettingsParameters != null)
                            {
                                foreach (IParameter parameter in defaultSettingsParameters)
                                {
                                    string controlId = AddSettingParameter(parameter.Id);
                                    UpdateSettingParameterInfo(controlId);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Initializes the tdc parameters.
        /// </summary>
        private void InitializeTDCParameters()
        {
            if (deviceModel != null)
            {
                // Get TDC parameters with long label.
                IGroup tdcGroup = deviceModel.GetGroup(GroupNames.TDCParams.TDC);

                if (tdcGroup != null)
                {
                    // Replaces the empty starting list with the group's parameters. When the group
                    // is missing, the empty list remains and the TDC getters return empty lists.
                    TDCParametersWithLongLabelList = tdcGroup.GetParameters();
                }
            }
        }

        /// <summary>
        /// Initializes the mbo parameters.
        /// </summary>
        private void InitializeMBOParameters()
        {
            if (deviceModel != null)
            {
                IGroup mboGroup = deviceModel.GetGroup(GroupNames.MBOParams.MBO);

                if (mboGroup != null)
                {
                    // Same pattern for the MBO group: without it, the MBO getters return empty
                    // lists.
                    MBOParametersWithLongLabelList = mboGroup.GetParameters();
                }
            }
        }

        /// <summary>
        /// Gets the possible values.
        /// </summary>
        /// <param name="valueAttribute">Value attribute.</param>
        /// <returns>List of possible values.</returns>
        private static IList<string> GetPossibleValues(IAttribute valueAttribute)
        {
            // Only set ranges contribute. Allowed set values are collected as invariant strings
            // and forbidden set values are removed. For enum attributes, each remaining code is
            // then turned into its displayed text. Example: allowed 0, 1, 2 and forbidden 1 give 0
            // and 2, then their displayed names. Other range kinds are ignored, and List.Remove
            // drops only the first copy of a repeated value.
            IList<string> possibleValues = new List<string>();
            if (valueAttribute != null && (valueAttribute.Range != null))
            {
                foreach (IValueRange range in valueAttribute.Range.AllowedValues)
                {
                    ISetRange allowedValuesRange = range as ISetRange;
                    if (allowedValuesRange != null)
                    {
                        foreach (object value in allowedValuesRange.Values)
                        {
                            possibleValues.Add(Convert.ToString(value, CultureInfo.InvariantCulture));
                        }
                    }
                }

                foreach (IValueRange range in valueAttribute.Range.ForbiddenValues)
                {
                    ISetRange forbiddenValuesRange = range as ISetRange;
                    if (forbiddenValuesRange != null)
                    {
                        foreach (object value in forbiddenValuesRange.Values)
                        {
                            possibleValues.Remove(Convert.ToString(value, CultureInfo.InvariantCulture));
                        }
                    }
                }

                // Forbidden values are removed while the entries are still codes, so a forbidden
                // value must match an allowed code's invariant text to take effect.
                IEnumerableAttribute enumAttribute = valueAttribute as IEnumerableAttribute;
                if (enumAttribute != null)
                {
                    var dispList = new List<string>(possibleValues.Count);
                    foreach (string val in possibleValues)
                    {
                        dispList.Add(enumAttribute.GetDisplayedValueFromCode(val));
                    }

                    possibleValues = dispList;
                }
            }

            return possibleValues;
        }

        /// <summary>
        /// Gets the parameter long label text.
        /// </summary>
        /// <param name="parameter">Parameter.</param>
        /// <returns>Parameter long label text.</returns>
        private static string GetParameterLongLabelText(IParameter parameter)
        {
            // Produces ABC : label text when the LongLabel attribute has text, otherwise just the
            // id ABC. The invariant culture keeps the format independent of the user's locale.
            IExtendedAttribute longLabelAttribute = parameter.GetAttribute(AttributeNames.LongLabel);
            string parameterName;
            if (longLabelAttribute != null && !string.IsNullOrEmpty(longLabelAttribute.AsString()))
            {
                parameterName = string.Format(CultureInfo.InvariantCulture, "{0} : {1}",
                    parameter.Id, longLabelAttribute.AsString());
            }
            else
            {
                parameterName = parameter.Id;
            }

            return parameterName;
        }

        /// <summary>
        /// Generates the parameters list.
        /// </summary>
        /// <param name="parameters">Parameters.</param>
        /// <returns>Generates the parameters list.</returns>
        private IList<string> GenerateParametersList(IList<IParameter> parameters)
        {
            // Labels keep the order of the input list. A null list gives null rather than an empty
            // list.
            if (parameters != null)
            {
                var dispList = new List<string>(parameters.Count);
                foreach (IParameter param in parameters)
                {
                    string labelText = GetParameterLongLabelText(param);
                    dispList.Add(labelText);
                }

                return dispList;
            }

            return null;
        }

        /// <summary>
        /// Gets the parameters mnemo of a group.
        /// </summary>
        /// <param name="groupName">Group name.</param>
        /// <returns>Parameters mnemo.</returns>
        private IList<string> GetGroupParametersMnemo(string groupName)
        {
            // Returns the Mnemo attribute text of each parameter that has one, skipping the
            // others. It returns null when the model, group name, group or parameter list is
            // missing, while a group without mnemos gives an empty list.
            IList<string> paramMnemoList = null;
            if (deviceModel != null && !string.IsNullOrEmpty(groupName))
            {
                IGroup group = deviceModel.GetGroup(groupName);
                if (group != null)
                {
                    IList<IParameter> parameters = group.GetParameters();
                    if (parameters != null)
                    {
                        paramMnemoList = new List<string>(parameters.Count);
                        foreach (IParameter parameter in parameters)
                        {
                            IExtendedAttribute mnemoAttribute =
                                parameter.GetAttribute(AttributeNames.Mnemo);
                            if (mnemoAttribute != null)
                            {
                                paramMnemoList.Add(mnemoAttribute.AsString());
                            }
                        }
                    }
                }
            }

            return paramMnemoList;
        }

        /// <summary>
        /// Gets the activated status.
        /// </summary>
        /// <param name="parameterId">Parameter id.</param>
        /// <returns>Whether parameter is activated or not.</returns>
        private bool GetActivatedStatus(string parameterId)
        {
            bool activated = false;
            IParameter parameter = null;
            // The LI group is searched first, and the Output group only when LI lacks the id. A
            // parameter in neither group reports as not activated.
            if ((parameter = IOLIParametersGroup.GetParameter(parameterId)) != null)
            {
                activated = GetActivatedStatus(parameter);
            }
            else if ((parameter = IOOutputParametersGroup.GetParameter(parameterId)) != null)
            {
                activated = GetActivatedStatus(parameter);
            }

            return activated;
        }

        /// <summary>
        /// Gets the activated status.
        /// </summary>
        /// <param name="parameter">Parameter.</param>
        /// <returns>Whether parameter is activated or not.</returns>
        private bool GetActivatedStatus(IParameter parameter)
        {
            bool activated = false;
            // Activation needs both a synchronized device and a RegisterBit attribute that reads
            // true. When the device is not synchronized, this returns false for every parameter.
            if (string.Equals(this.synchronizedAttribute.AsString(), SynchronizedYes) && parameter != null)
            {
                IExtendedAttribute registerBitAttribute =
                    parameter.GetAttribute(AttributeNames.RegisterBit);
                if (registerBitAttribute != null)
                {
                    activated = registerBitAttribute.AsBoolean();
                }
            }

            return activated;
        }

        /// <summary>
        /// Gets the attribute of parameter.
        /// </summary>
        /// <param name="parameterId">Parameter id.</param>
        /// <param name="attributeName">Attribute name.</param>
        /// <returns>Attribute of parameter.</returns>
        private IAttribute GetAttributeOfParameter(string parameterId, string attributeName)
        {
            // Attributes are always taken from the RAM configuration parameter with this id. The
            // method returns null for empty inputs, an unknown parameter or a missing attribute.
            if (!string.IsNullOrEmpty(parameterId) && !string.IsNullOrEmpty(attributeName))
            {
                IParameter param = ramConfiguration.GetParameter(parameterId);
                if (param != null)
                {
                    var valueAttribute = param.GetAttribute(attributeName);
                    if (valueAttribute != null)
                    {
                        return valueAttribute;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Get the min/max raw values of the specified parameter.
        /// </summary>
        /// <param name="parameterId"></param>
        /// <param name="minimum"></param>
        /// <returns></returns>
        private string GetMinMaxRawValue(string parameterId, bool minimum)
        {
            // Uses two service steps: it reads the displayed value of the MinValue or MaxValue
            // attribute, then asks GetRawValue to turn that text back into a raw value. An empty
            // string, not null, comes back when the id is empty or either step gives no result,
            // and WriteEditModeValue then skips clamping.
            string minMaxValue = string.Empty;
            if (string.IsNullOrEmpty(parameterId))
            {
                return minMaxValue;
            }

            string attribute = minimum ? AttributeNames.MinValue : AttributeNames.MaxValue;
            IAttribute minMaxAttribute = this.GetAttributeOfParameter(parameterId, attribute);
            object[] attributeValue = businessPresenter.Kernel.ServicesManager.ExecuteInternalService(
                                        ServicesId.ParametersManagerServices,
                                        new object[] { PMServicesType.GetDisplayedAttributeValue, minMaxAttribute });

            if (attributeValue != null && attributeValue.Length > 0 && attributeValue[0] != null)
            {
                // Returns in the form of RawValue 
                attributeValue = businessPresenter.Kernel.ServicesManager.ExecuteInternalService(
                                    ServicesId.ParametersManagerServices,
                                    new object[] { PMServicesType.GetRawValue, minMaxAttribute,
                                        Convert.ToString(attributeValue[0], CultureInfo.CurrentCulture) });

                if (attributeValue != null && attributeValue.Length > 0 && attributeValue[0] != null)
                {
                    minMaxValue = attributeValue[0].ToString();
                }
            }

            return minMaxValue;
        }

        /// <summary>
        /// To enable/disable the setting parameters based on gating off
        /// </summary>
        /// <returns></returns>
        private bool GatingOffHappened()
        {
            // Gating off counts only while synchronized. YES with the motor running or DC
            // injection active gives true, and YES with both off gives false. Any other
            // synchronized text gives false whatever the motor state.
            bool bGatingOff = false;
            if (string.Equals(this.synchronizedAttribute.AsString(), SynchronizedYes))
            {
                bool motorRunning = this.motorRunningStatus.AsBoolean();
                bool currentDCHappened = this.currentDCInjection.AsBoolean();
                bGatingOff = (motorRunning || currentDCHappened);
            }
            return bGatingOff;
        }

        /// <summary>
        /// Sends the information HMI.
        /// </summary>
        /// <param name="infoId">Info id.</param>
        /// <param name="newValue">New value.</param>
        private void SendInfoToHMI(string infoId, object newValue)
        {
            // Each call sends one EventInfo tagged with the presenter's panel id, so every update
            // is a separate HMI message.
            EventInfo info = new EventInfo(businessPresenter.PanelId)
            {
                InfoId = infoId,
                Value = newValue
            };

            this.businessPresenter.NotifyHMIEventOccured(new UiEventMessage[] { info });
        }

        /// <summary>
        /// To update the gating off status to the setting parameters
        /// </summary>
        private void UpdateGatingOffStatus()
        {
            // Only gating-off parameters that are currently shown are refreshed; ids of removed
            // controls stay in the list and fail the lookup. Each refresh recomputes
            // ValueControlEnabled and sends the control to the HMI.
            foreach (string paramId in this.mutableSettingParameterIds)
            {
                SettingParamControlInfo controlInfo = null;
                if (currentSettingsParameters.TryGetValue
                    (ControlIdPrefixes.Setting + paramId, out controlInfo))
                {
                    this.UpdateOnSettingParameterValueChange(controlInfo.Id);
                }
            }
        }

        /// <summary>
        /// Notifies to FDT on parameter changed.
        /// </summary>
        private void NotifyToFDTOnParameterChanged()
        {
            // Raised after each change to the shown parameter sets, followed by marking the
            // dataset state when that attribute exists.
            this.businessPresenter.Kernel.ServicesManager.NotifyEvent("OnParameterChanged", OnParameterChangedRoot);
            if (datasetStateAttribute != null)
            {
                datasetStateAttribute.ChangeFromString(this, ValidModified);
            }
        }

        /// <summary>
        /// Adds the setting parameter.
        /// </summary>
        /// <param name="parameterId">Parameter id.</param>
        /// <returns>Control id of the added setting parameter.</returns>
        private string AddSettingParameter(string parameterId)
        {
            // Returns null for an empty id or for a parameter already shown. Otherwise it
            // registers links, records the control, notes gating-off mutability, and adds the
            // parameter to the current settings group.
            if (string.IsNullOrEmpty(parameterId))
            {
                return null;
            }

            string controlId = ControlIdPrefixes.Setting + parameterId;
            if (!currentSettingsParameters.ContainsKey(controlId))
            {
                var parameter = new SettingParamControlInfo { Id = controlId, Code = parameterId };
                // The label, range and displayed value all come from the RAM configuration
                // parameter. A missing attribute only skips its own part, so a control can exist
                // without some of its links.
                IAttribute labelAttribute = GetAttributeOfParameter(parameter.Code, AttributeNames.LongLabel);
                IAttribute rangeChangedAttribute = GetAttributeOfParameter(parameter.Code,
                    AttributeNames.RangeChanged);
                IAttribute valueAttribute = GetAttributeOfParameter(parameter.Code,
                   AttributeNames.DisplayedValue);

                if (labelAttribute != null)
                {
                    parameter.LongLabel = labelAttribute.AsString();
                }

                if (rangeChangedAttribute != null)
                {
                    // A link target is the attribute's PMId and Path joined by a bar. The link id
                    // uses the prefix and suffix that NotificationLinkedDataHasChanged dispatches
                    // on.
                    businessPresenter.RegisterLink(parameter.Id + RangeChangedSuffix,
                        rangeChangedAttribute.PMId + "|" + rangeChangedAttribute.Path);
                }

                if (valueAttribute != null)
                {
                    businessPresenter.RegisterLink(parameter.Id,
                        valueAttribute.PMId + "|" + valueAttribute.Path);
                }

                currentSettingsParameters.Add(parameter.Id, parameter);
                // Save parameter Id whose mutable value is gating off.
                IAttribute mutableValueAttribute = GetAttributeOfParameter(parameterId,
                    AttributeNames.MutableValue);
                if (mutableValueAttribute != null && string.Equals(mutableValueAttribute.AsString(),
                    MutableAttributeValues.GatingOff))
                {
                    mutableSettingParameterIds.Add(parameterId);
                }

                // Current settings.
                if (currentSettingsParametersGroup != null)
                {
                    // The group receives the RAM configuration parameter under its own id, and
                    // that group is read back when initialization runs after a visit.
                    IParameter param = ramConfiguration.GetParameter(parameterId);
                    if (param != null)
                    {
                        currentSettingsParametersGroup.AddParameter(param, param.Id);
                    }
                }

                return parameter.Id;
            }

            return null;
        }

        /// <summary>
        /// Add the monitoring parameter.
        /// </summary>
        /// <param name="parameterId">Parameter id.</param>
        /// <returns>Control id of the added monitoring parameter.</returns>
        private string AddMonitoringParameter(string parameterId)
        {
            // Follows the same steps as AddSettingParameter, without a range link or gating-off
            // tracking. The DisplayedValue attribute is linked, while
            // UpdateMonitoringParameterInfo reads the Value attribute.
            if (string.IsNullOrEmpty(parameterId))
            {
                return null;
            }

            string controlId = ControlIdPrefixes.Monitoring + parameterId;
            if (!currentMonitoringParameters.ContainsKey(controlId))
            {
                var parameter = new ParamControlInfo { Id = controlId, Code = parameterId };
                IAttribute labelAttribute = GetAttributeOfParameter(parameter.Code, AttributeNames.LongLabel);
                IAttribute valueAttribute = GetAttributeOfParameter(parameter.Code,
                    AttributeNames.DisplayedValue);
                if (labelAttribute != null)
                {
                    parameter.LongLabel = labelAttribute.AsString();
                }

                if (valueAttribute != null)
                {
                    businessPresenter.RegisterLink(parameter.Id,
                        valueAttribute.PMId + "|" + valueAttribute.Path);
                }

                currentMonitoringParameters.Add(parameter.Id, parameter);

                // Current monitoring.
                if (currentMonitoringParametersGroup != null)
                {
                    IParameter param = ramConfiguration.GetParameter(parameterId);
                    if (param != null)
                    {
                        currentMonitoringParametersGroup.AddParameter(param, param.Id);
                    }
                }

                return parameter.Id;
            }

            return null;
        }

        /// <summary>
        /// Add the IO parameter.
        /// </summary>
        /// <param name="parameterId">Parameter id.</param>
        /// <returns>Control id of the added IO parameter.</returns>
        private string AddIOParameter(string parameterId)
        {
            // An id found among the analog group's mnemos gets an analog control; any other id
            // gets a bit control. Unlike the settings and monitoring controls, the link goes to
            // the Value attribute.
            if (string.IsNullOrEmpty(parameterId))
            {
                return null;
            }

            string controlId = ControlIdPrefixes.IOTerminal + parameterId;
            if (!currentIOParameters.ContainsKey(controlId))
            {
                IOParamControlInfo parameter = null;
                if (supportedIOAnalogParamIds.Contains(parameterId))
                {
                    parameter = new IOAnalogParamControlInfo { Id = controlId, Code = parameterId };
                }
                else
                {
                    parameter = new IOBitParamControlInfo
                    {
                        Id = controlId,
                        Code = parameterId
                    };
                }

                IAttribute valueAttribute = GetAttributeOfParameter(parameterId,
                    AttributeNames.Value);
                IAttribute labelAttribute = GetAttributeOfParameter(parameterId,
                    AttributeNames.LongLabel);
                if (valueAttribute != null)
                {
                    businessPresenter.RegisterLink(parameter.Id,
                        valueAttribute.PMId + "|" + valueAttribute.Path);
                }

                if (labelAttribute != null)
                {
                    parameter.LongLabel = labelAttribute.AsString();
                }

                if (parameter is IOAnalogParamControlInfo)
                {
                    // Analog controls get a second link on the analog group's RegisterBit
                    // attribute, under the control id plus _Analog, such as
                    // InputOutputTerminal_X_Analog.
                    IExtendedAttribute registerBitAttribute = IOAnalogParametersGroup
                        .GetParameter(parameterId).GetAttribute(AttributeNames.RegisterBit);
                    if (registerBitAttribute != null)
                    {
                        businessPresenter.RegisterLink(parameter.Id + AnalogIOParameterSuffix,
                            registerBitAttribute.PMId + "|" + registerBitAttribute.Path);
                    }
                }

                // IL1R, OL1R, AI1C, AI2C parameters are hidden and do not need to be added.
                if (!string.Equals(parameterId, IL1RParameterId) &&
                    !string.Equals(parameterId, OL1RParameterId) &&
                    !string.Equals(parameterId, AI1CParameterId) &&
                    !string.Equals(parameterId, AI2CParameterId))
                {
                    currentIOParameters.Add(parameter.Id, parameter);
                    return parameter.Id;
                }
            }

            // Hidden and duplicate ids return null, so UpdateIOParameterInfo does nothing for
            // them. The hidden ids still keep the links registered above, and their changes are
            // handled by id in UpdateOnIOParameterValueChange.
            return null;
        }

        /// <summary>
        /// Update the IO parameter information.
        /// </summary>
        /// <param name="controlId">Control id.</param>
        private bool UpdateIOParameterInfo(string controlId)
        {
            // Returns true once a non-empty Value text is found, whichever kind of control it is.
            // A false result means the control was left untouched.
            bool updated = false;
            IOParamControlInfo infoParam;
            if (!string.IsNullOrEmpty(controlId) && currentIOParameters.TryGetValue(controlId, out infoParam))
            {
                IAttribute valueAttribute = GetAttributeOfParameter(infoParam.Code,
                    AttributeNames.Value);
                if (valueAttribute != null)
                {
                    string paramValue = valueAttribute.AsString();
                    if (!string.IsNullOrEmpty(paramValue))
                    {
                        IEnumerableAttribute enumValueAttribute = valueAttribute as IEnumerableAttribute;
                        if (enumValueAttribute != null)
                        {
                            // The code is turned into displayed text and back into a code, so a
                            // parameter set to NO in any letter case is reported unavailable.
                            // Example: code NO gives Available false and Value null, while any
                            // other code gives Available true and its displayed text.
                            string dispValue = enumValueAttribute.GetDisplayedValueFromCode(paramValue);
                            if(!string.Equals(
                                enumValueAttribute.GetCodeValueFromDisplayedValue(dispValue)
                                ,"NO",StringComparison.OrdinalIgnoreCase))
                            {
                                infoParam.Available = true;
                                infoParam.Value = enumValueAttribute.GetDisplayedValueFromCode(paramValue);
                            }
                            else
                            {
                                infoParam.Available = false;
                                infoParam.Value = null;
                            }
                        
                        }

                        // Non-enum values leave Value as it was, but activation is refreshed for
                        // both control kinds.
                        IOBitParamControlInfo ioBitInfoParam = infoParam as IOBitParamControlInfo;
                        if (ioBitInfoParam != null)
                        {
                            // Bit activation is looked up by the control's Code, in the LI group
                            // and then in the Output group.
                            ioBitInfoParam.Activated = this.GetActivatedStatus(infoParam.Code);
                        }
                        else
                        {
                            IOAnalogParamControlInfo ioAnalogInfoParam = infoParam as IOAnalogParamControlInfo;
                            if (ioAnalogInfoParam != null)
                            {
                                IParameter ioParam = this.IOAnalogParametersGroup.
                                    GetParameter(infoParam.Code);
                                if (ioParam != null)
                                {
                                    IExtendedAttribute registerBit = ioParam.
                                        GetAttribute(AttributeNames.RegisterBit);
                                    if (registerBit != null)
                                    {
                                        object[] attributeValue = businessPresenter.Kernel.ServicesManager.
                                            ExecuteInternalService(ServicesId.ParametersManagerServices,
                                             new object[] { PMServicesType.GetDisplayedAttributeValue, registerBit });
                                        // The register bit's displayed text is stored as
                                        // AnalogValue. Activated changes only when that text, with
                                        // its unit removed, parses as an invariant float. For
                                        // example, 2.5 while synchronized gives true and 0 gives
                                        // false, while unparseable text leaves Activated as
                                        // before.
                                        ioAnalogInfoParam.AnalogValue = attributeValue[0].ToString();
                                        bool isSynchronized = string.Equals(
                                            this.synchronizedAttribute.AsString(), SynchronizedYes);
                                        float analogValue;
                                        bool isFloat = float.TryParse(
                                            Utilities.GetValueWithoutUnit(ioAnalogInfoParam.AnalogValue), NumberStyles.Float,
                                            CultureInfo.InvariantCulture, out analogValue);
                                        if (isFloat)
                                        {
                                            ioAnalogInfoParam.Activated = (analogValue > 0) && isSynchronized;
                                        }
                                    }
                                }
                            }
                        }

                        updated = true;
                    }
                }
            }

            return updated;
        }

        /// <summary>
        /// Updates the setting parameter information.
        /// </summary>
        /// <param name="controlId">Control id.</param>
        private bool UpdateSettingParameterInfo(string controlId)
        {
            // Succeeds when the Value attribute and its data type exist. It then sets the control
            // kind, replaces the enum items only when they differ, copies the displayed value, and
            // recomputes whether the control is enabled.
            bool updated = false;
            SettingParamControlInfo infoParam;
            if (!string.IsNullOrEmpty(controlId) && currentSettingsParameters.TryGetValue(controlId, out infoParam))
            {
                IAttribute valueAttribute = GetAttributeOfParameter(infoParam.Code,
                    AttributeNames.Value);
                if (valueAttribute != null)
                {
                    IDataType dataType = valueAttribute.DataType;
                    if (dataType != null)
                    {
                        // Detection looks at the name of the data type's base class, not of the
                        // data type itself, so only types derived from an Enum-named base become
                        // combo boxes.
                        Type parentType = dataType.GetType().BaseType;
                        if (parentType != null && parentType.Name.StartsWith(EnumTypeNamePrefix))
                        {
                            infoParam.ValueControlType = ValueControlType.ComboBox;
                            var enumItemsList = new Collection<string>(GetPossibleValues(valueAttribute));
                            // Replacing EnumItems only on a real difference keeps the existing
                            // collection object when nothing changed.
                            if (!Utilities.AreEnumItemsEqual(infoParam.EnumItems, enumItemsList))
                            {
                                infoParam.EnumItems = enumItemsList;
                            }
                        }
                        else
                        {
                            infoParam.ValueControlType = ValueControlType.IntegerNumericBox;
                        }

                        object[] attributeValue = businessPresenter.Kernel.ServicesManager.
                            ExecuteInternalService(ServicesId.ParametersManagerServices,
                            new object[] { PMServicesType.GetDisplayedAttributeValue, valueAttribute });

                        if (attributeValue != null && attributeValue.Length > 0 && attributeValue[0] != null)
                        {
                            infoParam.Value = attributeValue[0].ToString();
                        }

                        // Gating-off parameters are disabled while GatingOffHappened is true, and
                        // every other setting stays enabled.
                        if (mutableSettingParameterIds.Contains(infoParam.Code))
                        {
                            infoParam.ValueControlEnabled = !GatingOffHappened();
                        }
                        else
                        {
                            infoParam.ValueControlEnabled = true;
                        }

                        updated = true;
                    }
                }
            }

            return updated;
        }

        /// <summary>
        /// Updates the setting parameter information.
        /// </summary>
        /// <param name="controlId">Control id.</param>
        /// <param name="enumItemsAreChanged">Whether the enum items changed.</param>
        private bool UpdateSettingParameterInfo(string controlId, out bool enumItemsAreChanged)
        {
            // Same as the other overload, except that enumItemsAreChanged reports a new item list
            // and the displayed value is copied only in that case. So a range change on a numeric
            // box keeps the Value the control already had.
            bool updated = false;
            enumItemsAreChanged = false;
            SettingParamControlInfo infoParam;
            if (!string.IsNullOrEmpty(controlId) && currentSettingsParameters.TryGetValue(controlId, out infoParam))
            {
                IAttribute valueAttribute = GetAttributeOfParameter(infoParam.Code,
                    AttributeNames.Value);
                if (valueAttribute != null)
                {
                    IDataType dataType = valueAttribute.DataType;
                    if (dataType != null)
                    {
                        Type parentType = dataType.GetType().BaseType;
                        if (parentType != null && parentType.Name.StartsWith(EnumTypeNamePrefix))
                        {
                            infoParam.ValueControlType = ValueControlType.ComboBox;
                            var enumItemsList = new Collection<string>(GetPossibleValues(valueAttribute));
                            if (!Utilities.AreEnumItemsEqual(infoParam.EnumItems, enumItemsList))
                            {
                                infoParam.EnumItems = enumItemsList;
                                enumItemsAreChanged = true;
                            }
                        }
                        else
                        {
                            infoParam.ValueControlType = ValueControlType.IntegerNumericBox;
                        }

                        object[] attributeValue = businessPresenter.Kernel.ServicesManager.
                            ExecuteInternalService(ServicesId.ParametersManagerServices,
                            new object[] { PMServicesType.GetDisplayedAttributeValue, valueAttribute });

                        if (attributeValue != null && attributeValue.Length > 0 && attributeValue[0] != null)
                        {
                            if (enumItemsAreChanged)
                            {
                                infoParam.Value = attributeValue[0].ToString();
                            }
                        }

                        if (mutableSettingParameterIds.Contains(infoParam.Code))
                        {
                            infoParam.ValueControlEnabled = !GatingOffHappened();
                        }
                        else
                        {
                            infoParam.ValueControlEnabled = true;
                        }

                        updated = true;
                    }
                }
            }

            return updated;
        }

        /// <summary>
        /// Updates the monitoring parameter information.
        /// </summary>
        /// <param name="controlId">Control id.</param>
        private bool UpdateMonitoringParameterInfo(string controlId)
        {
            // Returns true only when the service yields a displayed value, which then replaces the
            // control's Value. Callers send the control to the HMI only on true.
            bool updated = false;
            ParamControlInfo infoParam;
            if (!string.IsNullOrEmpty(controlId) && currentMonitoringParameters.TryGetValue(controlId, out infoParam))
            {
                IAttribute valueAttribute = GetAttributeOfParameter(infoParam.Code,
                    AttributeNames.Value);
                if (valueAttribute != null)
                {
                    object[] attributeValue = businessPresenter.Kernel.ServicesManager.
                        ExecuteInternalService(ServicesId.ParametersManagerServices,
                        new object[] { PMServicesType.GetDisplayedAttributeValue, valueAttribute });

                    if (attributeValue != null && attributeValue.Length > 0 && attributeValue[0] != null)
                    {
                        infoParam.Value = attributeValue[0].ToString();
                        updated = true;
                    }
                }
            }

            return updated;
        }

        /// <summary>
        /// Update the settings parameters value on notifications.
        /// </summary>
        /// <param name="controlId">Control Id.</param>
        private void UpdateOnSettingParameterValueChange(string controlId)
        {
            SettingParamControlInfo infoParam;
            // Nothing reaches the HMI when the control id is unknown or the attribute cannot be
            // read.
            if (this.UpdateSettingParameterInfo(controlId) && currentSettingsParameters.TryGetValue(controlId, out infoParam))
            {
                this.SendInfoToHMI("SetControlValue", infoParam);
            }
        }

        /// <summary>
        /// Update the IO parameters value on notifications.
        /// </summary>
        /// <param name="controlId">Control Id.</param>
        private void UpdateOnIOParameterValueChange(string controlId)
        {
            if (!string.IsNullOrEmpty(controlId))
            {
                IOParamControlInfo infoParam = null;
                // A known control is refreshed and sent. The refresh result is not checked, so the
                // control is sent with its previous values when nothing could be read.
                if (currentIOParameters.TryGetValue(controlId, out infoParam))
                {
                    this.UpdateIOParameterInfo(controlId);
                    this.SendInfoToHMI("SetControlValue", infoParam);
                }
                else
                {
                    // Ids without a control are the hidden ones and the analog register-bit links.
                    // Example: InputOutputTerminal_IL1R yields IL1R and refreshes the LI group,
                    // while InputOutputTerminal_X_Analog matches no case and reaches the analog
                    // refresh.
                    string paramId = controlId.Substring(ControlIdPrefixes.IOTerminal.Length);
                    switch (paramId)
                    {
                        case IL1RParameterId:
                            UpdateOnIOParameterActivatedChange(this.IOLIParametersGroup);
                            break;

                        case OL1RParameterId:
                            UpdateOnIOParameterActivatedChange(this.IOOutputParametersGroup);
                            break;
                    }

                    if (controlId.EndsWith(AnalogIOParameterSuffix))
                    {
                        UpdateAnalogValues();
                    }
                }
            }
        }

        /// <summary>
        /// Update the activated status of the IO parameters of a group.
        /// </summary>
        /// <param name="group">Group.</param>
        private void UpdateOnIOParameterActivatedChange(IGroup group)
        {
            // Controls are found by the parameter's Mnemo attribute text, not by its id. Only bit
            // controls are refreshed, and each one is sent as its own HMI message.
            if (group != null)
            {
                IList<IParameter> parameters;
                if ((parameters = group.GetParameters()) != null)
                {
                    foreach (IParameter parameter in parameters)
                    {
                        IExtendedAttribute mnemoAttribute =
                            parameter.GetAttribute(AttributeNames.Mnemo);
                        if (mnemoAttribute != null)
                        {
                            IOParamControlInfo infoParam;
                            if (currentIOParameters.TryGetValue
                                (ControlIdPrefixes.IOTerminal + mnemoAttribute.AsString(),
                                out infoParam))
                            {
                                IOBitParamControlInfo bitControl = infoParam as IOBitParamControlInfo;
                                if (bitControl != null)
                                {
                                    bitControl.Activated = this.GetActivatedStatus(parameter);
                                    this.SendInfoToHMI("SetControlValue", bitControl);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates the analog values.
        /// </summary>
        private void UpdateAnalogValues()
        {
            // Refreshes every analog control in the analog group, not only the one whose link
            // changed, with the same rule as UpdateIOParameterInfo. Each control is sent even when
            // its text did not parse.
            if (IOAnalogParametersGroup != null)
            {
                IList<IParameter> parameters;
                if ((parameters = this.IOAnalogParametersGroup.GetParameters()) != null)
                {
                    foreach (IParameter parameter in parameters)
                    {
                        IExtendedAttribute mnemoAttribute =
                            parameter.GetAttribute(AttributeNames.Mnemo);
                        if (mnemoAttribute != null)
                        {
                            IOParamControlInfo infoParam;
                            if (currentIOParameters.TryGetValue
                                (ControlIdPrefixes.IOTerminal + mnemoAttribute.AsString(),
                                out infoParam))
                            {
                                IOAnalogParamControlInfo analogControl = infoParam as IOAnalogParamControlInfo;

                                if (analogControl != null)
                                {
                                    IExtendedAttribute registerBit =
                                        parameter.GetAttribute(AttributeNames.RegisterBit);
                                    if (registerBit != null)
                                    {
                                        object[] attributeValue = businessPresenter.Kernel.ServicesManager.
                                            ExecuteInternalService(ServicesId.ParametersManagerServices,
                                             new object[] { PMServicesType.GetDisplayedAttributeValue, registerBit });
                                        analogControl.AnalogValue = attributeValue[0].ToString();
                                        bool isSynchronized = string.Equals(
                                            this.synchronizedAttribute.AsString(), SynchronizedYes);
                                        float analogValue;
                                        bool isFloat = float.TryParse(
                                            Utilities.GetValueWithoutUnit(analogControl.AnalogValue), NumberStyles.Float,
                                            CultureInfo.InvariantCulture, out analogValue);
                                        if (isFloat)
                                        {
                                            analogControl.Activated = (analogValue > 0) && isSynchronized;
                                        }

                                        this.SendInfoToHMI("SetControlValue", analogControl);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Update the settings parameters range on notifications.
        /// </summary>
        /// <param name="controlId">Control Id.</param>
        private void UpdateOnSettingRangeChange(string controlId)
        {
            // The id is cut at the first _Range, so Setting_ABC_Range becomes Setting_ABC.
            controlId = controlId.Substring(0, controlId.IndexOf(RangeChangedSuffix, StringComparison.InvariantCulture));
            SettingParamControlInfo infoParam;
            bool enumItemsAreChanged = false;
            if (this.UpdateSettingParameterInfo(controlId, out enumItemsAreChanged) && currentSettingsParameters.TryGetValue(controlId, out infoParam))
            {
                // Combo boxes are sent only when their item list changed. Numeric boxes are sent
                // on every range change, carrying their current value.
                if (infoParam.ValueControlType == ValueControlType.ComboBox)
                {
                    if (enumItemsAreChanged)
                    {
                        this.SendInfoToHMI("SetControlValue", infoParam);
                    }
                }
                else
                {
                    this.SendInfoToHMI("SetControlValue", infoParam);
                }
            }
        }

        /// <summary>
        /// Update the monitoring parameters value on notifications.
        /// </summary>
        /// <param name="controlId">Control Id.</param>
        private void UpdateOnMonitoringParameterValueChange(string controlId)
        {
            ParamControlInfo infoParam;
            // Same pattern as for settings: the control is sent only after a successful read.
            if (this.UpdateMonitoringParameterInfo(controlId) && currentMonitoringParameters.TryGetValue(controlId, out infoParam))
            {
                this.SendInfoToHMI("SetControlValue", infoParam);
            }
        }

        /// <summary>
        /// Called when [synchronized attribute value changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="attribute">The attribute.</param>
        private void OnSynchronizedAttributeValueChanged(object sender, IAttribute attribute)
        {
            // Update all IO parameters.
            foreach (IParameter param in supportedIOParamList)
            {
                // Every supported IO id is refreshed, including the hidden ones. A change in
                // synchronization therefore also refreshes activation across the LI and Output
                // groups through the IL1R and OL1R cases.
                UpdateOnIOParameterValueChange(ControlIdPrefixes.IOTerminal + param.Id);
            }

            // Synchronization is part of GatingOffHappened, so the gating-off controls are
            // refreshed too.
            this.UpdateGatingOffStatus();

            // Send the is synchronized status to the HMI
            if (string.Equals(this.synchronizedAttribute.AsString(), SynchronizedYes))
            {
                // While synchronized, the HMI gets true followed by the settings panel status
                // text. Otherwise it gets only false.
                SendInfoToHMI("SetControlValue", true);
                SendInfoToHMI("SetControlValue", this.settingsPanelStatusAttribute.AsString());
            }
            else
            {
                SendInfoToHMI("SetControlValue", false);
            }
        }

        /// <summary>
        /// Called when [active attribute value changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="attribute">The attribute.</param>
        private void OnActiveAttributeValueChanged(object sender, IAttribute attribute)
        {
            // A message is sent only when the device is synchronized; otherwise this handler does
            // nothing.
            if (string.Equals(this.synchronizedAttribute.AsString(), SynchronizedYes))
            {
                SendInfoToHMI("SetControlValue", true);
            }
        }

        /// <summary>
        /// Updates the active tab.
        /// </summary>
        private void UpdateActiveTab()
        {
            bool isSynchronized = string.Equals(this.synchronizedAttribute.AsString(), SynchronizedYes);

            // Both conditions must hold: the active tab object equals OperateTab and the device is
            // synchronized. Then true is sent, followed by the settings panel status when that
            // attribute exists.
            if ((string)this.activeTabAttribute.AsObject() == "OperateTab" &&
                isSynchronized)
            {
                SendInfoToHMI("SetControlValue", true);
                if (this.settingsPanelStatusAttribute != null)
                {
                    SendInfoToHMI("SetControlValue", this.settingsPanelStatusAttribute.AsString());
                }
            }
        }

        /// <summary>
        /// Called when the SettingsPanelStatus attribute is changed; updates the active tab.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="attribute">The attribute.</param>
        private void OnSettingsPanelStatusValueChanged(object sender, IAttribute attribute)
        {
            // Any settings panel status change re-runs the active tab check, which sends the new
            // status only on a synchronized Operate tab.
            UpdateActiveTab();
        }

        /// <summary>
        /// Called when [editing mode value changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="attribute">The attribute.</param>
        private void OnEditingModeValueChanged(object sender, IAttribute attribute)
        {
            // Only entering editing mode refreshes the gating-off controls; leaving it sends
            // nothing.
            if(attribute.AsBoolean())
            {
                this.UpdateGatingOffStatus();
            }
        }

        /// <summary>
        /// Called when status attribute value changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="attribute">The attribute.</param>
        private void OnStatusAttributeValueChanged(object sender, IAttribute attribute)
        {
            // Changes in motor running and DC injection both land here, and both feed
            // GatingOffHappened.
            this.UpdateGatingOffStatus();
        }

        #endregion Private methods
    }
}
