// Stand-in for the host's device bricks and function services: the system device with the
// drive under it, their synchronous services, and the run of a function.
// Plain in-memory replacement written for this plug-in; it is not the host's own code.
using System;
using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using DD.ProtMgr.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Tools;

namespace DD.SysDev.Architecture
{
    /// <summary>
    /// A device of the host's device tree.
    /// </summary>
    public interface IDeviceBrick : IServiceOwner
    {
        IDeviceBrick ParentDevice { get; }

        IDictionary<string, IDeviceBrick> SubDevices { get; }

        bool SynchronousServiceExists(string serviceId);

        void InitSynchronousDeviceService(string serviceId, params object[] arguments);

        object[] ExecuteSynchronousDeviceService(string serviceId, params object[] arguments);

        void EndSynchronousDeviceService(string serviceId);
    }

    /// <summary>
    /// A device: its parameters, its protocols manager and its synchronous services.
    /// </summary>
    public class DeviceBrick : IDeviceBrick
    {
        private readonly Dictionary<string, Func<object[], object[]>> synchronousServices = new Dictionary<string, Func<object[], object[]>>();
        private readonly HashSet<string> startedServices = new HashSet<string>();

        public DeviceBrick(string name, IKernel kernel, IDeviceBrick parentDevice)
        {
            Name = name;
            Kernel = kernel;
            ParentDevice = parentDevice;
        }

        public string Name { get; }

        public IKernel Kernel { get; }

        public IDeviceBrick ParentDevice { get; }

        public IDictionary<string, IDeviceBrick> SubDevices { get; } = new Dictionary<string, IDeviceBrick>();

        public IParametersManagerPort ParametersManager { get; set; }

        public IProtocolsManagerPort ProtocolsManager { get; set; }

        /// <summary>
        /// The brick that holds the environment (connection, synchronisation, states).
        /// </summary>
        public ParametersManagerBrick extraDataParametersManager { get; set; }

        public void RegisterSynchronousService(string serviceId, Func<object[], object[]> service)
        {
            synchronousServices[serviceId] = service;
        }

        public bool SynchronousServiceExists(string serviceId)
        {
            return synchronousServices.ContainsKey(serviceId);
        }

        public void InitSynchronousDeviceService(string serviceId, params object[] arguments)
        {
            startedServices.Add(serviceId);
        }

        /// <summary>
        /// Runs a synchronous service between its Init and End; otherwise, or when unknown, answers { false }.
        /// </summary>
        public object[] ExecuteSynchronousDeviceService(string serviceId, params object[] arguments)
        {
            Func<object[], object[]> service;
            return startedServices.Contains(serviceId) && synchronousServices.TryGetValue(serviceId, out service) ? service(arguments) : new object[] { false };
        }

        public void EndSynchronousDeviceService(string serviceId)
        {
            startedServices.Remove(serviceId);
        }
    }

    /// <summary>
    /// The root device. It owns the Topology model and applies it.
    /// </summary>
    public class SystemDeviceBrick : DeviceBrick
    {
        public SystemDeviceBrick(string name, IKernel kernel) : base(name, kernel, null)
        {
        }

        public bool ModeChangingBetweenStandardAndExpert { get; set; }

        public bool IsTopologyInitialized { get; private set; } = true;

        /// <summary>
        /// Carries the Topology model's System_Temp/Drive_Temp values into System_Current/Drive_Current.
        /// </summary>
        public void ApplyTopology(bool keepConfiguration)
        {
            IsTopologyInitialized = false;
            var topology = ParametersManager.GetModel("Topology");
            new ParametersManagerElementCopier().Copy(
                topology.GetConfiguration("System_Temp").GetSubConfiguration("Drive_Temp"),
                topology.GetConfiguration("System_Current").GetSubConfiguration("Drive_Current"));
            ModeChangingBetweenStandardAndExpert = false;
            IsTopologyInitialized = true;
        }
    }
}

namespace DD.SysDev.Device
{
    /// <summary>
    /// A function of the host: before run, execution and after run.
    /// </summary>
    public abstract class FunctionService : IServiceOwner
    {
        protected IKernel kernel;
        protected string functionModelId;
        private bool executed;

        protected FunctionService(string functionModelId, string serviceId, IArchitectureElement serviceOwner)
        {
            this.functionModelId = functionModelId;
            kernel = serviceOwner?.Kernel;
        }

        public IKernel Kernel
        {
            get { return kernel; }
        }

        public virtual bool BeforeRun(params object[] arguments)
        {
            return kernel != null;
        }

        protected abstract bool ExecuteFunction();

        public virtual object[] AfterRun(bool interupted, params object[] arguments)
        {
            return new object[] { executed && !interupted };
        }

        /// <summary>
        /// Runs the function as the host does: BeforeRun, then ExecuteFunction if it agreed, then AfterRun.
        /// </summary>
        public object[] Run(params object[] arguments)
        {
            bool started = BeforeRun(arguments);
            executed = started && ExecuteFunction();
            return AfterRun(!started, arguments);
        }
    }
}
