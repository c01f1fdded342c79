using System;
using System.Collections.Generic;
using System.Globalization;
using BelneVel.Common.ApplicationServices.GlobalState;
using BelneVel.Common.ApplicationServices.UserkeyBar;
using BelneVel.Common.ApplicationServices.UserkeyBar.Implementation;
using BelneVel.Common.ResourceAccess;
using BelneVel.Common.Tracing;
using BelneVel.SmartHMI.LegacySupport;
using BelneVel.KRCModel.Robot.Variables;

namespace BelneVel.SmartFlexEffector.StatKeyBars.ViewModels
{
    /// <summary>
    /// The class which defines the EE UserkeyBar.
    /// Inherits: <see cref="IUserkeyBar"/>
    /// </summary>
    public class SmartFlexEffectorUserKeyBar : IUserkeyBar
    {
        /// <summary>
        /// Supplies the KRL variables SFE_KEY_LOCK, SFE_KEY_UNLOCK, SFE_LOCKED and SFE_UNLOCKED
        /// read and written by this bar.
        /// </summary>
        private readonly ILegacyKRCInterface legacyKrcInterface;
        private readonly PrettyTraceSource trace;

        /// <summary>
        /// Used for the string resources and for the provider that shows tooltips.
        /// </summary>
        private UserkeyBarRepository owner;

        /// <summary>
        /// Pack URI of an image built into this assembly; the path must match the resource's build
        /// location.
        /// </summary>
        private readonly Uri sfeLockIconUri =
            new Uri(
                "pack://application:,,,/BelneVel.SmartFlexEffector.StatKeyBars;component/Resources/SFE_Lock.png");

        private readonly Uri sfeUnlockIconUri =
            new Uri(
                "pack://application:,,,/BelneVel.SmartFlexEffector.StatKeyBars;component/Resources/SFE_Unlock.png");

        /// <summary>
        /// One instance of each condition is added to both keys, so changing one affects both keys.
        /// </summary>
        private StateCondition deadmanSwitchCond;
        private StateCondition modeOpCond;
        private StateCondition interpreterCond;

        private VariableInfo keyLockEnable;
        private VariableInfo keyUnlockEnable;
        private VariableInfo isLockEnabled;
        private VariableInfo isUnlockEnabled;
        private const int KeyLockPosition = 0;
        private const int KeyUnlockPosition = 1;
        private StateCondition subCond;
        private IList<IUserkey> userkeys;

        /// <summary>
        /// Initializes a new instance of the <see cref="SmartFlexEffectorUserKeyBar"/> class.
        /// Initializes the SmartFlexEffectorUserKeyBar for the released system
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="legacyKrcInterface">KRC Legacy Interface</param>
        /// <param name="trace"></param>
        public SmartFlexEffectorUserKeyBar(UserkeyBarRepository owner,
                                ILegacyKRCInterface legacyKrcInterface,
                                PrettyTraceSource trace)
        {
            this.owner = owner;
            this.legacyKrcInterface = legacyKrcInterface;
            this.trace = trace;

            // Runs in the constructor, so the KRL variables are read and subscribed as soon as the
            // bar is built.
            CreateKeys();
        }

        /// <summary>
        /// Gets the Bar identifier.
        /// </summary>
        public string BarID => "BASIC";

        /// <summary>
        /// Gets the Owner identifier.
        /// </summary>
        public string OwnerID => "BASIC";

        /// <summary>
        /// Gets the number of userkeys.
        /// </summary>
        public int NumUserkeys => userkeys.Count;

        /// <summary>
        ///  Gets the collection containing all userkeys.
        /// </summary>
        public IList<IUserkey> Userkeys => userkeys;

        /// <summary>
        /// Gets or sets action to call when a key event occurs.
        /// </summary>
        public Action<KeyEventArgs> KeyEvent
        {
            // The key bar calls OnKeyEvent for every press and release of either key.
            get { return OnKeyEvent; }
            set { }
        }

        /// <summary>
        /// Gets or sets the callback which provides the critical information.
        /// </summary>
        public Func<KeyEventArgs, string> CriticalKeyInformationCallback
        {
            // Supplies the confirmation text shown for a critical key, with the pressed key's ID
            // filled in.
            get { return GetCriticalInfo; }
            set { }
        }

        /// <summary>
        /// Gets the Userkey Lock.
        /// </summary>
        public IUserkey KeyLock { get; private set; }

        /// <summary>
        /// Gets the Userkey Unlock.
        /// </summary>
        public IUserkey KeyUnlock { get; private set; }

        /// <summary>
        /// The get of the resources.
        /// </summary>
        private IIndexedResourceAccessor Resources => owner.Resources;

        private string GetCriticalInfo(KeyEventArgs args)
        {
            return string.Format(CultureInfo.CurrentCulture, "You need to press the Key again in 4 seconds" + Environment.NewLine + ".Key = {0}", args.Key.ID);
        }

        /// <summary>
        /// Must run before the keys are created, because the keys store these condition objects
        /// when they are built.
        /// </summary>
        private void PrepareConditions()
        {
            deadmanSwitchCond = new StateCondition();
            deadmanSwitchCond.State = "KrcState.DriveState";

            // Matches whenever the drive state text contains "DeadmanSwitch" anywhere.
            deadmanSwitchCond.Result = ".*(DeadmanSwitch)+.*";

            interpreterCond = new StateCondition();
            interpreterCond.State = "KrcState.ProgramInterpreterState";
            // The "|" separates accepted values of the program interpreter state.
            interpreterCond.Result = "Free|Stop|Reset|End|Active";

            subCond = new StateCondition();
            subCond.State = "KrcState.SubmitInterpreterState";
            subCond.Result = "Active";

            modeOpCond = new StateCondition();
            modeOpCond.State = "KrcState.ModeOp";
            // Accepted operating modes are T1, T2 or Aut.
            modeOpCond.Result = "T1|T2|Aut";
        }

        /// <summary>
        /// Must run before the keys are created: their initial LEDs are taken from SFE_LOCKED and
        /// SFE_UNLOCKED.
        /// </summary>
        private void InitialiseKrlVariables()
        {
            try
            {
                //Creation of all external Variables
                keyLockEnable = legacyKrcInterface.Robot.KRLVariables["SFE_KEY_LOCK"];
                keyLockEnable.Changed += OnKeyLockChanged;
                keyUnlockEnable = legacyKrcInterface.Robot.KRLVariables["SFE_KEY_UNLOCK"];
                keyUnlockEnable.Changed += OnKeyUnlockChanged;
                isLockEnabled = legacyKrcInterface.Robot.KRLVariables["SFE_LOCKED"];
                isLockEnabled.Changed += OnLockSignalChanged;
                isUnlockEnabled = legacyKrcInterface.Robot.KRLVariables["SFE_UNLOCKED"];
                isUnlockEnabled.Changed += OnUnlockSignalChanged;
            }
            catch (Exception exc)
            {
                // Errors are traced rather than rethrown, so construction carries on after a
                // lookup fails.
                trace.WriteException(exc, true);
            }
        }

        // creates all Key's of the UserKeyBar
        private void CreateKeys()
        {
            userkeys = new List<IUserkey>();

            // Order matters: variables and conditions must exist before CreateKeyLock and
            // CreateKeyUnlock use them.
            InitialiseKrlVariables();
            PrepareConditions();

            // Lock sits first in the row (0), Unlock second (1).
            KeyLock = CreateKeyLock("KeySFELock", KeyLockPosition);
            KeyUnlock = CreateKeyUnlock("KeySFEUnlock", KeyUnlockPosition);
        }

        /// <summary>
        /// creates the SFE Lock Userkey
        /// </summary>
        /// <param name="Id">KeyID</param>
        /// <param name="position">0 = first position in row  , 1 = second position</param>
        /// <returns>IUserkey</returns>
        private IUserkey CreateKeyLock(string Id, int position)
        {
            var keyLayoutLock = new LayoutedArea();
            keyLayoutLock.SetImage(LayoutPosition.Image, sfeLockIconUri);
            // The LED shows SFE_LOCKED as it is when the key is created; later changes arrive
            // through OnLockSignalChanged.
            if (isLockEnabled.ConvertToBoolean(false))
            {
                //we set LED to orange on start if SFE is locked
                keyLayoutLock.SetLed(LayoutPosition.LedTopRight, LedType.Orange, LedSize.Large);
            }
            else
            {
                keyLayoutLock.SetLed(LayoutPosition.LedTopRight, LedType.Off, LedSize.Large);
            }

            var key = UserkeybarManager.CreateKey(Id, false, position, keyLayoutLock, this);
            // A key needs the OperationTP right and all four state conditions before it becomes
            // active.
            key.ActivationConditions.RequiredRight = "OperationTP";
            //Setup the Activation conditions
            key.ActivationConditions.StateConditions.Add(interpreterCond);
            key.ActivationConditions.StateConditions.Add(subCond);
            key.ActivationConditions.StateConditions.Add(modeOpCond);
            key.ActivationConditions.StateConditions.Add(deadmanSwitchCond);

            return key;
        }

        /// <summary>
        /// creates the SFE Unlock Userkey
        /// </summary>
        /// <param name="Id">KeyID</param>
        /// <param name="position">0 = first position in row  , 1 = second position</param>
        /// <returns>IUserkey</returns>
        private IUserkey CreateKeyUnlock(string Id, int position)
        {
            var keyLayoutUnlock = new LayoutedArea();
            keyLayoutUnlock.SetImage(LayoutPosition.Image, sfeUnlockIconUri);
            // The LED shows SFE_UNLOCKED as it is when the key is created; later changes arrive
            // through OnUnlockSignalChanged.
            if (isUnlockEnabled.ConvertToBoolean(false))
            {
                //we set LED to orange on start if SFE is unlocked
                keyLayoutUnlock.SetLed(LayoutPosition.LedTopRight, LedType.Orange, LedSize.Large);
            }
            else
            {
                keyLayoutUnlock.SetLed(LayoutPosition.LedTopRight, LedType.Off, LedSize.Large);
            }

            var key = UserkeybarManager.CreateKey(Id, false, position, keyLayoutUnlock, this);
            // The same right and the same shared conditions as the Lock key.
            key.ActivationConditions.RequiredRight = "OperationTP";
            //Setup the Activation conditions
            key.ActivationConditions.StateConditions.Add(interpreterCond);
            key.ActivationConditions.StateConditions.Add(subCond);
            key.ActivationConditions.StateConditions.Add(modeOpCond);
            key.ActivationConditions.StateConditions.Add(deadmanSwitchCond);

            return key;
        }


        private void OnKeyLockChanged(object sender, EventArgs eventArgs)
        {
        }

        private void OnKeyUnlockChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// executed if KeyLock button is pressed, sets SFE_KEY_LOCK Variable
        /// </summary>
        /// <param name="args"></param>
        private void OnKeyLock(KeyEventArgs args)
        {
            // SFE_KEY_LOCK follows the key: true while it is held down, false once it is released.
            if (args.IsDown)
            {
                keyLockEnable.RawValue = true;

            }
            else
            {
                keyLockEnable.RawValue = false;
            }
        }

        /// <summary>
        /// executed if KeyUnlock button is pressed, sets SFE_KEY_UNLOCK Variable
        /// </summary>
        /// <param name="args"></param>
        private void OnKeyUnlock(KeyEventArgs args)
        {
            // SFE_KEY_UNLOCK follows the key: true while it is held down, false once it is
            // released.
            if (args.IsDown)
            {
                keyUnlockEnable.RawValue = true;
            }
            else
            {
                keyUnlockEnable.RawValue = false;
            }
        }


        ///Shows the Status of SFE_LOCKED / SFE_UNLOCKED Signals by LED-turn-on
        ///And calls the ToolTip
        /// <summary>
        ///executed when SFE lock enable signal is changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLockSignalChanged(object sender, EventArgs e)
        {
            // LED on and tooltip only while SFE_LOCKED is true; a false value only turns the LED
            // off.
            if (isLockEnabled.ConvertToBoolean(true))
            {
                KeyLock.View.SetLed(LayoutPosition.LedTopRight, LedType.Orange, LedSize.Large);
                //ToolTip is shown, then signal turns true
                owner.UserkeyBarProvider.ShowToolTip(KeyLock, Resources.Strings["SmartFlexEffector Lock"]);
            }
            else
                KeyLock.View.SetLed(LayoutPosition.LedTopRight, LedType.Off, LedSize.Large);

        }

        /// <summary>
        /// executed when SFE unlock enable signal is changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnUnlockSignalChanged(object sender, EventArgs e)
        {
            // LED on and tooltip only while SFE_UNLOCKED is true; a false value only turns the LED
            // off.
            if (isUnlockEnabled.ConvertToBoolean(true))
            {
                KeyUnlock.View.SetLed(LayoutPosition.LedTopRight, LedType.Orange, LedSize.Large);
                //ToolTip is shown, then signal turns true
                owner.UserkeyBarProvider.ShowToolTip(KeyUnlock, Resources.Strings["SmartFlexEffector Unlock"]);
            }
            else
                KeyUnlock.View.SetLed(LayoutPosition.LedTopRight, LedType.Off, LedSize.Large);
        }

        /// <summary>
        /// calls the OnKeyLock and ONKeyUnlock methods if a key is pressed or released
        /// </summary>
        /// <param name="args"></param>
        private void OnKeyEvent(KeyEventArgs args)
        {
            //Equals compares only the ID of the Userkey and not the path so you can use a bar in more than one HMI
            if (args.Key.Equals(KeyLock))
            {
                OnKeyLock(args);
            }

            // This is a separate check, not else-if, so each key is tested on every event.
            if (args.Key.Equals(KeyUnlock))
            {
                OnKeyUnlock(args);
            }
        }
    }
}
