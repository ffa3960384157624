// Stand-in for the DryIoc package (not served here): a small working container with the members
// Ioc.cs calls: Register, RegisterDelegate, Reuse.Singleton, constructor injection, Resolve,
// UseInstance and Rules.Default.WithUseInterpretation.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace DryIoc
{
    public interface IResolver
    {
        object Resolve(Type serviceType);
    }

    public sealed class Rules
    {
        public static readonly Rules Default = new Rules();

        /// <summary>
        /// Returns these same rules unchanged; DryIoc returns new rules that interpret rather than
        /// compile.
        /// </summary>
        public Rules WithUseInterpretation() => this;
    }

    public sealed class Reuse
    {
        public static readonly Reuse Singleton = new Reuse();
        /// <summary>
        /// Null here, which Add treats as transient; DryIoc's Transient is a non-null reuse object.
        /// </summary>
        public static readonly Reuse Transient = null;
    }

    public class Container : IResolver
    {
        private sealed class Registration
        {
            public Func<IResolver, object> Factory;
            public bool IsSingleton;
            public bool HasInstance;
            public object Instance;
        }

        private readonly Dictionary<Type, Registration> _registrations = new Dictionary<Type, Registration>();
        private readonly object _lock = new object();

        public Container() : this(Rules.Default)
        {
        }

        public Container(Rules rules)
        {
        }

        public void Register<TService, TImplementation>(Reuse reuse = null) where TImplementation : TService
        {
            Add(typeof(TService), r => Construct(typeof(TImplementation)), reuse);
        }

        public void Register<TService>(Reuse reuse = null)
        {
            Add(typeof(TService), r => Construct(typeof(TService)), reuse);
        }

        public void RegisterDelegate<TService>(Func<IResolver, TService> factory, Reuse reuse = null)
        {
            Add(typeof(TService), r => factory(r), reuse);
        }

        public void UseInstance(Type serviceType, object instance)
        {
            lock (_lock)
            {
                _registrations[serviceType] = new Registration { IsSingleton = true, HasInstance = true, Instance = instance };
            }
        }

        public T Resolve<T>() => (T)Resolve(typeof(T));

        public object Resolve(Type serviceType)
        {
            Registration registration;
            lock (_lock)
            {
                _registrations.TryGetValue(serviceType, out registration);
            }
            if (registration == null)
            {
                if (serviceType.IsAbstract || serviceType.IsInterface)
                {
                    throw new InvalidOperationException($"Unable to resolve {serviceType.FullName}: it is not registered.");
                }
                // Builds unregistered concrete types; DryIoc's default rules throw for an
                // unregistered service.
                return Construct(serviceType);
            }
            if (!registration.IsSingleton)
            {
                return registration.Factory(this);
            }
            lock (registration)
            {
                if (!registration.HasInstance)
                {
                    registration.Instance = registration.Factory(this);
                    registration.HasInstance = true;
                }
                return registration.Instance;
            }
        }

        private void Add(Type serviceType, Func<IResolver, object> factory, Reuse reuse)
        {
            lock (_lock)
            {
                _registrations[serviceType] = new Registration { Factory = factory, IsSingleton = reuse != null };
            }
        }

        private object Construct(Type implementationType)
        {
            // Takes the public constructor with most parameters; DryIoc by default throws when
            // there is more than one.
            var constructor = implementationType.GetConstructors(BindingFlags.Public | BindingFlags.Instance)
                .OrderByDescending(c => c.GetParameters().Length)
                .First();
            var arguments = constructor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray();
            return constructor.Invoke(arguments);
        }
    }
}
