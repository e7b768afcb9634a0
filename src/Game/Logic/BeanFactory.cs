using System;
using System.Collections.Generic;

namespace Game.Logic
{
    /// <summary>
    /// Holds one instance of each bean type, built on the first request. A bean is kept before it
    /// is initialised, so beans that ask for each other while initialising get the same instances.
    /// </summary>
    public class BeanFactory
    {
        private static IDictionary<Type, object> beans = new Dictionary<Type, object>();
        private static IDictionary<Type, Type> types = new Dictionary<Type, Type>();

        /// <summary>
        /// Drops every bean and registration, so the next scene builds its own.
        /// </summary>
        public static void Reset()
        {
            beans = new Dictionary<Type, object>();
            types = new Dictionary<Type, Type>();
        }

        /// <summary>
        /// The bean asked for as T is built as TImpl, such as an interface's implementation.
        /// </summary>
        public static void Register<T, TImpl>() where TImpl : T
        {
            types[typeof(T)] = typeof(TImpl);
        }

        public static T GetBean<T>()
        {
            Type type = typeof(T);
            if (beans.ContainsKey(type))
            {
                return (T)beans[type];
            }
            object bean = Activator.CreateInstance(types.ContainsKey(type) ? types[type] : type);
            beans[type] = bean;
            if (bean is IInitialize)
            {
                ((IInitialize)bean).Initialize();
            }
            return (T)bean;
        }
    }
}
