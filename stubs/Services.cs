// Stands in for the smartHMI SDK's view models, services, resources and tracing; it is not the real SDK.
// The smartHMI registers its services on a view model; here its part puts them into Services.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using BelneVel.Common.ResourceAccess;

namespace BelneVel.Common.ViewModel
{
    /// <summary>
    /// Base of the smartHMI's view models: gives them the host's services and texts.
    /// </summary>
    public class ViewModelBase
    {
        static ViewModelBase()
        {
            // the smartHMI (WPF) registers the pack: scheme at start, which the plug-ins' resource URIs use
            if (!UriParser.IsKnownScheme("pack"))
            {
                UriParser.Register(new GenericUriParser(GenericUriParserOptions.GenericAuthority), "pack", -1);
            }
        }

        /// <summary>
        /// Gets the services the host registered, by type.
        /// </summary>
        public IDictionary<Type, object> Services { get; } = new Dictionary<Type, object>();

        /// <summary>
        /// Gets the texts; a text's key stands for the text itself.
        /// </summary>
        public IIndexedResourceAccessor Resources { get; } = new KeyTexts();

        /// <summary>
        /// Gets the registered service of the type, or null when there is none.
        /// </summary>
        public object GetService(Type serviceType)
        {
            return Services.TryGetValue(serviceType, out object service) ? service : null;
        }

        private class KeyTexts : IIndexedResourceAccessor, IResourceIndexer
        {
            public IResourceIndexer Strings => this;

            public string this[string key] => key;
        }
    }
}

namespace BelneVel.Common.ResourceAccess
{
    /// <summary>
    /// Gives the texts of a plug-in.
    /// </summary>
    public interface IIndexedResourceAccessor
    {
        /// <summary>
        /// Gets the texts by key.
        /// </summary>
        IResourceIndexer Strings { get; }
    }

    /// <summary>
    /// Gives resources by key.
    /// </summary>
    public interface IResourceIndexer
    {
        /// <summary>
        /// Gets the resource of the key.
        /// </summary>
        string this[string key] { get; }
    }
}

namespace BelneVel.Common.Tracing
{
    /// <summary>
    /// A trace source that writes exceptions.
    /// </summary>
    public class PrettyTraceSource : TraceSource
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PrettyTraceSource"/> class.
        /// </summary>
        public PrettyTraceSource(string name) : base(name)
        {
        }

        /// <summary>
        /// Writes the exception, as an error or as a warning.
        /// </summary>
        public void WriteException(Exception exception, bool isError)
        {
            TraceEvent(isError ? TraceEventType.Error : TraceEventType.Warning, 0, exception.ToString());
        }
    }

    /// <summary>
    /// Makes the trace sources.
    /// </summary>
    public static class TraceSourceFactory
    {
        /// <summary>
        /// Gets the trace source of the name.
        /// </summary>
        public static PrettyTraceSource GetSource(string name)
        {
            return new PrettyTraceSource(name);
        }
    }
}

namespace BelneVel.Common.ApplicationServices.Dialogs
{
    /// <summary>
    /// The smartHMI's dialog service.
    /// </summary>
    public interface IDialogService
    {
    }
}

namespace BelneVel.Common.ApplicationServices.Messaging
{
    /// <summary>
    /// The smartHMI's message service.
    /// </summary>
    public interface IMessageService
    {
    }

    /// <summary>
    /// The smartHMI's log book.
    /// </summary>
    public interface ILogBookService
    {
    }
}

namespace BelneVel.Common.ApplicationServices.Interfaces.VariableProvider
{
    /// <summary>
    /// The smartHMI's access to variables.
    /// </summary>
    public interface IVariableProvider
    {
    }
}

namespace Ade.Components
{
    /// <summary>
    /// Thrown when a needed service is not registered.
    /// </summary>
    public class ServiceNotFoundException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceNotFoundException"/> class.
        /// </summary>
        public ServiceNotFoundException(string serviceName) : base("The service " + serviceName + " is not registered.")
        {
        }
    }
}
