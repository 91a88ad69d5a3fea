/*
 * Probes the ground under a character at one point. Each frame it copies the character's X and
 * pitch, casts a short ray down against the ground, boost-platform and trampoline layers, and
 * refreshes the surface flags. Switching between grounded and airborne calls OnGrounded or
 * OnFallen, which also tint the point red or green. SetCharacter must be called before the first
 * Update, because creation and destruction clear the character.
 */
#pragma warning disable IDE0005
using UnityEngine;

using Telretor.Entities;

namespace Telretor.Application.Entities
{

public class Point : Entity, IPoolable
{

	protected Character                 character;

    protected bool                      isGrounded;
    protected bool                      isOnPlatform;
    protected bool                      isOnFlatBoostPlatform;
    protected bool                      isOnTrampoline;

    Trampoline.Type                     lastTrampolineType;

	protected override void OnCreate()
	{
		base.OnCreate();

		character = null;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		character = null;
	}
    
	public virtual void OnGrounded()
	{
		isGrounded = true;
		SetColor(Color.red);
    }

	public virtual void OnFallen()
	{
		isGrounded = false;
        SetColor(Color.green);
    }
    
    public virtual Trampoline.Type GetLastTrampolineType()
    {
        return lastTrampolineType;
    }
    
    public virtual bool IsGrounded()
	{
		return isGrounded;
	}

	public virtual bool IsOnTrampoline()
	{
		return isOnTrampoline;
	}

    public virtual bool IsOnPlatform()
    {
        return isOnPlatform;
    }

    public virtual bool IsOnFlatBoostPlatform()
    {
        return isOnFlatBoostPlatform;
    }

	public virtual void SetCharacter(Character character)
	{
		this.character = character;
	}

    /// <summary>
    /// Reach of the probe below the point itself; the ray starts 1.2 above, so it covers 1.3 units.
    /// </summary>
    float   pointDistance   = 0.1f;

    protected virtual void UpdatePosition()
    {
        SetPositionX(character.GetPositionX());
    }

    protected virtual void UpdateRotation()
    {
        SetRotationX(character.GetRotationX());
    }

    protected virtual void Update()
	{
        UpdatePosition();
        UpdateRotation();

        // The surface flags describe only the current frame, so they are cleared before each cast.
        isOnPlatform                = false;
        isOnTrampoline              = false;
        isOnFlatBoostPlatform       = false;

        float originDistance        = 1.2f;

        Ray ray                     = new Ray(transform.position + Vector3.up * originDistance, Vector3.down);
        float maxDistance           = originDistance + pointDistance;

        if (Physics.Raycast(ray, out var hit, maxDistance, LayerMask.GetMask("BoostPlatform", "Trampoline", "Ground")))
		{
            if(hit.transform.gameObject.layer == LayerMask.NameToLayer("BoostPlatform"))
            {
                isOnPlatform = true;

                if(hit.transform.gameObject.CompareTag("FlatBoost"))
                {
                    isOnFlatBoostPlatform = true;
                }
            }

            if (hit.transform.gameObject.layer == LayerMask.NameToLayer("Trampoline"))
            {
                isOnTrampoline = true;

                if(hit.collider.GetComponentInParent<Trampoline>())
                {
                    // Kept after leaving the trampoline, so it reports the most recent one
                    // touched.
                    lastTrampolineType = hit.collider.GetComponentInParent<Trampoline>().trampolineType;
                }
            }

            if(!isGrounded)
			{
				OnGrounded();
			}

            // Example: hit at y 2, vertical velocity 0 and the point at y 2.03 give 2.03 < 2.05,
            // so the point snaps to 2; at 2.08 it stays unless speed factor is below 0.5. A
            // vertical velocity of 0.05 or more always snaps.
            bool fallCheck = character.verticalVelocity < 0.05f ? GetPositionY() < hit.point.y + pointDistance * 0.5f : true;

            if (character.GetSpeedFactor() < 0.5f || fallCheck)
			{    
                SetPositionY(hit.point.y);
            }
		}
		else
		{
			if(isGrounded)
			{
				OnFallen();
			}
		}

	}

}

}
