/*
 * Merges the meshes of a box group's children into one mesh on the parent. The parent gets a
 * single renderer and a box collider sized to the merged bounds, and the children are hidden while
 * the merged version shows. The merge and component setup run only on the first enable, guarded by
 * isCombined, and every enable after that switches back to the merged state. Any collision
 * switches to the uncombined state, which disables the merged renderer and collider and
 * reactivates each child.
 */
using UnityEngine;
using Telretor.Entities;
using System.Collections.Generic;

namespace Telretor.Application.Entities
{
    public class BoxPreset : Entity
    {
        protected MeshFilter meshFilter;
        protected MeshRenderer meshRenderer;
        protected BoxCollider boxCollider;
        /// <summary>
        /// Set after the first enable's setup, so later enables reuse the merged mesh and the added
        /// components.
        /// </summary>
        protected bool isCombined;

        protected virtual void Awake()
        {
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            if (!isCombined)
            {
                // The components must exist first, because CombineMesh writes to meshFilter and
                // meshRenderer.
                AddComponents();
                CombineMesh();

                // The collider takes the merged mesh's local bounds, so one box covers every child
                // at once.
                boxCollider.size = meshFilter.mesh.bounds.size;
                boxCollider.center = meshFilter.mesh.bounds.center;

                isCombined = true;
            }

            SetCombined();
        }

        /// <summary>
        /// Each component is added only while its field is still null, so repeated calls never
        /// stack duplicates.
        /// </summary>
        protected void AddComponents()
        {
            if (meshFilter == null)
            {
                meshFilter = gameObject.AddComponent<MeshFilter>();
            }

            if (meshRenderer == null)
            {
                meshRenderer = gameObject.AddComponent<MeshRenderer>();
                meshRenderer.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
                meshRenderer.lightProbeUsage = UnityEngine.Rendering.LightProbeUsage.Off;
            }

            if (boxCollider == null)
            {
                boxCollider = gameObject.AddComponent<BoxCollider>();
            }
        }

        /// <summary>
        /// The children are deactivated because the merged mesh already draws their geometry.
        /// </summary>
        protected void SetCombined()
        {
            boxCollider.enabled = true;
            meshRenderer.enabled = true;

            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(false);
            }
        }

        protected void SetUncombined()
        {
            boxCollider.enabled = false;
            meshRenderer.enabled = false;

            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(true);
            }
        }

        public virtual void CombineMesh()
        {
            var filters = GetComponentsInChildren<MeshFilter>(true);
            // GetComponentsInChildren includes the parent's own filter, so a length of 1 leaves
            // nothing to merge.
            if (filters.Length <= 1) return;

            // The parent's filter comes first, which makes filters[1] the first child's filter.
            // All merged geometry is drawn with that child's single material.
            meshRenderer.material = filters[1].GetComponent<MeshRenderer>().sharedMaterial;
            var meshes = new List<CombineInstance>(filters.Length);

            for (int i = 0; i < filters.Length; i++)
            {
                // Skips the parent's own filter and any child with no mesh.
                if (filters[i].Equals(meshFilter)) continue;
                if (filters[i].sharedMesh == null) continue;

                var meshCombine = new CombineInstance();
                meshCombine.mesh = filters[i].sharedMesh;
                // Each mesh is placed by its child's local position, rotation and scale, which are
                // relative to that child's own parent.
                meshCombine.transform = Matrix4x4.TRS(filters[i].transform.localPosition,filters[i].transform.localRotation, filters[i].transform.localScale);
                 
                meshes.Add(meshCombine);
            }

            // A fresh Mesh receives the merged geometry, which leaves each child's sharedMesh
            // untouched.
            meshFilter.mesh = new Mesh();
            meshFilter.mesh.CombineMeshes(meshes.ToArray());
        }

        /// <summary>
        /// A collision with anything at all breaks the group back into its separate children.
        /// </summary>
        private void OnCollisionEnter(Collision collision)
        {
            SetUncombined();
        }
    }
}
