/*
 * Reads and writes one 16-bit value on the drive through the protocols manager of the topmost
 * device above the brick it is given. The constructor walks the parent chain once to find that
 * root. Every read and write takes the root's protocol lock, runs a single communication service
 * and releases the lock in a finally block. Reads target address 3002 and get two bytes back, most
 * significant first. Writes target address 3022 and send the value split into the same byte order.
 */
using System;
using ArchitectureLayer.Architecture;
using DD.SysDev.Architecture;
using ParametersManager.Architecture;
using DD.ProtMgr.Architecture;

namespace ATV320FactorySettings
{
    public class ATV320FRYMask
    {
        private readonly DeviceBrick deviceBrick;
        private readonly IParametersManagerPort parameterManager;
        private readonly IProtocolsManagerPort protocolsManager;
        private readonly DeviceBrick systemBrick;

        /// <summary>
        /// Service ids passed first to ExecuteCommunicationService: reads use the first, writes the
        /// second.
        /// </summary>
        private const string _ReadObjectCommunicationServiceId = "IocReadObject";
        private const string _WriteObjectCommunicationServiceId = "IocWriteObject";


        /// <summary>
        /// Public and writable, so a caller can change the read address here and the write address
        /// below before calling the methods.
        /// </summary>
        public uint _PWDSParameterAddress = 3002;
        public uint _SPWDParameterAddress = 3022;
        public const byte _DestinationAddress = 1;
        private const byte _NbObject = 1;
        public const byte _PortId = 0;
        /// <summary>
        /// Byte count a read asks for, matching the two bytes ConvertToInt consumes.
        /// </summary>
        private const byte _TotalObjectsSize = 2;
        private const string _ReadFRYActionId = "ReadFRYOnline";
        private const string _WriteFRYActionId = "WriteFRYOnline";

        private delegate Object[] IOCConnectDel(params Object[] arguments);
        private delegate Object[] IOCDisconnectDel();
        private delegate Object[] IOCReadObject();
        private delegate Object[] IOCWriteObject(string serviceId, params Object[] arguments);


        /// <summary>
        /// With a null device every field stays null. systemBrick is set only when the root is a
        /// DeviceBrick, and the read and write methods use systemBrick alone.
        /// </summary>
        public ATV320FRYMask(DeviceBrick systemDevice)
        {
            if (systemDevice != null)
            {
                deviceBrick = systemDevice;
                DeviceBrick ancestorDevice = GetRootDevice(deviceBrick) as DeviceBrick;
                if (ancestorDevice != null)
                {
                    systemBrick = ancestorDevice;
                }

                parameterManager = systemDevice.ParametersManager;
                protocolsManager = systemDevice.ProtocolsManager;
            }
        }

        /// <summary>
        /// Follows ParentDevice until there is none or a device names itself as its parent. A
        /// device with no parent is its own root.
        /// </summary>
        protected static IDeviceBrick GetRootDevice(DeviceBrick deviceBrick)
        {
            IDeviceBrick root = deviceBrick;
            while (root.ParentDevice != null && root.ParentDevice != root)
                root = root.ParentDevice;

            return root;
        }

        /// <summary>
        /// True only when the read succeeds and the value is exactly 1. A value of 0, any other
        /// value, a failed lock or a malformed reply all give false.
        /// </summary>
        public bool ReadFRYValueStatus()
        {
            bool FRYValueStatus = false;
            ushort FRYValue;
            Object[] results=null;
            // If the lock is not granted, nothing is sent and results stays null, so the method
            // returns its default.
            if (systemBrick.ProtocolsManager.LockProtocol())
            {
                try
                {
                    results = systemBrick.ProtocolsManager.ExecuteCommunicationService(_ReadObjectCommunicationServiceId, _PWDSParameterAddress,_DestinationAddress, _TotalObjectsSize, _NbObject, _PortId, _ReadFRYActionId);
                }
                finally
                {
                    // Inside finally so the lock is released even when the service throws.
                    systemBrick.ProtocolsManager.ReleaseProtocolLock();
                }
            }

            // Slot 1 of the reply holds the data bytes: {0x00, 0x01} gives 1, and so true.
            if (results != null && (results.Length > 1) && (results[1] is byte[]))
            {
                byte[] FRYValueBytes = (byte[])results[1];
                FRYValue = (ushort)ConvertToInt(FRYValueBytes);
                if (FRYValue == 1)
                {
                    FRYValueStatus = true;
                }
                else if (FRYValue == 0)
                {
                    FRYValueStatus = false;
                }
            }
            return FRYValueStatus;
        }

        /// <summary>
        /// Same read as ReadFRYValueStatus but returns the raw value. It also returns 0 when the
        /// lock fails or slot 1 holds no byte array.
        /// </summary>
        public ushort ReadFRYValueOnline()
        {
            ushort FRYValue = 0;
            Object[] results=null;
            if (systemBrick.ProtocolsManager.LockProtocol())
            {
                try
                {
                    results = systemBrick.ProtocolsManager.ExecuteCommunicationService(_ReadObjectCommunicationServiceId, _PWDSParameterAddress,_DestinationAddress, _TotalObjectsSize, _NbObject, _PortId, _ReadFRYActionId);
                }
                finally
                {
                    systemBrick.ProtocolsManager.ReleaseProtocolLock();
                }
            }

            if (results != null && (results.Length > 1) && (results[1] is byte[]))
            {
                byte[] FRYValueBytes = (byte[])results[1];
                FRYValue = (ushort)ConvertToInt(FRYValueBytes);
            }
            return FRYValue;

        }

        /// <summary>
        /// True only when the lock is taken and the reply has exactly two items whose first is
        /// true.
        /// </summary>
        public bool WriteFRYOnLine(ushort FRYValue)
        {
            bool isFRYSet = false;

            if (systemBrick.ProtocolsManager.LockProtocol())
            {
                try
                {
                    // 0x0102 becomes {0x01, 0x02}, the order ConvertToInt reads back.
                    var mostSignificantByte = GetMostSignificantByte(FRYValue);
                    var leastSignificantByte = GetLeastSignificantByte(FRYValue);

                    Object[] writeresults = systemBrick.ProtocolsManager.ExecuteCommunicationService(_WriteObjectCommunicationServiceId, _SPWDParameterAddress, _DestinationAddress, new byte[]{mostSignificantByte,leastSignificantByte}, _NbObject, _PortId, _WriteFRYActionId);
                    if (writeresults != null && writeresults.Length == 2 && ((bool)writeresults[0]))
                    {
                        isFRYSet = (bool)writeresults[0];
                    }
                }
                finally
                {
                    systemBrick.ProtocolsManager.ReleaseProtocolLock();
                }
            }
            return isFRYSet;
        }

        private static byte GetLeastSignificantByte(ushort code)
        {
            return (byte)(code & 0xff);
        }

        private static byte GetMostSignificantByte(ushort code)
        {
            return (byte)((code >> 8) & 0xFF);
        }

        /// <summary>
        /// Needs at least two bytes, big-endian: {0x12, 0x34} gives 0x1234 = 4660. A shorter array
        /// throws IndexOutOfRangeException.
        /// </summary>
        public int ConvertToInt(byte[] inTwoBytePassword)
        {
            byte msb = inTwoBytePassword[0];
            int lsb = inTwoBytePassword[1];
            return (msb << 8) + lsb;
        }
    }
}
