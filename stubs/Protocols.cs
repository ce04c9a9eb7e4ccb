// Stand-in for the host's protocols manager and for the drive itself: objects by address and
// files by file id, kept in memory. Plain replacement written for this plug-in.
using System;
using System.Collections.Generic;
using System.Linq;

namespace DD.ProtMgr.Architecture
{
    /// <summary>
    /// The host's link to the drive.
    /// </summary>
    public interface IProtocolsManagerPort
    {
        bool LockProtocol();

        void ReleaseProtocolLock();

        object[] ExecuteCommunicationService(string serviceId, params object[] arguments);
    }

    /// <summary>
    /// One lock at a time; services go to the attached drive, or fail when none is attached.
    /// </summary>
    public class ProtocolsManager : IProtocolsManagerPort
    {
        private bool locked;

        /// <summary>
        /// The attached drive, null when offline.
        /// </summary>
        public SimulatedDrive Drive { get; set; }

        public bool LockProtocol()
        {
            if (locked)
            {
                return false;
            }
            locked = true;
            return true;
        }

        public void ReleaseProtocolLock()
        {
            locked = false;
        }

        public object[] ExecuteCommunicationService(string serviceId, params object[] arguments)
        {
            if (Drive == null)
            {
                return new object[] { false, "Drive not connected" };
            }
            return Drive.Execute(serviceId, arguments);
        }
    }

    /// <summary>
    /// The drive stand-in. Objects are 16-bit values sent high byte first; files are kept by
    /// their id "a.b.c.d". Answers are { true, data } or { false, reason }.
    /// </summary>
    public class SimulatedDrive
    {
        private bool sessionOpen;

        public byte LogicalAddress { get; set; } = 1;

        /// <summary>
        /// Identity bytes the drive expects in a session's device id.
        /// </summary>
        public byte[] Identity { get; set; } = { 0x03, 0x08, 0x02 };

        public Dictionary<uint, ushort> Objects { get; } = new Dictionary<uint, ushort>();

        public Dictionary<string, byte[]> Files { get; } = new Dictionary<string, byte[]>();

        /// <summary>
        /// Objects whose reads and writes the drive refuses.
        /// </summary>
        public HashSet<uint> RefusedObjects { get; } = new HashSet<uint>();

        public bool RefuseSessions { get; set; }

        /// <summary>
        /// Every request the drive received, in order.
        /// </summary>
        public List<string> Log { get; } = new List<string>();

        public object[] Execute(string serviceId, object[] a)
        {
            switch (serviceId)
            {
                case "IocReadObject":
                    return Read(Convert.ToUInt32(a[0]));
                case "IocWriteObject":
                    return Write(Convert.ToUInt32(a[0]), a.OfType<byte[]>().First());
                case "OpenSystemDownload":
                    return Open(Convert.ToByte(a[0]), (byte[])a[3]);
                case "DownloadFile":
                    return Download(FileKey(a), (byte[])a[8]);
                case "UploadFile":
                    return Upload(FileKey(a));
                case "CloseSystem":
                    Log.Add("close session");
                    sessionOpen = false;
                    return new object[] { true, new object[] { (byte)1 } };
                default:
                    return new object[] { false, "Unknown service " + serviceId };
            }
        }

        private static string FileKey(object[] a)
        {
            return string.Join(".", a.Skip(3).Take(4).Select(Convert.ToByte));
        }

        private object[] Read(uint address)
        {
            ushort value;
            Log.Add("read " + address);
            if (RefusedObjects.Contains(address) || !Objects.TryGetValue(address, out value))
            {
                return new object[] { false, "Object " + address + " refused" };
            }
            return new object[] { true, new byte[] { (byte)(value >> 8), (byte)(value & 0xFF) } };
        }

        private object[] Write(uint address, byte[] data)
        {
            if (RefusedObjects.Contains(address) || data.Length != 2)
            {
                Log.Add("write " + address + " refused");
                return new object[] { false, "Object " + address + " refused" };
            }
            Objects[address] = (ushort)((data[0] << 8) | data[1]);
            Log.Add("write " + address + " = " + Objects[address]);
            return new object[] { true, data };
        }

        private object[] Open(byte address, byte[] deviceId)
        {
            bool accepted = !RefuseSessions && address == LogicalAddress && deviceId.Length == Identity.Length + 2
                && deviceId[1] == LogicalAddress && deviceId.Skip(2).SequenceEqual(Identity);
            Log.Add(accepted ? "open session" : "open session refused");
            sessionOpen = accepted;
            return accepted ? new object[] { true, new object[] { (byte)1 } } : new object[] { false, "Session refused" };
        }

        private object[] Download(string fileId, byte[] content)
        {
            if (!sessionOpen)
            {
                return new object[] { false, "No session" };
            }
            Files[fileId] = content;
            Log.Add("download " + fileId + " (" + content.Length + " bytes)");
            return new object[] { true, null };
        }

        private object[] Upload(string fileId)
        {
            byte[] content;
            Log.Add("upload " + fileId);
            if (!sessionOpen || !Files.TryGetValue(fileId, out content))
            {
                return new object[] { false, "No file " + fileId };
            }
            return new object[] { true, content };
        }
    }
}
