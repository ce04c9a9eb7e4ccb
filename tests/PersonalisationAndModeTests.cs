/*
 * Runs the personalisation and mode-change functions through host.RunFunction with scripted dialog
 * answers, then checks what reached the simulated drive and the topology state. Personalisation
 * sends six files in one session, and sends nothing when it is cancelled or the host is built with
 * false. The mode change writes Drive_IsStandardMode as "YES" or "NO", initialises the topology
 * when going to Expert, and hides the scope tab and the oscilloscope function when going to
 * Standard. ModeDialog exposes the dialog's protected ValidateDialog so its OK check can be called
 * directly.
 */
using System.Linq;
using HostStandIn;
using Xunit;

namespace ATV320.Tests
{
    public class PersonalisationAndModeTests
    {
        private const string StandardMode = "MDL#Topology|CFG#System_Current|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_IsStandardMode";

        /// <summary>
        /// The mode dialog, with its OK check open to the test.
        /// </summary>
        private class ModeDialog : global::ATV320ChangeModeType.src.ATV320ChangeModeType
        {
            /// <summary>
            /// Runs the dialog's own OK check without showing the dialog.
            /// </summary>
            public bool Confirm()
            {
                return ValidateDialog();
            }
        }

        [Fact]
        public void PersonalisationSendsTheSixFilesInOrder()
        {
            var host = TestHost.Build(true);
            var shown = TestHost.Answer(host);

            host.RunFunction("PersonalisationServiceId");

            // The six downloads come in this order, and closing the session is the last entry in
            // the log.
            Assert.StartsWith("ATV320PersonalisationScreenId", shown.Single());
            Assert.Equal(new[] { "0.0.18.0", "0.0.18.1", "0.0.19.0", "0.0.19.1", "0.0.23.0", "0.0.23.1" },
                host.SimulatedDrive.Log.Where(l => l.StartsWith("download")).Select(l => l.Split(' ')[1]));
            Assert.Equal("close session", host.SimulatedDrive.Log.Last());
        }

        [Fact]
        public void PersonalisationSendsNothingOnCancelOrWhenNotSynchronised()
        {
            // The offline host stores no file, and cancelling the personalisation screen leaves
            // the drive's log empty.
            var offline = TestHost.Build(false);
            TestHost.Answer(offline);
            offline.RunFunction("PersonalisationServiceId");
            var cancelled = TestHost.Build(true);
            TestHost.Answer(cancelled, "ATV320PersonalisationScreenId");
            cancelled.RunFunction("PersonalisationServiceId");

            Assert.Empty(offline.SimulatedDrive.Files);
            Assert.Empty(cancelled.SimulatedDrive.Log);
        }

        [Fact]
        public void StandardToExpertAppliesTheTopology()
        {
            // Going from Standard to Expert writes NO, initialises the topology and shows a
            // message mentioning "Standard mode", without changing any tab's visibility.
            var host = TestHost.Build(true);
            var shown = TestHost.Answer(host, null, "radioBtnExpert");

            host.RunFunction("ChangeModeTypeService");

            Assert.Equal("NO", host.Parameters.GetAttribute(StandardMode).AsString());
            Assert.True(host.System.IsTopologyInitialized);
            Assert.Contains("Standard mode", shown.Single());
            Assert.Empty(host.Tabs);

            // The dialog, built with user data false, confirms and puts that value in Result[0].
            var dialog = new ModeDialog { Result = new object[1] };
            dialog.SetUserData(false);
            Assert.True(dialog.Confirm());
            Assert.Equal(false, ((object[])dialog.Result)[0]);
        }

        [Fact]
        public void ExpertToStandardHidesTheScopeTabAndOscilloscope()
        {
            var host = TestHost.Build(true);
            // Starting from Expert, choosing Standard writes YES, hides the scope tab page and
            // stores the oscilloscope's hidden state as "true".
            host.Parameters.GetAttribute(StandardMode).ChangeFrom(this, "NO");
            TestHost.Answer(host, null, "radioBtnStandard");

            host.RunFunction("ChangeModeTypeService");

            Assert.Equal("YES", host.Parameters.GetAttribute(StandardMode).AsString());
            Assert.False(host.Tabs["System/ScopeTabPage"]);
            Assert.Equal("true", host.Functions.functionsProvider.States["SystemFunctions/Oscilloscope/Status.hidden"]);
        }

        [Fact]
        public void SameModeOrCancelChangesNothing()
        {
            // Choosing the mode already in use, or cancelling the mode dialog, leaves both the
            // current and the Temp copy of the mode at YES, with no tab touched.
            var host = TestHost.Build(true);
            TestHost.Answer(host, null, "radioBtnStandard");
            host.RunFunction("ChangeModeTypeService");
            var cancelled = TestHost.Build(true);
            TestHost.Answer(cancelled, "ChangeModeType", "radioBtnExpert");
            cancelled.RunFunction("ChangeModeTypeService");

            foreach (Host each in new[] { host, cancelled })
            {
                Assert.Equal("YES", each.Parameters.GetAttribute(StandardMode).AsString());
                Assert.Equal("YES", each.Parameters.GetAttribute(StandardMode.Replace("Current", "Temp")).AsString());
                Assert.Empty(each.Tabs);
            }
        }
    }
}
