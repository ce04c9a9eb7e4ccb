/*
 * Runs parameter writes and file-transfer sessions against a drive through protocol-manager
 * communication services, and keeps the drive's files in step with the "DeviceParameters" model. A
 * download builds the drive's device id list, opens a system session for logical address 1, reads
 * a file from the model and sends it, then closes the session. An upload uses the same open and
 * close steps, fetches the file from the drive and stores it in the model. Each communication call
 * takes the protocol lock and releases it in a finally block. Transfer failures go through the IOC
 * connection, and session failures are reported through the kernel's services manager.
 */
namespace ATV320MultiConfiguration
{
	using ArchitectureLayer.Architecture;
	using ArchitectureLayer.Services;
	using ParametersManager.Architecture;
	using ParametersManager.Valorizations.Model;
    using ParametersManager.Valorizations.Parameters;
	using System;
	using System.Collections.Generic;
    using DD.SysDev.Architecture;
    using DD.ProtMgr.Architecture;
    using ATV320DriveV1DeviceServices.Common;

    /// <summary>
    /// Class that implements the Configuration File Services.
    /// </summary>
    public class ConfigurationFileService
	{
        #region Fields

        private const string ATTRIBUTE_CONNEXION_PATH = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value";


        /// <summary>
        /// Reassigned from the kernel's elements provider at the start of each model read or write,
        /// so it holds whatever the most recent of those calls fetched.
        /// </summary>
        ParametersManagerBrick provider;
        /// <summary>
        /// Element path given to the kernel's elements provider to fetch the parameters manager
        /// brick whose "DeviceParameters" model holds the files that are sent to or filled from the
        /// drive.
        /// </summary>
        private const string MODEL_PATH = "ATV320#DEV#Drive#DeviceModule.CD.ParameterModel";

        /// <summary>
        /// Each instance keeps its own device, so services for different drives stay apart.
        /// </summary>
        private IDeviceBrick deviceBrick;

        // Attribut representant la transaction mise en place pour le téléchargement
        private CheckForTransfertCompability checkForTransfertCompatibility;

        /// <summary>
        /// Address 1 serves two roles: it is the first argument of every file-transfer service, and
        /// it is the logical address OpenSystem looks for in the device id list.
        /// </summary>
        protected const byte deviceAddress = 1;
        /// <summary>
        /// Service id handed to the transfer compatibility check built in the constructor.
        /// </summary>
        private const string DOWNLOAD_DEVICE_SERVICE_ID = "DownloadDevice";
        /// <summary>
        /// Action id passed to OpenSystem, DownloadFile, UploadFile and CloseSystem, so one
        /// download or upload session carries the same id from open to close.
        /// </summary>
        private const string ACTION_ID = "DownloadDriveV1";

        /// <summary>
        /// Web connection object to execute IOC services.
        /// </summary>
        protected IOCConnection iocConnection;

        /// <summary>
        /// Protocol manager of the device.
        /// </summary>
        protected IProtocolsManagerPort protocolsManager;
        /// <summary>
        /// Root of the brick tree above the given device. It is read only by
        /// WriteConfigurationParameterOnline and stays null when that root is not a DeviceBrick.
        /// </summary>
        private readonly DeviceBrick systemDevice;
        #endregion Fields

        #region Constants

        /// <summary>
        /// Fixed arguments for the IocWriteObject service used by the online write: one object,
        /// destination address 1 and port 0.
        /// </summary>
        private const string _WriteObjectCommunicationServiceId = "IocWriteObject";
        public const byte _DestinationAddress = 1;
        private const byte _NbObject = 1;
        public const byte _PortId = 0;
        #endregion Constants


        /// <summary>
        /// Internal kernel service id used by WriteConfigurationParameterSynchronized; the
        /// parameter travels as the single element of the argument array.
        /// </summary>
        private const string WRITE_PARAM_SYNCHRO_SERVICE_ID = "WriteSynchronizedParameter";

        /// <summary>
        /// Kernel from the constructor; it supplies the elements provider for the model and the
        /// services manager used to report session errors. WriteConfigurationParameterSynchronized
        /// uses its own kernel argument instead.
        /// </summary>
        IKernel kernel;
        /// <summary>
        /// Stores the kernel, device brick and protocol manager; the same protocol manager is used
        /// by the IOC connection and by every file-transfer call in this class.
        /// </summary>
        public ConfigurationFileService(IKernel iKernel, IDeviceBrick m_DeviceBrick,
                                        IProtocolsManagerPort protocolsManagerFromService)
        {

            this.kernel = iKernel;
            protocolsManager = protocolsManagerFromService;
            deviceBrick = m_DeviceBrick;

            // Get the root device brick
            if (GetRootDevice(deviceBrick) is DeviceBrick)
             {
                // Both calls walk the same parent chain, so the cast yields the root that the type
                // test above just accepted.
                systemDevice = GetRootDevice(deviceBrick) as DeviceBrick;
             }

            // The IOC connection gets the same protocol manager, so the responses it checks come
            // from the calls made through that manager here.
            iocConnection = new IOCConnection(deviceBrick, protocolsManagerFromService);

            var dev = deviceBrick as DeviceBrick;
            if (dev != null)
            {
                // The transfer compatibility check is created only when the brick is a concrete
                // DeviceBrick. Otherwise it stays null.
                checkForTransfertCompatibility = new CheckForTransfertCompability(dev, deviceAddress,
                                                                                  DOWNLOAD_DEVICE_SERVICE_ID);
            }
        }
        #region Functions

        /// <summary>
        /// Get the device root.
        /// </summary>
        /// <param name="deviceBrick">Current device brick.</param>
        /// <returns>Device brick root.</returns>
        protected IDeviceBrick GetRootDevice(IDeviceBrick deviceBrick)
        {
            // Climbs parents until one is null or a brick is its own parent; the second check
            // stops a self-parented root from looping forever. Example: device, then rack, then
            // system with no parent returns system.
            IDeviceBrick currentDevice = deviceBrick;

            //Find and Update current device recursively
            while (currentDevice.ParentDevice != null && currentDevice.ParentDevice != currentDevice)
            {
                currentDevice = currentDevice.ParentDevice;
            }

            return currentDevice;
        }

        /// <summary>
        /// Get Least Significant Byte of a ushort
        /// </summary>
        /// <param name="code">ushort</param>
        /// <returns>Least Significant Byte</returns>
        public static byte GetLeastSignificantByte(ushort code)
        {
            // Keeps the low eight bits: 0x1234 gives 0x34.
            return (byte)(code & 0xFF);
        }

        /// <summary>
        /// Get Most Significant Byte of a ushort
        /// </summary>
        /// <param name="code">ushort</param>
        /// <returns>Most Significant Byte</returns>
        public static byte GetMostSignificantByte(ushort code)
        {
            // Shifts the high byte down and masks it: 0x1234 gives 0x12.
            return (byte)((code >> 8) & 0xFF);
        }

        /// <summary>
        /// Utilisé pour l'écriture des paramètres de configuration en mode synchrone.
        /// </summary>
        /// <param name="param">Paramètre à écrire</param>
        /// <param name="kernel">kernel global</param>
        /// <param name="owner">Service Owner</param>
        /// <returns>retourne toujours true</returns>
        public Boolean WriteConfigurationParameterSynchronized(IParameter param, IKernel kernel, IDeviceBrick owner)
        {

            // The owner brick is cast to IServiceOwner, so a brick that does not implement that
            // interface makes this explicit cast throw.
            object[] result = kernel.ServicesManager.ExecuteInternalService(WRITE_PARAM_SYNCHRO_SERVICE_ID, (IServiceOwner)owner,
                                                                               new object[] { param });
            if (result != null && result.Length >= 1 && result[0].GetType() == typeof(bool))
            {
                var res = (bool)result[0];
            }

            return true;
        }

        /// <summary>
        /// Utilisé pour l'écriture des paramètres de configuration en mode Online.
        /// </summary>
        /// <param name="paramAddress">Adresse de la variable à modifier</param>
        /// <param name="valueToWrite">valeur à transmettre à l'appareil</param>
        /// <param name="ActionId">ID de l'action</param>
        /// <returns>retourne true si l'écriture est réussie, retourne false sinon</returns>
        public bool WriteConfigurationParameterOnline(uint paramAddress, ushort valueToWrite, string ActionId)
        {
            // Stays false unless the lock is obtained and the service reports success, so a busy
            // protocol gives false without anything being sent.
            bool result = false;

            // Uses the root device's protocol manager rather than the injected one, so it needs
            // systemDevice set by the constructor, meaning the root brick must be a DeviceBrick.
            if (systemDevice.ProtocolsManager.LockProtocol())
            {
                try
                {
                    //Calcul des bytes les + forts et les + faibles de la valeur à écrire
                    byte valueMostSignificant = GetMostSignificantByte(valueToWrite);
                    // The value goes out most significant byte first: 0x1234 is sent as {0x12,
                    // 0x34}.
                    byte valueLeastSignificant = GetLeastSignificantByte(valueToWrite);

                    // IocWriteObject takes positional arguments: address, object count, value
                    // bytes, destination, port and action id. Changing their order or types
                    // changes what the service receives.
                    object[] response =
                        systemDevice.ProtocolsManager.ExecuteCommunicationService(_WriteObjectCommunicationServiceId,
                                                                                  new object[]
                                                                                      {
																					      paramAddress, //uint Address
                                                                                          _NbObject, //byte NbObject
																					      new byte[]
                                                                                            {
                                                                                                valueMostSignificant,
                                                                                                valueLeastSignificant
                                                                                            }, //byte[] Value
                                                                                          _DestinationAddress, //byte DestinationAddress
                                                                                          _PortId, //byte PortId
                                                                                          ActionId //string ActionId
                                                                                      });

                    // Only a two-element response is read. Its first element is the success flag,
                    // so result becomes true only when that flag is true.
                    if (response != null && response.Length == 2)
                    {
                        if ((bool)response[0])
                        {
                            result = (bool)response[0];
                        }
                    }
                }
                finally
                {
                    // Releasing in finally keeps an exception in the service call from leaving the
                    // protocol locked for later callers.
                    systemDevice.ProtocolsManager.ReleaseProtocolLock();
                }
            }
            return result;
        }
        /// <summary>
        /// Download parameters and setting to the drive
        /// </summary>
        public void DownloadFilesManager()
        {
            IList<DeviceId> deviceIdsList;
            // Session order is open, transfer, close. CloseSystem still runs after a failed
            // transfer, but it is skipped when opening failed.
            deviceIdsList = ComputeDeviceId();

            if (OpenSystem(deviceIdsList, ConfigurationFileService.deviceAddress, ACTION_ID))
            {
                if (!GetFileContent())
                {
                    // The transfer failed after the session opened; this is reported as an aborted
                    // download, and the session is still closed below.
                    kernel.ServicesManager.NotifyError(ErrorLevel.Configuration, "ERROR_DOWNLOAD_ABORTED");
                }
                CloseSystem(ACTION_ID);
            }
            else
            {
                // Opening failed: no id had logical address 1, the lock was not obtained, or
                // CheckError rejected the response.
                kernel.ServicesManager.NotifyError(ErrorLevel.Configuration, "ErrorDownload");
            }

        }
        /// <summary>
        /// Same open, transfer and close sequence as DownloadFilesManager, except that the file
        /// sent is the one read by GetFileContentPersistent.
        /// </summary>
        public void DownloadPersistentFilesManager()
        {
            IList<DeviceId> deviceIdsList;
            deviceIdsList = ComputeDeviceId();

            if (OpenSystem(deviceIdsList, ConfigurationFileService.deviceAddress, ACTION_ID))
            {
                if (!GetFileContentPersistent())
                {
                    kernel.ServicesManager.NotifyError(ErrorLevel.Configuration, "ERROR_DOWNLOAD_ABORTED");
                }
                CloseSystem(ACTION_ID);
            }
            else
            {
                kernel.ServicesManager.NotifyError(ErrorLevel.Configuration, "ErrorDownload");
            }

        }

        /// <summary>
        /// Sends CloseSystem with the session's action id and returns nothing, so callers get no
        /// sign of whether the close succeeded. Nothing is sent when the lock is unavailable.
        /// </summary>
        private void CloseSystem(string actionId)
        {
            if (protocolsManager.LockProtocol())
            {
                try
                {
                    object[] response = protocolsManager.ExecuteCommunicationService("CloseSystem",
                                                             new object[]
                                                                 {
                                                                     ConfigurationFileService.deviceAddress,
                                                                     (byte)0,
                                                                     actionId,
                                                                     (byte)0x00
                                                                 });

                    bool error = false;

                    if (response != null && response.Length == 2)
                    {
                        if ((bool)response[0])
                        {
                            var comResult = response[1] as object[];
                            if (comResult != null && comResult.Length > 0)
                            {
                                error = (byte)comResult[0] == 0;
                            }
                        }
                    }
                }
                finally
                {
                    protocolsManager.ReleaseProtocolLock();
                }
            }
        }
        /// <summary>
        /// Reads the model file with id (0,0,22,0) and version "V1", then downloads it. The result
        /// starts true, so a file missing from the model counts as success with no transfer; false
        /// comes only from DownloadFile.
        /// </summary>
        private Boolean GetFileContent()
        {
            provider = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(MODEL_PATH);
            IModel model = provider.GetModel("DeviceParameters");
            bool result = true;
            var fileId = new FileId
            {
                Id1 = 0,
                Id2 = 0,
                Id3 = 22,
                Id4 = 0
            };
            // The file id's string form is the key for looking up the file in the model and also
            // appears in the transfer error message.
            string path = fileId.ToString();
            byte[] fileContentByte = null;
            if (model.FileExists(path, "V1"))
            {
                fileContentByte = model.GetFileContent(path, "V1");
            }
            if (fileContentByte != null)
            {
                // DownloadFile returns true only when the drive accepted the file. Errors are
                // recorded through iocConnection.CheckError.
                result = DownloadFile(deviceAddress, ACTION_ID, fileId, fileContentByte);
            }

            return result;
        }
        /// <summary>
        /// Works like GetFileContent, but reads the file with id (0,0,7,1).
        /// </summary>
        private Boolean GetFileContentPersistent()
        {
            provider = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(MODEL_PATH);
            IModel model = provider.GetModel("DeviceParameters");
            bool result = true;
            var fileId = new FileId
            {
                Id1 = 0,
                Id2 = 0,
                Id3 = 7,
                Id4 = 1
            };
            string path = fileId.ToString();
            byte[] fileContentByte = null;
            if (model.FileExists(path, "V1"))
            {
                fileContentByte = model.GetFileContent(path, "V1");
            }
            if (fileContentByte != null)
            {
                result = DownloadFile(deviceAddress, ACTION_ID, fileId, fileContentByte);
            }

            return result;
        }

        /// <summary>
        /// Download a file in the drive according to the physical description.
        /// </summary>
        /// <param name="deviceAddress">Device address.</param>
        /// <param name="actionId">Action Id.</param>
        /// <param name="fileId">File Id.</param>
        /// <param name="fileContent">The File content.</param>
        /// <returns>True when the drive accepted the file.</returns>
        private bool DownloadFile(byte deviceAddress, string actionId, FileId fileId, byte[] fileContent)
        {
            bool result = false;

            string path = fileId.ToString();
            // If the lock is not obtained, nothing is sent and the method returns false.
            if (protocolsManager.LockProtocol())
            {
                // The length argument is the content length cast to ushort. In an unchecked
                // context a 70000-byte file would be announced as 4464 bytes (70000 minus 65536).
                try
                {
                    // Download a file
                    var response = protocolsManager.ExecuteCommunicationService("DownloadFile",
                                                                    new object[]
                                                                        {
                                                                            deviceAddress,
                                                                            (byte)0,
                                                                            actionId,
                                                                            fileId.Id1,
                                                                            fileId.Id2,
                                                                            fileId.Id3,
                                                                            fileId.Id4,
                                                                            (ushort)fileContent.Length,
                                                                            fileContent
                                                                        });

                    // The method returns CheckError's verdict on the response, and the message
                    // includes the file path for the failure case.
                    result = iocConnection.CheckError(response, "File " + path + " download failed");
                }
                finally
                {
                    protocolsManager.ReleaseProtocolLock();
                }
            }
            return result;
        }
        /// <summary>
        /// Picks the first id whose logical address equals deviceAddress and sends its buffer with
        /// OpenSystemDownload. Returns false when no id matches (an error is appended), when the
        /// lock is unavailable, or when CheckError rejects the response.
        /// </summary>
        private bool OpenSystem(IList<DeviceId> deviceIdsList, byte deviceAddress, string actionId)
        {
            bool result = false;
            DeviceId matchingDeviceId = null;

            foreach (var devId in deviceIdsList)
            {
                if (devId.LogicalAddress == deviceAddress)
                {
                    matchingDeviceId = devId;
                    break;
                }
            }

            if (matchingDeviceId != null)
            {
                // The matching id is serialized before the lock is taken, so the lock is held only
                // for the service call itself.
                var devidBuffer = matchingDeviceId.ToBuffer();

                if (protocolsManager.LockProtocol())
                {
                    try
                    {
                        object[] response = protocolsManager.ExecuteCommunicationService("OpenSystemDownload",
                                                                         new object[]
                                                                             {
                                                                                 deviceAddress,
                                                                                 (byte)0,
                                                                                 actionId,
                                                                                 devidBuffer
                                                                             });

                        result = iocConnection.CheckError(response, "Open file download failed");
                    }
                    finally
                    {
                        protocolsManager.ReleaseProtocolLock();
                    }
                }
            }
            else
            {
                iocConnection.AppendError("No device with logical address zero.");
            }
            return result;
        }

        /// <summary>
        /// Compute the device identifier.
        /// </summary>
        /// <returns>The device identifier list.</returns>
        private IList<DeviceId> ComputeDeviceId()
        {
            // Always returns a one-element list; OpenSystem can match it only if the DeviceId
            // built from this buffer reports logical address 1.
            IList<DeviceId> deviceIdsList = new List<DeviceId>();
            object[] data;

            // For the drive. The value of device id is constant.
            // buffer[0] -> Config       [0x03]
            // buffer[1] -> Sub-Config   [0x08]
            // buffer[2] -> Customization[0x02]
            data = new object[] { (byte)0x00, (byte)0x01, new byte[] { 0x03, 0x08, 0x02 } };
            var deviceId = new DeviceId();
            deviceId.FromBuffer(data);
            deviceIdsList.Add(deviceId);

            return deviceIdsList;
        }

        #endregion Functions
        /// <summary>
        /// Upload counterpart of DownloadFilesManager: the same id list, open and close, with
        /// SetFileContent copying the file with id (0,0,7,0) from the drive into the model in
        /// between.
        /// </summary>
        public void uploadFilesManager()
        {
            IList<DeviceId> deviceIdsList;
            deviceIdsList = ComputeDeviceId();

            if (OpenSystem(deviceIdsList, ConfigurationFileService.deviceAddress, ACTION_ID))
            {
                if (!SetFileContent())
                {
                    kernel.ServicesManager.NotifyError(ErrorLevel.Configuration, "ERROR_UPLOAD_ABORTED");
                }
                CloseSystem(ACTION_ID);
            }
            else
            {
                kernel.ServicesManager.NotifyError(ErrorLevel.Configuration, "ErrorUpload");
            }
        }

        /// <summary>
        /// Copies the drive's file into the model. It returns false only when the file exists in
        /// the model and the drive returned no content or the model refused it.
        /// </summary>
        private Boolean SetFileContent()
        {
            provider = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(MODEL_PATH);
            IModel model = provider.GetModel("DeviceParameters");
            // Starts true, so a file missing from the model leaves the model unchanged and still
            // counts as success.
            bool result = true;
            var fileId = new FileId
            {
                Id1 = 0,
                Id2 = 0,
                Id3 = 7,
                Id4 = 0
            };

            string path = fileId.ToString();

            byte[] fileContentByte = null;
            // The drive is asked for the file only when the model already has an entry at that
            // path, so the model's file list decides what is uploaded.
            if (model.FileExists(path, "V1"))
            {
                fileContentByte = UploadFile(deviceAddress, fileId, ACTION_ID);

                if (fileContentByte != null)
                {
                    // The model may refuse the bytes; that refusal fails the upload, just as an
                    // empty reply from the drive does.
                    if (!model.SetFileContent(path, "V1", fileContentByte))
                    {
                        result = false;
                    }
                }
                else
                {
                    result = false;
                }
            }

            return result;
        }
        private byte[] UploadFile(byte deviceAddress, FileId fileId, string actionId)
        {
            // Upload a file from the device.
            string path = fileId.ToString();
            byte[] bytes = null;

            // Returns null when the lock is unavailable or the response does not carry success;
            // SetFileContent treats null as a failed upload.
            if (protocolsManager.LockProtocol())
            {
                try
                {
                    var response = protocolsManager.ExecuteCommunicationService("UploadFile",
                                                                    new object[]
                                                                        {
                                                                            deviceAddress,
                                                                            (byte)0,
                                                                            actionId,
                                                                            fileId.Id1,
                                                                            fileId.Id2,
                                                                            fileId.Id3,
                                                                            fileId.Id4,
                                                                            (ushort)64
                                                                        });

                    // CheckError handles the failure message with the file path, and the bytes are
                    // taken below only when the response's first element is true.
                    iocConnection.CheckError(response, "File " + path + " upload failed");

                    if (response != null && response.Length > 0 && (bool)response[0])
                    {
                        // A successful response is expected to carry the file content as a byte
                        // array at index 1.
                        bytes = (byte[])response[1];
                    }
                }
                finally
                {
                    // Released in finally so that a failed or throwing upload does not keep the
                    // protocol locked for the CloseSystem call that follows.
                    protocolsManager.ReleaseProtocolLock();
                }
            }

            return bytes;
        }
    }
}
