/*
 * Upgrade button shown in place of the coin button; it displays only the upgrade description, with
 * no price. It always acts as pressable: a press shrinks it to 0.9 and sinks the foreground's top
 * by 15, a release or exit undoes both, and a click pulses it to 1.1 and back. ActivateSpine
 * restarts its light and arrow spines together.
 */
using DG.Tweening;
using UnityEngine;

using Telretor.Entities;
using Telretor.Application.Managers;

namespace Telretor.Application.Entities
{
public class UpgradeRewardButton : StripButton
{
    readonly string spineIdleName = "Idle";

    public Text descriptionText;

    public UpgradeButtonSpine spineLight;
    public UpgradeButtonSpine spineArrow;

	protected override void OnEnable()
	{
		base.OnEnable();

		SetScale(1f);

        // Clears a sunk foreground offset left by a press that was interrupted by disabling.
        RectTransform foregroundRect = foreground.GetComponent<RectTransform>();
        foregroundRect.offsetMax = new Vector2(foregroundRect.offsetMax.x, 0f);
    }

	protected override void OnPointerClick()
	{
        StopTween("button.scale");

        Sequence
        (
            Scale(0.2f, 1.1f).SetEase(Ease.OutQuad),
            Scale(0.3f, 1.0f).SetEase(Ease.InOutQuad)
        );

        base.OnPointerClick();
    }

    protected override void OnPointerDown()
	{
		base.OnPointerDown();

        StopTween("button.scale");

        Sequence
        (
            Scale(0.1f, 0.9f).SetEase(Ease.InOutQuad)
        );

		MoveForegroundTop(-15f);
	}
	
	protected override void OnPointerUp()
	{
		AnimateUnHold();

		base.OnPointerUp();
	}

	protected override void OnPointerExit()
	{
		AnimateUnHold();

		base.OnPointerExit();
	}

	protected void AnimateUnHold()
	{
        StopTween("button.scale");

        Sequence
        (
            Scale(0.1f, 1f).SetEase(Ease.InOutQuad)
        ).SetId("button.scale");

        MoveForegroundTop();
    }

    protected virtual void MoveForegroundTop(float targetPosition = 0f)
    {
        RectTransform foregroundRect = foreground.GetComponent<RectTransform>();

        foreground.Sequence
        (
            foreground.Value(0.1f, foregroundRect.offsetMax.y, targetPosition, value => { foregroundRect.offsetMax = new Vector2(foregroundRect.offsetMax.x, value); } )
        );
    }

    public virtual void UpdateButtonInfo(int percentage, string description)
    {
        // Only the description changes; the availability colours from StripButton are not touched.
        descriptionText.SetData(description + " " + FormatManager.FormatNumberForButtons(percentage) + "%");
    }

    public void OnApplicationFocus(bool focus)
	{
		// On losing focus, the press is undone and both spines are resumed, with no availability
		// check.
		if (!focus)
		{
			SetScale(Vector3.one);
			AnimateUnHold();

            ResumeAnimations();
        }
    }

    protected virtual void ResumeAnimations()
    {
        spineArrow.ResumeAnimations();
        spineLight.ResumeAnimations();
    }

	public virtual void ActivateSpine()
    {
        spineLight.Reset();
        spineLight.StartAnimation(spineIdleName);

        spineArrow.Reset();
        spineArrow.StartAnimation(spineIdleName);
	}
}
}
