using System.Linq;

namespace ATV320DriveV1DeviceServices.Common
{
    /// <summary>
    /// Identity of a device on the link: port, logical address and identity bytes
    /// (configuration, sub-configuration, customisation).
    /// </summary>
    public class DeviceId
    {
        public byte PortId { get; private set; }

        public byte LogicalAddress { get; private set; }

        public byte[] Identity { get; private set; } = new byte[0];

        /// <summary>
        /// Reads { (byte)port, (byte)logical address, byte[] identity }.
        /// </summary>
        public void FromBuffer(object[] data)
        {
            PortId = (byte)data[0];
            LogicalAddress = (byte)data[1];
            Identity = (byte[])data[2];
        }

        /// <summary>
        /// The buffer the drive checks when a session opens: port, logical address, identity.
        /// </summary>
        public byte[] ToBuffer()
        {
            return new[] { PortId, LogicalAddress }.Concat(Identity).ToArray();
        }
    }
}
