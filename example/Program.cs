// The start: it does the host's part and no more. It builds the host stand-in (online unless
// --offline), runs the job named on the command line in real windows, answers the dialogs as
// the user asked on the command line, and prints what came back.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ATV320FactorySettings;
using ATV320MultiConfiguration;
using ATV320OperateModel;
using GUILibraryInterfaces.DialogBox;
using HostStandIn;
using UIMessagesLibrary.UISpecificMessages;

namespace ATV320Example
{
    /// <summary>
    /// Reads the command line, prepares the host and its simulated drive, answers every dialog and
    /// message automatically, then hands the job to Run. The process exits with 2 after a usage,
    /// option or argument error, and with 0 once a job has run.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Printed alone when no job word is given, and after the error line when an option or job
        /// argument cannot be used.
        /// </summary>
        private const string Usage = @"usage: ATV320Example.exe <job> [arguments] [--offline] [--cancel] [--refuse=<address>] [--refuse-session] [--set=<parameter>=<value>]
jobs:
  panel [all|drive|motor|communication|display ...]   factory settings choice
  safety Standard|Bundle                              safety warning
  fry-read [value] | fry-write <value>                factory reset protection
  write <address> <value> | write-sync <parameter>    configuration writes
  download | download-persistent | upload [text]      file transfers
  operate [setting] [monitoring] [value]              operate panel model
  personalisation                                     personalisation download
  mode standard|expert ...                            standard/expert mode change
  save 1|2 | restore 1|2                              customer configurations";

        /// <summary>
        /// Maps answer words to the names of the controls that the dialog handler ticks or selects.
        /// The panel job also uses its keys to check group names. Lookups are case-sensitive, so
        /// "Standard" given to the safety job matches nothing, while "standard" would select
        /// radioBtnStandard in any dialog that has it.
        /// </summary>
        private static readonly Dictionary<string, string> Choices = new Dictionary<string, string>
        {
            { "all", "cbAllParameters" }, { "drive", "cbDriveConfiguration" }, { "motor", "cbMotorControl" },
            { "communication", "cbCommunication" }, { "display", "cbDisplayConf" }, { "standard", "radioBtnStandard" },
            { "expert", "radioBtnExpert" }, { "1", "radioButton1" }, { "2", "radioButton2" }
        };

        /// <summary>The words that answer the next dialog: the job's arguments, or one mode a run.</summary>
        private static List<string> answers;

        /// <summary>
        /// Windows Forms expects the UI thread to be in a single-threaded apartment, and this
        /// program opens real windows.
        /// </summary>
        [STAThread]
        private static int Main(string[] args)
        {
            // Any argument starting with "--" is an option, wherever it appears. The rest keep
            // their order, so "write --offline 100 5" gives the words write, 100 and 5, and the
            // job is always words[0].
            var options = args.Where(a => a.StartsWith("--")).ToList();
            var words = args.Where(a => !a.StartsWith("--")).ToList();
            if (words.Count == 0)
            {
                Console.WriteLine(Usage);
                return 2;
            }
            Host host = Host.Build(!options.Contains("--offline"));
            foreach (string option in options.Where(o => o.StartsWith("--refuse=")))
            {
                // Substring(9) drops the nine characters of "--refuse=", so "--refuse=100" adds
                // address 100 to the objects the simulated drive refuses. Repeating the option
                // adds more addresses.
                host.SimulatedDrive.RefusedObjects.Add(uint.Parse(option.Substring(9)));
            }
            host.SimulatedDrive.RefuseSessions = options.Contains("--refuse-session");
            // Substring(6) drops "--set=" and the rest is split at every '=', so "--set=ACC=5"
            // gives ACC and 5. A value that itself holds '=' gives more than two parts and is
            // rejected below.
            foreach (string[] setting in options.Where(o => o.StartsWith("--set=")).Select(o => o.Substring(6).Split('=')))
            {
                var model = host.Parameters.GetModel("DeviceParameters");
                // The name is looked up in the RAM configuration first, and in ConfModeInfo only
                // when RAM has no such parameter.
                var parameter = model.GetConfiguration("RAM").GetParameter(setting[0]) ?? model.GetConfiguration("ConfModeInfo").GetParameter(setting[0]);
                // The null and length checks come before setting[1] is read, so a missing value is
                // reported as an error rather than as an index failure. A ChangeFrom that returns
                // false counts as a refused value, and any failure ends the run before the job
                // starts.
                if (parameter == null || setting.Length != 2 || !parameter.GetAttribute("Value").ChangeFrom(host, setting[1]))
                {
                    Console.WriteLine("error: cannot set " + string.Join("=", setting));
                    return 2;
                }
            }
            // Only the first dialog of the run is cancelled, because the handler clears this flag
            // after answering.
            bool cancel = options.Contains("--cancel");
            answers = words.Skip(1).ToList();
            // Every dialog the functions manager shows is answered here. For each answer word with
            // a Choices entry, all matching controls found anywhere in the dialog are ticked or
            // selected; then the dialog's texts are printed and its OK or Cancel button is
            // clicked. Words without an entry, such as numbers or addresses, are skipped.
            host.Functions.DialogShown += dialog =>
            {
                foreach (string word in answers.Where(Choices.ContainsKey))
                {
                    foreach (Control control in dialog.Controls.Find(Choices[word], true))
                    {
                        // Choices names only check boxes and radio buttons, so anything that is
                        // not a check box is taken for a radio button.
                        if (control is CheckBox)
                        {
                            ((CheckBox)control).Checked = true;
                        }
                        else
                        {
                            ((RadioButton)control).Checked = true;
                        }
                    }
                }
                Console.WriteLine("dialog \"" + dialog.Title + "\": " + Texts(dialog));
                (cancel ? dialog.CommandBar.buttonCancel : dialog.CommandBar.buttonOK).PerformClick();
                // Later dialogs in the same run are accepted with OK.
                cancel = false;
            };
            // Message windows are printed and closed at once, so no run waits for a user.
            host.Functions.MessageShown += form =>
            {
                Console.WriteLine("message \"" + form.Text + "\": " + Texts(form));
                form.Close();
            };
            try
            {
                Run(host, words);
            }
            catch (Exception exception) when (exception is FormatException || exception is ArgumentException || exception is OverflowException)
            {
                Console.WriteLine("error: " + exception.Message);
                Console.WriteLine(Usage);
                return 2;
            }
            // Printed after every job that ran, even when nothing reached the drive or no error
            // was recorded; in that case the lists are empty.
            Console.WriteLine("drive received: " + string.Join("; ", host.SimulatedDrive.Log));
            Console.WriteLine("host errors: " + string.Join("; ", host.Kernel.ServicesManager.Errors));
            return 0;
        }

        /// <summary>
        /// Picks the job by its exact first word and prints what the job produced. Each job reads
        /// its arguments through Argument or an explicit count check, so a missing argument becomes
        /// an ArgumentException.
        /// </summary>
        private static void Run(Host host, List<string> words)
        {
            var kernel = host.Kernel;
            var ram = host.Parameters.GetModel("DeviceParameters").GetConfiguration("RAM");
            switch (words[0])
            {
                case "panel":
                    // All group words are checked before the panel is shown, and the first unknown
                    // one is named. The dialog handler ticks the known ones from answers.
                    if (words.Skip(1).Any(w => !Choices.ContainsKey(w)))
                    {
                        throw new ArgumentException("unknown group: " + words.Skip(1).First(w => !Choices.ContainsKey(w)));
                    }
                    var option = new ATV320FactorySettingOption();
                    Console.WriteLine("result: " + ATV320FactorySettingsMainPanel.ShowModal(kernel, new object[] { option }));
                    // The option object was passed as user data, so after the dialog closes it
                    // holds the flags the panel set.
                    Console.WriteLine("flags: " + option.CpConcernedParameters);
                    break;
                case "safety":
                    // The type word is passed as user data to the SafetyWarning dialog. Nothing is
                    // printed from the call's result; the dialog handler prints only the dialog's
                    // texts.
                    host.Functions.DisplayComplexDialogBox("SafetyWarning", new object[] { Argument(words, 1) });
                    break;
                case "fry-read":
                    var readMask = new ATV320FRYMask(host.Drive);
                    if (words.Count > 1)
                    {
                        // The optional value is put into the simulated drive at the mask's address
                        // before reading, so status and value reflect it. ushort.Parse accepts 0
                        // to 65535 and turns anything else into a usage error.
                        host.SimulatedDrive.Objects[readMask._PWDSParameterAddress] = ushort.Parse(words[1]);
                    }
                    Console.WriteLine("status: " + readMask.ReadFRYValueStatus() + ", value: " + readMask.ReadFRYValueOnline());
                    break;
                case "fry-write":
                    Console.WriteLine("written: " + new ATV320FRYMask(host.Drive).WriteFRYOnLine(ushort.Parse(Argument(words, 1))));
                    // Shows what the simulated drive now holds at that object, or "none" if
                    // nothing was ever stored there.
                    Console.WriteLine("drive object 3022: " + Held(host, 3022));
                    break;
                case "write":
                    uint address = uint.Parse(Argument(words, 1));
                    // The address must fit a uint and the value a ushort, so "write 100 70000"
                    // fails with an overflow before anything is written.
                    Console.WriteLine("written: " + Service(host).WriteConfigurationParameterOnline(address, ushort.Parse(Argument(words, 2)), "WriteConfiguration"));
                    Console.WriteLine("drive object " + address + ": " + Held(host, address));
                    break;
                case "write-sync":
                    // Only the RAM configuration is searched, unlike --set. Argument has already
                    // proved that words[1] exists.
                    var parameter = ram.GetParameter(Argument(words, 1)) ?? throw new ArgumentException("unknown parameter " + words[1]);
                    Service(host).WriteConfigurationParameterSynchronized(parameter, kernel, host.Drive);
                    // A parameter without an Address attribute is shown with an empty address, and
                    // the object held at 0 is printed.
                    Console.WriteLine(parameter.Id + " = " + parameter.GetAttribute("Value").AsString() + ", drive object " + parameter.GetAttribute("Address")?.AsString() + ": " + Held(host, uint.Parse(parameter.GetAttribute("Address")?.AsString() ?? "0")));
                    break;
                case "download":
                case "download-persistent":
                    // Either transfer is followed by a listing of the simulated drive's files,
                    // each as its name and its bytes read as ASCII.
                    if (words[0] == "download")
                    {
                        Service(host).DownloadFilesManager();
                    }
                    else
                    {
                        Service(host).DownloadPersistentFilesManager();
                    }
                    Console.WriteLine("drive files: " + string.Join(", ", host.SimulatedDrive.Files.Select(f => f.Key + "=\"" + Encoding.ASCII.GetString(f.Value) + "\"")));
                    break;
                case "upload":
                    if (words.Count > 1)
                    {
                        host.SimulatedDrive.Files["0.0.7.0"] = Encoding.ASCII.GetBytes(words[1]);
                    }
                    Service(host).uploadFilesManager();
                    var model = host.Parameters.GetModel("DeviceParameters");
                    // Reads the same file back from the parameter model, with "V1" as passed here.
                    Console.WriteLine("model file 0.0.7.0: \"" + Encoding.ASCII.GetString(model.GetFileContent("0.0.7.0", "V1")) + "\"");
                    break;
                case "operate":
                    Operate(host, words);
                    break;
                case "personalisation":
                    // Runs the function by id and prints each returned element, then the names of
                    // the files the simulated drive holds afterwards.
                    Console.WriteLine("result: " + string.Join(", ", host.RunFunction("PersonalisationServiceId")));
                    Console.WriteLine("drive files: " + string.Join(", ", host.SimulatedDrive.Files.Keys));
                    break;
                case "mode":
                    var mode = host.Parameters.GetAttribute("MDL#Topology|CFG#System_Current|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_IsStandardMode");
                    // Called only to require at least one mode word; its value is not used.
                    Argument(words, 1);
                    // Every mode word is checked before any mode change runs.
                    string unknownMode = words.Skip(1).FirstOrDefault(w => w != "standard" && w != "expert");
                    if (unknownMode != null)
                    {
                        throw new ArgumentException("unknown mode: " + unknownMode);
                    }
                    foreach (string chosen in words.Skip(1))
                    {
                        // Each pass answers with only its own mode, so the dialog handler selects
                        // just that radio button. "mode expert standard" therefore changes the
                        // mode twice, printing the standard-mode attribute, tab visibility and
                        // function states around each change.
                        answers = new List<string> { chosen };
                        Console.WriteLine("standard mode before: " + mode.AsString());
                        host.RunFunction("ChangeModeTypeService");
                        Console.WriteLine("standard mode after: " + mode.AsString() + ", tabs: " + string.Join(", ", host.Tabs) + ", functions: " + string.Join(", ", host.Functions.functionsProvider.States));
                    }
                    break;
                case "save":
                case "restore":
                    // Argument checks that the slot word exists before words[1] is compared. "1"
                    // maps to Conf0, "2" to Conf1, and anything else is an argument error.
                    string slot = Argument(words, 1) == "1" ? "Conf0" : words[1] == "2" ? "Conf1" : throw new ArgumentException("slot must be 1 or 2");
                    Console.WriteLine("before: RAM " + Values(host, "RAM") + " | " + slot + " " + Values(host, slot));
                    // The slot reaches the service only through the dialog handler, which selects
                    // radioButton1 or radioButton2 from the same word still in answers. The slot
                    // variable only chooses which configuration is printed around the call.
                    host.RunFunction(words[0] == "save" ? "SaveATV320ConfigurationService" : "RestoreATV320ConfigurationService");
                    Console.WriteLine("after:  RAM " + Values(host, "RAM") + " | " + slot + " " + Values(host, slot));
                    Console.WriteLine("shown: " + string.Join("; ", host.Functions.Shown));
                    break;
                default:
                    throw new ArgumentException("unknown job " + words[0]);
            }
        }

        /// <summary>
        /// Builds a presenter on the host's kernel and prints what its business model supports. It
        /// then puts one setting and one monitoring parameter on the panel and writes a new value
        /// for the setting. Last, it changes the monitoring value in RAM, prints the events the
        /// presenter collected, and unlinks the notifications.
        /// </summary>
        private static void Operate(Host host, List<string> words)
        {
            var presenter = new ATV320OperateBusinessPresenter(host.Kernel);
            var model = presenter.BusinessModel;
            Console.WriteLine("supported settings: " + string.Join(", ", model.GetSupportedSettingParameters()));
            Console.WriteLine("supported monitoring: " + string.Join(", ", model.GetSupportedMonitoringParameters()));
            Console.WriteLine("supported IO: " + string.Join(", ", model.GetSupportedIOParameters()));
            Console.WriteLine("TDC: " + string.Join(", ", model.GetTDCParametersWithLongLabel()) + "; MBO: " + string.Join(", ", model.GetMBOParametersWithLongLabel()));
            // Each IO terminal is tagged analog when it is an IOAnalogParamControlInfo, and bit
            // otherwise.
            Console.WriteLine("IO terminals: " + string.Join(", ", model.GetCurrentIOParameters().Select(p => p.Code + (p is ATV320OperateCommon.IOAnalogParamControlInfo ? " (analog)" : " (bit)"))));
            string setting = words.Count > 1 ? words[1] : "LSP";
            string monitoring = words.Count > 2 ? words[2] : "ULN";
            // Supported entries are matched by the code followed by a space. An entry beginning
            // "LSP " accepts LSP, but "LS" does not match it.
            if (!model.GetSupportedSettingParameters().Any(p => p.StartsWith(setting + " ")) || !model.GetSupportedMonitoringParameters().Any(p => p.StartsWith(monitoring + " ")))
            {
                throw new ArgumentException("not a supported setting or monitoring parameter: " + setting + ", " + monitoring);
            }
            // Concat is given the common base type so the setting and monitoring lists can be
            // joined. A parameter already shown in either list stops the job.
            string onPanel = model.GetCurrentSettingParameters().Concat<ATV320OperateCommon.ParamControlInfo>(model.GetCurrentMonitoringParameters()).Select(p => p.Code).FirstOrDefault(code => code == setting || code == monitoring);
            if (onPanel != null)
            {
                throw new ArgumentException(onPanel + " is already on the panel");
            }
            model.AddSettingParameters(new List<string> { setting });
            model.AddMonitoringParameters(new List<string> { monitoring });
            Console.WriteLine("settings: " + string.Join(", ", model.GetCurrentSettingParameters().Select(p => p.Code + "=" + p.Value)));
            Console.WriteLine("monitoring: " + string.Join(", ", model.GetCurrentMonitoringParameters().Select(p => p.Code + "=" + p.Value)));
            var control = model.GetCurrentSettingParameters().First(p => p.Code == setting);
            // A fourth word is used as given; otherwise the model's incremented edit-mode value,
            // computed from the current one, is written.
            control.Value = words.Count > 3 ? words[3] : model.GetIncrementedEditModeValue(setting, model.GetEditModeValue(setting));
            Console.WriteLine("write " + setting + " " + control.Value + ": now " + model.WriteEditModeValue(control, false));
            // Cleared so the printout below holds only events raised by the following value
            // change.
            presenter.HMIEvents.Clear();
            // Sets the monitoring parameter's RAM value to 12.5, passing the host as the source of
            // the change.
            host.Parameters.GetModel("DeviceParameters").GetConfiguration("RAM").GetParameter(monitoring).GetAttribute("Value").ChangeFrom(host, 12.5m);
            // Only EventInfo entries are printed, each with its id and the code and value of the
            // control info it carries.
            Console.WriteLine("after the drive sets " + monitoring + " to 12.5, HMI events: " + string.Join("; ", presenter.HMIEvents.OfType<EventInfo>().Select(e => e.InfoId + " " + ((ATV320OperateCommon.ParamControlInfo)e.Value).Code + "=" + ((ATV320OperateCommon.ParamControlInfo)e.Value).Value)));
            model.UnlinkAllParameterNotifications();
        }

        /// <summary>
        /// Returns the word at the index, or throws an ArgumentException naming the job, which Main
        /// turns into a usage message. For example, "write 100" fails at index 2 with "write needs
        /// more arguments".
        /// </summary>
        private static string Argument(List<string> words, int index)
        {
            return words.Count > index ? words[index] : throw new ArgumentException(words[0] + " needs more arguments");
        }

        /// <summary>
        /// A new service is built on each call from the kernel, the drive and the drive's protocols
        /// manager, so nothing is kept between calls.
        /// </summary>
        private static ConfigurationFileService Service(Host host)
        {
            return new ConfigurationFileService(host.Kernel, host.Drive, host.Drive.ProtocolsManager);
        }

        /// <summary>
        /// "none" tells an object the simulated drive never stored apart from one that holds 0.
        /// </summary>
        private static string Held(Host host, uint address)
        {
            ushort value;
            return host.SimulatedDrive.Objects.TryGetValue(address, out value) ? value.ToString() : "none";
        }

        /// <summary>
        /// Gives "ACC=x DEC=y HSP=z" for the named configuration; all three parameters are read
        /// from it without a null check.
        /// </summary>
        private static string Values(Host host, string configuration)
        {
            var parameters = host.Parameters.GetModel("DeviceParameters").GetConfiguration(configuration);
            return string.Join(" ", new[] { "ACC", "DEC", "HSP" }.Select(id => id + "=" + parameters.GetParameter(id).GetAttribute("Value").AsString()));
        }

        /// <summary>
        /// Collects the text of a control tree depth first: each child's own Text, then its
        /// children's texts joined recursively. The command bar is not descended into, so OK,
        /// Cancel and Help never appear. Blank texts are dropped, and "\r\n" or a bare "\n" becomes
        /// a space, which keeps each dialog on one output line. A dialog holding a label
        /// "Continue?" and its command bar gives "Continue?".
        /// </summary>
        private static string Texts(Control control)
        {
            return string.Join(" | ", control.Controls.Cast<Control>().SelectMany(c => new[] { c.Text }.Concat(c is PSCommandBar ? new string[0] : new[] { Texts(c) }))
                .Where(t => !string.IsNullOrWhiteSpace(t)).Select(t => t.Replace(Environment.NewLine, " ").Replace("\n", " ")));
        }
    }
}
