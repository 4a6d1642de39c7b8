// Stand-in for the TinyIoC container (not served by any registry here): only the members the app calls.
using System;
using System.Linq;
using System.Reflection;

namespace TinyIoC
{
    /// <summary>
    /// Named parameters handed to a factory registration.
    /// </summary>
    public sealed class NamedParameterOverloads : System.Collections.Generic.Dictionary<string, object>
    {
        public static NamedParameterOverloads Default { get { return new NamedParameterOverloads(); } }
    }

    public class TinyIoCResolutionException : Exception
    {
        public TinyIoCResolutionException(Type oType)
            : base("Unable to resolve type: " + oType.FullName)
        {
        }

        public TinyIoCResolutionException(Type oType, Exception oInnerException)
            : base("Unable to resolve type: " + oType.FullName, oInnerException)
        {
        }
    }

    /// <summary>
    /// Container of registrations keyed by type and name. An instance registration returns that
    /// instance, a factory runs at each resolve, a type registration builds through the public
    /// constructor (one instance when singleton, a new one each time otherwise), an unregistered
    /// concrete class is built each time, and an unregistered interface or abstract class throws.
    /// </summary>
    public sealed class TinyIoCContainer : IDisposable
    {
        private readonly SafeDictionary<string, Registration> m_oRegistrations = new SafeDictionary<string, Registration>();

        public static TinyIoCContainer Current { get; } = new TinyIoCContainer();

        public sealed class RegisterOptions
        {
            private readonly Registration m_oRegistration;

            internal RegisterOptions(Registration oRegistration)
            {
                m_oRegistration = oRegistration;
            }

            /// <summary>
            /// Sets a flag only: on a factory registration Resolve still runs the factory at every
            /// call, while TinyIoC refuses to make a factory registration a singleton and throws a
            /// registration exception.
            /// </summary>
            public RegisterOptions AsSingleton()
            {
                m_oRegistration.Singleton = true;
                return this;
            }

            public RegisterOptions AsMultiInstance()
            {
                m_oRegistration.Singleton = false;
                m_oRegistration.Instance = null;
                return this;
            }
        }

        internal sealed class Registration
        {
            public Type ImplementationType;
            public Func<TinyIoCContainer, NamedParameterOverloads, object> Factory;
            public object Instance;
            public bool Singleton;
            public readonly object Padlock = new object();
        }

        public RegisterOptions Register<RegisterType>(RegisterType instance) where RegisterType : class
        {
            return Register<RegisterType>(instance, string.Empty);
        }

        public RegisterOptions Register<RegisterType>(RegisterType instance, string name) where RegisterType : class
        {
            return Add(typeof(RegisterType), name, new Registration { Instance = instance, Singleton = true });
        }

        public RegisterOptions Register<RegisterType>(Func<TinyIoCContainer, NamedParameterOverloads, RegisterType> factory) where RegisterType : class
        {
            return Add(typeof(RegisterType), string.Empty, new Registration { Factory = (c, p) => factory(c, p) });
        }

        public RegisterOptions Register<RegisterType>() where RegisterType : class
        {
            return Register<RegisterType, RegisterType>();
        }

        public RegisterOptions Register<RegisterType, RegisterImplementation>()
            where RegisterType : class
            where RegisterImplementation : class, RegisterType
        {
            // An interface or abstract class defaults to one instance, a concrete class to a new one
            // each time; AsSingleton and AsMultiInstance choose otherwise.
            return Add(typeof(RegisterType), string.Empty, new Registration
            {
                ImplementationType = typeof(RegisterImplementation),
                Singleton = typeof(RegisterType).IsInterface || typeof(RegisterType).IsAbstract
            });
        }

        public RegisterOptions Register<RegisterType, RegisterImplementation>(string name)
            where RegisterType : class
            where RegisterImplementation : class, RegisterType
        {
            // Named type registrations are always multi-instance here, even for an interface or
            // abstract class; TinyIoC gives a named registration the same default as an unnamed
            // one, a singleton for those types.
            return Add(typeof(RegisterType), name, new Registration { ImplementationType = typeof(RegisterImplementation) });
        }

        public ResolveType Resolve<ResolveType>() where ResolveType : class
        {
            return (ResolveType)Resolve(typeof(ResolveType), string.Empty);
        }

        public ResolveType Resolve<ResolveType>(string name) where ResolveType : class
        {
            return (ResolveType)Resolve(typeof(ResolveType), name);
        }

        private RegisterOptions Add(Type oType, string sName, Registration oRegistration)
        {
            m_oRegistrations[Key(oType, sName)] = oRegistration;
            return new RegisterOptions(oRegistration);
        }

        private object Resolve(Type oType, string sName)
        {
            Registration oRegistration;
            if (m_oRegistrations.TryGetValue(Key(oType, sName ?? string.Empty), out oRegistration) == false)
            {
                if (string.IsNullOrEmpty(sName) == false || oType.IsInterface || oType.IsAbstract)
                    throw new TinyIoCResolutionException(oType);

                return Construct(oType);
            }

            if (oRegistration.Factory != null)
                return oRegistration.Factory(this, NamedParameterOverloads.Default);

            if (oRegistration.Singleton == false)
                return Construct(oRegistration.ImplementationType);

            lock (oRegistration.Padlock)
            {
                if (oRegistration.Instance == null)
                    oRegistration.Instance = Construct(oRegistration.ImplementationType);

                return oRegistration.Instance;
            }
        }

        /// <summary>
        /// Builds through the public constructor with the most parameters that can all be resolved.
        /// </summary>
        private object Construct(Type oType)
        {
            ConstructorInfo[] oConstructors = oType.GetConstructors().OrderByDescending(c => c.GetParameters().Length).ToArray();
            Exception oLastError = null;

            foreach (ConstructorInfo oConstructor in oConstructors)
            {
                try
                {
                    object[] oArguments = oConstructor.GetParameters().Select(p => Resolve(p.ParameterType, string.Empty)).ToArray();
                    return oConstructor.Invoke(oArguments);
                }
                catch (Exception oException)
                {
                    oLastError = oException;
                }
            }

            throw new TinyIoCResolutionException(oType, oLastError);
        }

        private static string Key(Type oType, string sName)
        {
            return oType.AssemblyQualifiedName + "|" + sName;
        }

        public void Dispose()
        {
            m_oRegistrations.Dispose();
        }
    }
}
