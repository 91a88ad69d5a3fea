/*
 * On each enable, a crowd figure gets a random idle animation state and a random texture. The
 * texture is applied through a MaterialPropertyBlock, so the shared material itself is left
 * unchanged.
 */
using UnityEngine;
using Telretor;
using Telretor.Entities;
using Telretor.Application;
using Telretor.Application.Entities;

namespace Telretor.Application.Entities
{
    public class CrowdBot : Entity
    {
        Animator animator;
        Renderer renderer;
        MaterialPropertyBlock block;

        void Awake()
        {
            animator = GetComponent<Animator>();

            renderer = GetComponentInChildren<Renderer>();
            block = new MaterialPropertyBlock();
        }

        protected override void OnEnable()
        {
            // Integer Random.Range excludes its upper bound, so the animation index runs from 1 to
            // 7 and the texture index below from 1 to 5.
            int animationIndex = Random.Range(1, 8);
            animator.Play(string.Format("Idle_bot_{0}", animationIndex));

            int textureIndex = Random.Range(1, 6);
            Texture texture = Resources.Load(string.Format("Textures/Bots/ColorBot.{0}", textureIndex)) as Texture;
            renderer.GetPropertyBlock(block);
            block.SetTexture("_MainTex", texture);
            renderer.SetPropertyBlock(block);
        }


    }

}
