using System.Collections.Generic;
using DD.ProtMgr.Architecture;
using DD.SysDev.Architecture;

namespace ATV320DriveV1DeviceServices.Common
{
    /// <summary>
    /// Checks the drive's answers to IOC services and keeps the errors met.
    /// </summary>
    public class IOCConnection
    {
        public IOCConnection(IDeviceBrick device, IProtocolsManagerPort protocolsManager)
        {
            ProtocolsManager = protocolsManager;
        }

        public IProtocolsManagerPort ProtocolsManager { get; }

        /// <summary>
        /// The errors met, in order.
        /// </summary>
        public List<string> Errors { get; } = new List<string>();

        /// <summary>
        /// True when the answer is { true, ... }; otherwise the message, with the drive's reason,
        /// is kept and the result is false.
        /// </summary>
        public bool CheckError(object[] response, string message)
        {
            if (response != null && response.Length > 0 && response[0] is bool && (bool)response[0])
            {
                return true;
            }
            AppendError(response != null && response.Length > 1 ? message + ": " + response[1] : message);
            return false;
        }

        public void AppendError(string message)
        {
            Errors.Add(message);
        }
    }
}
