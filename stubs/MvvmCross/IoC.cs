// Stand-in for MvvmCross.IoC: a container with transient, singleton and lazy singleton
// registrations, building registered classes by constructor injection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace MvvmCross.IoC
{
    /// <summary>
    /// This interface carries only the members listed here, whereas the IMvxIoCProvider of
    /// MvvmCross also has members such as CanResolve and TryResolve.
    /// </summary>
    public interface IMvxIoCProvider
    {
        T Resolve<T>() where T : class;
        void RegisterType<TFrom, TTo>() where TFrom : class where TTo : class, TFrom;
        void RegisterType<TInterface>(Func<TInterface> constructor) where TInterface : class;
        void RegisterSingleton<TInterface>(TInterface theObject) where TInterface : class;
        void RegisterSingleton<TInterface>(Func<TInterface> theConstructor) where TInterface : class;
        object IoCConstruct(Type type);
    }

    public static class MvxIoCContainerExtensions
    {
        public static void LazyConstructAndRegisterSingleton<TInterface, TType>(this IMvxIoCProvider ioc)
            where TInterface : class where TType : class, TInterface
        {
            ioc.RegisterSingleton<TInterface>(() => (TInterface)ioc.IoCConstruct(typeof(TType)));
        }
    }

    public class MvxIoCContainer : IMvxIoCProvider
    {
        private readonly object _lock = new object();
        private readonly Dictionary<Type, Func<object>> _resolvers = new Dictionary<Type, Func<object>>();

        public T Resolve<T>() where T : class => (T)Resolve(typeof(T));

        public object Resolve(Type type)
        {
            Func<object> resolver;
            lock (_lock)
            {
                // Resolving a type that is not registered throws InvalidOperationException in this
                // stub, where the MvvmCross container throws its own MvxIoCResolveException.
                if (!_resolvers.TryGetValue(type, out resolver))
                    throw new InvalidOperationException($"Failed to resolve type {type.FullName}: it is not registered");
            }
            return resolver();
        }

        public void RegisterType<TFrom, TTo>() where TFrom : class where TTo : class, TFrom
            => Register(typeof(TFrom), () => IoCConstruct(typeof(TTo)));

        public void RegisterType<TInterface>(Func<TInterface> constructor) where TInterface : class
            => Register(typeof(TInterface), () => constructor());

        public void RegisterSingleton<TInterface>(TInterface theObject) where TInterface : class
            => Register(typeof(TInterface), () => theObject);

        public void RegisterSingleton<TInterface>(Func<TInterface> theConstructor) where TInterface : class
        {
            // Built on the first resolve and then kept; a failed build is retried on the next resolve.
            var gate = new object();
            TInterface instance = null;
            Register(typeof(TInterface), () =>
            {
                lock (gate)
                {
                    return instance ??= theConstructor();
                }
            });
        }

        /// <summary>
        /// Builds the type with its public constructor that has the most parameters the container
        /// can supply (a parameter with a default value may be left to its default).
        /// </summary>
        public object IoCConstruct(Type type)
        {
            foreach (var constructor in type.GetConstructors().OrderByDescending(c => c.GetParameters().Length))
            {
                var parameters = constructor.GetParameters();
                if (parameters.All(p => CanResolve(p.ParameterType) || p.HasDefaultValue))
                {
                    var values = parameters.Select(p => CanResolve(p.ParameterType) ? Resolve(p.ParameterType) : p.DefaultValue).ToArray();
                    try
                    {
                        return constructor.Invoke(values);
                    }
                    catch (TargetInvocationException ex) when (ex.InnerException != null)
                    {
                        System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                    }
                }
            }
            throw new InvalidOperationException($"Failed to construct {type.FullName}: no public constructor whose parameters are all registered");
        }

        private bool CanResolve(Type type)
        {
            lock (_lock)
            {
                return _resolvers.ContainsKey(type);
            }
        }

        private void Register(Type type, Func<object> resolver)
        {
            lock (_lock)
            {
                _resolvers[type] = resolver;
            }
        }
    }
}
