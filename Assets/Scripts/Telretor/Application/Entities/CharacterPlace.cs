/*
 * Shows a character's current race place on a text label that faces the camera. Awake takes the
 * character from the parent hierarchy and the camera from CameraManager. While the character is in
 * its Normal state, each frame recreates the label, rewrites the place and copies the camera
 * rotation; in any other state it removes the label. The text is blanked on creation and on the
 * reset event.
 */
#pragma warning disable IDE0005
using UnityEngine;

using Telretor.Entities;
using Telretor.Managers;
using Telretor.Application.Managers;

namespace Telretor.Application.Entities
{

public class CharacterPlace : Entity
{

	public Text             text;

	protected Character     character;
	protected Transform     cameraTransform;

	protected virtual void Awake()
	{

		character       = GetComponentInParent<Character>();
		cameraTransform = CameraManager.camera.GetCamera().transform;
	}

	public override void Subscribe()
	{
		Events.Reset += OnReset;
	}

	public override void Unsubscribe()
	{
		Events.Reset -= OnReset;
	}

	protected override void OnCreate()
	{
		base.OnCreate();

		ResetText();
	}

	protected virtual void OnReset()
	{
		ResetText();
	}

	protected virtual void ResetText()
	{
		text.SetText("");
	}

	protected virtual void UpdatePlace()
	{
		int currentPlace = CharactersManager.GetCharacterPlace(character);
		
		text.SetText(currentPlace.ToString() + Math.Position(currentPlace));
	}

	protected virtual void UpdateRotation()
	{
		text.transform.rotation = cameraTransform.rotation;
	}

	protected virtual void Update()
	{
		if (character.GetState() == Character.State.Normal)
		{
			text.Create();

			UpdatePlace();
			UpdateRotation();
		}
		else
		{
			text.Destroy();
		}
	}

}

}
