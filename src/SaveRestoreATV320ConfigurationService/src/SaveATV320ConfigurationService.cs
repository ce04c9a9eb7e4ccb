/*
 * Stores the drive's current settings into one of two customer configuration slots, first on a
 * connected drive and then in the offline device model. SaveATV320ConfigurationService finds the
 * root device and function manager when it is built and creates the online helper in BeforeRun.
 * ExecuteFunction then works out the factory-settings mode, asks the user through
 * SaveFactorySettingsScreen, runs the online save and then the offline save, and shows a result.
 * The service and the screen share static state: ShowModal loads confMode and the slot names,
 * SetUserData labels the choices, and ValidateDialog writes checkedConf, which both save methods
 * read afterwards. m_ErrorMessage carries the outcome from the save steps to ResultFromSave, and
 * Resources supplies the localized strings.
 */
using System;
using DD.SysDev.Architecture;
using DD.FM.Architecture;
using ATV320FactorySettings;
using System.Collections.Generic;
using DD.SysDev.Device;
using ArchitectureLayer.Architecture;
using ATV320FactorySettings.CommunicationUtilities;
using DD.FM;
using SaveRestoreATV320ConfigurationService.Properties;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Architecture;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using ATV320FunctionsTools;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using GUILibraryInterfaces.DialogBox;
using PropertyModel = GUILibraryInterfaces.Common.PropertyModel;

namespace SaveRestoreATV320ConfigurationService.src
{
  /// <summary>
  /// A function service whose run asks for a slot and writes the configuration there, keeping the
  /// online and offline copies in step.
  /// </summary>
  public class SaveATV320ConfigurationService : FunctionService
  {
    // Mandatory variables
    private const string _ServiceId = "SaveATV320ConfigurationService";
    public const string _functionModelId = "SaveATV320ConfigurationService";
    private FactorySettingsOnline factorySettingsOnline;
    private readonly IDeviceBrick systemDevice;
    private ParametersManagerBrick provider;
    private const string MODEL_PATH = "ATV320#DEV#Drive#DeviceModule.CD.ParameterModel";
    private readonly FunctionsManagerBrick functionManager;
    /// <summary>
    /// Carries the outcome from the save methods to ResultFromSave, which compares it by value with
    /// ErrorOnlineSave to choose which dialog to show.
    /// </summary>
    string m_ErrorMessage = Resources.ErrorNoErrorSaveConfiguration;
    private IAttribute ConfModeAttribute;
    /// <summary>
    /// Starts as OEM and is reassigned in ExecuteFunction and again in SaveConfigurationOnline, so
    /// AskForSave and SaveConfigurationOffLine see the latest mode.
    /// </summary>
    private FactorySettingsMode factorySettingsMode = FactorySettingsMode.OEM;

    /// <summary>
    /// When the owner is null or is not a DeviceBrick, systemDevice and functionManager stay null.
    /// </summary>
    public SaveATV320ConfigurationService(IArchitectureElement serviceOwner) : base(_ServiceId, _functionModelId, serviceOwner)
    {

      // Normal running mode
      if (serviceOwner != null)
      {
        DeviceBrick deviceBrick;

        if ((deviceBrick = serviceOwner as DeviceBrick) != null)
        {
          systemDevice = GetRootDevice(deviceBrick);
          functionModelId = _functionModelId;

          if (systemDevice != null)
            functionManager = systemDevice.Kernel.ElementsProvider.GetElement<FunctionsManagerBrick>("ATV320#FunctionModule#FunctionModule.DD.UserFunctions");
        }
      }
    }

    /// <summary>
    /// Follows ParentDevice upward until it is null or points back at the same device. For example,
    /// a module under a drive under a root yields the root.
    /// </summary>
    protected IDeviceBrick GetRootDevice(DeviceBrick _deviceBrick)
    {
      IDeviceBrick device = _deviceBrick;
      while (device.ParentDevice != null && device.ParentDevice != device) device = device.ParentDevice;
      return device;
    }

    /// <summary>
    /// Builds a fresh online helper on every run, and ExecuteFunction depends on it. The incoming
    /// arguments are ignored and only an empty string is passed to the base.
    /// </summary>
    public override bool BeforeRun(params object[] arguments)
    {
      factorySettingsOnline = new FactorySettingsOnline(kernel, systemDevice);
      return base.BeforeRun(string.Empty);
    }

    protected override bool ExecuteFunction()
    {
      bool executionIsOk = true;
      // If the parameter model is not found, nothing is asked or saved and the method still
      // returns true.
      provider = this.kernel.ElementsProvider.GetElement<ParametersManagerBrick>(MODEL_PATH);
      if (provider != null)
      {

        IAttribute CGTYAttribute = this.provider.parameterManagerPort.GetModel("DeviceParameters").GetConfiguration("RAM").GetParameter("CGTY").GetAttribute("Value");
        this.ConfModeAttribute = this.provider.parameterManagerPort.GetModel("DeviceParameters").GetConfiguration("ConfModeInfo").GetParameter("CONFMODE").GetAttribute("Value");
        // A connected drive reports its own mode. Offline, the CGTY value is mapped instead: "CUS"
        // gives CUSTOMER, "OEM" gives OEM, and any other value gives TOKOB.
        if (factorySettingsOnline.IsOnline())
        {
          factorySettingsMode = factorySettingsOnline.GetFactorySettingsMode();
        }
        else
        {
          if (CGTYAttribute.AsString().Equals("CUS"))
          {
            factorySettingsMode = FactorySettingsMode.CUSTOMER;
          }
          else if (CGTYAttribute.AsString().Equals("OEM"))
          {
            factorySettingsMode = FactorySettingsMode.OEM;
          }
          else
          {
            factorySettingsMode = FactorySettingsMode.TOKOB;
          }
        }
        // AskForSave shows an info box and returns false in OEM mode or when CONFMODE is not
        // "SINGLE". It returns true only when the user confirms the dialog.
        if (AskForSave(new object[] { Resources.AskForSave }))
        {
          // confMode is the static attribute that ShowModal loads inside AskForSave, so this check
          // must follow AskForSave.
          if (SaveFactorySettingsScreen.confMode.AsString() == "SINGLE")
          {
            DeviceBrick deviceBrick;
            // The wait dialog needs a DeviceBrick. For any other root device type, no save happens
            // and the method returns true.
            if ((deviceBrick = systemDevice as DeviceBrick) != null)
            {
              PleaseDialogBoxManager pleaseDialogManager = new PleaseDialogBoxManager(deviceBrick);
              pleaseDialogManager.LaunchWaitDialogBox();
              executionIsOk = executionIsOk && SaveConfigurationOnline();

              // The offline model is changed only after the online store succeeded, so a failed
              // drive store leaves the offline data untouched.
              if (executionIsOk)
              {
                executionIsOk = executionIsOk && SaveConfigurationOffLine();
              }
              // The result is shown while the wait dialog is still open, and the wait dialog is
              // closed afterwards.
              ResultFromSave();
              pleaseDialogManager.CloseWaitDialogBox();
            }
          }
        }
      }
      return executionIsOk;
    }

    /// <summary>
    /// Returns true without doing anything when no drive is connected. In CUSTOMER mode it first
    /// checks the configuration-mode service and then stores to the chosen slot. OEM mode does
    /// nothing and succeeds, and any other mode fails with ErrorOnlineSave.
    /// </summary>
    private bool SaveConfigurationOnline()
    {
      bool executionIsOk = true;
      m_ErrorMessage = Resources.ErrorNoErrorSaveConfiguration;
      if (factorySettingsOnline.IsOnline())
      {
        factorySettingsMode = factorySettingsOnline.GetFactorySettingsMode();
        object[] serviceResult = null;

        switch (factorySettingsMode)
        {
          case FactorySettingsMode.CUSTOMER:
            {
              serviceResult = factorySettingsOnline.ExecuteFactorySettingsService(FactorySettingsOnline.FactorySettingsOnlineMode.ATS_KoB_GetConfigurationMode);
              // A service result counts as success only when it is a non-empty array whose first
              // element is boolean true. A null or empty result counts as failure.
              if ((serviceResult != null) && (serviceResult.Length > 0) && ((bool)serviceResult[0]))
              {
                // checkedConf holds the slot the user picked in
                // SaveFactorySettingsScreen.ValidateDialog.
                if (SaveFactorySettingsScreen.checkedConf == SaveFactorySettingsScreen.storageConfiguration.conf1)
                {
                  serviceResult = factorySettingsOnline.ExecuteFactorySettingsService(FactorySettingsOnline.FactorySettingsOnlineMode.ATS_COB_StoreCustomerSettings);
                  if (!((serviceResult != null) && (serviceResult.Length > 0) && ((bool)serviceResult[0])))
                  {
                    m_ErrorMessage = Resources.ErrorOnlineSave;
                    executionIsOk = false;
                  }
                }
                else if (SaveFactorySettingsScreen.checkedConf == SaveFactorySettingsScreen.storageConfiguration.conf2)
                {
                  serviceResult = factorySettingsOnline.ExecuteFactorySettingsService(FactorySettingsOnline.FactorySettingsOnlineMode.ATS_KoB_StoreCustomerSettingsSec);
                  if (!((serviceResult != null) && (serviceResult.Length > 0) && ((bool)serviceResult[0])))
                  {
                    m_ErrorMessage = Resources.ErrorOnlineSave;
                    executionIsOk = false;
                  }
                }
              }
              else
              {
                m_ErrorMessage = Resources.ErrorOnlineSave;
                executionIsOk = false;
              }
              break;
            }
          case FactorySettingsMode.OEM:
            break;
          default:
            {
              m_ErrorMessage = Resources.ErrorOnlineSave;
              executionIsOk = false;
              break;
            }
        }
        // serviceResult holds the last service reply from the switch. When it reports true, the
        // NVM parameter list is rebuilt, executionIsOk becomes true and the message is reset to no
        // error. OEM mode leaves serviceResult null, so this block is skipped.
        if (serviceResult != null && (serviceResult.Length > 0) && ((bool)serviceResult[0]))
        {
          factorySettingsOnline.ExecuteFactorySettingsService(FactorySettingsOnline.FactorySettingsOnlineMode.ATS_Common_BuildNVMParameterList);
          executionIsOk = (serviceResult.Length > 0) && ((bool)serviceResult[0]);
          m_ErrorMessage = Resources.ErrorNoErrorSaveConfiguration;
        }
      }

      return executionIsOk;
    }

    /// <summary>
    /// The message starts as ErrorOfflineSave and is changed to no error only when a CUSTOMER copy
    /// runs.
    /// </summary>
    private bool SaveConfigurationOffLine()
    {
      bool executionIsOk = false;
      m_ErrorMessage = Resources.ErrorOfflineSave;
      try
      {
        // The steps must run in this order: copy into the chosen customer slot (conf1 uses the
        // primary copy mode, conf2 the secondary one), then rebuild the NVM parameter list, then
        // rebuild the MAC manager.
        if ((SaveFactorySettingsScreen.checkedConf == SaveFactorySettingsScreen.storageConfiguration.conf1) && (factorySettingsMode == FactorySettingsMode.CUSTOMER))
        {
          XMLFactorySettings.ApplyFactorySettings(systemDevice, XMLFactorySettings.FactorySettingsCopyMode.FactorySettingsCustomer);
          XMLFactorySettings.ApplyFactorySettings(systemDevice, XMLFactorySettings.FactorySettingsCopyMode.BuildNVMParameterList);
          XMLFactorySettings.ApplyFactorySettings(systemDevice, XMLFactorySettings.FactorySettingsCopyMode.BuildMACManager);
          m_ErrorMessage = Resources.ErrorNoErrorSaveConfiguration;
        }
        else if ((SaveFactorySettingsScreen.checkedConf == SaveFactorySettingsScreen.storageConfiguration.conf2) && (factorySettingsMode == FactorySettingsMode.CUSTOMER))
        {
          XMLFactorySettings.ApplyFactorySettings(systemDevice, XMLFactorySettings.FactorySettingsCopyMode.FactorySettingsCustomerSec);
          XMLFactorySettings.ApplyFactorySettings(systemDevice, XMLFactorySettings.FactorySettingsCopyMode.BuildNVMParameterList);
          XMLFactorySettings.ApplyFactorySettings(systemDevice, XMLFactorySettings.FactorySettingsCopyMode.BuildMACManager);
          m_ErrorMessage = Resources.ErrorNoErrorSaveConfiguration;
        }

        executionIsOk = true;
      }
      catch (Exception)
      {
        m_ErrorMessage = Resources.ErrorOfflineSave;
        executionIsOk = false;
      }
      return executionIsOk;
    }

    /// <summary>
    /// param is wrapped again as the only element of the dialog's user data.
    /// </summary>
    bool AskForSave(object param)
    {
      // ConfModeAttribute is read in ExecuteFunction before this call and must be set.
      if (factorySettingsMode == FactorySettingsMode.OEM || !(this.ConfModeAttribute.AsString().Equals("SINGLE")))
      {
        functionManager.DisplayMessageDialogBox(new MsgConf(MsgIco.ICO_INFO, MsgStyle.STYLE_MODELESS, MsgBt.BUTTON_OK, Resources.StoreUnavailableTitle), new List<string> { Resources.StoreRestoreUnavailable });
        return false;
      }
      else
      {
        // True only for mrOk. Cancel, mrNone (no function manager or empty reply) and mrError all
        // count as declined.
        return (SaveFactorySettingsScreen.ShowModal(factorySettingsMode, kernel, new object[] { param }) == SaveFactorySettingsScreen.ModalResult.mrOk);
      }
    }

    /// <summary>
    /// A failed online store shows the error panel with the "Error1028" entry, and only if a
    /// function manager exists. Every other outcome, including success, goes to
    /// ResultFromSaveScreen with the message.
    /// </summary>
    void ResultFromSave()
    {
      if (m_ErrorMessage == Resources.ErrorOnlineSave)
      {
        if (functionManager != null)
          functionManager.DisplayComplexDialogBoxNoBorder("ErrorMessageDisplayPanel", new object[] { "Error1028" });
      }
      else
      {
        ResultFromSaveScreen.ShowModal(kernel, new object[] { m_ErrorMessage });

      }
    }
  }

  /// <summary>
  /// The dialog that offers the two storage slots. Its static fields pass the chosen slot and the
  /// loaded attributes back to the service.
  /// </summary>
  public class SaveFactorySettingsScreen : PSDialogBoxStandard
  {

    public const string cSaveFactorySettingsId = "SaveFactorySettingsId";
    private const string cFunctionManagerBrickPath = "ATV320#FunctionModule#FunctionModule.DD.UserFunctions";
    const string BRICK_PATH = "ATV320#DEV#Drive#DeviceModule.CD.ParameterModel";
    /// <summary>
    /// Static, so the last validated choice persists across runs. It starts as conf1 only once per
    /// process.
    /// </summary>
    public static storageConfiguration checkedConf = storageConfiguration.conf1;
    /// <summary>
    /// Set by ShowModal and read by SetUserData to decide whether OK is enabled.
    /// </summary>
    public static FactorySettingsMode factorySettingsMode = FactorySettingsMode.OEM;
    /// <summary>
    /// ShowModal casts the first element of the dialog reply to this type, and ValidateDialog and
    /// CancelOrCloseDialog write mrOk or mrCancel there.
    /// </summary>
    public enum ModalResult
    {
      mrCancel,
      mrOk,               // OK/Accept
      mrHelp,             // Help
      mrNone,
      mrError,
      mrCancelConfirm     // Cancel Confirmed
    };
    public enum storageConfiguration
    {
      conf1,
      conf2
    };
    const string MODEL_PATH = "ATV320#DEV#Drive#DeviceModule.CD.ParameterModel";
    /// <summary>
    /// These attributes are loaded by ShowModal, so SetUserData and the service may read them only
    /// after ShowModal has run.
    /// </summary>
    private static IAttribute confName1 = null;
    private static IAttribute confName2 = null;
    public static IAttribute confMode = null;
    private static ParametersManagerBrick provider = null;

    private System.ComponentModel.IContainer components = null;
    private RadioButton radioButton1;
    private RadioButton radioButton2;

    /// <summary>
    /// Loads the slot names and CONFMODE, stores the mode, and opens the dialog through the
    /// function manager. It returns mrNone when no manager exists or the reply is empty, and
    /// mrError when any step throws, for example when the parameter model is missing.
    /// </summary>
    public static ModalResult ShowModal(FactorySettingsMode factorySettingMode, IKernel kernel, object[] userData)
    {

      ModalResult result = ModalResult.mrNone;
      try
      {
        FunctionsManagerBrick functionManagerElement = kernel.ElementsProvider.GetElement<FunctionsManagerBrick>(cFunctionManagerBrickPath);
        provider = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(MODEL_PATH);
        confName1 = provider.parameterManagerPort.GetModel("DeviceParameters").GetConfiguration("CfgConfigNameZoneVar").GetParameter("ConfigurationName").GetAttribute("ConfName1");
        confName2 = provider.parameterManagerPort.GetModel("DeviceParameters").GetConfiguration("CfgConfigNameZoneVar").GetParameter("ConfigurationName").GetAttribute("ConfName2");
        confMode = provider.parameterManagerPort.GetModel("DeviceParameters").GetConfiguration("ConfModeInfo").GetParameter("CONFMODE").GetAttribute("Value");
        SaveFactorySettingsScreen.factorySettingsMode = factorySettingMode;
        if (functionManagerElement != null)
        {
          object[] serviceResult = functionManagerElement.DisplayComplexDialogBox(cSaveFactorySettingsId, userData);

          if ((serviceResult != null) && (serviceResult.Length > 0))
            result = (ModalResult)(serviceResult[0]);
        }

      }
      catch (Exception)
      {
        result = ModalResult.mrError;
      }
      return result;
    }

    /// <summary>
    /// Fills the host and routes the help button to the help handler.
    /// </summary>
    public SaveFactorySettingsScreen()
    {
      InitializeComponent();
      Dock = DockStyle.Fill;

      CommandBar.buttonHelp.Click += new EventHandler(buttonHelp_Click);
    }

    void buttonHelp_Click(object sender, EventArgs e)
    {
      // Opens help for the topic held in Tag.
      ShowHelp(Tag.ToString());
    }

    /// <summary>
    /// Expects Result to be an object array with at least one element. The first radio button maps
    /// to conf1 and the second to conf2.
    /// </summary>
    protected override bool ValidateDialog()
    {
      ((object[])Result)[0] = ModalResult.mrOk;
      if (radioButton1.Checked == true)
      {
        checkedConf = storageConfiguration.conf1;
      }
      else
      {
        checkedConf = storageConfiguration.conf2;
      }
      return true;
    }

    /// <summary>
    /// Records mrCancel so that ShowModal returns it and AskForSave returns false.
    /// </summary>
    protected override void CancelOrCloseDialog()
    {
      ((object[])Result)[0] = ModalResult.mrCancel;
    }

    /// <summary>
    /// Labels each option with StoreInfo, a space and the slot's stored name. In SINGLE mode OK is
    /// enabled for CUSTOMER and disabled for OEM, while other modes or a non-SINGLE CONFMODE leave
    /// the button as it was.
    /// </summary>
    public override void SetUserData(params object[] userData)
    {
      base.SetUserData(userData);
      radioButton1.Text = Resources.StoreInfo + " " + confName1.AsString();
      radioButton2.Text = Resources.StoreInfo + " " + confName2.AsString();
      if (SaveFactorySettingsScreen.confMode.AsString() == "SINGLE")
      {
        switch (SaveFactorySettingsScreen.factorySettingsMode)
        {
          case FactorySettingsMode.CUSTOMER:
            {
              CommandBar.buttonOK.Enabled = true;
              break;
            }
          case FactorySettingsMode.OEM:
            {
              CommandBar.buttonOK.Enabled = false;
              break;
            }
        }
      }
    }

    /// <summary>
    /// Disposes the designer container only when disposing is true and the container exists, then
    /// lets the base class release its own resources.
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
    /// radioButton1 starts checked, so conf1 is the default choice. The design-time texts are
    /// replaced by SetUserData.
    /// </summary>
    private void InitializeComponent()
    {
      this.radioButton1 = new RadioButton();
      this.radioButton2 = new RadioButton();
      this.SuspendLayout();
      // 
      // radioButton1
      // 
      this.radioButton1.AutoSize = true;
      this.radioButton1.Checked = true;
      this.radioButton1.Location = new Point(142, 31);
      this.radioButton1.Name = "radioButton1";
      this.radioButton1.Size = new Size(132, 17);
      this.radioButton1.TabIndex = 1;
      this.radioButton1.TabStop = true;
      this.radioButton1.Text = "Store in Configuration1";
      this.radioButton1.UseVisualStyleBackColor = true;
      // 
      // radioButton2
      // 
      this.radioButton2.AutoSize = true;
      this.radioButton2.Location = new Point(142, 78);
      this.radioButton2.Name = "radioButton2";
      this.radioButton2.Size = new Size(132, 17);
      this.radioButton2.TabIndex = 2;
      this.radioButton2.Text = "Store in Configuration2";
      this.radioButton2.UseVisualStyleBackColor = true;
      // 
      // SaveFactorySettingsScreen
      // 
      this.AutoScaleDimensions = new SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add(this.radioButton2);
      this.Controls.Add(this.radioButton1);
      this.Name = "SaveFactorySettingsScreen";
      this.PSBackColor.AttributeName = "";
      this.PSBackColor.AttributeType = "";
      this.PSBackColor.Operation = default(PropertyModel.OperationValue);
      this.PSVisible.AttributeName = "";
      this.PSVisible.AttributeType = "";
      this.PSVisible.Operation = default(PropertyModel.OperationValue);
      this.PSWidgetIdentifer.AttributeName = "";
      this.PSWidgetIdentifer.AttributeType = "";
      this.PSWidgetIdentifer.Operation = default(PropertyModel.OperationValue);
      this.Size = new Size(428, 194);
      this.Controls.SetChildIndex(this.radioButton1, 0);
      this.Controls.SetChildIndex(this.radioButton2, 0);
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}




namespace SaveRestoreATV320ConfigurationService.Properties
{

  /// <summary>
  ///   A strongly-typed resource class, for looking up localized strings, etc.
  /// </summary>
  // This class was auto-generated by the StronglyTypedResourceBuilder
  // class via a tool like ResGen or Visual Studio.
  // To add or remove a member, edit your .ResX file then rerun ResGen
  // with the /str option, or rebuild your VS project.
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  internal class Resources
  {

    /// <summary>
    /// Created on first access and then reused for every lookup.
    /// </summary>
    private static global::System.Resources.ResourceManager resourceMan;

    /// <summary>
    /// While null, lookups use the current thread's UI culture.
    /// </summary>
    private static global::System.Globalization.CultureInfo resourceCulture;

    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    internal Resources()
    {
    }

    /// <summary>
    ///   Returns the cached ResourceManager instance used by this class.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Resources.ResourceManager ResourceManager
    {
      // Builds the manager from the embedded "Properties.Resources" data of this assembly on the
      // first call only.
      get
      {
        if ((resourceMan == null))
        {
          global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SaveRestoreATV320ConfigurationService.Properties.Resources", typeof(Resources).Assembly);
          resourceMan = temp;
        }
        return resourceMan;
      }
    }

    /// <summary>
    ///   Overrides the current thread's CurrentUICulture property for all
    ///   resource lookups using this strongly typed resource class.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Globalization.CultureInfo Culture
    {
      get
      {
        return resourceCulture;
      }
      // Assigning a culture changes every later string lookup in this class.
      set
      {
        resourceCulture = value;
      }
    }

    internal static string AskForSave
    {
      get
      {
        return ResourceManager.GetString("AskForSave", resourceCulture);
      }
    }

    internal static string ErrorCanDoSaveInOemMode
    {
      get
      {
        return ResourceManager.GetString("ErrorCanDoSaveInOemMode", resourceCulture);
      }
    }

    internal static string ErrorMsgSaveConfigurationToDevice
    {
      get
      {
        return ResourceManager.GetString("ErrorMsgSaveConfigurationToDevice", resourceCulture);
      }
    }

    internal static string ErrorNoErrorRestoreConfiguration
    {
      get
      {
        return ResourceManager.GetString("ErrorNoErrorRestoreConfiguration", resourceCulture);
      }
    }

    /// <summary>
    /// Used both as the starting message and as the success message, so ResultFromSave cannot tell
    /// them apart.
    /// </summary>
    internal static string ErrorNoErrorSaveConfiguration
    {
      get
      {
        return ResourceManager.GetString("ErrorNoErrorSaveConfiguration", resourceCulture);
      }
    }

    internal static string ErrorOfflineRestore
    {
      get
      {
        return ResourceManager.GetString("ErrorOfflineRestore", resourceCulture);
      }
    }

    internal static string ErrorOfflineSave
    {
      get
      {
        return ResourceManager.GetString("ErrorOfflineSave", resourceCulture);
      }
    }

    internal static string ErrorOnlineRestore
    {
      get
      {
        return ResourceManager.GetString("ErrorOnlineRestore", resourceCulture);
      }
    }

    /// <summary>
    /// ResultFromSave compares m_ErrorMessage with this value to choose the error panel.
    /// </summary>
    internal static string ErrorOnlineSave
    {
      get
      {
        return ResourceManager.GetString("ErrorOnlineSave", resourceCulture);
      }
    }

    /// <summary>
    /// GetObject returns null when the entry is absent, and the cast then yields null.
    /// </summary>
    internal static System.Drawing.Bitmap info
    {
      get
      {
        object obj = ResourceManager.GetObject("info", resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
      }
    }

    internal static string RestoreInfo
    {
      get
      {
        return ResourceManager.GetString("RestoreInfo", resourceCulture);
      }
    }

    internal static string RestoreUnavailableTitle
    {
      get
      {
        return ResourceManager.GetString("RestoreUnavailableTitle", resourceCulture);
      }
    }

    /// <summary>
    /// Combined with each slot name to label the radio buttons in SetUserData.
    /// </summary>
    internal static string StoreInfo
    {
      get
      {
        return ResourceManager.GetString("StoreInfo", resourceCulture);
      }
    }

    /// <summary>
    /// Shown by AskForSave when storing is not allowed in the current mode.
    /// </summary>
    internal static string StoreRestoreUnavailable
    {
      get
      {
        return ResourceManager.GetString("StoreRestoreUnavailable", resourceCulture);
      }
    }

    internal static string StoreUnavailableTitle
    {
      get
      {
        return ResourceManager.GetString("StoreUnavailableTitle", resourceCulture);
      }
    }
  }
}
