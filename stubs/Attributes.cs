// Stands in for the attributes of the smartHMI SDK's inline form generation and KRL structures;
// it is not the real SDK. Each keeps its value for the parameter list, which is not rebuilt.
using System;
using BelneVel.Common.Technology.Krl.Attributes;

namespace BelneVel.Common.Technology.InlineFormGeneration.Attributes
{
    /// <summary>
    /// Gives the label of a group of fields.
    /// </summary>
    public class GroupLabelAttribute : ValueAttribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GroupLabelAttribute"/> class.
        /// </summary>
        public GroupLabelAttribute(string label) : base(label)
        {
        }
    }

    /// <summary>
    /// Gives the prefix of the names of a structure's values.
    /// </summary>
    public class ValueNamePrefixAttribute : ValueAttribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ValueNamePrefixAttribute"/> class.
        /// </summary>
        public ValueNamePrefixAttribute(string prefix) : base(prefix)
        {
        }
    }

    /// <summary>
    /// Gives the label of a field.
    /// </summary>
    public class LabelAttribute : ValueAttribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LabelAttribute"/> class.
        /// </summary>
        public LabelAttribute(string label) : base(label)
        {
        }
    }

    /// <summary>
    /// Gives the id of a parameter.
    /// </summary>
    public class ParameterIdAttribute : ValueAttribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterIdAttribute"/> class.
        /// </summary>
        public ParameterIdAttribute(string id) : base(id)
        {
        }
    }

    /// <summary>
    /// Gives the position of a field in the parameter list.
    /// </summary>
    public class IsVisibleInParaListAttribute : ValueAttribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IsVisibleInParaListAttribute"/> class.
        /// </summary>
        public IsVisibleInParaListAttribute(int position) : base(position)
        {
        }
    }

    /// <summary>
    /// Gives whether a field is a check box.
    /// </summary>
    public class IsCheckBoxAttribute : ValueAttribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IsCheckBoxAttribute"/> class.
        /// </summary>
        public IsCheckBoxAttribute(bool isCheckBox) : base(isCheckBox)
        {
        }
    }

    /// <summary>
    /// Gives the default value of a field.
    /// </summary>
    public class DefaultValueAttribute : ValueAttribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DefaultValueAttribute"/> class.
        /// </summary>
        public DefaultValueAttribute(bool value) : base(value)
        {
        }
    }
}

namespace BelneVel.Common.Technology.Krl.Attributes
{
    /// <summary>
    /// An attribute that keeps one value.
    /// </summary>
    public abstract class ValueAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ValueAttribute"/> class.
        /// </summary>
        protected ValueAttribute(object value)
        {
            Value = value;
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        public object Value { get; }
    }

    /// <summary>
    /// Gives the KRL type of a structure.
    /// </summary>
    public class KrlTypeAttribute : ValueAttribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="KrlTypeAttribute"/> class.
        /// </summary>
        public KrlTypeAttribute(string type) : base(type)
        {
        }
    }

    /// <summary>
    /// Gives the name of a property's entry in the KRL structure.
    /// </summary>
    public class IsKrlEntryAttribute : ValueAttribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IsKrlEntryAttribute"/> class.
        /// </summary>
        public IsKrlEntryAttribute(string name) : base(name)
        {
        }
    }
}
