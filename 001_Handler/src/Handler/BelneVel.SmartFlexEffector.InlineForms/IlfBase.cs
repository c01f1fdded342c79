using System;
using System.Collections.Generic;
using System.Reflection;

using BelneVel.Common.Technology.InlineFormGeneration;
using BelneVel.Common.Technology.TechHandler2;


namespace BelneVel.SmartFlexEffector.InlineForms
{
  /// <summary>
  /// Base class of the inline forms that handles user rights and writing the generated KRL code.
  /// </summary>
  public abstract class IlfBase : InlineFormProviderBase
  {
    /// <summary>
    /// Marker for folding the FOLD to a certain ILF
    /// </summary>
    public static readonly string IlfFoldMarker = " ;%{PE}";


    #region Properties

    /// <summary>
    /// A list of the inline form fields stored
    /// </summary>
    protected readonly IList<ChildBase> Fields = new List<ChildBase>();

    #endregion //Properties


    #region Methods

    /// <summary>
    /// Generates the KRL code of the inline form.
    /// </summary>
    /// <returns>The generated KRL code.</returns>
    protected abstract string GenerateKrl();

    /// <summary>
    /// The user right needed to change the inline form.
    /// </summary>
    protected virtual string NecessaryRight => "ModifyKRL";

    /// <summary>
    /// Retrieves the value of the requested parameter.
    /// Will first look in the given parameters, then in the module, and at last in the global cache. If there is no
    /// value present defaultValue is returned.
    /// </summary>
    /// <typeparam name="T">Type of the requested parameter. The given identifier must map to a value, that
    /// can be converted to an object of type T.</typeparam>
    /// <param name="parameterIdentifier">The identifier of the requested parameter</param>
    /// <param name="parameters">The parameters that are transferred from the KRL generator to the inline form</param>
    /// <param name="defaultValue">The value to return in case no value for the requested parameter can be found</param>
    /// <returns>The value of the requested parameter or defaultValue</returns>
    protected internal T GetInitialValue<T>(string parameterIdentifier, InlineFormParameters parameters, T defaultValue)
    {
      // Explicit parameters take priority, so values from a reopened fold override module and
      // global values.
      if (parameters != null && parameters.ContainsKey(parameterIdentifier))
      {
        return parameters[parameterIdentifier].ConvertTo<T>();
      }

      if (ModuleParameters.ContainsKey(parameterIdentifier))
      {
        return ModuleParameters[parameterIdentifier].ConvertTo<T>();
      }

      if (GlobalCache.ContainsKey(parameterIdentifier))
      {
        return GlobalCache.GetValue<T>(parameterIdentifier);
      }

      return defaultValue;
    }

    /// <summary>
    /// Handles the closing and if accepted generates the ILF KRL data.
    /// </summary>
    /// <param name="accept">True when the inline form was accepted</param>
    protected override void OnCloseInlineForm(bool accept)
    {
      // This removes the handler added when the form was displayed, so a closed form stops
      // reacting to rights changes.
      UserAccess.RightsChanged -= OnRightsChanged;

      if (accept)
      {
        // Pending inputs are committed first so that GenerateKrl sees the user's last edits.
        InlineFormGenerator.UpdatePendingInputs();
        UpdateKrl();
      }

      base.OnCloseInlineForm(accept); // the inline form can be closed now, should be the last statement of the function
    }

    /// <summary>
    /// Prepares displaying the inline form: initializes it and enables or disables the fields
    /// according to the rights of the user.
    /// </summary>
    /// <param name="parameters">The parameters that are transferred from the KRL generator to the inline form</param>
    /// <param name="transferParameters">A second channel to transfer objects from the KRL generator to ILF</param>
    protected void OnPrepareDisplayInlineForm(InlineFormParameters parameters, object[] transferParameters)
    {
      // Without parameters the fields keep their default state, and no rights handler is
      // subscribed.
      if (parameters == null)
      {
        //no parameters given, nothing to do
        return;
      }

      OnInitialized();
      UserAccess.RightsChanged += OnRightsChanged;
      // The current rights are applied once right away, because the event only reports later
      // changes.
      OnRightsChanged(null, null);
      SoftKeyBars?["Default"].Show();
    }
    #endregion //Methods


    #region helping members

    /// <summary>
    /// Disables all fields and sets the help text shown for missing rights.
    /// </summary>
    private void DisableIlf()
    {
      foreach (ChildBase field in Fields)
      {
        field.IsEnabled = false;
        // Reflection is used because not every field type has DisabledHelpTextKey. Fields without
        // it are only disabled.
        PropertyInfo info = field.GetType().GetProperty("DisabledHelpTextKey");
        if (info != null)
        {
          info.SetValue(field, "TechHandler#NoRightsToChangeILF", null);
        }
      }
    }
    /// <summary>
    /// Enables all fields.
    /// </summary>
    private void EnableIlf()
    {
      foreach (ChildBase field in Fields)
      {
        field.IsEnabled = true;
      }
    }

    /// <summary>
    /// Enables/Disables all input fields in the Ilf
    /// </summary>
    /// <param name="sender">Sender of the event</param>
    /// <param name="e">The event arguments</param>
    private void OnRightsChanged(object sender, EventArgs e)
    {
      // Both branches touch every field, so a form that loses rights becomes fully read-only.
      if (UserAccess.HasRights(NecessaryRight))
      {
        EnableIlf();
        return;
      }

      DisableIlf();
    }

    /// <summary>
    /// Generates the KRL code and writes it to the module.
    /// </summary>
    private void UpdateKrl()
    {
      string krl = GenerateKrl();
      WriteKrl(krl);
    }

    /// <summary>
    /// Writes the KRL code to the module and places the cursor.
    /// </summary>
    /// <param name="code">The KRL code to write.</param>
    private void WriteKrl(string code)
    {
      // If the form was opened on an existing fold, that fold is replaced. If the cursor was on a
      // closed fold, the code goes after it. Otherwise it is inserted at the cursor line.
      if (OpenReason.OpenAction == OpenActions.Replace)
      {
        Module.ReplaceCurrentTopLevelFold(code);
      }
      else if (Module.CursorWasOnClosedFoldOnOpening)
      {
        int countNewLines = Module.InsertLinesAfterCurrentFold(code);
        Module.LineCursorIsOn = countNewLines + 1;
      }
      else
      {
        Module.InsertLines(Module.LineCursorWasOnOpening, code);
        // The cursor is left one line below the line it was on when the form opened.
        Module.LineCursorIsOn = Module.LineCursorWasOnOpening + 1;
      }
    }
    #endregion // helping members
  }
}
