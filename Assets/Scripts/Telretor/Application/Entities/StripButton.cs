/*
 * Strip-shaped button whose shadow, foreground and strick colours switch between an active and an
 * inactive palette with its availability, which subclasses read through isAvailability. It
 * restores the position captured in Awake on enable, wobbles back to that position in Shake, and
 * pops in by scaling when shown.
 */
using DG.Tweening;
using UnityEngine;

using Telretor.Entities;

namespace Telretor.Application.Entities
{
public class StripButton : Button
{
	public Colors activeColors;
	public Colors unactiveColors;

	public Node shadow;
	public Node foreground;
    public Node strick;

	public Node highlightSpine;

    protected Vector3 defaultPosition;

	public bool isAvailability;

	protected virtual void Awake()
	{
		defaultPosition = GetPosition();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		SetPosition(defaultPosition);
	}

	protected override void OnPointerDown()
	{
		base.OnPointerDown();
		Events.OnDefaultButtonPointerDown();
	}

	protected override void OnPointerExit()
	{
		base.OnPointerExit();
		Events.OnDefaultButtonPointerUp();
	}

	protected override void OnPointerUp()
	{
		base.OnPointerUp();
		Events.OnDefaultButtonPointerUp();
	}

    public void SetAvailability(bool available)
    {
        SetColors(available ? activeColors : unactiveColors);

        // The highlight spine is optional; when present, it is shown only while the button is
        // available.
        highlightSpine?.gameObject.SetActive(available);

        isAvailability = available;
    }

    protected void SetColors(Colors colors)
    {
        shadow.SetColor(colors.shadowColor);
        foreground.SetColor(colors.foregroundColor);
        strick.SetColor(colors.strickColor);
    }

    public void Shake()
    {
        Events.OnDeniedPurchase();

        // The offsets -15, +30, -20 and +5 net to zero over 0.4 s. Stopping the tween by id and
        // resetting the position first keeps repeated shakes from drifting.
        StopTween("button.shake");

        SetPosition(defaultPosition);

        Sequence
        (
            MoveBy(0.1f, -15f, 0f, 0f, true).SetEase(Ease.InCubic), 
            MoveBy(0.1f, 30f, 0f, 0f, true).SetEase(Ease.InCubic), 
            MoveBy(0.1f, -20f, 0f, 0f, true).SetEase(Ease.InCubic), 
            MoveBy(0.1f, 5f, 0f, 0f, true).SetEase(Ease.InCubic)
        ).SetId("button.shake");
    }

    public virtual void ShowButton()
    {
        // Only a hidden button is activated and scaled from 0.1 to 1 over 0.2 s; calling this
        // while the button is shown does nothing.
        if (!gameObject.activeSelf)
        {
            Activate();

            AnimateShow();
        }
    }

	public virtual void HideButton()
	{
		Deactivate();
	}

	private void AnimateShow()
	{
		SetScale(0.1f);

		Sequence
		(
			Scale(0.2f, 1f).SetEase(Ease.OutSine)
		);
	}

    [System.Serializable]
    public struct Colors
    {
        public Color shadowColor;
        public Color foregroundColor;
        public Color strickColor;
    }
}
}
