/*
 * Exercises the Operate tab's business model through ATV320OperateBusinessPresenter. It covers
 * which setting, monitoring and I/O parameters the model lists, and how adding and removing them
 * changes its current groups and links. It also covers reading, stepping and writing edit values,
 * and how changes to parameters and drive states come back as control values. The presenter
 * records what it sends in HMIEvents, and Sent keeps only the ParamControlInfo carried by
 * "SetControlValue" events. OperateStates and DriveStates are path prefixes into the Environment
 * model; a test appends a parameter name and "|ATB#value". Changes are made through the RAM
 * configuration and host.Parameters, and the online state through host.SetOnline.
 */
using System.Collections.Generic;
using System.Linq;
using ATV320OperateCommon;
using ATV320OperateModel;
using HostStandIn;
using ParametersManager.Valorizations.Configurations;
using UIMessagesLibrary.UISpecificMessages;
using Xunit;

namespace ATV320.Tests
{
    public class OperateModelTests
    {
        private const string OperateStates = "MDL#Environment|CFG#States|CFG#OperateStates|PRM#";
        private const string DriveStates = "MDL#Environment|CFG#States|CFG#DriveStates|PRM#";

        private static IConfiguration Ram(Host host)
        {
            return host.Parameters.GetModel("DeviceParameters").GetConfiguration("RAM");
        }

        private static IEnumerable<ParamControlInfo> Sent(ATV320OperateBusinessPresenter presenter)
        {
            return presenter.HMIEvents.OfType<EventInfo>().Where(e => e.InfoId == "SetControlValue").Select(e => e.Value).OfType<ParamControlInfo>();
        }

        /// <summary>
        /// Supported setting parameters are listed as "code : label". A fresh tab starts with ACC
        /// and DEC as settings and RFR as monitoring, and building the model sets OperateTabVisited
        /// to true.
        /// </summary>
        [Fact]
        public void InitializeListsTheSupportedAndDefaultParameters()
        {
            var host = TestHost.Build(true);
            var model = new ATV320OperateBusinessPresenter(host.Kernel).BusinessModel;

            Assert.Equal(new[] { "ACC : Acceleration", "DEC : Deceleration", "HSP : High speed", "LSP : Low speed", "ITH : Motor thermal current", "STT : Type of stop" }, model.GetSupportedSettingParameters());
            Assert.Equal(3, model.GetSupportedMonitoringParameters().Count);
            Assert.Equal(new[] { "ACC", "DEC" }, model.GetCurrentSettingParameters().Select(p => p.Code));
            Assert.Equal(new[] { "RFR" }, model.GetCurrentMonitoringParameters().Select(p => p.Code));
            Assert.Equal(new[] { "ACC", "DEC", "TA1", "TA2" }, model.GetTDCParameters());
            Assert.Equal(new[] { "BRT : Brake release time" }, model.GetMBOParametersWithLongLabel());
            Assert.True(host.Parameters.GetAttribute(OperateStates + "OperateTabVisited|ATB#value").AsBoolean());
            Assert.False(model.UserIsObserver);

            // The I/O entries keep the order LI1, LI2, R1, AI1, AI2, and the relay and analog
            // inputs get their own info types.
            var io = model.GetCurrentIOParameters().ToDictionary(p => p.Code);
            Assert.Equal(new[] { "LI1", "LI2", "R1", "AI1", "AI2" }, io.Keys);
            Assert.IsType<IOBitParamControlInfo>(io["R1"]);
            Assert.IsType<IOAnalogParamControlInfo>(io["AI1"]);
            Assert.True(io["LI1"].Available);
            Assert.Equal("Forward", io["LI1"].Value);
            Assert.False(io["LI2"].Available);
            Assert.True(io["R1"].Activated);
            Assert.True(io["AI1"].Activated);
            Assert.False(io["AI2"].Activated);
        }

        /// <summary>
        /// With OperateTabVisited already true, the model takes HSP and LCR instead of the
        /// defaults. On this host, built with false, R1 reads as not activated.
        /// </summary>
        [Fact]
        public void VisitedTabShowsTheCurrentGroups()
        {
            var host = TestHost.Build(false);
            host.Parameters.GetAttribute(OperateStates + "OperateTabVisited|ATB#value").ChangeFrom(this, true);
            var model = new ATV320OperateBusinessPresenter(host.Kernel).BusinessModel;

            Assert.Equal(new[] { "HSP" }, model.GetCurrentSettingParameters().Select(p => p.Code));
            Assert.Equal(new[] { "LCR" }, model.GetCurrentMonitoringParameters().Select(p => p.Code));
            Assert.False(model.GetCurrentIOParameters().Single(p => p.Code == "R1").Activated);
        }

        [Fact]
        public void AddingAndRemovingParametersUpdatesTheCurrentGroups()
        {
            var host = TestHost.Build(true);
            var presenter = new ATV320OperateBusinessPresenter(host.Kernel);
            var model = presenter.BusinessModel;
            var group = host.Parameters.GetModel("DeviceParameters").GetGroup("OperateSettingsCurrentParameters");

            // AddSettingParameters returns the new entries. STT is an enumerated parameter, so its
            // entry gets a combo box holding its labels, with its current label as the value.
            var added = model.AddSettingParameters(new List<string> { "STT" }).Single();
            model.AddMonitoringParameters(new List<string> { "ULN" });

            Assert.Equal(ValueControlType.ComboBox, added.ValueControlType);
            Assert.Equal(new[] { "On ramp", "Fast stop", "Freewheel stop" }, added.EnumItems);
            Assert.Equal("On ramp", added.Value);
            Assert.NotNull(group.GetParameter("STT"));
            Assert.Contains("Monitoring_ULN", presenter.LinkIds);
            // Adding a parameter marks the dataset state VALID_MODIFIED.
            Assert.Equal("VALID_MODIFIED", host.Parameters.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#DatasetState|ATB#value").AsString());

            // Unlinking by link id removes the parameter from its current group and also drops its
            // range link. The test counts four OnParameterChanged events across the adds and the
            // removals.
            model.UnlinkSettingParameterNotifications("Setting_STT");
            model.UnlinkMonitoringParameterNotifications("Monitoring_ULN");

            Assert.Null(group.GetParameter("STT"));
            Assert.Null(host.Parameters.GetModel("DeviceParameters").GetGroup("OperateMonitoringCurrentParameters").GetParameter("ULN"));
            Assert.DoesNotContain("Setting_STT_Range", presenter.LinkIds);
            Assert.Equal(4, host.Kernel.ServicesManager.Events.Count(e => e == "OnParameterChanged: <OnParameterChanged/>"));
        }

        [Fact]
        public void EditingReadsStepsWritesAndMarksTheParameter()
        {
            var host = TestHost.Build(true);
            var model = new ATV320OperateBusinessPresenter(host.Kernel).BusinessModel;
            var editing = Ram(host).GetParameter("ACC").GetAttribute("editing");
            var acc = model.GetCurrentSettingParameters().First();

            // The edit value has no unit. The incremented value accepts "3.0 s" because
            // ParametersManagerServices.Parse reads only the text before the first space: 3.0 plus
            // a step of 0.1 gives 3.1. Stepping down from 0.0 stays at 0.0, because the service
            // clamps the result to MinValue.
            Assert.Equal("3.0", model.GetEditModeValue("ACC"));
            Assert.Equal("3.1", model.GetIncrementedEditModeValue("ACC", "3.0 s"));
            Assert.Equal("0.0", model.GetDecrementedEditModeValue("ACC", "0.0"));
            // Writing returns the displayed value with its unit, stores the decimal in RAM and
            // leaves the editing flag false.
            acc.Value = "12.5";
            Assert.Equal("12.5 s", model.WriteEditModeValue(acc, false));
            Assert.Equal(12.5m, Ram(host).GetParameter("ACC").GetAttribute("Value").AsObject());
            Assert.False(editing.AsBoolean());

            // MarkParameterValidatedStatusChanged sets the parameter's "editing" attribute, and
            // RestorePreviouslyValidatedNumericValue clears it again.
            model.MarkParameterValidatedStatusChanged("ACC", true);
            Assert.True(editing.AsBoolean());
            model.RestorePreviouslyValidatedNumericValue("ACC");
            Assert.False(editing.AsBoolean());

            // HSP has a safety message, an array that starts with the code and whose fourth item
            // holds "WARNING_MESSAGE" at index 2. ACC has none and gives null.
            var safety = (object[])model.GetSafetyMessage("HSP");
            Assert.Equal("HSP", safety[0]);
            Assert.Equal("WARNING_MESSAGE", ((object[])safety[3])[2]);
            Assert.Null(model.GetSafetyMessage("ACC"));
        }

        /// <summary>
        /// Out-of-range entries end at the bounds instead of failing: 1500 becomes 999.9 s and -5
        /// becomes 0.0 s.
        /// </summary>
        [Fact]
        public void WriteOutOfRangeEndsAtTheBound()
        {
            var host = TestHost.Build(true);
            var model = new ATV320OperateBusinessPresenter(host.Kernel).BusinessModel;
            var acc = model.GetCurrentSettingParameters().First();

            acc.Value = "1500";
            Assert.Equal("999.9 s", model.WriteEditModeValue(acc, false));
            acc.Value = "-5";
            Assert.Equal("0.0 s", model.WriteEditModeValue(acc, false));
        }

        [Fact]
        public void LinkedChangesReachThePresenterAsControlValues()
        {
            var host = TestHost.Build(true);
            var presenter = new ATV320OperateBusinessPresenter(host.Kernel);
            // Events from construction are cleared so that only the changes below are counted.
            presenter.HMIEvents.Clear();

            // Each change reaches the presenter as a control value. RFR's value is formatted with
            // its unit, a changed MaxValue re-sends DEC, LI2's register bit activates it, and
            // AI2's register bit carries its analog text "3.3 V".
            Ram(host).GetParameter("RFR").GetAttribute("Value").ChangeFrom(host, 25m);
            Ram(host).GetParameter("DEC").GetAttribute("MaxValue").ChangeFrom(host, 60m);
            Ram(host).GetParameter("LI2").GetAttribute("RegisterBit").ChangeFrom(host, true);
            Ram(host).GetParameter("IL1R").GetAttribute("Value").ChangeFrom(host, 3m);
            Ram(host).GetParameter("AI2").GetAttribute("RegisterBit").ChangeFrom(host, "3.3 V");

            var sent = Sent(presenter).ToList();
            Assert.Equal("25.0 Hz", sent.Single(p => p.Code == "RFR").Value);
            Assert.Equal("DEC", sent[1].Code);
            Assert.True(((IOParamControlInfo)sent.Single(p => p.Code == "LI2")).Activated);
            Assert.Equal("3.3 V", ((IOAnalogParamControlInfo)sent.Last(p => p.Code == "AI2")).AnalogValue);
            Assert.True(((IOParamControlInfo)sent.Last(p => p.Code == "AI2")).Activated);

            presenter.HMIEvents.Clear();
            // Going offline re-sends LI2 as not activated, and the last event carries the value
            // false.
            host.SetOnline(false);
            Assert.False(((IOParamControlInfo)Sent(presenter).Last(p => p.Code == "LI2")).Activated);
            Assert.Equal(false, presenter.HMIEvents.OfType<EventInfo>().Last().Value);

            // After UnlinkAllParameterNotifications, neither a value change nor going back online
            // sends anything.
            presenter.BusinessModel.UnlinkAllParameterNotifications();
            presenter.HMIEvents.Clear();
            Ram(host).GetParameter("RFR").GetAttribute("Value").ChangeFrom(host, 30m);
            host.SetOnline(true);
            Assert.Empty(presenter.HMIEvents);
        }

        [Fact]
        public void GatingOffLocksItsSettingsOnlyWhileSynchronised()
        {
            var host = TestHost.Build(true);
            var presenter = new ATV320OperateBusinessPresenter(host.Kernel);
            var model = presenter.BusinessModel;
            model.AddSettingParameters(new List<string> { "HSP" });

            // While online, MotorRunning disables HSP's value control but not ACC's, and the
            // changed HSP entry is sent to the presenter.
            host.Parameters.GetAttribute(DriveStates + "MotorRunning|ATB#value").ChangeFrom(host, true);
            var settings = model.GetCurrentSettingParameters().ToDictionary(p => p.Code);
            Assert.False(settings["HSP"].ValueControlEnabled);
            Assert.True(settings["ACC"].ValueControlEnabled);
            Assert.Contains(settings["HSP"], Sent(presenter));

            // Going offline lifts the lock, and setting DCInjection while offline leaves HSP
            // enabled.
            host.SetOnline(false);
            Assert.True(settings["HSP"].ValueControlEnabled);
            host.Parameters.GetAttribute(DriveStates + "DCInjection|ATB#value").ChangeFrom(host, true);
            Assert.True(settings["HSP"].ValueControlEnabled);
        }
    }
}
