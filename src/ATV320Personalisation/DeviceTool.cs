using ArchitectureLayer.Architecture;
using ParametersManager.Architecture;

namespace ATV320Personalisation
{
    /// <summary>
    /// State of the drive as the host shows it.
    /// </summary>
    public static class DeviceTool
    {
        private const string MODEL_PATH = "ATV320#DEV#Drive#DeviceModule.CD.ParameterModel";
        private const string SYNCHRONIZED_PATH = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value";
        private const string SynchronizedYes = "YES";

        /// <summary>
        /// True when the drive is connected and its configuration is the model's.
        /// </summary>
        public static bool IsSynchronised(IKernel kernel)
        {
            ParametersManagerBrick provider = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(MODEL_PATH);
            return provider?.GetAttribute(SYNCHRONIZED_PATH)?.AsString() == SynchronizedYes;
        }
    }
}
