using System;
using System.Linq;
using System.Xml.Linq;
using DD.SysDev.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Tools;
using ParametersManager.Valorizations.Model;

namespace ATV320FactorySettings
{
    /// <summary>
    /// Applies the factory settings copy modes to the offline model, as XMLFactorySettings.xml
    /// describes them.
    /// </summary>
    public static class XMLFactorySettings
    {
        /// <summary>
        /// The copy modes of the save and restore services.
        /// </summary>
        public enum FactorySettingsCopyMode
        {
            FactorySettingsCustomer,
            FactorySettingsCustomerSec,
            BuildNVMParameterList,
            BuildMACManager,
            Customer,
            Customer2,
            StateStopEmergencyPowerUp,
            StateSaveCarto
        }

        private const string MODEL_PATH = "ATV320#DEV#Drive#DeviceModule.CD.ParameterModel";

        private static readonly XElement description = XDocument.Load(
            typeof(XMLFactorySettings).Assembly.GetManifestResourceStream("ATV320FactorySettings.XMLFactorySettings.xml")).Root;

        /// <summary>
        /// Runs the copies of one mode; throws when the mode or a configuration is unknown.
        /// </summary>
        public static void ApplyFactorySettings(IDeviceBrick device, FactorySettingsCopyMode copyMode)
        {
            IModel model = device.Kernel.ElementsProvider.GetElement<ParametersManagerBrick>(MODEL_PATH).GetModel("DeviceParameters");
            XElement mode = description.Elements("Mode").Single(m => (string)m.Attribute("name") == copyMode.ToString());
            var copier = new ParametersManagerElementCopier();
            foreach (XElement copy in mode.Elements("Copy"))
            {
                copier.Copy(model.GetConfiguration((string)copy.Attribute("from")) ?? throw new InvalidOperationException((string)copy.Attribute("from")),
                    model.GetConfiguration((string)copy.Attribute("to")) ?? throw new InvalidOperationException((string)copy.Attribute("to")));
            }
        }
    }
}
