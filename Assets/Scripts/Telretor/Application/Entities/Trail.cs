/*
 * A pooled trail whose colour is set through a material property block on its renderer. OnCreate
 * resets _Color to white, SetColor writes any other colour the same way, and ClearTrail removes
 * the trail renderer's existing points.
 */
using UnityEngine;
using Telretor.Entities;

namespace Telretor.Application.Entities
{
    public class Trail : Element, IPoolable
    {
        protected MaterialPropertyBlock mpBlock;

        protected virtual void Awake()
        {
            mpBlock = new MaterialPropertyBlock();
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            mpBlock.SetColor("_Color", Color.white);
            GetComponent<Renderer>().SetPropertyBlock(mpBlock);
        }

        public override void SetColor(Color color)
        {
            mpBlock.SetColor("_Color", color);
            GetComponent<Renderer>().SetPropertyBlock(mpBlock);
        }

        public void ClearTrail()
        {
            GetComponent<TrailRenderer>().Clear();
        }
    }
}
