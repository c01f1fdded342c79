/*
 * Lazily resolves host services through GetService, caches each one in a field, and hands itself
 * to the key bar it builds so that the bar can reach the resources and the key bar provider.
 * UserkeyBarCollection creates one SmartFlexEffectorUserKeyBar on first read, and that constructor
 * already needs LegacyKRCInterface. TryGetUserkeyBar searches that collection by BarID. Three
 * getters throw ServiceNotFoundException when a lookup fails, while Variables returns null.
 */
using System.Collections.Generic;
using System.Linq;
using BelneVel.Common.ApplicationServices.Dialogs;
using BelneVel.Common.ApplicationServices.Interfaces.VariableProvider;
using BelneVel.Common.ApplicationServices.Messaging;
using BelneVel.Common.ApplicationServices.UserkeyBar;
using BelneVel.Common.Tracing;
using BelneVel.Common.ViewModel;
using BelneVel.SmartHMI.LegacySupport;
using Ade.Components;
using BelneVel.Common.Technology.TechHandler2;
using IMessageService = BelneVel.Common.ApplicationServices.Messaging.IMessageService;

namespace BelneVel.SmartFlexEffector.StatKeyBars.ViewModels
{
    /// <summary>
    /// The UserkeyBar repository.
    /// </summary>
    public class UserkeyBarRepository : ViewModelBase, IUserkeyBarRepository
    {
        /// <summary>
        /// Filled on the first read of UserkeyBarCollection and reused afterwards, so each
        /// repository holds one bar instance.
        /// </summary>
        private IEnumerable<IUserkeyBar> userkeyBarCollection;
        /// <summary>
        /// The same trace source is handed to the bar, which logs its KRL variable setup errors
        /// through it.
        /// </summary>
        private readonly PrettyTraceSource trace = TraceSourceFactory.GetSource("SmartFlexEffectorStatusKeys");
        private IUserkeyBarProvider userkeyBarProvider;
        private IVariableProvider variableProvider;
        private ILegacyKRCInterface legacyKRCInterface;
        private Messages messages;

        /// <summary>
        /// Initializes a new instance of the <see cref="UserkeyBarRepository"/> class.
        /// </summary>
        public UserkeyBarRepository()
        {

        }

        /// <summary>
        /// Gets the UserkeyBar collection.
        /// </summary>
        public IEnumerable<IUserkeyBar> UserkeyBarCollection
        {
            get
            {
                if (userkeyBarCollection == null)
                {
                    // The bar's constructor reads LegacyKRCInterface at once, so a missing service
                    // throws here and the field stays null, and the next read tries again.
                    userkeyBarCollection = new List<IUserkeyBar>
                    {
                        new SmartFlexEffectorUserKeyBar(this, this.LegacyKRCInterface, this.trace)
                    };
                }

                return userkeyBarCollection;
            }
        }

        /// <summary>
        /// To read the userkeybar for given id
        /// </summary>
        /// <param name="barID">Userkeybar ID to be searched.</param>
        /// <param name="userKeyBar">Output user key bar</param>
        /// <returns>succes or not</returns>
        public bool TryGetUserkeyBar(string barID, out IUserkeyBar userKeyBar)
        {
            // SingleOrDefault throws if two bars share an ID; with the one "BASIC" bar, "BASIC"
            // finds it, while any other ID, compared case-sensitively, yields null and false.
            userKeyBar = UserkeyBarCollection.SingleOrDefault(ukb => ukb.BarID == barID);
            return userKeyBar != null;
        }

        /// <summary>
        /// Gets the variable provider.
        /// </summary>
        public IVariableProvider Variables
        {
            get
            {
                // Unlike the other getters this never throws: a failed lookup leaves the field
                // null, so each later call repeats the lookup and returns null.
                return variableProvider ?? (variableProvider = this.GetService(typeof(IVariableProvider)) as IVariableProvider);
            }
        }
        
        /// <summary>
        /// Gets the KRC legacy interface.
        /// </summary>
        public ILegacyKRCInterface LegacyKRCInterface
        {
            get
            {
                if (legacyKRCInterface == null)
                {
                    // The "as" cast turns a service of the wrong type into null, so that case is
                    // reported as not found too.
                    legacyKRCInterface = this.GetService(typeof(ILegacyKRCInterface)) as ILegacyKRCInterface;

                    if (legacyKRCInterface == null)
                    {
                        throw new ServiceNotFoundException(nameof(ILegacyKRCInterface));
                    }
                }

                return legacyKRCInterface;
            }
        }

        /// <summary>
        /// Gets the provider of userkey barss
        /// </summary>
        public IUserkeyBarProvider UserkeyBarProvider
        {
            get
            {
                if (userkeyBarProvider == null)
                {
                    // The bar calls this from its lock and unlock signal handlers to show
                    // tooltips, so a missing provider only shows up when a signal turns true.
                    userkeyBarProvider = this.GetService(typeof(IUserkeyBarProvider)) as IUserkeyBarProvider;

                    if (userkeyBarProvider == null)
                    {
                        throw new ServiceNotFoundException(nameof(IUserkeyBarProvider));
                    }
                }

                return userkeyBarProvider;
            }
        }
        
        /// <summary>
        /// Gets the message service.
        /// </summary>
        public Messages Messages
        {
            get
            {
                if (this.messages is null)
                {
                    // The dialog, message and logbook services are not null-checked and are passed
                    // on as they come.
                    var dialogService = this.GetService(typeof(IDialogService)) as IDialogService;
                    var messageService = this.GetService(typeof(IMessageService)) as IMessageService;
                    var logBookService = this.GetService(typeof(ILogBookService)) as ILogBookService;
                    // Resources are looked up under the name "SmartFlexEffector", with this
                    // repository as the context.
                    var res = new ResourceProviderImpl("SmartFlexEffector", this);
                    this.messages = new Messages(new MessagesImpl(dialogService, messageService, logBookService, res));
                }

                return this.messages;
            }
        }
    }
}
