/*
 * Drives the factory-settings panel, its safety warning and the FRY protection mask against a
 * scripted test host and a simulated drive. TestHost.Answer scripts the answers to the next
 * dialogs: here the id of a dialog to cancel (null for none), then the controls to tick.
 * host.Functions.Shown records the text of each dialog shown. The panel keeps its chosen groups in
 * the static ATV320FactorySettingsMainPanel.ReferenceKeeperFSOption, so a test that reads it must
 * set or overwrite it first. The mask tests read object 3002 and write object 3022 of the
 * simulated drive, and cover both the protocol lock and refusals by the drive.
 */
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using ATV320ExeFactorySettings.src;
using ATV320FactorySettings;
using Xunit;
using Flags = ATV320FactorySettings.ATV320FactorySettingOption.eConcernedParameters;

namespace ATV320.Tests
{
    public class FactorySettingsTests
    {
        /// <summary>
        /// On OK, the option passed in receives exactly the ticked groups, and the execution dialog
        /// is the first dialog shown.
        /// </summary>
        [Fact]
        public void PanelWritesTheTickedGroupsOnOk()
        {
            var host = TestHost.Build(true);
            TestHost.Answer(host, null, "cbDriveConfiguration", "cbMotorControl");
            var option = new ATV320FactorySettingOption();

            var result = ATV320FactorySettingsMainPanel.ShowModal(host.Kernel, new object[] { option });

            Assert.Equal(ATV320FactorySettingsMainPanel.ModalResult.mrOk, result);
            Assert.Equal(Flags.cpDriveConf | Flags.cpMotorControl, option.CpConcernedParameters);
            Assert.Contains("dialog ExecuteFactorySettingsId", host.Functions.Shown[0]);

            // A first argument that is not an ATV320FactorySettingOption still ends in mrOk, and
            // the ticked groups still reach the static ReferenceKeeperFSOption.
            Assert.Equal(ATV320FactorySettingsMainPanel.ModalResult.mrOk, ATV320FactorySettingsMainPanel.ShowModal(host.Kernel, new object[] { "not an option" }));
            Assert.Equal(Flags.cpDriveConf | Flags.cpMotorControl, ATV320FactorySettingsMainPanel.ReferenceKeeperFSOption.CpConcernedParameters);
        }

        /// <summary>
        /// Cancelling the execution dialog gives mrCancel even though cbCommunication was ticked,
        /// and the option keeps the cpDisplayConf it had before.
        /// </summary>
        [Fact]
        public void PanelCancelLeavesTheOption()
        {
            var host = TestHost.Build(true);
            TestHost.Answer(host, ATV320FactorySettingsMainPanel.cExeFactorySettingsId, "cbCommunication");
            var option = new ATV320FactorySettingOption { CpConcernedParameters = Flags.cpDisplayConf };

            Assert.Equal(ATV320FactorySettingsMainPanel.ModalResult.mrCancel, ATV320FactorySettingsMainPanel.ShowModal(host.Kernel, new object[] { option }));
            Assert.Equal(Flags.cpDisplayConf, option.CpConcernedParameters);
        }

        [Fact]
        public void CheckBoxesKeepAllParametersExclusiveAndNeverAllClear()
        {
            var panel = new ATV320FactorySettingsMainPanel();
            panel.Result = new object[1];
            CheckBox Box(string name) => (CheckBox)panel.Controls.Find(name, true).Single();
            // The static option is reset so that FSUpdate's result is not mixed with whatever
            // earlier tests left in it.
            ATV320FactorySettingsMainPanel.ReferenceKeeperFSOption = new ATV320FactorySettingOption();

            // cbAllParameters starts ticked and cannot be cleared on its own, so the set of ticked
            // boxes is never empty.
            Assert.True(Box("cbAllParameters").Checked);
            Box("cbAllParameters").Checked = false;
            Assert.True(Box("cbAllParameters").Checked);

            // Ticking any specific group clears cbAllParameters. FSUpdate then copies the boxes
            // into the static option, which the test pins at 0x90 for these two boxes.
            Box("cbCommunication").Checked = true;
            Box("cbDisplayConf").Checked = true;
            Assert.False(Box("cbAllParameters").Checked);
            panel.FSUpdate();
            Assert.Equal((Flags)0x90, ATV320FactorySettingsMainPanel.ReferenceKeeperFSOption.CpConcernedParameters);

            // Clearing the last specific group ticks cbAllParameters again.
            Box("cbCommunication").Checked = false;
            Box("cbDisplayConf").Checked = false;
            Assert.True(Box("cbAllParameters").Checked);

            // The reverse also holds: ticking cbAllParameters clears any specific group, and the
            // option becomes cpAllParameters alone.
            Box("cbMotorControl").Checked = true;
            Box("cbAllParameters").Checked = true;
            Assert.False(Box("cbMotorControl").Checked);
            panel.FSUpdate();
            Assert.Equal(Flags.cpAllParameters, ATV320FactorySettingsMainPanel.ReferenceKeeperFSOption.CpConcernedParameters);
        }

        /// <summary>
        /// The warning text depends on the variant passed as user data. "Standard" gives the
        /// general warning, "Bundle" adds the avoidance statement, and lower-case "bundle" gives
        /// neither, so the variant match is case-sensitive.
        /// </summary>
        [Fact]
        public void SafetyWarningShowsTheAvoidanceOfTheVariant()
        {
            var host = TestHost.Build(false);
            var shown = TestHost.Answer(host);

            host.Functions.DisplayComplexDialogBox("SafetyWarning", new object[] { "Standard" });
            host.Functions.DisplayComplexDialogBox("SafetyWarning", new object[] { "Bundle" });
            host.Functions.DisplayComplexDialogBox("SafetyWarning", new object[] { "bundle" });

            Assert.Contains("Restore of factory settings", shown[0]);
            Assert.Contains("Do not use this tool without fully understanding", shown[0]);
            Assert.Contains("Do no use this tool is for Standard equipment", shown[1]);
            Assert.DoesNotContain("Do no use this tool", shown[2]);
            Assert.DoesNotContain("This operation erases", shown[2]);

            // Built directly, the warning gets the variant before the culture change, and
            // StatementOfAvoidance is read after both calls.
            var warning = new SafetyWarning();
            warning.SetUserData("Bundle");
            warning.ChangeUICulture(CultureInfo.InvariantCulture);
            Assert.Contains("Do no use this tool is for Standard equipment", warning.StatementOfAvoidance);
        }

        /// <summary>
        /// The status is true for a stored 1. Another value such as 0x0102 gives false but is still
        /// returned whole by ReadFRYValueOnline. Writes go to 3022, not to the read object 3002.
        /// ConvertToInt takes the first byte as the high one: 0x01 * 256 + 0x02 = 258.
        /// </summary>
        [Fact]
        public void ProtectionIsReadAndWrittenHighByteFirst()
        {
            var host = TestHost.Build(true);
            var mask = new ATV320FRYMask(host.Drive);
            host.SimulatedDrive.Objects[3002] = 1;

            Assert.True(mask.ReadFRYValueStatus());
            host.SimulatedDrive.Objects[3002] = 0x0102;
            Assert.False(mask.ReadFRYValueStatus());
            Assert.Equal(0x0102, mask.ReadFRYValueOnline());

            Assert.True(mask.WriteFRYOnLine(0x0304));
            Assert.Equal(0x0304, host.SimulatedDrive.Objects[3022]);
            Assert.Equal(258, mask.ConvertToInt(new byte[] { 0x01, 0x02 }));
        }

        [Fact]
        public void ProtectionGivesFalseOrZeroWhenTheLockOrTheDriveRefuses()
        {
            var host = TestHost.Build(true);
            var mask = new ATV320FRYMask(host.Drive);
            host.SimulatedDrive.Objects[3002] = 1;
            // The test takes the host's protocol lock first, so the mask cannot get it: reads give
            // false or 0, the write fails, and nothing reaches the drive's log.
            host.Protocols.LockProtocol();

            Assert.False(mask.ReadFRYValueStatus());
            Assert.Equal(0, mask.ReadFRYValueOnline());
            Assert.False(mask.WriteFRYOnLine(5));
            Assert.Empty(host.SimulatedDrive.Log);

            // With the lock free but both objects refused by the drive, the same false and 0 come
            // back, and 3022 is never written.
            host.Protocols.ReleaseProtocolLock();
            host.SimulatedDrive.RefusedObjects.UnionWith(new uint[] { 3002, 3022 });
            Assert.Equal(0, mask.ReadFRYValueOnline());
            Assert.False(mask.WriteFRYOnLine(5));
            Assert.False(host.SimulatedDrive.Objects.ContainsKey(3022));
        }
    }
}
