using DD.SysDev.Architecture;

namespace ATV320DriveV1DeviceServices.Common
{
    /// <summary>
    /// The transaction set up for a transfer: the device, its address and the device service
    /// that carries the transfer.
    /// </summary>
    public class CheckForTransfertCompability
    {
        private readonly DeviceBrick device;
        private readonly byte deviceAddress;
        private readonly string deviceServiceId;

        public CheckForTransfertCompability(DeviceBrick device, byte deviceAddress, string deviceServiceId)
        {
            this.device = device;
            this.deviceAddress = deviceAddress;
            this.deviceServiceId = deviceServiceId;
        }
    }
}
