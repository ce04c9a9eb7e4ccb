using DD.SysDev.Architecture;

namespace ATV320DriveV1DeviceServices.Common
{
    /// <summary>
    /// The transaction set up for a transfer: the device, its address and the device service
    /// that carries the transfer.
    /// </summary>
    public class CheckForTransfertCompability
    {
        public CheckForTransfertCompability(DeviceBrick device, byte deviceAddress, string deviceServiceId)
        {
            Device = device;
            DeviceAddress = deviceAddress;
            DeviceServiceId = deviceServiceId;
        }

        public DeviceBrick Device { get; }

        public byte DeviceAddress { get; }

        public string DeviceServiceId { get; }
    }
}
