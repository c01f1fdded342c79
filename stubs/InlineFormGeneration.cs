// Stands in for the smartHMI SDK's inline form generation (BelneVel.Common.Technology.InlineFormGeneration)
// and its KRL structures (BelneVel.Common.Technology.Krl); it is not the real SDK. The smartHMI's renderer
// is not rebuilt: the generator keeps the fields, and the control it makes is a plain WPF control.
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using BelneVel.Common.Technology.Krl;
using BelneVel.Common.Technology.TechHandler2;

namespace BelneVel.Common.Technology.InlineFormGeneration
{
    /// <summary>
    /// Builds the fields of an inline form.
    /// </summary>
    public class InlineFormGenerator
    {
        /// <summary>
        /// Gets the fields, in the order they were added.
        /// </summary>
        public IList<ChildBase> Fields { get; } = new List<ChildBase>();

        /// <summary>
        /// Removes all fields.
        /// </summary>
        public void Clear()
        {
            Fields.Clear();
        }

        /// <summary>
        /// Adds a label.
        /// </summary>
        public void AddLabel(string key, string text)
        {
            Add(new ChildBase { Key = key, Label = text });
        }

        /// <summary>
        /// Adds a list field of the given values by key; the handler is called when its selection changes.
        /// </summary>
        public InlineFormListField AddListField(string key, Dictionary<string, string> values, Action<ChildBase, string, string> selectionChanged)
        {
            return Add(new InlineFormListField { Key = key, Values = values, SelectionChanged = selectionChanged });
        }

        /// <summary>
        /// Adds a button that opens the parameter list of the structure.
        /// </summary>
        public InlineFormParameterListButton AddParameterListButton(string key, string label, string value, GenericStructure structure)
        {
            return Add(new InlineFormParameterListButton { Key = key, Label = label, Value = value, Structure = structure });
        }

        /// <summary>
        /// Makes the control of the form, with the fields as its data context.
        /// </summary>
        public Control GenerateControl()
        {
            return new Control { DataContext = Fields };
        }

        /// <summary>
        /// Stops redrawing the form; the stand-in draws nothing.
        /// </summary>
        public void SuspendRefreshInlineForm()
        {
        }

        /// <summary>
        /// Redraws the form again; the stand-in draws nothing.
        /// </summary>
        public void ResumeRefreshInlineForm()
        {
        }

        /// <summary>
        /// Takes over what is typed but not yet committed; the stand-in has no input pending.
        /// </summary>
        public void UpdatePendingInputs()
        {
        }

        private T Add<T>(T field) where T : ChildBase
        {
            Fields.Add(field);
            return field;
        }
    }

    /// <summary>
    /// A field of an inline form.
    /// </summary>
    public class ChildBase
    {
        /// <summary>
        /// Gets or sets the key of the field.
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// Gets or sets the label of the field.
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// Gets or sets the value of the field.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Gets or sets whether the user can change the field.
        /// </summary>
        public bool IsEnabled { get; set; } = true;
    }

    /// <summary>
    /// A field that offers a list of values.
    /// </summary>
    public class InlineFormListField : ChildBase
    {
        /// <summary>
        /// Gets or sets the values by key.
        /// </summary>
        public Dictionary<string, string> Values { get; set; }

        /// <summary>
        /// Gets or sets the handler called with the field, the old and the new key when the selection changes.
        /// </summary>
        public Action<ChildBase, string, string> SelectionChanged { get; set; }

        /// <summary>
        /// Gets or sets whether the values are resource keys to translate.
        /// </summary>
        public bool TranslateValues { get; set; }
    }

    /// <summary>
    /// A button that opens the parameter list of a structure.
    /// </summary>
    public class InlineFormParameterListButton : ChildBase
    {
        /// <summary>
        /// Gets or sets the structure the list shows.
        /// </summary>
        public GenericStructure Structure { get; set; }
    }
}

namespace BelneVel.Common.Technology.Krl
{
    /// <summary>
    /// A KRL structure whose properties the parameter list shows.
    /// </summary>
    public abstract class GenericStructure
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GenericStructure"/> class.
        /// </summary>
        protected GenericStructure(ConfigurationAccess configuration)
        {
        }

        /// <summary>
        /// Gets the name of the KRL variable.
        /// </summary>
        public abstract string VariableName { get; }
    }
}
