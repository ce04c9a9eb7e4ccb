using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using ATV320DriveV1DeviceServices.Common;
using DD.ProtMgr.Architecture;
using DD.SysDev.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Model;

namespace ATV320DriveV1DeviceServices.Download
{
    /// <summary>
    /// Sends files of the model to the drive in one download session.
    /// </summary>
    public static class DownloadFileService
    {
        private const string DEVICE_PATH = "ATV320#DEV#Drive";
        private const string MODEL_PATH = "ATV320#DEV#Drive#DeviceModule.CD.ParameterModel";
        private const string ACTION_ID = "DownloadDriveV1";
        private const string VERSION = "V1";
        private const byte deviceAddress = 1;

        /// <summary>
        /// Sends each 4-byte file id of fileIds that the model holds. A refused session gives the
        /// host's ErrorDownload error, a refused file ERROR_DOWNLOAD_ABORTED; the session is
        /// closed whenever it was opened.
        /// </summary>
        /// <returns>True when every file went to the drive.</returns>
        public static bool DownloadFiles(byte[] fileIds, IKernel kernel)
        {
            DeviceBrick device = kernel.ElementsProvider.GetElement<DeviceBrick>(DEVICE_PATH);
            IModel model = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(MODEL_PATH)?.GetModel("DeviceParameters");
            if (device == null || model == null)
            {
                return false;
            }
            var connection = new IOCConnection(device, device.ProtocolsManager);
            var deviceId = new DeviceId();
            deviceId.FromBuffer(new object[] { (byte)0x00, deviceAddress, new byte[] { 0x03, 0x08, 0x02 } });
            if (!Execute(connection, "OpenSystemDownload", "Open file download failed", deviceAddress, (byte)0, ACTION_ID, deviceId.ToBuffer()))
            {
                kernel.ServicesManager.NotifyError(ErrorLevel.Configuration, "ErrorDownload");
                return false;
            }
            bool success = true;
            for (int index = 0; index + 3 < fileIds.Length; index += 4)
            {
                var fileId = new FileId { Id1 = fileIds[index], Id2 = fileIds[index + 1], Id3 = fileIds[index + 2], Id4 = fileIds[index + 3] };
                string path = fileId.ToString();
                byte[] content = model.FileExists(path, VERSION) ? model.GetFileContent(path, VERSION) : null;
                if (content != null)
                {
                    success &= Execute(connection, "DownloadFile", "File " + path + " download failed", deviceAddress, (byte)0, ACTION_ID,
                                       fileId.Id1, fileId.Id2, fileId.Id3, fileId.Id4, (ushort)content.Length, content);
                }
            }
            Execute(connection, "CloseSystem", "Close file download failed", deviceAddress, (byte)0, ACTION_ID, (byte)0x00);
            if (!success)
            {
                kernel.ServicesManager.NotifyError(ErrorLevel.Configuration, "ERROR_DOWNLOAD_ABORTED");
            }
            return success;
        }

        /// <summary>
        /// One service under the protocol lock; false when the lock is refused or the drive fails.
        /// </summary>
        private static bool Execute(IOCConnection connection, string serviceId, string errorMessage, params object[] arguments)
        {
            IProtocolsManagerPort protocolsManager = connection.ProtocolsManager;
            if (!protocolsManager.LockProtocol())
            {
                connection.AppendError(errorMessage + ": protocol locked");
                return false;
            }
            try
            {
                return connection.CheckError(protocolsManager.ExecuteCommunicationService(serviceId, arguments), errorMessage);
            }
            finally
            {
                protocolsManager.ReleaseProtocolLock();
            }
        }
    }
}
