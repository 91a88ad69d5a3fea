/*
 * Gives a character a separate pooled physics body that follows it every frame and hands
 * collisions back to it. The collider is switched on by the game-state event and off by the finish
 * event or the bound character's crash. BindToCharacter must run before the first Update.
 */
#pragma warning disable IDE0005
using UnityEngine;

using Telretor.Entities;

namespace Telretor.Application.Entities
{

public class CharacterCollider : Entity, IPoolable
{

	public Character        character;
	public Collider         collider;
	public Rigidbody        rigidbody;

	public override void Subscribe()
	{
		base.Subscribe();

		Events.GameState   += OnGameState;
		Events.FinishState += OnFinishState;
	}

	public override void Unsubscribe()
	{
		base.Unsubscribe();

		Events.GameState   -= OnGameState;
		Events.FinishState -= OnFinishState;
	}

	protected void CharacterSubscribe()
	{
		character.stateCrash += OnStateCrash;
	}

	protected void OnGameState()
	{
		collider.enabled = true;
	}

	protected void OnStateCrash()
	{
		collider.enabled = false;
	}

	protected void OnFinishState()
	{
		collider.enabled = false;
	}

	public void BindToCharacter(Character character)
	{
		// Detaches from the previous character first, so a rebound collider answers only its
		// current character's crash.
		if (this.character != null)
			this.character.stateCrash -= OnStateCrash;

		this.character = character;

		CharacterSubscribe();

        SetPosition(character.GetPosition());
	}

	protected void Update()
	{
		rigidbody.MovePosition(character.transform.position);
	}

	protected void OnCollisionEnter(Collision collision)
	{
		character.OnCollisionEnter(collision);
	}

}

}
