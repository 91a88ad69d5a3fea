/*
 * A pooled level piece that static-batches its child renderers in Awake, leaving out those on the
 * Box and Pickups layers. It then measures the world bounds of all renderers and sets a height of
 * 0.18 and a uniform scale of 0.6. GetLength reports the z extent of those bounds times the
 * current z scale.
 */
using Telretor.Application.Managers;
using UnityEngine;
using Telretor.Entities;

namespace Telretor.Application.Entities
{
    public class GenerationItem : Element,IPoolable
    {
        public bool isSpawnNearFinishRestricted;

        protected Bounds bounds;

        protected virtual void Awake()
        {
            Combine();
            // Bounds are taken before SetScale, so GetLength multiplies by the scale afterwards: a
            // piece 10 units deep at scale 1 reports 6 at scale 0.6.
            CalculateBounds();

            SetPositionY(0.18f);
            SetScale(0.6f);
        }

        protected virtual void CalculateBounds()
        {
            var renderers = GetComponentsInChildren<Renderer>();
            // Seeding from the first renderer keeps a default Bounds from pulling in the origin.
            // With no renderers, bounds stays zero and the length is 0.
            if (renderers.Length > 0) bounds = renderers[0].bounds;
            foreach (Renderer renderer in renderers)
            {
                bounds.Encapsulate(renderer.bounds);
            }
        }

        public override float GetLength()
        {
            return bounds.size.z * GetScaleZ();
        }

        public virtual void Combine()
        {
            var renderers = GetComponentsInChildren<Renderer>();
            System.Collections.Generic.List<GameObject> meshesToCombine = new System.Collections.Generic.List<GameObject>();

            foreach (var renderer in renderers)
            {
                // Box and Pickups objects are left out, because statically batched objects can no
                // longer be moved.
                if (
                    renderer.gameObject.layer != LayerMask.NameToLayer("Box") &&
                    renderer.gameObject.layer != LayerMask.NameToLayer("Pickups")
                    )
                {
                    meshesToCombine.Add(renderer.gameObject);
                }
            }

            StaticBatchingUtility.Combine(meshesToCombine.ToArray(), gameObject);
        }

        /// <summary>
        /// Reports a starting count of 2 to the pool.
        /// </summary>
        public override int GetPoolStartElementsCount()
        {
            return 2;
        }

    }
}
