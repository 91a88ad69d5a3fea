/*
 * Raises the player-hit-box event when the attached Player character touches an object on the Box
 * layer, ignoring objects that carry this same component.
 */
#pragma warning disable IDE0005

using UnityEngine;

using Telretor.Entities;

namespace Telretor.Application.Entities
{

public class ColliderForBoxes : Node
{
  
    public Character character;

	void OnCollisionEnter(Collision collision)
    {
        string layerName = LayerMask.LayerToName(collision.gameObject.layer);
        bool isBox = (layerName == "Box");

        if(isBox && character!=null && character is Player && !collision.gameObject.GetComponent<ColliderForBoxes>())
        {
            Events.OnPlayerCollidedWithBox();
        }
    }

}

}
