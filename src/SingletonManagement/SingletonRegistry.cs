using System;
using System.Collections;

namespace Torrimex.Navsuite.SingletonManagement
{
    /// <summary>
    /// The stages of a singleton's creation.
    /// </summary>
    public enum InstantiationState
    {
        Instantiating,
        Instantiated
    }

    /// <summary>
    /// Records the instantiation state of each singleton type.
    /// </summary>
    public static class SingletonRegistry
    {
        private static readonly Hashtable _States = Hashtable.Synchronized(new Hashtable());

        /// <summary>
        /// Records the state that the singleton of the given type has reached.
        /// </summary>
        public static void SetInstantiationState(Type type, InstantiationState state)
        {
            _States[type] = state;
        }
    }
}
