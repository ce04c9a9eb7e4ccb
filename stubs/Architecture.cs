// Stand-in for the host program's kernel: elements by path and the services manager.
// Plain in-memory replacement written for this plug-in; it is not the host's own code.
using System;
using System.Collections.Generic;

namespace ArchitectureLayer.Architecture
{
    /// <summary>
    /// An element the host knows: it reaches the kernel.
    /// </summary>
    public interface IArchitectureElement
    {
        IKernel Kernel { get; }
    }

    /// <summary>
    /// The host's kernel.
    /// </summary>
    public interface IKernel
    {
        ElementsProvider ElementsProvider { get; }

        ArchitectureLayer.Services.ServicesManager ServicesManager { get; }
    }

    /// <summary>
    /// Elements registered by path, such as "ATV320#DEV#Drive".
    /// </summary>
    public class ElementsProvider
    {
        private readonly Dictionary<string, object> elements = new Dictionary<string, object>();

        public void Register(string path, object element)
        {
            elements[path] = element;
        }

        /// <summary>
        /// Gives the element at path, or null when there is none or it is not a T.
        /// </summary>
        public T GetElement<T>(string path) where T : class
        {
            object element;
            return elements.TryGetValue(path, out element) ? element as T : null;
        }
    }

    /// <summary>
    /// The kernel: one elements provider and one services manager.
    /// </summary>
    public class Kernel : IKernel
    {
        public ElementsProvider ElementsProvider { get; } = new ElementsProvider();

        public ArchitectureLayer.Services.ServicesManager ServicesManager { get; } = new ArchitectureLayer.Services.ServicesManager();
    }
}

namespace ArchitectureLayer.Services
{
    using ArchitectureLayer.Architecture;

    /// <summary>
    /// An element that may own a service call.
    /// </summary>
    public interface IServiceOwner : IArchitectureElement
    {
    }

    /// <summary>
    /// Level of an error notified to the host.
    /// </summary>
    public enum ErrorLevel
    {
        Information,
        Warning,
        Configuration,
        Fatal
    }

    /// <summary>
    /// An internal service: owner (may be null) and arguments in, results out.
    /// </summary>
    public delegate object[] InternalService(IServiceOwner owner, object[] arguments);

    /// <summary>
    /// Internal services by id, and the errors and events the plug-in notified.
    /// </summary>
    public class ServicesManager
    {
        private readonly Dictionary<string, InternalService> services = new Dictionary<string, InternalService>();

        /// <summary>
        /// Errors notified, as "Level: message".
        /// </summary>
        public List<string> Errors { get; } = new List<string>();

        /// <summary>
        /// Events notified, as "name: data".
        /// </summary>
        public List<string> Events { get; } = new List<string>();

        public void RegisterInternalService(string serviceId, InternalService service)
        {
            services[serviceId] = service;
        }

        public object[] ExecuteInternalService(string serviceId, object[] arguments)
        {
            return ExecuteInternalService(serviceId, null, arguments);
        }

        /// <summary>
        /// Runs the service; an unknown id gives null.
        /// </summary>
        public object[] ExecuteInternalService(string serviceId, IServiceOwner owner, object[] arguments)
        {
            InternalService service;
            return services.TryGetValue(serviceId, out service) ? service(owner, arguments ?? new object[0]) : null;
        }

        public void NotifyError(ErrorLevel level, string message)
        {
            Errors.Add(level + ": " + message);
        }

        public void NotifyEvent(string eventName, string data)
        {
            Events.Add(eventName + ": " + data);
        }
    }
}
