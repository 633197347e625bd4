using System;
using System.Collections.Concurrent;

namespace Shared.Core.Helper
{
    /// <summary>
    /// Shared services: one instance per type, made by the first caller's factory.
    /// </summary>
    public static class FServices
    {
        private static readonly ConcurrentDictionary<Type, Lazy<object>> Services = new ConcurrentDictionary<Type, Lazy<object>>();

        /// <summary>
        /// Returns the shared instance of T; the first call creates it and hands it to cbCreated.
        /// </summary>
        public static T GetService<T>(Func<T> factory, Action<T> cbCreated) where T : class
        {
            return (T)Services.GetOrAdd(typeof(T), type => new Lazy<object>(() =>
            {
                T service = factory();
                cbCreated?.Invoke(service);
                return service;
            })).Value;
        }
    }
}
