/*
 * Renders a bike skin to a texture: it activates the node, skins the bike model and renders the
 * camera once into a new 512x512 RenderTexture with a 24-bit depth buffer, then deactivates the
 * node and returns that texture.
 */
using UnityEngine;
using UnityEngine.UI;

using Telretor.Entities;
using Telretor.Application.Managers;

namespace Telretor.Application.Entities
{
public class BikeImgDrawer : Node
{
    public UnityEngine.Camera camera;
    public BikeBase bike;

    public RenderTexture GetTexture(ItemsManager.BikeData bikeData)
    {
        Activate();

        bike.SetSkin(bikeData);
        camera.targetTexture = new RenderTexture(512, 512, 24, RenderTextureFormat.Default);
        camera.Render();

        Deactivate();
        return camera.targetTexture;
    }
}
}
