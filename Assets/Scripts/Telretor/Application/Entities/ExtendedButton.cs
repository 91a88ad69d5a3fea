/*
 * Common button behaviour: pointer down and up raise the default button events. The button keeps a
 * resting position, captured in Awake, which OnEnable restores and which Shake returns to after
 * its wobble.
 */
using DG.Tweening;
using UnityEngine;
using Telretor.Entities;

namespace Telretor.Application.Entities
{
public class ExtendedButton : Button
{
	protected const string shakeTweenName = "button.shake";

    /// <summary>
    /// Set on press and cleared on release or exit, so a press that leaves the button and is then
    /// released raises the up event only once.
    /// </summary>
    protected bool isOverButton;
	protected Vector3 defaultPosition;

	protected virtual void Awake()
	{
		ResetDefaultPosition();
	}

    protected override void OnEnable()
    {
        base.OnEnable();

        SetPosition(defaultPosition);
    }

    protected override void OnPointerDown()
    {
        base.OnPointerDown();

        isOverButton = true;
        ButtonDown();
    }

    protected override void OnPointerUp()
    {
        base.OnPointerUp();

        if (isOverButton)
        {
             ButtonUp();
        }

        isOverButton = false;
    }

    protected override void OnPointerExit()
    {
        base.OnPointerExit();

        if (isOverButton)
        {
            ButtonUp();
        }

        isOverButton = false;
    }

    protected virtual void ButtonDown()
    {
        Events.OnDefaultButtonPointerDown();
    }
    
    protected virtual void ButtonUp()
    {
        Events.OnDefaultButtonPointerUp();
    }

    public void ResetDefaultPosition()
    {
        defaultPosition = GetPosition();
    }
    
    public void Shake()
    {
        Events.OnDeniedPurchase();

        StopTween(shakeTweenName);

        SetPosition(defaultPosition);

        // The relative offsets -15, +30, -20 and +5 sum to zero, so after 0.4 s the button rests
        // at defaultPosition again. The id lets a new Shake stop the old one.
        Sequence
        (
            MoveBy(0.1f, -15f, 0f, 0f, true).SetEase(Ease.InCubic), 
            MoveBy(0.1f, 30f, 0f, 0f, true).SetEase(Ease.InCubic), 
            MoveBy(0.1f, -20f, 0f, 0f, true).SetEase(Ease.InCubic), 
            MoveBy(0.1f, 5f, 0f, 0f, true).SetEase(Ease.InCubic)
        ).SetId(shakeTweenName);
    }
}
}
