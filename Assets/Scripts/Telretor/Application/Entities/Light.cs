/*
 * Node that caches the Light component on its own object into dirLight during Awake.
 */
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class Light : Telretor.Entities.Node
    {
        public UnityEngine.Light dirLight;

        void Awake()
        {
            dirLight = GetComponent<UnityEngine.Light>();

        }
    }

}
