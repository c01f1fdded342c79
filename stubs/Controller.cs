// Stands in for the robot controller and the smartHMI's access to it (BelneVel.SmartHMI.LegacySupport,
// BelneVel.KRCModel); it is not the real controller: it keeps the KRL variables that are set on it.
using System;
using System.Collections.Generic;
using BelneVel.KRCModel.Robot;
using BelneVel.KRCModel.Robot.Variables;

namespace BelneVel.SmartHMI.LegacySupport
{
    /// <summary>
    /// The smartHMI's access to the robot controller.
    /// </summary>
    public interface ILegacyKRCInterface
    {
        /// <summary>
        /// Gets the robot.
        /// </summary>
        KrcRobot Robot { get; }
    }

    /// <summary>
    /// The stand-in controller.
    /// </summary>
    public class LegacyKRCInterface : ILegacyKRCInterface
    {
        /// <summary>
        /// Gets the robot.
        /// </summary>
        public KrcRobot Robot { get; } = new KrcRobot();
    }
}

namespace BelneVel.KRCModel.Robot
{
    /// <summary>
    /// The robot of the controller.
    /// </summary>
    public class KrcRobot
    {
        /// <summary>
        /// Gets the KRL variables.
        /// </summary>
        public KrlVariables KRLVariables { get; } = new KrlVariables();
    }
}

namespace BelneVel.KRCModel.Robot.Variables
{
    /// <summary>
    /// The KRL variables of the controller, one for each name.
    /// </summary>
    public class KrlVariables
    {
        private readonly Dictionary<string, VariableInfo> variables = new Dictionary<string, VariableInfo>();

        /// <summary>
        /// Gets the variable of the name.
        /// </summary>
        public VariableInfo this[string name]
        {
            get
            {
                if (!variables.TryGetValue(name, out VariableInfo variable))
                {
                    variables[name] = variable = new VariableInfo();
                }

                return variable;
            }
        }
    }

    /// <summary>
    /// A KRL variable.
    /// </summary>
    public class VariableInfo
    {
        private object rawValue;

        /// <summary>
        /// Raised when the value is set.
        /// </summary>
        public event EventHandler Changed;

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public object RawValue
        {
            get { return rawValue; }
            set
            {
                rawValue = value;
                Changed?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Reads the value as a bool or a KRL TRUE or FALSE; else returns the given value.
        /// </summary>
        public bool ConvertToBoolean(bool otherwise)
        {
            if (rawValue is bool value)
            {
                return value;
            }

            switch ((rawValue as string)?.Trim().ToUpperInvariant())
            {
                case "TRUE":
                    return true;
                case "FALSE":
                    return false;
                default:
                    return otherwise;
            }
        }
    }
}
