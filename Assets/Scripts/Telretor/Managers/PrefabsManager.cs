/*
 * Clones the Resources prefab at Prefabs/ plus the type's simple name, so each Node type needs a
 * prefab named after its class.
 */
using UnityEngine;

using Telretor.Entities;

namespace Telretor.Managers
{
    public static class PrefabsManager
    {
        public static T Instantiate<T>() where T : Node
        {
            return Object.Instantiate(Resources.Load<T>("Prefabs/" + typeof(T).Name));
        }
    }
}
