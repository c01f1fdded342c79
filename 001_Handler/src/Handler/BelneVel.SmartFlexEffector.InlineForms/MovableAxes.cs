/*
 * Describes which of the robot's six degrees of freedom may move: translations X, Y, Z and
 * rotations A, B, C, each a flag that starts true. The attributes tie each flag to a label, a
 * parameter ID, a KRL member name and the SFE_DOFDAT KRL type for the generic structure base.
 * BasicIlf builds parameter keys from FieldName, loads the flags from stored parameters before
 * showing the SFE_MOVE_ROB form, and reads them back when writing the KRL call.
 */
using BelneVel.Common.Technology.InlineFormGeneration.Attributes;
using BelneVel.Common.Technology.Krl;
using BelneVel.Common.Technology.Krl.Attributes;
using BelneVel.Common.Technology.TechHandler2;

namespace BelneVel.SmartFlexEffector.InlineForms
{
  /// <summary>
  /// Degrees of freedom the robot is allowed to move in
  /// </summary>
  [GroupLabelAttribute("Freigegebene Freiheitsgrade")]
  [ValueNamePrefixAttribute("SFE.MoveRobot.DOF")]
  [KrlTypeAttribute("SFE_DOFDAT")]
  public class MovableAxes : GenericStructure
	{
    private string fieldName;
    private string variableName;
    private bool xEnabled;
    private bool yEnabled;
    private bool zEnabled;
    private bool aEnabled;
    private bool bEnabled;
    private bool cEnabled;


    /// <summary>Initializes a new instance of the <see cref="MovableAxes"/> class.</summary>
    /// <param name="conf">Config file</param>
    public MovableAxes(ConfigurationAccess conf) : base(conf)
  		{
        // BasicIlf appends ".xenabled" and the like to this name, giving keys such as
        // "SFE.MoveRobot.DOF.xenabled" in the fold's ;Params line; renaming it means folds written
        // before no longer find their values and fall back to true.
        fieldName = "SFE.MoveRobot.DOF";
        variableName = "SFE.MoveRobot.Variablename";
        // All six start true, matching the default BasicIlf passes to GetInitialValue when no
        // stored value exists.
        xEnabled = true;
        yEnabled = true;
        zEnabled = true;
        aEnabled = true;
        bEnabled = true;
        cEnabled = true;
  		}

    /// <summary>
    /// BasicIlf writes this flag as "XEnabled TRUE" or "XEnabled FALSE" inside the SFE_DOFDAT
    /// aggregate; the other five follow the same pattern.
    /// </summary>
    [GroupLabelAttribute("Freiheitsgrade")]
    [LabelAttribute("Freigabe X-Achse")]
    [IsKrlEntry("XEnabled")]
    [ParameterIdAttribute("SFE.XEnabled")]
    [IsVisibleInParaListAttribute(0)]
    [IsCheckBoxAttribute(true)]
    public bool XEnabled
    {
      get { return xEnabled; }
      set { xEnabled = value; }
    }     

    [GroupLabelAttribute("Freiheitsgrade")]
    [LabelAttribute("Freigabe Y-Achse")]
    [IsKrlEntry("YEnabled")]
    [ParameterIdAttribute("SFE.YEnabled")]
    [DefaultValueAttribute(false)] 
    [IsVisibleInParaListAttribute(2)]
    [IsCheckBoxAttribute(true)]
    public bool YEnabled
    {
      get { return yEnabled; }
      set { yEnabled = value; }
    }     

    [GroupLabelAttribute("Freiheitsgrade")]
    [LabelAttribute("Freigabe Z-Achse")]
    [IsKrlEntry("ZEnabled")]
    [ParameterIdAttribute("SFE.ZEnabled")]
    [IsVisibleInParaListAttribute(4)]
    [IsCheckBoxAttribute(true)]
    public bool ZEnabled
    {
      get { return zEnabled; }
      set { zEnabled = value; }
    }

    /// <summary>
    /// The para-list indices interleave translations and rotations: X 0, A 1, Y 2, B 3, Z 4, C 5.
    /// </summary>
    [GroupLabelAttribute("Freiheitsgrade")]
    [LabelAttribute("Freigabe Rotation A (um Z-Achse)")]
    [IsKrlEntry("AEnabled")]
    [ParameterIdAttribute("SFE.AEnabled")]
    [IsVisibleInParaListAttribute(1)]
    [IsCheckBoxAttribute(true)]
    public bool AEnabled
    {
      get { return aEnabled; }
      set { aEnabled = value; }
    }

    [GroupLabelAttribute("Freiheitsgrade")]
    [LabelAttribute("Freigabe Rotation B (um Y-Achse)")]
    [IsKrlEntry("BEnabled")]
    [ParameterIdAttribute("SFE.BEnabled")] 
    [IsVisibleInParaListAttribute(3)]
    [IsCheckBoxAttribute(true)]
    public bool BEnabled
    {
      get { return bEnabled; }
      set { bEnabled = value; }
    }

    [GroupLabelAttribute("Freiheitsgrade")]
    [LabelAttribute("Freigabe Rotation C (um X-Achse)")]
    [IsKrlEntry("CEnabled")]
    [ParameterIdAttribute("SFE.CEnabled")]
    [IsVisibleInParaListAttribute(5)]
    [IsCheckBoxAttribute(true)]
    public bool CEnabled
    {
      get { return cEnabled; }
      set { cEnabled = value; }
    }

    /// <summary>Gets or sets the name of the KRL field.</summary>
    /// <value>The name of the KRL field.</value>
    /// <returns>The name of the KRL field.</returns>
    public string FieldName
    {
      get { return fieldName; }
      set { fieldName = value; }
    }

    /// <summary>Gets variable name.</summary>
    /// <value>The name of the variable.</value>
    public override string VariableName
    {
      // Read-only; its value is fixed in the constructor.
      get { return variableName; }
    }
  }
}
