using System.Collections.Generic;
using System.Linq;
using Ade.Components;
using BelneVel.Common.ApplicationServices.Dialogs;
using BelneVel.Common.ApplicationServices.Interfaces.VariableProvider;
using BelneVel.Common.ApplicationServices.Messaging;
using BelneVel.Common.ApplicationServices.UserkeyBar;
using BelneVel.Common.ApplicationServices.UserkeyBar.Implementation;
using BelneVel.Common.Technology.TechHandler2;
using BelneVel.SmartFlexEffector.StatKeyBars.ViewModels;
using BelneVel.SmartHMI.LegacySupport;
using Xunit;

namespace BelneVel.SmartFlexEffector.Tests
{
    /// <summary>
    /// The status key bar's jobs, through UserkeyBarRepository with the services registered as the smartHMI does;
    /// the test itself stands for the smartHMI's services.
    /// </summary>
    public class UserkeyBarRepositoryTests : IUserkeyBarProvider, IVariableProvider, IDialogService, IMessageService, ILogBookService
    {
        /// <summary>
        /// Each test gets its own controller, so variable values do not carry over between tests.
        /// </summary>
        private readonly LegacyKRCInterface controller = new LegacyKRCInterface();
        private readonly List<string> toolTips = new List<string>();
        private readonly UserkeyBarRepository repository = new UserkeyBarRepository();

        /// <summary>
        /// Registers the controller and the userkey bar provider.
        /// </summary>
        public UserkeyBarRepositoryTests()
        {
            repository.Services[typeof(ILegacyKRCInterface)] = controller;
            // The bar is built from these services on first access, so both must be registered
            // before any test reads UserkeyBarCollection or calls TryGetUserkeyBar.
            repository.Services[typeof(IUserkeyBarProvider)] = this;
        }

        /// <summary>
        /// Keeps the tooltip that the smartHMI would show.
        /// </summary>
        void IUserkeyBarProvider.ShowToolTip(IUserkey key, string text)
        {
            // The "ID: text" format is what the InlineData tooltips expect.
            toolTips.Add(key.ID + ": " + text);
        }

        /// <summary>
        /// The bar BASIC has the Lock and the Unlock key, with LEDs as the controller's states are.
        /// </summary>
        [Fact]
        public void BasicBarHasLockAndUnlockKeys()
        {
            // Set before the bar is built, so the Orange LED below shows that the bar takes the
            // controller's state at creation. SFE_UNLOCKED is never set, hence Off.
            controller.Robot.KRLVariables["SFE_LOCKED"].RawValue = "TRUE";
            IUserkeyBar bar = Bar();

            Assert.Same(bar, repository.UserkeyBarCollection.Single());
            Assert.False(repository.TryGetUserkeyBar("ADVANCED", out _));
            Assert.Equal(2, bar.NumUserkeys);
            Assert.Equal(new[] { "KeySFELock", "KeySFEUnlock" }, bar.Userkeys.Select(key => key.ID));
            Assert.Equal(new[] { LedType.Orange, LedType.Off }, bar.Userkeys.Select(Led));
            Assert.Equal(
                new[] { "SFE_Lock.png", "SFE_Unlock.png" },
                bar.Userkeys.Select(key => key.View.Images[LayoutPosition.Image].Segments.Last()));
            foreach (IUserkey key in bar.Userkeys)
            {
                Assert.Equal("OperationTP", key.ActivationConditions.RequiredRight);
                Assert.Equal(
                    new[] { "KrcState.ProgramInterpreterState", "KrcState.SubmitInterpreterState", "KrcState.ModeOp", "KrcState.DriveState" },
                    key.ActivationConditions.StateConditions.Select(condition => condition.State));
            }
        }

        /// <summary>
        /// A key sets its variable TRUE while it is down and FALSE when it is up, and leaves the other.
        /// </summary>
        [Theory]
        [InlineData(0, "SFE_KEY_LOCK", "SFE_KEY_UNLOCK")]
        [InlineData(1, "SFE_KEY_UNLOCK", "SFE_KEY_LOCK")]
        public void KeySetsItsVariableWhileDown(int position, string variable, string otherVariable)
        {
            IUserkeyBar bar = Bar();

            bar.KeyEvent(new KeyEventArgs(bar.Userkeys[position], true));
            // The key writes a boxed bool, not the string "TRUE" used for states. A string here
            // would fail the comparison.
            Assert.Equal(true, Value(variable));
            bar.KeyEvent(new KeyEventArgs(bar.Userkeys[position], false));
            Assert.Equal(false, Value(variable));
            // The other variable was never written, so its raw value is still null. This proves
            // the key left it alone.
            Assert.Null(Value(otherVariable));
        }

        /// <summary>
        /// A key that is not on the bar sets no variable.
        /// </summary>
        [Fact]
        public void KeyNotOnTheBarSetsNothing()
        {
            // This key is not on the bar, so neither SFE variable may change from null.
            Bar().KeyEvent(new KeyEventArgs(new Userkey("KeyNone", new LayoutedArea()), true));

            Assert.Null(Value("SFE_KEY_LOCK"));
            Assert.Null(Value("SFE_KEY_UNLOCK"));
        }

        /// <summary>
        /// A state turning TRUE lights its key's LED with a tooltip; FALSE turns it off.
        /// </summary>
        [Theory]
        [InlineData("SFE_LOCKED", 0, "KeySFELock: SmartFlexEffector Lock")]
        [InlineData("SFE_UNLOCKED", 1, "KeySFEUnlock: SmartFlexEffector Unlock")]
        public void StateShowsOnTheLed(string state, int position, string toolTip)
        {
            IUserkey key = Bar().Userkeys[position];

            controller.Robot.KRLVariables[state].RawValue = "TRUE";
            Assert.Equal(LedType.Orange, Led(key));
            controller.Robot.KRLVariables[state].RawValue = "FALSE";
            Assert.Equal(LedType.Off, Led(key));
            // Exactly one tooltip: it is shown when the state turns TRUE and not again when it
            // turns FALSE. xUnit makes a new instance per test, so the list starts empty.
            Assert.Equal(new[] { toolTip }, toolTips);
        }

        /// <summary>
        /// The critical key information names the key.
        /// </summary>
        [Fact]
        public void CriticalKeyInformationNamesTheKey()
        {
            IUserkeyBar bar = Bar();

            Assert.Contains(".Key = KeySFEUnlock", bar.CriticalKeyInformationCallback(new KeyEventArgs(bar.Userkeys[1], true)));
        }

        /// <summary>
        /// Without the controller interface no bar can be made.
        /// </summary>
        [Fact]
        public void BarNeedsTheControllerInterface()
        {
            // Removed before any bar is requested, so the exception comes from the first build of
            // the collection.
            repository.Services.Remove(typeof(ILegacyKRCInterface));

            var error = Assert.Throws<ServiceNotFoundException>(() => repository.UserkeyBarCollection);
            Assert.Contains(nameof(ILegacyKRCInterface), error.Message);
        }

        /// <summary>
        /// Variables and Messages are built from the registered services.
        /// </summary>
        [Fact]
        public void VariablesAndMessagesUseTheRegisteredServices()
        {
            // These services are optional and are registered only here, before Messages is first
            // read.
            repository.Services[typeof(IVariableProvider)] = this;
            repository.Services[typeof(IDialogService)] = this;
            repository.Services[typeof(IMessageService)] = this;
            repository.Services[typeof(ILogBookService)] = this;

            MessagesImpl messages = repository.Messages.Impl;
            Assert.Same(this, repository.Variables);
            Assert.Same(this, messages.DialogService);
            Assert.Same(this, messages.MessageService);
            Assert.Same(this, messages.LogBookService);
            Assert.Equal("SmartFlexEffector", messages.Resources.Technology);
        }

        private static LedType Led(IUserkey key)
        {
            return key.View.Leds[LayoutPosition.LedTopRight].Type;
        }

        private IUserkeyBar Bar()
        {
            // The assert is here so that a missing BASIC bar fails at this point rather than later
            // with a null bar.
            Assert.True(repository.TryGetUserkeyBar("BASIC", out IUserkeyBar bar));
            return bar;
        }

        private object Value(string name)
        {
            return controller.Robot.KRLVariables[name].RawValue;
        }
    }
}
