/*
 * Base for a settings switch whose knob (action) sits at x = 30 when on and x = -30 when off,
 * while the background changes colour. Subclasses report the state through GetState and flip it in
 * OnStateChanged. Enabling snaps the view to the current state. A click flips the state, then
 * animates toward whatever GetState now reports and raises a switched-on or switched-off event.
 */
using UnityEngine;

using Telretor.Entities;
using Telretor.Application.Managers;

namespace Telretor.Application.Entities
{
public abstract class ButtonToggle : Button
{
	[Header("ButtonToggle References")]
	public Node action;
	public Node background;

    [Header("ButtonToggle Colors")]
    public Color colorBackgroundEnabled;
    public Color colorBackgroundDisabled;

    protected abstract void OnStateChanged();
    protected abstract bool GetState();
    
    protected override void OnEnable()
    {
        base.OnEnable();

        // Snapping here without tweens or events keeps a reopened screen from replaying the switch
        // animation or raising toggle events.
        SetState(GetState());
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    protected override void OnPointerClick()
    {
        base.OnPointerClick();

        ChangeState();
    }

    protected virtual void OnApplicationResumed()
    {
        action.SetColor(UnityEngine.Color.white);
    }

    protected virtual void SetState(bool state)
    {
        if (state)
        {
            SetStateEnabled();
        }
        else
        {
            SetStateDisabled();
        }
    }

    protected virtual void SetStateEnabled()
    {
        background.SetColor(colorBackgroundEnabled);
        action.SetPosition(30f, 0f, 0f);
        action.SetScale(1f);
    }
    
    protected virtual void SetStateDisabled()
    {
        background.SetColor(colorBackgroundDisabled);
        action.SetPosition(-30f, 0f, 0f);
        action.SetScale(1f);
    }

    protected virtual void ChangeState()
    {
        // This must run before GetState is read: the subclass flips the shared setting here, and
        // the branch below animates toward the new value. For example, enabled music becomes
        // disabled, so ChangeStateDisabled runs.
        OnStateChanged();

        if(GetState())
        {
            ChangeStateEnabled();
        }
        else
        {
            ChangeStateDisabled();
        }
    }

    protected virtual void ChangeStateEnabled()
    {
        // Stopping the knob's tweens first lets a quick second click restart from wherever the
        // knob is. The colour, the slide and the squash (height to 0.6 and back in two 0.15 s
        // steps) each last 0.3 s.
        action.StopTweens();
        action.Spawn
        (
            background.Sequence
            (
                background.Color(0.3f, colorBackgroundEnabled)
            ),
            action.Sequence
            (
                action.Move(0.3f, 30f, 0f, 0f).SetEase(DG.Tweening.Ease.InOutBack)
            ),
            action.Sequence
            (
                action.Scale(0.15f, 1.0f, 0.6f, 1.0f).SetEase(DG.Tweening.Ease.OutQuad),

                action.Scale(0.15f, 1.0f, 1.0f, 1f).SetEase(DG.Tweening.Ease.OutQuad)
            )
        );

        Events.OnToggleSwitchedOn();
    }

    protected virtual void ChangeStateDisabled()
    {
        action.StopTweens();
        action.Spawn
        (
            background.Sequence
            (
                background.Color(0.3f, colorBackgroundDisabled)
            ),
            action.Sequence
            (
                action.Move(0.3f, -30f, 0f, 0f).SetEase(DG.Tweening.Ease.InOutBack)
            ),
            action.Sequence
            (
                action.Scale(0.15f, 1.0f, 0.6f, 1.0f).SetEase(DG.Tweening.Ease.OutQuad),

                action.Scale(0.15f, 1.0f, 1.0f, 1f).SetEase(DG.Tweening.Ease.OutQuad)
            )
        );

        Events.OnToggleSwitchedOff();
    }
}
}
