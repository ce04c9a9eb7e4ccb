using System.Collections.ObjectModel;
using System.Linq;

namespace ATV320OperateCommon
{
    /// <summary>
    /// Kind of control that shows a setting's value.
    /// </summary>
    public enum ValueControlType
    {
        IntegerNumericBox,
        ComboBox
    }

    /// <summary>
    /// What the operate panel shows for one parameter.
    /// </summary>
    public class ParamControlInfo
    {
        /// <summary>
        /// Control id, for example "Monitoring_RFR".
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Parameter id, for example "RFR".
        /// </summary>
        public string Code { get; set; }

        public string LongLabel { get; set; }

        public object Value { get; set; }
    }

    /// <summary>
    /// A setting: editable through a numeric box or a combo box.
    /// </summary>
    public class SettingParamControlInfo : ParamControlInfo
    {
        public ValueControlType ValueControlType { get; set; }

        public Collection<string> EnumItems { get; set; }

        public bool ValueControlEnabled { get; set; }
    }

    /// <summary>
    /// An input/output terminal.
    /// </summary>
    public class IOParamControlInfo : ParamControlInfo
    {
        /// <summary>
        /// False when the terminal is not assigned.
        /// </summary>
        public bool Available { get; set; }

        public bool Activated { get; set; }
    }

    /// <summary>
    /// A logic input or output, shown by its state bit.
    /// </summary>
    public class IOBitParamControlInfo : IOParamControlInfo
    {
    }

    /// <summary>
    /// An analog input, shown by its value.
    /// </summary>
    public class IOAnalogParamControlInfo : IOParamControlInfo
    {
        public string AnalogValue { get; set; }
    }

    /// <summary>
    /// Helpers of the operate panel.
    /// </summary>
    public static class Utilities
    {
        /// <summary>
        /// The value without its unit: "50.0 Hz" gives "50.0".
        /// </summary>
        public static string GetValueWithoutUnit(string value)
        {
            return string.IsNullOrEmpty(value) ? value : value.Trim().Split(' ')[0];
        }

        /// <summary>
        /// True when both lists hold the same items in the same order.
        /// </summary>
        public static bool AreEnumItemsEqual(Collection<string> items, Collection<string> otherItems)
        {
            return items != null && otherItems != null && items.SequenceEqual(otherItems);
        }
    }
}
