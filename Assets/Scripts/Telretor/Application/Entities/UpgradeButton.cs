/*
 * Coin-priced upgrade button. UpdateButtonInfo fills in the price and description and marks the
 * button available when coins cover the price, which sets its colours. Pressing shrinks it to 0.9
 * and, when available, sinks the foreground's top edge by 15; releasing or leaving undoes both. A
 * click pulses it only when available. The main spine idles only while the button is available,
 * but the light spine always does.
 */
using DG.Tweening;
using UnityEngine;

using Telretor.Entities;
using Telretor.Application.Managers;

namespace Telretor.Application.Entities
{
public class UpgradeButton : StripButton
{
    readonly string foregroundSequenceName = "foreground.changeColor";
    readonly string spineIdleName = "Idle";

	public ShadowText priceText;
	public Text descriptionText;

	public Sprite activeCoin;
	public Sprite unactiveCoin;

	public Color activeDescriptionColor;
	public Color unactiveDescriptionColor;

	public UpgradeButtonSpine spine;
	public UpgradeButtonSpine spineLight;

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
		if (isAvailability)
		{
            // The scale tweens here share the button.scale id, so each press, release or click
            // stops the one before it instead of stacking.
            StopTween("button.scale");

			Sequence
            (
				Scale(0.2f, 1.1f).SetEase(Ease.OutQuad),
				Scale(0.3f, 1.0f).SetEase(Ease.InOutQuad)
            ).SetId("button.scale");
		}
		else
		{
			AnimateUnHold();
		}

        base.OnPointerClick();
	}

	protected override void OnPointerDown()
	{
		base.OnPointerDown();

        StopTween("button.scale");

        Sequence
        (
            Scale(0.1f, 0.9f).SetEase(Ease.InOutQuad)
        ).SetId("button.scale");

		if (isAvailability)
		{
			MoveForegroundTop(-15f);
		}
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
    
    public virtual void UpdateButtonInfo(int price, int percentage, string description)
	{
        // A price of 0 shows FREE. The button is available when coins >= price: with 120 coins, a
        // price of 150 greys it out and a price of 100 leaves it active.
        string priceString = price == 0 ? "FREE" : FormatManager.FormatNumberForButtons(price);
        priceText.SetText(priceString);

        // For example, description "Speed" with percentage 10 gives "Speed " followed by the
        // formatted 10 and "%".
        descriptionText.SetData(description + " " + FormatManager.FormatNumberForButtons(percentage) + "%");

		UpdateButton(CounterManager.values.coins >= price);
	}

	protected virtual void UpdateButton(bool state)
    {
		SetAvailability(state);

		UpdateTextsColor(state);
	}
    
    protected virtual void UpdateTextsColor(bool state)
    {
        descriptionText.SetColor(state ? activeDescriptionColor : unactiveDescriptionColor);
    }

	public void OnApplicationFocus(bool focus)
	{
		// On losing focus, any half-finished press is undone and the colours are reapplied. The
		// spines are resumed if the button is available, and otherwise stopped and reset.
		if (!focus)
		{
			SetScale(Vector3.one);
			UpdateButton(isAvailability);
			AnimateUnHold();

            if(isAvailability)
            {
                ResumeAnimations();
            }
            else
            {
                StopSpines();
            }
		}
	}

	public virtual void ActivateSpine()
    {
        // The main spine idles only for an available button; the light spine restarts either way.
        if(isAvailability)
        {
            spine.Reset();
            spine.StartAnimation(spineIdleName);
        }

        spineLight.Reset();
        spineLight.StartAnimation(spineIdleName);
	}

    protected virtual void PauseSpines()
    {
        spine.PauseAnimations();
        spineLight.PauseAnimations();
    }

    protected virtual void ResumeAnimations()
    {
        spine.ResumeAnimations();
        spineLight.ResumeAnimations();
    }

    protected virtual void StopSpines()
    {
        spine.StopAnimations();
        spine.Reset();

        spineLight.StopAnimations();
        spineLight.Reset();
    }
}
}
