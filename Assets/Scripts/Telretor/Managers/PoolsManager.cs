/*
 * Lazily maps each Node type to its Pool, so the first use of a type builds that pool and its
 * starting instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Telretor.Entities;

namespace Telretor.Managers
{
    public static class PoolsManager
    {
        private static readonly Dictionary<Type, Pool> pools = new Dictionary<Type, Pool>();

        public static T CreateElement<T>() where T : Node
        {
            return (T) CreateElement(typeof(T));
        }

        public static Node CreateElement(Type type)
        {
            return GetPool(type).Create();
        }

        public static Pool GetPool<T>() where T : Node
        {
            return GetPool(typeof(T));
        }

        private static Pool GetPool(Type type)
        {
            if (pools.TryGetValue(type, out var pool) == false)
            {
                pool = pools[type] = new Pool(type);
            }

            return pool;
        }

        public static IEnumerable<Pool> GetPools<T>() where T : Node
        {
            // Scans T's assembly for concrete subclasses so that every one gets a pool. T is not
            // its own subclass, so it is returned only if it was already pooled.
            foreach (var type in typeof(T).Assembly.GetTypes().Where(type => type.IsSubclassOf(typeof(T)) && type.IsAbstract == false))
            {
                GetPool(type);
            }

            return pools.Values.Where(pool => typeof(T).IsAssignableFrom(pool.type)).ToList();
        }

        public static IEnumerable<T> GetPoolActiveElements<T>() where T : Node
        {
            // Covers the exact type T only, since elements of subclasses sit in other pools. It
            // creates T's pool if none exists yet.
            return GetPool<T>().GetActiveElements().Cast<T>().ToList();
        }

        public static IEnumerable<T> GetPoolsActiveElements<T>() where T : Node
        {
            // Spans every existing pool whose type is T or derives from it, but does not create
            // missing pools.
            return pools.Values.Where(pool => typeof(T).IsAssignableFrom(pool.type)).SelectMany(pool => pool.GetActiveElements()).Cast<T>().ToList();
        }
    }
}
