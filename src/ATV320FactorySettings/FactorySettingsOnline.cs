using System;
using ArchitectureLayer.Architecture;
using ATV320FactorySettings.CommunicationUtilities;
using DD.SysDev.Architecture;
using ParametersManager.Architecture;

namespace ATV320FactorySettings
{
    /// <summary>
    /// Factory settings commands sent to the connected drive: each one is a read or a write of
    /// one drive object over the protocols manager of the top-level device.
    /// </summary>
    public class FactorySettingsOnline
    {
        /// <summary>
        /// The commands the save and restore services send.
        /// </summary>
        public enum FactorySettingsOnlineMode
        {
            ATS_KoB_GetConfigurationMode,
            ATS_COB_StoreCustomerSettings,
            ATS_KoB_StoreCustomerSettingsSec,
            ATS_Common_BuildNVMParameterList,
            TestLoadConfCUS,
            ActionLoadConfCUS,
            ActionLoadConfCUS2,
            RefreshConf
        }

        private const string MODEL_PATH = "ATV320#DEV#Drive#DeviceModule.CD.ParameterModel";
        private const string ConnexionStatusPath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value";
        private const string Connected = "CONNECTED";
        private const string _ReadObjectCommunicationServiceId = "IocReadObject";
        private const string _WriteObjectCommunicationServiceId = "IocWriteObject";
        private const byte _DestinationAddress = 1;
        private const byte _NbObject = 1;
        private const byte _PortId = 0;
        private const string _ActionId = "FactorySettingsOnline";

        /// <summary>
        /// Configuration type (CGTY): 0 OEM, 1 CUS, 2 BB.
        /// </summary>
        public const uint _CGTYParameterAddress = 3015;

        /// <summary>
        /// Configuration mode (CONFMODE): 0 SINGLE, 1 MULTI.
        /// </summary>
        public const uint _CONFMODEParameterAddress = 3016;

        /// <summary>
        /// Store command: 1 stores in customer configuration 1, 2 in customer configuration 2.
        /// </summary>
        public const uint _StoreCommandAddress = 3017;

        /// <summary>
        /// Rebuild of the non-volatile parameter list: 1 starts it.
        /// </summary>
        public const uint _BuildNVMCommandAddress = 3018;

        /// <summary>
        /// Load command: 1 loads customer configuration 1, 2 customer configuration 2.
        /// </summary>
        public const uint _LoadCommandAddress = 3020;

        /// <summary>
        /// Refresh of the drive's configuration after a load: 1 starts it.
        /// </summary>
        public const uint _RefreshCommandAddress = 3021;

        private readonly IKernel kernel;
        private readonly DeviceBrick systemBrick;

        public FactorySettingsOnline(IKernel kernel, IDeviceBrick device)
        {
            this.kernel = kernel;
            IDeviceBrick root = device;
            while (root != null && root.ParentDevice != null && root.ParentDevice != root)
            {
                root = root.ParentDevice;
            }
            systemBrick = root as DeviceBrick;
        }

        /// <summary>
        /// True when the host shows the drive as connected.
        /// </summary>
        public bool IsOnline()
        {
            return kernel?.ElementsProvider.GetElement<ParametersManagerBrick>(MODEL_PATH)?.GetAttribute(ConnexionStatusPath)?.AsString() == Connected;
        }

        /// <summary>
        /// The configuration type the drive reports; OEM when it cannot be read.
        /// </summary>
        public FactorySettingsMode GetFactorySettingsMode()
        {
            object[] result = ReadObject(_CGTYParameterAddress);
            if ((bool)result[0] && Enum.IsDefined(typeof(FactorySettingsMode), (int)(ushort)result[1]))
            {
                return (FactorySettingsMode)(ushort)result[1];
            }
            return FactorySettingsMode.OEM;
        }

        /// <summary>
        /// Sends one command. The answer is { success, value read or written }: a read of the
        /// configuration mode succeeds only in SINGLE mode, the load test only in CUS mode.
        /// </summary>
        public object[] ExecuteFactorySettingsService(FactorySettingsOnlineMode mode)
        {
            object[] result;
            switch (mode)
            {
                case FactorySettingsOnlineMode.ATS_KoB_GetConfigurationMode:
                    result = ReadObject(_CONFMODEParameterAddress);
                    return new object[] { (bool)result[0] && (ushort)result[1] == 0, result[1] };
                case FactorySettingsOnlineMode.TestLoadConfCUS:
                    result = ReadObject(_CGTYParameterAddress);
                    return new object[] { (bool)result[0] && (ushort)result[1] == (ushort)FactorySettingsMode.CUS, result[1] };
                case FactorySettingsOnlineMode.ATS_COB_StoreCustomerSettings:
                    return WriteObject(_StoreCommandAddress, 1);
                case FactorySettingsOnlineMode.ATS_KoB_StoreCustomerSettingsSec:
                    return WriteObject(_StoreCommandAddress, 2);
                case FactorySettingsOnlineMode.ATS_Common_BuildNVMParameterList:
                    return WriteObject(_BuildNVMCommandAddress, 1);
                case FactorySettingsOnlineMode.ActionLoadConfCUS:
                    return WriteObject(_LoadCommandAddress, 1);
                case FactorySettingsOnlineMode.ActionLoadConfCUS2:
                    return WriteObject(_LoadCommandAddress, 2);
                default:
                    return WriteObject(_RefreshCommandAddress, 1);
            }
        }

        /// <summary>
        /// { true, value } when the drive answered the read, else { false, 0 }.
        /// </summary>
        private object[] ReadObject(uint address)
        {
            object[] results = null;
            if (systemBrick != null && systemBrick.ProtocolsManager.LockProtocol())
            {
                try
                {
                    results = systemBrick.ProtocolsManager.ExecuteCommunicationService(_ReadObjectCommunicationServiceId, address, _DestinationAddress, (byte)2, _NbObject, _PortId, _ActionId);
                }
                finally
                {
                    systemBrick.ProtocolsManager.ReleaseProtocolLock();
                }
            }
            byte[] bytes = results != null && results.Length > 1 && (bool)results[0] ? results[1] as byte[] : null;
            return bytes != null && bytes.Length == 2 ? new object[] { true, (ushort)((bytes[0] << 8) + bytes[1]) } : new object[] { false, (ushort)0 };
        }

        /// <summary>
        /// Writes value, high byte first; { true, value } when the drive accepted it.
        /// </summary>
        private object[] WriteObject(uint address, ushort value)
        {
            bool written = false;
            if (systemBrick != null && systemBrick.ProtocolsManager.LockProtocol())
            {
                try
                {
                    object[] results = systemBrick.ProtocolsManager.ExecuteCommunicationService(_WriteObjectCommunicationServiceId, address, _DestinationAddress, new byte[] { (byte)(value >> 8), (byte)(value & 0xFF) }, _NbObject, _PortId, _ActionId);
                    written = results != null && results.Length == 2 && (bool)results[0];
                }
                finally
                {
                    systemBrick.ProtocolsManager.ReleaseProtocolLock();
                }
            }
            return new object[] { written, value };
        }
    }
}
