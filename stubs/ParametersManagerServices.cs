// Stand-in for the host's "ParametersManagerServices" internal service: displayed, editing,
// incremented, decremented, range-normalised and raw values of an attribute, computed from its
// value, unit, step and bounds, and the setting of a displayed value.
// Plain replacement written for this plug-in; it is not the host's own code.
using System;
using System.Globalization;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Parameters;

namespace ParametersManager.Services
{
    /// <summary>
    /// The operations of the ParametersManagerServices internal service.
    /// </summary>
    public enum PMServicesType
    {
        GetDisplayedAttributeValue,
        GetEditingDisplayedAttributeValue,
        GetIncrementedDisplayedAttributeValue,
        GetDecrementedDisplayedAttributeValue,
        SetDisplayedAttributeValue,
        GetDisplayedAttributeValueWithNormalizeRange,
        GetRawValue
    }

    /// <summary>
    /// Arguments: { PMServicesType, IAttribute[, displayed text] }; answer: { result }.
    /// </summary>
    public static class ParametersManagerServices
    {
        public static object[] Execute(ArchitectureLayer.Services.IServiceOwner owner, object[] arguments)
        {
            IAttribute attribute = arguments.Length > 1 ? arguments[1] as IAttribute : null;
            if (attribute == null)
            {
                return null;
            }
            string text = arguments.Length > 2 ? Convert.ToString(arguments[2], CultureInfo.InvariantCulture) : null;
            var numeric = attribute.DataType as NumericDataType;
            decimal? number = Parse(text);
            switch ((PMServicesType)arguments[0])
            {
                case PMServicesType.GetDisplayedAttributeValue:
                    return new object[] { DisplayedValue(attribute) };
                case PMServicesType.GetEditingDisplayedAttributeValue:
                    return new object[] { EditingValue(attribute) };
                case PMServicesType.GetIncrementedDisplayedAttributeValue:
                case PMServicesType.GetDecrementedDisplayedAttributeValue:
                    if (numeric == null || number == null)
                    {
                        return new object[] { EditingValue(attribute) };
                    }
                    bool up = (PMServicesType)arguments[0] == PMServicesType.GetIncrementedDisplayedAttributeValue;
                    decimal step = Bound(attribute, "Step") ?? (decimal)Math.Pow(10, -numeric.Decimals);
                    decimal next = up ? number.Value + step : number.Value - step;
                    decimal? limit = Bound(attribute, up ? "MaxValue" : "MinValue");
                    if (limit != null && (up ? next > limit : next < limit))
                    {
                        next = limit.Value;
                    }
                    return new object[] { numeric.Format(next) };
                case PMServicesType.SetDisplayedAttributeValue:
                    return new object[] { SetDisplayedValue(owner, attribute, text, number) };
                case PMServicesType.GetDisplayedAttributeValueWithNormalizeRange:
                    return new object[] { numeric != null && number != null ? numeric.Format(number.Value) : text };
                case PMServicesType.GetRawValue:
                    if (numeric != null && number != null)
                    {
                        return new object[] { Math.Round(number.Value, numeric.Decimals).ToString(CultureInfo.InvariantCulture) };
                    }
                    var enumerable = attribute as IEnumerableAttribute;
                    return new object[] { enumerable != null ? enumerable.GetCodeValueFromDisplayedValue(text) : text };
                default:
                    return null;
            }
        }

        /// <summary>
        /// The value as shown: an enum's label, a number with its decimals and unit.
        /// </summary>
        public static string DisplayedValue(IAttribute attribute)
        {
            string value = EditingValue(attribute);
            IAttribute unit = (attribute.Parent as IParameter)?.GetAttribute("Unit");
            return attribute.DataType is NumericDataType && unit != null && unit.AsString().Length > 0 ? value + " " + unit.AsString() : value;
        }

        private static string EditingValue(IAttribute attribute)
        {
            var enumerable = attribute as IEnumerableAttribute;
            var numeric = attribute.DataType as NumericDataType;
            if (enumerable != null)
            {
                return enumerable.GetDisplayedValueFromCode(attribute.AsString());
            }
            return numeric != null && attribute.AsObject() is decimal ? numeric.Format((decimal)attribute.AsObject()) : attribute.AsString();
        }

        /// <summary>
        /// Sets a displayed value; false when it is not a value of the attribute or is out of its bounds.
        /// </summary>
        private static bool SetDisplayedValue(object sender, IAttribute attribute, string text, decimal? number)
        {
            if (attribute.DataType is NumericDataType)
            {
                decimal? min = Bound(attribute, "MinValue");
                decimal? max = Bound(attribute, "MaxValue");
                if (number == null || (min != null && number < min) || (max != null && number > max))
                {
                    return false;
                }
                return attribute.ChangeFrom(sender, number.Value);
            }
            return attribute.ChangeFromDisplayedString(sender, text);
        }

        private static decimal? Bound(IAttribute attribute, string name)
        {
            IAttribute bound = (attribute.Parent as IParameter)?.GetAttribute(name);
            return bound != null && bound != attribute && bound.AsObject() is decimal ? (decimal?)bound.AsObject() : null;
        }

        private static decimal? Parse(string text)
        {
            decimal number;
            return text != null && decimal.TryParse(text.Trim().Split(' ')[0], NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? (decimal?)number : null;
        }
    }
}
