// Stand-in for the host program: it builds the kernel, the system device with the drive under
// it, the bricks at their paths and the drive stand-in, from the product's registration and
// parameter model files, and registers the internal services the plug-in calls.
// Plain replacement written for this plug-in; it is not the host's own code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using DD.FM.Architecture;
using DD.ProtMgr.Architecture;
using DD.SysDev.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Services;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Ranges;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;

namespace HostStandIn
{
    /// <summary>
    /// The host with the plug-in loaded.
    /// </summary>
    public class Host
    {
        public const string FunctionsPath = "ATV320#FunctionModule#FunctionModule.DD.UserFunctions";
        public const string SystemPath = "ATV320#DEV#System";
        public const string DrivePath = "ATV320#DEV#Drive";
        public const string StatesPath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#";

        public Kernel Kernel { get; } = new Kernel();

        public SystemDeviceBrick System { get; private set; }

        public DeviceBrick Drive { get; private set; }

        public ParametersManagerBrick Parameters { get; private set; }

        public FunctionsManagerBrick Functions { get; private set; }

        public ProtocolsManager Protocols { get; } = new ProtocolsManager();

        public SimulatedDrive SimulatedDrive { get; } = new SimulatedDrive();

        /// <summary>
        /// Tab visibility, as "page/tab", set by DeviceView.TabsPanel.ShowTab.
        /// </summary>
        public Dictionary<string, bool> Tabs { get; } = new Dictionary<string, bool>();

        /// <summary>
        /// Builds the host from Registration.xml in dataDirectory (the program's Data folder by
        /// default), with the drive stand-in attached when online.
        /// </summary>
        public static Host Build(bool online, string dataDirectory = null)
        {
            dataDirectory = dataDirectory ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
            XElement registration = XDocument.Load(Path.Combine(dataDirectory, "Registration.xml")).Root;
            string assembly = (string)registration.Attribute("assembly");
            Func<XElement, Type> type = e => Type.GetType((string)e.Attribute("type") + ", " + assembly, true);
            var host = new Host();
            IKernel kernel = host.Kernel;

            XElement model = registration.Element("ParameterModel");
            host.Parameters = (ParametersManagerBrick)Activator.CreateInstance(type(model));
            host.Parameters.Id = (string)model.Attribute("path");
            host.Parameters.Load(Path.Combine(dataDirectory, (string)model.Attribute("file")));
            kernel.ElementsProvider.Register(host.Parameters.Id, host.Parameters);

            host.Functions = new FunctionsManagerBrick(kernel);
            kernel.ElementsProvider.Register(FunctionsPath, host.Functions);
            foreach (XElement dialog in registration.Elements("Dialog"))
            {
                host.Functions.RegisterDialog((string)dialog.Attribute("id"), type(dialog));
            }
            foreach (XElement function in registration.Elements("Function"))
            {
                host.Functions.RegisterFunction((string)function.Attribute("id"), type(function), (string)function.Attribute("owner"));
            }

            host.System = new SystemDeviceBrick("System", kernel) { ParametersManager = host.Parameters, ProtocolsManager = host.Protocols, extraDataParametersManager = host.Parameters };
            host.Drive = new DeviceBrick("Drive", kernel, host.System) { ParametersManager = host.Parameters, ProtocolsManager = host.Protocols, extraDataParametersManager = host.Parameters };
            host.System.SubDevices.Add("Drive", host.Drive);
            kernel.ElementsProvider.Register(SystemPath, host.System);
            kernel.ElementsProvider.Register(DrivePath, host.Drive);

            kernel.ServicesManager.RegisterInternalService("ParametersManagerServices", ParametersManagerServices.Execute);
            kernel.ServicesManager.RegisterInternalService("WriteSynchronizedParameter", (owner, arguments) => host.WriteSynchronized(arguments[0] as IParameter));
            kernel.ServicesManager.RegisterInternalService("DeviceView.TabsPanel.ShowTab", (owner, arguments) =>
            {
                host.Tabs[arguments[0] + "/" + arguments[1]] = (bool)arguments[2];
                return new object[] { true };
            });
            host.Drive.RegisterSynchronousService("WriteSynchronizedParameter", arguments => host.WriteSynchronized(arguments[0] as IParameter));
            host.Drive.RegisterSynchronousService("RefreshConfigurationDevice", arguments => host.RefreshFromDrive());

            var configurations = ((ParametersManager.Valorizations.Model.Model)host.Parameters.GetModel("DeviceParameters")).Configurations;
            foreach (IParameter parameter in configurations.SelectMany(c => c.Parameters).Where(p => p.GetAttribute("Address") != null))
            {
                uint address = Convert.ToUInt32(parameter.GetAttribute("Address").AsString());
                if (!host.SimulatedDrive.Objects.ContainsKey(address))
                {
                    host.SimulatedDrive.Objects[address] = ToObject(parameter.GetAttribute("Value"));
                }
            }
            host.SetOnline(online);
            return host;
        }

        /// <summary>
        /// Attaches or detaches the drive stand-in and shows it in the environment's states.
        /// </summary>
        public void SetOnline(bool online)
        {
            Protocols.Drive = online ? SimulatedDrive : null;
            Parameters.GetAttribute(StatesPath + "ConnexionStatus|ATB#value").ChangeFrom(this, online ? "CONNECTED" : "DISCONNECTED");
            Parameters.GetAttribute(StatesPath + "Synchronized|ATB#value").ChangeFrom(this, online ? "YES" : "NO");
        }

        public object[] RunFunction(string functionId)
        {
            return Functions.RunFunction(functionId);
        }

        private IEnumerable<IParameter> AddressedParameters()
        {
            return ((Configuration)Parameters.GetModel("DeviceParameters").GetConfiguration("RAM")).Parameters.Where(p => p.GetAttribute("Address") != null);
        }

        /// <summary>
        /// A value as the drive holds it: a number in units of its last decimal, an enum as its code's index.
        /// </summary>
        private static ushort ToObject(IAttribute value)
        {
            var numeric = value.DataType as NumericDataType;
            if (numeric != null)
            {
                return (ushort)Math.Round((decimal)value.AsObject() * (decimal)Math.Pow(10, numeric.Decimals));
            }
            return value.Range != null ? (ushort)((ISetRange)value.Range.AllowedValues[0]).Values.IndexOf(value.AsString()) : (ushort)(value.AsBoolean() ? 1 : 0);
        }

        private object[] WriteSynchronized(IParameter parameter)
        {
            IAttribute address = parameter?.GetAttribute("Address");
            if (address == null || !Protocols.LockProtocol())
            {
                return new object[] { false };
            }
            try
            {
                ushort value = ToObject(parameter.GetAttribute("Value"));
                object[] answer = Protocols.ExecuteCommunicationService("IocWriteObject", Convert.ToUInt32(address.AsString()), (byte)1,
                    new byte[] { (byte)(value >> 8), (byte)(value & 0xFF) }, (byte)1, (byte)0, "WriteSynchronizedParameter");
                return new object[] { (bool)answer[0] };
            }
            finally
            {
                Protocols.ReleaseProtocolLock();
            }
        }

        /// <summary>
        /// Reads the drive's objects back into the RAM configuration, when the drive is attached.
        /// </summary>
        private object[] RefreshFromDrive()
        {
            foreach (IParameter parameter in Protocols.Drive == null ? Enumerable.Empty<IParameter>() : AddressedParameters())
            {
                ushort value;
                IAttribute attribute = parameter.GetAttribute("Value");
                if (SimulatedDrive.Objects.TryGetValue(Convert.ToUInt32(parameter.GetAttribute("Address").AsString()), out value))
                {
                    var numeric = attribute.DataType as NumericDataType;
                    attribute.ChangeFrom(this, numeric != null ? value / (decimal)Math.Pow(10, numeric.Decimals)
                        : attribute.Range != null ? ((ISetRange)attribute.Range.AllowedValues[0]).Values[value] : (object)(value != 0));
                }
            }
            return new object[] { true };
        }
    }
}
