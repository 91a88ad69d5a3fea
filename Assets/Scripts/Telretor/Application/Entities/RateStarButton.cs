/*
 * Rating star that swaps between an active and an inactive sprite. Enabling resets it to full
 * scale and inactive, and pressing stops its tweens.
 */
using UnityEngine;
using DG.Tweening;



namespace Telretor.Application.Entities
{
public class RateStarButton : ExtendedButton
{
	[Space]
	public Sprite activeSprite;
	public Sprite inActiveSprite;

	private string scaleTweenName = "scale";
	private bool isActive;

	public bool GetActivation()
	{
		return isActive;
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		SetScale(1f);

		SetButtonActivation(false);
	}

	protected override void OnPointerDown()
	{
		base.OnPointerDown();
		StopTweens();
	}

	public void ScaleAnimation()
	{
		// Only an inactive star pulses, scaling to 1.3 and back to 1 over 0.3 s.
		if (!isActive)
		{
			Sequence
		   (
				Scale(0.15f, 1.3f),
				Scale(0.15f, 1f)
		   );
		}
	}

	public void SetButtonActivation(bool active)
	{
		isActive = active;
		if (active)
		{
			SetSprite(activeSprite);
		}
		else
		{
			SetSprite(inActiveSprite);
		}
	}
}

}
