// Stand-in for the host's parameter manager: models, configurations, parameters, attributes,
// groups and files, loaded from the product's parameter model file and kept in memory, with
// change events, ranges and the copy of one configuration into another.
// Plain replacement written for this plug-in; it is not the host's own code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Attributes.Ranges;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using Attribute = ParametersManager.Valorizations.Attributes.Attribute;

namespace ParametersManager.Architecture
{
    /// <summary>
    /// Access to the models of a parameters manager.
    /// </summary>
    public interface IParametersManagerPort
    {
        IModel GetModel(string modelId);
    }

    /// <summary>
    /// A parameters manager brick: the models loaded from one parameter model file.
    /// </summary>
    public class ParametersManagerBrick : IParametersManagerPort
    {
        private readonly Dictionary<string, Model> models = new Dictionary<string, Model>();

        /// <summary>
        /// The element path of the brick, which is the PMId of its attributes.
        /// </summary>
        public string Id { get; set; }

        public IParametersManagerPort parameterManagerPort
        {
            get { return this; }
        }

        /// <summary>
        /// While true, a numeric Value outside its MinValue/MaxValue is refused.
        /// </summary>
        public bool ConsistencyEnabled { get; protected set; } = true;

        public IModel GetModel(string modelId)
        {
            Model model;
            return models.TryGetValue(modelId, out model) ? model : null;
        }

        /// <summary>
        /// Resolves "MDL#model|CFG#configuration|...|PRM#parameter|ATB#attribute"; null when a part is missing.
        /// </summary>
        public IAttribute GetAttribute(string path)
        {
            IModel model = null;
            IConfiguration configuration = null;
            IParameter parameter = null;
            foreach (string part in path.Split('|'))
            {
                string name = part.Substring(part.IndexOf('#') + 1);
                if (part.StartsWith("MDL#"))
                {
                    model = GetModel(name);
                }
                else if (part.StartsWith("CFG#"))
                {
                    configuration = configuration == null ? model?.GetConfiguration(name) : configuration.GetSubConfiguration(name);
                }
                else if (part.StartsWith("PRM#"))
                {
                    parameter = configuration?.GetParameter(name);
                }
                else if (part.StartsWith("ATB#"))
                {
                    return parameter?.GetAttribute(name);
                }
            }
            return null;
        }

        /// <summary>
        /// Loads the models of a parameter model file.
        /// </summary>
        public void Load(string file)
        {
            foreach (XElement modelElement in XDocument.Load(file).Root.Elements("Model"))
            {
                var model = new Model((string)modelElement.Attribute("id"));
                string modelPath = "MDL#" + model.Id;
                foreach (XElement element in modelElement.Elements("Configuration"))
                {
                    model.Configurations.Add(LoadConfiguration(element, modelPath, null, model));
                }
                foreach (XElement element in modelElement.Elements("Group"))
                {
                    var group = new Group((string)element.Attribute("id"));
                    IConfiguration source = model.GetConfiguration((string)element.Attribute("configuration") ?? "RAM");
                    foreach (string id in ((string)element.Attribute("parameters") ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        group.AddParameter(source.GetParameter(id), id);
                    }
                    model.Groups.Add(group);
                }
                foreach (XElement element in modelElement.Elements("File"))
                {
                    model.SetFileContent((string)element.Attribute("id"), (string)element.Attribute("version"), Convert.FromBase64String(element.Value.Trim()));
                }
                models[model.Id] = model;
            }
        }

        private Configuration LoadConfiguration(XElement element, string parentPath, Configuration parent, Model model)
        {
            string id = (string)element.Attribute("id");
            string path = parentPath + "|CFG#" + id;
            string copyOf = (string)element.Attribute("copyOf");
            Configuration configuration = copyOf != null
                ? model.Configurations.First(c => c.Id == copyOf).Clone(id, path, this)
                : new Configuration(id, path);
            foreach (XElement child in element.Elements("Configuration"))
            {
                configuration.SubConfigurations.Add(LoadConfiguration(child, path, configuration, model));
            }
            foreach (XElement child in element.Elements("Parameter"))
            {
                string parameterId = (string)child.Attribute("id");
                Parameter parameter = configuration.GetParameter(parameterId) as Parameter;
                if (parameter == null)
                {
                    parameter = new Parameter(parameterId, path + "|PRM#" + parameterId, this);
                    configuration.Parameters.Add(parameter);
                }
                LoadAttributes(child, parameter);
            }
            return configuration;
        }

        private static readonly string[] MetaAttributes = { "id", "type", "decimals", "items", "forbidden" };
        private static readonly string[] TypedAttributes = { "Value", "MinValue", "MaxValue", "Step" };

        private static void LoadAttributes(XElement element, Parameter parameter)
        {
            foreach (XAttribute xmlAttribute in element.Attributes().Where(a => !MetaAttributes.Contains(a.Name.LocalName)))
            {
                string name = xmlAttribute.Name.LocalName;
                IAttribute existing = parameter.GetAttribute(name);
                if (existing != null)
                {
                    existing.ChangeFromString(null, xmlAttribute.Value);
                    continue;
                }
                Attribute attribute;
                string type = TypedAttributes.Contains(name) ? (string)element.Attribute("type") ?? "string" : "string";
                if (type == "enum")
                {
                    var items = ((string)element.Attribute("items")).Split(';').Select(i => i.Split(':')).ToList();
                    var forbidden = ((string)element.Attribute("forbidden") ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    attribute = new EnumAttribute(name, items.Select(i => i[0]).ToList(), items.Select(i => i[i.Length - 1]).ToList(), forbidden.ToList<object>());
                }
                else if (type == "number")
                {
                    attribute = new Attribute(name, new NumericDataType((int?)element.Attribute("decimals") ?? 0));
                }
                else if (xmlAttribute.Value == "true" || xmlAttribute.Value == "false")
                {
                    attribute = new BooleanAttribute(name);
                }
                else
                {
                    attribute = new Attribute(name, new StringDataType());
                }
                parameter.Add(attribute);
                attribute.ChangeFromString(null, xmlAttribute.Value);
            }
            var value = parameter.GetAttribute("Value") as Attribute;
            if (value != null)
            {
                parameter.OnAttributeChanged(null, value);
            }
        }
    }
}

namespace ParametersManager.Valorizations.Model
{
    /// <summary>
    /// A model: configurations, groups and files.
    /// </summary>
    public interface IModel
    {
        IConfiguration GetConfiguration(string configurationId);

        IGroup GetGroup(string groupId);

        bool FileExists(string fileId, string version);

        byte[] GetFileContent(string fileId, string version);

        bool SetFileContent(string fileId, string version, byte[] content);
    }

    public class Model : IModel
    {
        private readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();

        public Model(string id)
        {
            Id = id;
        }

        public string Id { get; }

        public List<Configuration> Configurations { get; } = new List<Configuration>();

        public List<Group> Groups { get; } = new List<Group>();

        public IConfiguration GetConfiguration(string configurationId)
        {
            return Configurations.FirstOrDefault(c => c.Id == configurationId);
        }

        public IGroup GetGroup(string groupId)
        {
            return Groups.FirstOrDefault(g => g.Id == groupId);
        }

        public bool FileExists(string fileId, string version)
        {
            return files.ContainsKey(fileId + "|" + version);
        }

        public byte[] GetFileContent(string fileId, string version)
        {
            byte[] content;
            return files.TryGetValue(fileId + "|" + version, out content) ? content : null;
        }

        public bool SetFileContent(string fileId, string version, byte[] content)
        {
            if (content == null)
            {
                return false;
            }
            files[fileId + "|" + version] = content;
            return true;
        }
    }
}

namespace ParametersManager.Valorizations.Configurations
{
    /// <summary>
    /// A configuration: parameters and sub-configurations.
    /// </summary>
    public interface IConfiguration
    {
        IParameter GetParameter(string parameterId);

        IConfiguration GetSubConfiguration(string configurationId);
    }

    public class Configuration : IConfiguration
    {
        public Configuration(string id, string path)
        {
            Id = id;
            Path = path;
        }

        public string Id { get; }

        public string Path { get; }

        public List<Parameter> Parameters { get; } = new List<Parameter>();

        public List<Configuration> SubConfigurations { get; } = new List<Configuration>();

        public IParameter GetParameter(string parameterId)
        {
            return Parameters.FirstOrDefault(p => p.Id == parameterId);
        }

        public IConfiguration GetSubConfiguration(string configurationId)
        {
            return SubConfigurations.FirstOrDefault(c => c.Id == configurationId);
        }

        /// <summary>
        /// A deep copy under another id, with new attributes holding the same values.
        /// </summary>
        public Configuration Clone(string id, string path, ParametersManager.Architecture.ParametersManagerBrick brick)
        {
            var clone = new Configuration(id, path);
            foreach (Parameter parameter in Parameters)
            {
                var copy = new Parameter(parameter.Id, path + "|PRM#" + parameter.Id, brick);
                foreach (Attribute attribute in parameter.Attributes)
                {
                    copy.Add(attribute.Clone());
                }
                clone.Parameters.Add(copy);
            }
            foreach (Configuration sub in SubConfigurations)
            {
                clone.SubConfigurations.Add(sub.Clone(sub.Id, path + "|CFG#" + sub.Id, brick));
            }
            return clone;
        }
    }
}

namespace ParametersManager.Valorizations.Parameters
{
    /// <summary>
    /// A parameter: its attributes by name.
    /// </summary>
    public interface IParameter
    {
        string Id { get; }

        IExtendedAttribute GetAttribute(string attributeName);
    }

    public class Parameter : IParameter
    {
        private readonly List<Attribute> attributes = new List<Attribute>();

        public Parameter(string id, string path, ParametersManager.Architecture.ParametersManagerBrick brick)
        {
            Id = id;
            Path = path;
            Brick = brick;
        }

        public string Id { get; }

        public string Path { get; }

        public ParametersManager.Architecture.ParametersManagerBrick Brick { get; }

        public IEnumerable<Attribute> Attributes
        {
            get { return attributes; }
        }

        public void Add(Attribute attribute)
        {
            attribute.Parent = this;
            attributes.Add(attribute);
        }

        public IExtendedAttribute GetAttribute(string attributeName)
        {
            return attributes.FirstOrDefault(a => a.Name == attributeName);
        }

        /// <summary>
        /// Keeps DisplayedValue in step with Value, and toggles RangeChanged when a bound changes.
        /// </summary>
        internal void OnAttributeChanged(object sender, Attribute attribute)
        {
            if (attribute.Name == "Value")
            {
                GetAttribute("DisplayedValue")?.ChangeFrom(sender, ParametersManager.Services.ParametersManagerServices.DisplayedValue(attribute));
            }
            else if (attribute.Name == "MinValue" || attribute.Name == "MaxValue")
            {
                IAttribute rangeChanged = GetAttribute("RangeChanged");
                rangeChanged?.ChangeFrom(sender, !rangeChanged.AsBoolean());
            }
        }
    }
}

namespace ParametersManager.Valorizations.Groups
{
    /// <summary>
    /// A group of parameters.
    /// </summary>
    public interface IGroup
    {
        IList<IParameter> GetParameters();

        IParameter GetParameter(string parameterId);

        void AddParameter(IParameter parameter, string parameterId);

        void RemoveParameter(string parameterId);
    }

    public class Group : IGroup
    {
        private readonly List<IParameter> parameters = new List<IParameter>();

        public Group(string id)
        {
            Id = id;
        }

        public string Id { get; }

        /// <summary>
        /// The group's own list, not a copy.
        /// </summary>
        public IList<IParameter> GetParameters()
        {
            return parameters;
        }

        public IParameter GetParameter(string parameterId)
        {
            return parameters.FirstOrDefault(p => p.Id == parameterId);
        }

        public void AddParameter(IParameter parameter, string parameterId)
        {
            if (parameter != null && GetParameter(parameterId) == null)
            {
                parameters.Add(parameter);
            }
        }

        public void RemoveParameter(string parameterId)
        {
            parameters.RemoveAll(p => p.Id == parameterId);
        }
    }
}

namespace ParametersManager.Valorizations.Attributes
{
    public delegate void AttributeValueChangedEventHandler(object sender, IAttribute attribute);

    /// <summary>
    /// An attribute of a parameter.
    /// </summary>
    public interface IAttribute
    {
        string Name { get; }

        string PMId { get; }

        string Path { get; }

        IDataType DataType { get; }

        IRange Range { get; }

        object Parent { get; }

        event AttributeValueChangedEventHandler ValueChanged;

        string AsString();

        bool AsBoolean();

        object AsObject();

        bool ChangeFrom(object sender, object value);

        bool ChangeFromString(object sender, string value);

        bool ChangeFromDisplayedString(object sender, string value);
    }

    public interface IExtendedAttribute : IAttribute
    {
    }

    /// <summary>
    /// An attribute holding one value of its data type.
    /// </summary>
    public class Attribute : IExtendedAttribute
    {
        private object value;

        public Attribute(string name, IDataType dataType)
        {
            Name = name;
            DataType = dataType;
        }

        public string Name { get; }

        public IDataType DataType { get; }

        public virtual IRange Range
        {
            get { return null; }
        }

        public Parameter Parent { get; internal set; }

        object IAttribute.Parent
        {
            get { return Parent; }
        }

        public string PMId
        {
            get { return Parent?.Brick?.Id; }
        }

        public string Path
        {
            get { return Parent?.Path + "|ATB#" + Name; }
        }

        public event AttributeValueChangedEventHandler ValueChanged;

        public string AsString()
        {
            return Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty;
        }

        public bool AsBoolean()
        {
            if (value is bool)
            {
                return (bool)value;
            }
            string text = AsString().Trim();
            decimal number;
            return text.Equals("true", StringComparison.OrdinalIgnoreCase) || text.Equals("YES", StringComparison.OrdinalIgnoreCase)
                || (decimal.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number) && number != 0);
        }

        public object AsObject()
        {
            return value;
        }

        /// <summary>
        /// Sets the value when the data type accepts it (and, under consistency, when a Value is
        /// within its bounds); raises ValueChanged when it really changed.
        /// </summary>
        public bool ChangeFrom(object sender, object newValue)
        {
            object parsed = DataType.Parse(newValue);
            if (parsed == null || (Parent != null && Parent.Brick != null && Parent.Brick.ConsistencyEnabled && !InRange(parsed)))
            {
                return false;
            }
            if (!Equals(parsed, value))
            {
                value = parsed;
                ValueChanged?.Invoke(sender, this);
                Parent?.OnAttributeChanged(sender, this);
            }
            return true;
        }

        public bool ChangeFromString(object sender, string newValue)
        {
            return ChangeFrom(sender, newValue);
        }

        public virtual bool ChangeFromDisplayedString(object sender, string newValue)
        {
            return ChangeFrom(sender, (newValue ?? string.Empty).Trim().Split(' ')[0]);
        }

        private bool InRange(object parsed)
        {
            if (Name != "Value" || !(parsed is decimal))
            {
                return true;
            }
            IAttribute min = Parent.GetAttribute("MinValue");
            IAttribute max = Parent.GetAttribute("MaxValue");
            decimal number = (decimal)parsed;
            return (min == null || !(min.AsObject() is decimal) || number >= (decimal)min.AsObject())
                && (max == null || !(max.AsObject() is decimal) || number <= (decimal)max.AsObject());
        }

        public virtual Attribute Clone()
        {
            var clone = new Attribute(Name, DataType);
            CopyValueTo(clone);
            return clone;
        }

        protected void CopyValueTo(Attribute clone)
        {
            clone.value = value;
        }
    }

    /// <summary>
    /// A true/false attribute.
    /// </summary>
    public class BooleanAttribute : Attribute
    {
        public BooleanAttribute(string name) : base(name, new BooleanDataType())
        {
        }

        public override Attribute Clone()
        {
            var clone = new BooleanAttribute(Name);
            CopyValueTo(clone);
            return clone;
        }
    }
}

namespace ParametersManager.Valorizations.Attributes.Enum
{
    /// <summary>
    /// An attribute whose codes have displayed labels.
    /// </summary>
    public interface IEnumerableAttribute
    {
        string GetDisplayedValueFromCode(string code);

        string GetCodeValueFromDisplayedValue(string displayedValue);
    }

    public class EnumAttribute : Attribute, IEnumerableAttribute
    {
        private readonly List<string> codes;
        private readonly List<string> labels;
        private readonly SimpleRange range;

        public EnumAttribute(string name, List<string> codes, List<string> labels, List<object> forbidden)
            : base(name, new EnumDataType(codes))
        {
            this.codes = codes;
            this.labels = labels;
            range = new SimpleRange(new SetRange(codes.ToList<object>()), new SetRange(forbidden));
        }

        public override IRange Range
        {
            get { return range; }
        }

        public string GetDisplayedValueFromCode(string code)
        {
            int index = codes.IndexOf(code);
            return index >= 0 ? labels[index] : code;
        }

        public string GetCodeValueFromDisplayedValue(string displayedValue)
        {
            int index = labels.IndexOf(displayedValue);
            return index >= 0 ? codes[index] : displayedValue;
        }

        public override bool ChangeFromDisplayedString(object sender, string newValue)
        {
            return ChangeFrom(sender, GetCodeValueFromDisplayedValue(newValue));
        }

        public override Attribute Clone()
        {
            var clone = new EnumAttribute(Name, codes, labels, ((SetRange)range.ForbiddenValues[0]).Values.ToList());
            CopyValueTo(clone);
            return clone;
        }
    }
}

namespace ParametersManager.Valorizations.Attributes.Ranges
{
    /// <summary>
    /// Allowed and forbidden values of an attribute.
    /// </summary>
    public interface IRange
    {
        IList<IValueRange> AllowedValues { get; }

        IList<IValueRange> ForbiddenValues { get; }
    }

    public interface IValueRange
    {
    }

    public interface ISetRange : IValueRange
    {
        IList<object> Values { get; }
    }

    public class SetRange : ISetRange
    {
        public SetRange(List<object> values)
        {
            Values = values;
        }

        public IList<object> Values { get; }
    }

    public class SimpleRange : IRange
    {
        public SimpleRange(IValueRange allowed, IValueRange forbidden)
        {
            AllowedValues = new List<IValueRange> { allowed };
            ForbiddenValues = new List<IValueRange> { forbidden };
        }

        public IList<IValueRange> AllowedValues { get; }

        public IList<IValueRange> ForbiddenValues { get; }
    }
}

namespace ParametersManager.Descriptors.DataTypes
{
    /// <summary>
    /// The data type of an attribute: it turns what is given into the stored value, or null.
    /// </summary>
    public interface IDataType
    {
        object Parse(object value);
    }

    public abstract class DataType : IDataType
    {
        public abstract object Parse(object value);
    }

    public class StringDataType : DataType
    {
        public override object Parse(object value)
        {
            return Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty;
        }
    }

    public class BooleanDataType : DataType
    {
        public override object Parse(object value)
        {
            bool result;
            if (value is bool)
            {
                return value;
            }
            return bool.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), out result) ? (object)result : null;
        }
    }

    /// <summary>
    /// A decimal number shown with a fixed count of decimals.
    /// </summary>
    public class NumericDataType : DataType
    {
        public NumericDataType(int decimals)
        {
            Decimals = decimals;
        }

        public int Decimals { get; }

        public override object Parse(object value)
        {
            decimal result;
            if (value is string)
            {
                return decimal.TryParse((string)value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? (object)result : null;
            }
            try
            {
                return Convert.ToDecimal(value, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public string Format(decimal value)
        {
            return Math.Round(value, Decimals).ToString("F" + Decimals, CultureInfo.InvariantCulture);
        }
    }

    public abstract class EnumDataTypeBase : DataType
    {
    }

    /// <summary>
    /// One code out of a list.
    /// </summary>
    public class EnumDataType : EnumDataTypeBase
    {
        private readonly List<string> codes;

        public EnumDataType(List<string> codes)
        {
            this.codes = codes;
        }

        public override object Parse(object value)
        {
            string code = Convert.ToString(value, CultureInfo.InvariantCulture);
            return codes.Contains(code) ? code : null;
        }
    }
}

namespace ParametersManager.Tools
{
    /// <summary>
    /// Copies the attribute values of one configuration into the same parameters of another.
    /// </summary>
    public class ParametersManagerElementCopier
    {
        public void Copy(IConfiguration source, IConfiguration target)
        {
            foreach (Parameter parameter in ((Configuration)source).Parameters)
            {
                IParameter targetParameter = target.GetParameter(parameter.Id);
                foreach (Attribute attribute in parameter.Attributes)
                {
                    targetParameter?.GetAttribute(attribute.Name)?.ChangeFrom(this, attribute.AsObject());
                }
            }
            foreach (Configuration sub in ((Configuration)source).SubConfigurations)
            {
                IConfiguration targetSub = target.GetSubConfiguration(sub.Id);
                if (targetSub != null)
                {
                    Copy(sub, targetSub);
                }
            }
        }
    }
}
