/*
 * Checks the configuration-file service: online writes of a single value, writes of a parameter's
 * value, and file downloads and uploads inside drive sessions. Each test checks the simulated
 * drive's object table, file store and log. Service builds the service from the host's kernel, its
 * drive and that drive's protocol manager. RefusingFiles wraps that manager so that only file
 * downloads fail. Errors the service reports are read back from host.Kernel.ServicesManager.Errors
 * with the prefix "Configuration: ".
 */
using System.Text;
using ATV320MultiConfiguration;
using DD.ProtMgr.Architecture;
using HostStandIn;
using Xunit;

namespace ATV320.Tests
{
    public class MultiConfigurationTests
    {
        /// <summary>
        /// Passing the drive's own ProtocolsManager makes the service's session and file calls
        /// reach this host's simulated drive.
        /// </summary>
        private static ConfigurationFileService Service(Host host)
        {
            return new ConfigurationFileService(host.Kernel, host.Drive, host.Drive.ProtocolsManager);
        }

        /// <summary>
        /// The host's link to the drive, but the drive refuses every file it is sent.
        /// </summary>
        private class RefusingFiles : IProtocolsManagerPort
        {
            /// <summary>
            /// The wrapped manager. Lock, release and every service except DownloadFile are passed
            /// to it unchanged.
            /// </summary>
            private readonly IProtocolsManagerPort port;

            public RefusingFiles(IProtocolsManagerPort port)
            {
                this.port = port;
            }

            public bool LockProtocol()
            {
                return port.LockProtocol();
            }

            public void ReleaseProtocolLock()
            {
                port.ReleaseProtocolLock();
            }

            public object[] ExecuteCommunicationService(string serviceId, params object[] arguments)
            {
                // DownloadFile is answered with a failure flag and a message before the drive sees
                // it, so the drive logs no download, while session services still go through.
                return serviceId == "DownloadFile" ? new object[] { false, "File refused" } : port.ExecuteCommunicationService(serviceId, arguments);
            }
        }

        /// <summary>
        /// 0x1234 is stored in object 9001 as the same number, and the byte helpers split it high
        /// byte first: 0x12, then 0x34.
        /// </summary>
        [Fact]
        public void OnlineWriteSendsTheValueHighByteFirst()
        {
            var host = TestHost.Build(true);

            Assert.True(Service(host).WriteConfigurationParameterOnline(9001, 0x1234, "Test"));
            Assert.Equal(0x1234, host.SimulatedDrive.Objects[9001]);
            Assert.Equal(0x12, ConfigurationFileService.GetMostSignificantByte(0x1234));
            Assert.Equal(0x34, ConfigurationFileService.GetLeastSignificantByte(0x1234));
        }

        [Fact]
        public void OnlineWriteFailsWhenTheLockOrTheDriveRefuses()
        {
            var host = TestHost.Build(true);
            var service = Service(host);
            // Two failures are tried in turn, a held lock and then a refused object. Both writes
            // fail, and 9001 keeps its starting value of 30.
            host.Protocols.LockProtocol();
            Assert.False(service.WriteConfigurationParameterOnline(9001, 7, "Test"));
            host.Protocols.ReleaseProtocolLock();
            host.SimulatedDrive.RefusedObjects.Add(9001);
            Assert.False(service.WriteConfigurationParameterOnline(9001, 7, "Test"));
            Assert.Equal(30, host.SimulatedDrive.Objects[9001]);
        }

        [Fact]
        public void SynchronizedWriteSendsTheParameterValue()
        {
            var host = TestHost.Build(true);
            var parameter = host.Parameters.GetModel("DeviceParameters").GetConfiguration("RAM").GetParameter("HSP");
            // The decimal 42.5 set on HSP arrives in object 3103 as 425, which is the value
            // without its decimal point.
            parameter.GetAttribute("Value").ChangeFrom(this, 42.5m);

            Service(host).WriteConfigurationParameterSynchronized(parameter, host.Kernel, host.Drive);

            Assert.Equal(425, host.SimulatedDrive.Objects[3103]);
        }

        [Fact]
        public void DownloadsSendTheModelFileInOneSession()
        {
            var host = TestHost.Build(true);
            Service(host).DownloadFilesManager();
            Service(host).DownloadPersistentFilesManager();

            Assert.Equal(new[] { "open session", "download 0.0.22.0 (14 bytes)", "close session", "open session", "download 0.0.7.1 (19 bytes)", "close session" }, host.SimulatedDrive.Log);
            Assert.Equal("drive settings", Encoding.ASCII.GetString(host.SimulatedDrive.Files["0.0.22.0"]));
            Assert.Empty(host.Kernel.ServicesManager.Errors);
        }

        /// <summary>
        /// Building a second service after the first must not redirect the first. Its download
        /// still goes to its own drive (three log entries), and the second drive logs nothing.
        /// </summary>
        [Fact]
        public void EachServiceTalksToItsOwnDrive()
        {
            var first = TestHost.Build(true);
            var service = Service(first);
            var second = TestHost.Build(true);
            Service(second);

            service.DownloadFilesManager();

            Assert.Equal(3, first.SimulatedDrive.Log.Count);
            Assert.Empty(second.SimulatedDrive.Log);
        }

        [Fact]
        public void RefusedDownloadIsAbortedAndTheSessionClosed()
        {
            var host = TestHost.Build(true);

            // Even when the drive refuses the file, the session is still closed and a single abort
            // error is reported.
            new ConfigurationFileService(host.Kernel, host.Drive, new RefusingFiles(host.Drive.ProtocolsManager)).DownloadFilesManager();

            Assert.Equal(new[] { "Configuration: ERROR_DOWNLOAD_ABORTED" }, host.Kernel.ServicesManager.Errors);
            Assert.Equal(new[] { "open session", "close session" }, host.SimulatedDrive.Log);
        }

        [Fact]
        public void RefusedSessionsGiveTheHostsErrors()
        {
            var host = TestHost.Build(true);
            // When sessions cannot be opened, each operation reports its own error and no file is
            // stored.
            host.SimulatedDrive.RefuseSessions = true;
            Service(host).DownloadFilesManager();
            Service(host).uploadFilesManager();

            Assert.Equal(new[] { "Configuration: ErrorDownload", "Configuration: ErrorUpload" }, host.Kernel.ServicesManager.Errors);
            Assert.Empty(host.SimulatedDrive.Files);
        }

        [Fact]
        public void UploadReadsTheDrivesFileIntoTheModel()
        {
            var host = TestHost.Build(true);
            host.SimulatedDrive.Files["0.0.7.0"] = Encoding.ASCII.GetBytes("from the drive");

            Service(host).uploadFilesManager();

            Assert.Equal("from the drive", Encoding.ASCII.GetString(host.Parameters.GetModel("DeviceParameters").GetFileContent("0.0.7.0", "V1")));
            Assert.Equal(new[] { "open session", "upload 0.0.7.0", "close session" }, host.SimulatedDrive.Log);
        }

        [Fact]
        public void UploadWithoutContentIsAbortedAndTheSessionClosed()
        {
            var host = TestHost.Build(true);

            Service(host).uploadFilesManager();

            Assert.Equal(new[] { "Configuration: ERROR_UPLOAD_ABORTED" }, host.Kernel.ServicesManager.Errors);
            Assert.Equal("close session", host.SimulatedDrive.Log[2]);
            Assert.Equal("model settings", Encoding.ASCII.GetString(host.Parameters.GetModel("DeviceParameters").GetFileContent("0.0.7.0", "V1")));
        }
    }
}
