// Stands in for the smartHMI SDK's TechHandler2 (BelneVel.Common.Technology.TechHandler2); it is not the real SDK.
// The smartHMI itself (its windows, renderer and KRL editor) is not rebuilt: its part sets the values below.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Controls;
using BelneVel.Common.ApplicationServices.Dialogs;
using BelneVel.Common.ApplicationServices.Messaging;
using BelneVel.Common.Technology.InlineFormGeneration;

namespace BelneVel.Common.Technology.TechHandler2
{
    /// <summary>
    /// Base of an inline form provider: the smartHMI hands it the module, the user's rights and the parameters,
    /// shows the control it returns and closes it.
    /// </summary>
    public abstract class InlineFormProviderBase
    {
        private bool used;

        /// <summary>
        /// Gets the configuration of the technology package.
        /// </summary>
        public ConfigurationAccess Configuration { get; } = new ConfigurationAccess();

        /// <summary>
        /// Gets or sets the name of the provider.
        /// </summary>
        public string ProviderName { get; set; }

        /// <summary>
        /// Gets or sets the command the form is opened with.
        /// </summary>
        public string ProviderCommand { get; set; }

        /// <summary>
        /// Gets the parameters of the module.
        /// </summary>
        public InlineFormParameters ModuleParameters { get; } = new InlineFormParameters();

        /// <summary>
        /// Gets the values kept across inline forms.
        /// </summary>
        public GlobalCache GlobalCache { get; } = new GlobalCache();

        /// <summary>
        /// Gets or sets the rights of the user.
        /// </summary>
        public UserAccess UserAccess { get; set; } = new UserAccess();

        /// <summary>
        /// Gets or sets the soft key bars by name; null when there are none.
        /// </summary>
        public IDictionary<string, SoftKeyBar> SoftKeyBars { get; set; }

        /// <summary>
        /// Gets or sets why the form is opened.
        /// </summary>
        public OpenReason OpenReason { get; set; } = new OpenReason();

        /// <summary>
        /// Gets or sets the module the form writes to.
        /// </summary>
        public Module Module { get; set; } = new Module();

        /// <summary>
        /// Gets the generator of the form's fields.
        /// </summary>
        public InlineFormGenerator InlineFormGenerator { get; } = new InlineFormGenerator();

        /// <summary>
        /// Opens the form as the smartHMI does: OnFirstUsing on its first use, then OnDisplayInlineForm.
        /// </summary>
        public Control DisplayInlineForm(InlineFormParameters parameters, object[] transferParameters)
        {
            if (!used)
            {
                used = true;
                OnFirstUsing();
            }

            return OnDisplayInlineForm(parameters, transferParameters);
        }

        /// <summary>
        /// Closes the form as the smartHMI does, accepted or cancelled.
        /// </summary>
        public void CloseInlineForm(bool accept)
        {
            OnCloseInlineForm(accept);
        }

        /// <summary>
        /// Tells the smartHMI that the form is initialised; the stand-in has no window to tell.
        /// </summary>
        protected void OnInitialized()
        {
        }

        /// <summary>
        /// Called the first time the form of this provider is opened.
        /// </summary>
        protected virtual void OnFirstUsing()
        {
        }

        /// <summary>
        /// Returns the control of the form to show.
        /// </summary>
        protected abstract Control OnDisplayInlineForm(InlineFormParameters parameters, object[] transferParameters);

        /// <summary>
        /// Called when the form closes; the stand-in has no window to close.
        /// </summary>
        protected virtual void OnCloseInlineForm(bool accept)
        {
        }
    }

    /// <summary>
    /// The parameters of an inline form, by key.
    /// </summary>
    public class InlineFormParameters : Dictionary<string, string>
    {
        /// <summary>
        /// Adds the value, or changes it when the key is there.
        /// </summary>
        public void AddOrChange(string key, string value)
        {
            this[key] = value;
        }
    }

    /// <summary>
    /// Converts parameter texts.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Converts the text to T with the invariant culture.
        /// </summary>
        public static T ConvertTo<T>(this string value)
        {
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Values kept across inline forms.
    /// </summary>
    public class GlobalCache : Dictionary<string, object>
    {
        /// <summary>
        /// Gets the value as T.
        /// </summary>
        public T GetValue<T>(string key)
        {
            return (T)Convert.ChangeType(this[key], typeof(T), CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// The technology package's configuration; nothing of it is read here.
    /// </summary>
    public class ConfigurationAccess
    {
    }

    /// <summary>
    /// The rights of the logged-in user.
    /// </summary>
    public class UserAccess
    {
        private readonly HashSet<string> rights = new HashSet<string>();

        /// <summary>
        /// Raised when the user's rights change.
        /// </summary>
        public event EventHandler RightsChanged;

        /// <summary>
        /// Gives the user these rights and no others.
        /// </summary>
        public void SetRights(params string[] newRights)
        {
            rights.Clear();
            rights.UnionWith(newRights);
            RightsChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Tells whether the user has the right.
        /// </summary>
        public bool HasRights(string right)
        {
            return rights.Contains(right);
        }
    }

    /// <summary>
    /// A soft key bar of the smartHMI.
    /// </summary>
    public class SoftKeyBar
    {
        /// <summary>
        /// Shows the bar; the stand-in has no window to show it in.
        /// </summary>
        public void Show()
        {
        }
    }

    /// <summary>
    /// Why an inline form is opened.
    /// </summary>
    public class OpenReason
    {
        /// <summary>
        /// Gets or sets the action the form is opened for.
        /// </summary>
        public OpenActions OpenAction { get; set; }
    }

    /// <summary>
    /// The actions an inline form is opened for.
    /// </summary>
    public enum OpenActions
    {
        Insert,
        Replace
    }

    /// <summary>
    /// A KRL module in the editor: its lines, numbered from 1, and its cursor.
    /// </summary>
    public class Module
    {
        /// <summary>
        /// Gets the lines of the module.
        /// </summary>
        public List<string> Lines { get; } = new List<string>();

        /// <summary>
        /// Gets or sets the line the cursor was on when the form was opened.
        /// </summary>
        public int LineCursorWasOnOpening { get; set; }

        /// <summary>
        /// Gets or sets whether the cursor was on a closed fold when the form was opened.
        /// </summary>
        public bool CursorWasOnClosedFoldOnOpening { get; set; }

        /// <summary>
        /// Gets or sets the line the cursor is on.
        /// </summary>
        public int LineCursorIsOn { get; set; }

        /// <summary>
        /// Puts the code's lines in after the given line (0 puts them first).
        /// </summary>
        public void InsertLines(int line, string code)
        {
            Lines.InsertRange(line, Split(code));
        }

        /// <summary>
        /// Puts the code's lines in after the fold the cursor was on, and returns how many it put.
        /// </summary>
        public int InsertLinesAfterCurrentFold(string code)
        {
            string[] lines = Split(code);
            Lines.InsertRange(CurrentTopLevelFold()[1] + 1, lines);
            return lines.Length;
        }

        /// <summary>
        /// Puts the code's lines in place of the top-level fold the cursor was in.
        /// </summary>
        public void ReplaceCurrentTopLevelFold(string code)
        {
            int[] fold = CurrentTopLevelFold();
            Lines.RemoveRange(fold[0], fold[1] - fold[0] + 1);
            Lines.InsertRange(fold[0], Split(code));
        }

        private static string[] Split(string code)
        {
            return code.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
        }

        // the indexes of the ;FOLD and the ;ENDFOLD line of the top-level fold that holds the cursor's line
        private int[] CurrentTopLevelFold()
        {
            int cursor = LineCursorWasOnOpening - 1;
            int depth = 0;
            int start = 0;
            for (int i = 0; i < Lines.Count; i++)
            {
                string line = Lines[i].TrimStart().ToUpperInvariant();
                if (line.StartsWith(";FOLD", StringComparison.Ordinal) && depth++ == 0)
                {
                    start = i;
                }
                else if (line.StartsWith(";ENDFOLD", StringComparison.Ordinal) && --depth == 0 && start <= cursor && cursor <= i)
                {
                    return new[] { start, i };
                }
            }

            throw new InvalidOperationException("The cursor is not in a fold.");
        }
    }

    /// <summary>
    /// Shows the messages of a technology package.
    /// </summary>
    public class Messages
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Messages"/> class.
        /// </summary>
        public Messages(MessagesImpl impl)
        {
            Impl = impl;
        }

        /// <summary>
        /// Gets what shows the messages.
        /// </summary>
        public MessagesImpl Impl { get; }
    }

    /// <summary>
    /// Shows messages through the smartHMI's services.
    /// </summary>
    public class MessagesImpl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MessagesImpl"/> class.
        /// </summary>
        public MessagesImpl(IDialogService dialogService, IMessageService messageService, ILogBookService logBookService, ResourceProviderImpl resources)
        {
            DialogService = dialogService;
            MessageService = messageService;
            LogBookService = logBookService;
            Resources = resources;
        }

        /// <summary>
        /// Gets the dialog service.
        /// </summary>
        public IDialogService DialogService { get; }

        /// <summary>
        /// Gets the message service.
        /// </summary>
        public IMessageService MessageService { get; }

        /// <summary>
        /// Gets the log book service.
        /// </summary>
        public ILogBookService LogBookService { get; }

        /// <summary>
        /// Gets the texts of the messages.
        /// </summary>
        public ResourceProviderImpl Resources { get; }
    }

    /// <summary>
    /// The texts of a technology package.
    /// </summary>
    public class ResourceProviderImpl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceProviderImpl"/> class.
        /// </summary>
        public ResourceProviderImpl(string technology, object owner)
        {
            Technology = technology;
        }

        /// <summary>
        /// Gets the name of the technology package.
        /// </summary>
        public string Technology { get; }
    }
}
