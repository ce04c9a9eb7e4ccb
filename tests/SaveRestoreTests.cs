/*
 * Tests for the ATV320 save and restore functions. Each test builds a host with the drive online
 * or offline and sets how the dialogs will be answered. It then runs one function by name and
 * checks the shown dialog texts, the write log of the simulated drive, and parameter values in the
 * DeviceParameters configurations. In the returned list, index 0 is the choice dialog and index 1
 * the result message.
 */
using System.Collections.Generic;
using System.Linq;
using HostStandIn;
using ParametersManager.Valorizations.Configurations;
using Xunit;

namespace ATV320.Tests
{
    public class SaveRestoreTests
    {
        /// <summary>
        /// Function names passed to RunFunction.
        /// </summary>
        private const string Save = "SaveATV320ConfigurationService";
        private const string Restore = "RestoreATV320ConfigurationService";
        /// <summary>
        /// Attribute path of the suspend flag, which the restore tests expect to be raised while
        /// restore dialogs show and lowered again afterwards.
        /// </summary>
        private const string Suspend = "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#FCSStates|PRM#suspendDuringFCS|ATB#value";

        private static IConfiguration Conf(Host host, string id)
        {
            return host.Parameters.GetModel("DeviceParameters").GetConfiguration(id);
        }

        /// <summary>
        /// Reads an attribute's "Value" as a boxed object, so asserts compare against decimal
        /// literals such as 50.0m.
        /// </summary>
        private static object Value(Host host, string configuration, string parameter)
        {
            return Conf(host, configuration).GetParameter(parameter).GetAttribute("Value").AsObject();
        }

        [Fact]
        public void SaveOnlineStoresTheSlotInTheDriveThenCopiesRam()
        {
            var host = TestHost.Build(true);
            var shown = TestHost.Answer(host, null, "radioButton2");

            host.RunFunction(Save);

            Assert.Contains("Store in Conveyor", shown[0]);
            Assert.Contains("Store in Lift", shown[0]);
            Assert.Equal("ResultFromSaveId: The customer configuration was stored.", shown[1]);
            // Only log lines starting with "write" are compared, so reads don't matter but the
            // order of the two writes does; radioButton2 is expected to become value 2 in the
            // first write.
            Assert.Equal(new[] { "write 3017 = 2", "write 3018 = 1" }, host.SimulatedDrive.Log.Where(l => l.StartsWith("write")));
            Assert.Equal(50.0m, Value(host, "Conf1", "HSP"));
            Assert.Equal(60.0m, Value(host, "Conf0", "HSP"));
        }

        [Fact]
        public void SaveOfflineCopiesRamIntoTheFirstSlot()
        {
            var host = TestHost.Build(false);
            TestHost.Answer(host);

            host.RunFunction(Save);

            // Conf0 takes the RAM value 3.0 and Conf1 keeps 10.0, so only the first slot is
            // written.
            Assert.Equal(3.0m, Value(host, "Conf0", "ACC"));
            Assert.Equal(10.0m, Value(host, "Conf1", "ACC"));
            Assert.Empty(host.SimulatedDrive.Log);
        }

        [Fact]
        public void OemModeOrMultipleConfigurationsRefuseTheStore()
        {
            var oem = TestHost.Build(true);
            // Drive object 3015 set to zero is the condition this test's name calls OEM mode.
            oem.SimulatedDrive.Objects[3015] = 0;
            var multiple = TestHost.Build(false);
            multiple.Parameters.GetAttribute("MDL#DeviceParameters|CFG#ConfModeInfo|PRM#CONFMODE|ATB#Value").ChangeFrom(this, "MULTI");

            foreach (var host in new[] { oem, multiple })
            {
                var shown = TestHost.Answer(host);
                host.RunFunction(Save);
                // A refusal opens no answered dialog; it appears as a single message in
                // Functions.Shown, and Conf0 ACC keeps its starting value 5.0.
                Assert.Empty(shown);
                Assert.StartsWith("message Store unavailable", host.Functions.Shown.Single());
                Assert.Equal(5.0m, Value(host, "Conf0", "ACC"));
            }
        }

        [Fact]
        public void StoreRefusedByTheDriveShowsError1028()
        {
            var host = TestHost.Build(true);
            // Refusing object 3017 makes the store write fail, which the test expects to surface
            // as Error1028.
            host.SimulatedDrive.RefusedObjects.Add(3017);
            var shown = TestHost.Answer(host);

            host.RunFunction(Save);

            Assert.Equal("ErrorMessageDisplayPanel: Error code: Error1028", shown[1]);
            Assert.Equal(5.0m, Value(host, "Conf0", "ACC"));
        }

        [Fact]
        public void BundleModeOfflineSavesNothingAndSaysSo()
        {
            var host = TestHost.Build(false);
            // Setting CGTY to "BB" is what the test's name calls bundle mode.
            host.Parameters.GetAttribute("MDL#DeviceParameters|CFG#RAM|PRM#CGTY|ATB#Value").ChangeFrom(this, "BB");
            var shown = TestHost.Answer(host);

            host.RunFunction(Save);

            Assert.Equal("ResultFromSaveId: The customer configuration could not be stored offline.", shown[1]);
            Assert.Equal(5.0m, Value(host, "Conf0", "ACC"));
        }

        [Fact]
        public void CancelChangesNothing()
        {
            var host = TestHost.Build(false);
            // Answering with these ids ends each function after its first dialog: one text is
            // shown, Conf0 stays 5.0, RAM stays 3.0, and the suspend flag stays false.
            var shown = TestHost.Answer(host, "SaveFactorySettingsId");
            host.RunFunction(Save);
            var restoreHost = TestHost.Build(false);
            TestHost.Answer(restoreHost, "RestoreFactorySettingsId");
            restoreHost.RunFunction(Restore);

            Assert.Single(shown);
            Assert.Equal(5.0m, Value(host, "Conf0", "ACC"));
            Assert.Equal(3.0m, Value(restoreHost, "RAM", "ACC"));
            Assert.False(restoreHost.Parameters.GetAttribute(Suspend).AsBoolean());
        }

        [Fact]
        public void RestoreOfflineCopiesTheSlotWithConsistencyOffAndTheSuspendFlagRaised()
        {
            var host = TestHost.Build(false);
            var acc = Conf(host, "Conf1").GetParameter("ACC");
            // MaxValue is raised before Value so that 1500 is within range when it is set in
            // Conf1.
            acc.GetAttribute("MaxValue").ChangeFrom(this, 2000m);
            acc.GetAttribute("Value").ChangeFrom(this, 1500m);
            var suspended = new List<bool>();
            // Samples the suspend flag each time a dialog appears; both samples are expected to be
            // true.
            host.Functions.DialogShown += dialog => suspended.Add(host.Parameters.GetAttribute(Suspend).AsBoolean());
            var shown = TestHost.Answer(host, null, "radioButton2");

            // RunFunction returns the function's results; a successful restore yields a single
            // true.
            Assert.Equal(new object[] { true }, host.RunFunction(Restore));
            Assert.Equal(1500m, Value(host, "RAM", "ACC"));
            Assert.Equal(45.0m, Value(host, "RAM", "HSP"));
            Assert.Equal("ResultFromRestoreId: The customer configuration was restored.", shown[1]);
            Assert.Equal(new[] { true, true }, suspended);
            Assert.False(host.Parameters.GetAttribute(Suspend).AsBoolean());
            // After the restore, setting RAM ACC directly to 5000 must be refused, so range checks
            // apply again even though 1500 was copied in.
            Assert.False(Conf(host, "RAM").GetParameter("ACC").GetAttribute("Value").ChangeFrom(this, 5000m));
        }

        [Fact]
        public void RestoreOnlineLoadsTheSlotInTheDriveAndRefreshes()
        {
            var host = TestHost.Build(true);
            host.SimulatedDrive.Objects[9001] = 77;
            var shown = TestHost.Answer(host);

            host.RunFunction(Restore);

            Assert.Equal(new[] { "write 3020 = 1", "write 3021 = 1" }, host.SimulatedDrive.Log.Where(l => l.StartsWith("write")));
            // The drive value 77 is read back as 7.7, one tenth of the raw value.
            Assert.Equal(7.7m, Value(host, "RAM", "ACC"));
            Assert.Equal("ResultFromRestoreId: The customer configuration was restored.", shown[1]);
        }

        [Fact]
        public void RestoreRefusedByTheDriveFallsBackOffline()
        {
            var host = TestHost.Build(true);
            host.SimulatedDrive.RefusedObjects.Add(3020);
            var shown = TestHost.Answer(host);

            host.RunFunction(Restore);

            // The refused write to 3020 is the last write, yet the success message still shows.
            Assert.Equal("write 3020 refused", host.SimulatedDrive.Log.Last(l => l.StartsWith("write")));
            Assert.Equal("ResultFromRestoreId: The customer configuration was restored.", shown[1]);
        }
    }
}
