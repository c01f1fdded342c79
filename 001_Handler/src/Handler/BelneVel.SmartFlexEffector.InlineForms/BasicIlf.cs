using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

using BelneVel.Common.Technology.InlineFormGeneration;
using BelneVel.Common.Technology.TechHandler2;


namespace BelneVel.SmartFlexEffector.InlineForms
{
  public partial class BasicIlf : IlfBase
  {
    /// <summary>
    /// GenerateKrl emits the member name followed by "()" as the KRL call, so renaming a member
    /// changes the generated code and no longer matches older folds.
    /// </summary>
    public enum SFE_COMMAND_IL
    {
      SFE_LOCK,
      SFE_UNLOCK,
      SFE_GETPOSE_SINGLE,
      SFE_MOVE_ROB,
    }
    
    /// <summary>
    /// The parameters of the inline form
    /// </summary>
    private InlineFormParameters technologyParameters = new InlineFormParameters();

    /// <summary>
    /// These aliasses are required to get a localized Ilf. The resource file for the
    /// corresponding ilf provider must contain these resource IDs mapped to the text which will
    /// be displayed to the user.
    /// </summary>
    private readonly Dictionary<string, string> sfeCommandDefinitions =
      new Dictionary<string, string>();

    // datatypes
    private MovableAxes movableAxesField;


    /// <summary>
    /// Constructor.
    /// </summary>
    public BasicIlf()
    {
      // The list shows commands in enum order. When no provider command is set, SFECommand falls
      // back to the first entry of this dictionary.
      foreach (SFE_COMMAND_IL command in Enum.GetValues(typeof(SFE_COMMAND_IL)))
      {
        // Each value, such as "SFE#SFE_LOCK", is a resource ID that the list field translates. Add
        // throws on a duplicate key, but enum names are unique.
        sfeCommandDefinitions.Add(command.ToString(), "SFE#" + command);
      }
      
      // data types
      movableAxesField = new MovableAxes(Configuration);
    }

    /// <summary>
    /// Name of the fold
    /// </summary>
    protected string FoldName => "SmartFlexEffector.Basic";

    /// <summary>
    /// Label displayed at the top of the inline form
    /// </summary>
    protected string InlineFormLabel => "SmartFlexEffector Basic";
    
    /// <summary>
    /// The selected command
    /// </summary>
    public string SFECommand
    {
      // The lookup order is this form's parameters, then the module, then the global cache, and
      // only then the provider command or the first definition.
      get => GetInitialValue(
        "SFECommand",
        technologyParameters,
        string.IsNullOrEmpty(ProviderCommand)
            ? sfeCommandDefinitions.First().Key
            : ProviderCommand);
      // The command is stored as a parameter so that it is written to the ";Params" line and
      // restored when the fold is reopened.
      set => technologyParameters.AddOrChange("SFECommand", value);
    }


    /// <summary>
    /// This method is invoked the first time the ILF with this provider is
    /// opened. It resets the parameters.
    /// </summary>
    protected override void OnFirstUsing()
    {
      Initialise();
    }

    /// <summary>
    /// This event is raised for each visualisation (displaying of this particular FOLD).
    /// The returned Control is displayed in the modal ILF window.
    /// </summary>
    /// <param name="parameters">The parameters (including the FOLD text) for the ILF to be opened</param>
    /// <param name="transferParameters">The second parameters (e.g. the module text)</param>
    /// <returns>The control to display</returns>
    protected override Control OnDisplayInlineForm(InlineFormParameters parameters, object[] transferParameters)
    {
      // Order matters here. Initialise clears Fields and BuildInlineForm refills it.
      // OnPrepareDisplayInlineForm then enables or disables those new fields, so it must run last.
      Initialise(parameters);
      BuildInlineForm();
      OnPrepareDisplayInlineForm(parameters, transferParameters);
      return InlineFormGenerator.GenerateControl();
    }

    /// <summary>
    /// Resets the parameters without taking over any given ones
    /// </summary>
    private void Initialise()
    {
      Initialise(null);
    }

    private void Initialise(InlineFormParameters parameters)
    {
      technologyParameters.Clear();
      InlineFormGenerator.Clear();
      Fields.Clear();

      technologyParameters.AddOrChange("IlfProvider", ProviderName);
      // This reads SFECommand after the clear, so the value comes from module parameters, the
      // global cache or the default, not from the previous selection. Parameters passed in below
      // override it.
      technologyParameters.AddOrChange("SFECommand", SFECommand);

      if (parameters == null)
        return;

      foreach (KeyValuePair<string, string> parameter in parameters)
      {
        technologyParameters.AddOrChange(parameter.Key, parameter.Value);
      }
    }

    /// <summary>
    /// Builds the fields of the inline form for the selected command.
    /// </summary>
    private void BuildInlineForm()
    {
      InlineFormGenerator.AddLabel("ILFLabel", InlineFormLabel);

      // A selection change rebuilds the whole form, so only the current command's fields exist.
      InlineFormListField sfeCommand = InlineFormGenerator.AddListField("SFECommand", sfeCommandDefinitions, ILFSelectionChanged);
      sfeCommand.TranslateValues = true;
      sfeCommand.Value = SFECommand;
      Fields.Add(sfeCommand);

      //generate ILF depending on current selection
      switch (SFECommand)
      {
        case "SFE_MOVE_ROB":
          // These keys, such as "SFE.MoveRobot.DOF.xenabled", must match the ones GenerateKrl
          // writes, or reopened folds fall back to all axes enabled.
          movableAxesField.XEnabled = GetInitialValue(movableAxesField.FieldName + ".xenabled", technologyParameters, true);
          movableAxesField.YEnabled = GetInitialValue(movableAxesField.FieldName + ".yenabled", technologyParameters, true);
          movableAxesField.ZEnabled = GetInitialValue(movableAxesField.FieldName + ".zenabled", technologyParameters, true);
          movableAxesField.AEnabled = GetInitialValue(movableAxesField.FieldName + ".aenabled", technologyParameters, true);
          movableAxesField.BEnabled = GetInitialValue(movableAxesField.FieldName + ".benabled", technologyParameters, true);
          movableAxesField.CEnabled = GetInitialValue(movableAxesField.FieldName + ".cenabled", technologyParameters, true);
          InlineFormParameterListButton list = InlineFormGenerator.AddParameterListButton(
            movableAxesField.FieldName, null, null, movableAxesField); 
          list.Label = "Roboter-DOF:";
          list.Value = "DOF";
          // The button's value is recorded under FieldName so that it also appears in the
          // ";Params" line.
          technologyParameters.AddOrChange(list.Key, list.Value); 
          Fields.Add(list);
          break;
      }
    }
    
    /// <summary>
    /// Generates the KRL fold of the selected command, with the parameters to reopen it.
    /// </summary>
    /// <returns>The KRL code</returns>
    protected override string GenerateKrl()
    {
      string call = SFECommand + "()";
      // Only SFE_MOVE_ROB takes an argument. Any other command becomes, for example, "SFE_LOCK()".
      if (SFECommand == SFE_COMMAND_IL.SFE_MOVE_ROB.ToString())
      {
        var enables = new Dictionary<string, bool>
        {
          { "X", movableAxesField.XEnabled },
          { "Y", movableAxesField.YEnabled },
          { "Z", movableAxesField.ZEnabled },
          { "A", movableAxesField.AEnabled },
          { "B", movableAxesField.BEnabled },
          { "C", movableAxesField.CEnabled },
        };
        foreach (KeyValuePair<string, bool> enable in enables)
        {
          // The flags are written back before the Params line is built, so reopening restores
          // them. For example, the key "SFE.MoveRobot.DOF.xenabled" gets the value "True".
          technologyParameters.AddOrChange(movableAxesField.FieldName + "." + enable.Key.ToLowerInvariant() + "enabled", enable.Value.ToString());
        }
        // With X enabled and Y disabled this gives "SFE_MOVE_ROB({SFE_DOFDAT: XEnabled TRUE,
        // YEnabled FALSE, ...})". The field order follows the dictionary above.
        call = "SFE_MOVE_ROB({SFE_DOFDAT: " + string.Join(", ", enables.Select(e => e.Key + "Enabled " + (e.Value ? "TRUE" : "FALSE"))) + "})";
      }

      // The first line reads, for example, ";FOLD SmartFlexEffector.Basic SFE_LOCK ;%{PE}". The
      // marker at its end ties the fold to this inline form.
      return string.Join(Environment.NewLine,
        ";FOLD " + FoldName + " " + SFECommand + IlfFoldMarker,
        ";Params " + string.Join("; ", technologyParameters.Select(p => p.Key + "=" + p.Value)),
        call,
        ";ENDFOLD");
    }

    // helper functions

    /// <summary>
    /// This function is invoked when the ILF selection has changed.
    /// </summary>
    /// <param name="childBase">The field whose selection changed</param>
    /// <param name="oldSelectedElement">The previously selected element</param>
    /// <param name="newSelectedElement">The newly selected element</param>
    private void ILFSelectionChanged(ChildBase childBase, string oldSelectedElement, string newSelectedElement)
    {
      try
      {
        // Refresh is suspended so that the form is not redrawn half-built. The finally block
        // resumes it even if rebuilding throws.
        InlineFormGenerator.SuspendRefreshInlineForm();
        // Initialise must run before the assignment because it clears technologyParameters and
        // resets SFECommand. Setting the command afterwards lets the new selection win.
        Initialise();
        SFECommand = newSelectedElement;
        BuildInlineForm();
      }
      finally
      {
        InlineFormGenerator.ResumeRefreshInlineForm();
      }
    }
  }
}
