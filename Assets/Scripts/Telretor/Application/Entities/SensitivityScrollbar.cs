/*
 * Settings slider for player sensitivity. The scrollbar shows the sensitivity minus 0.5 and writes
 * it back plus 0.5 when disabled, so a stored 1.0 sits at the centre. While dragging, it raises
 * throttled value events, events at either end and an event whenever the handle crosses the
 * centre. Pressing enlarges the dot and outline; releasing shrinks them and snaps a near-centre
 * value to 0.5.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

using Telretor.Entities;
using Telretor.Application.Managers;

namespace Telretor.Application.Entities
{
public class SensitivityScrollbar : Node
{
    enum DotPosition 
    { 
        Left, 
        Right 
    }

	public Scrollbar scrollbar;
	public Node dot;
	public Node outline;

	protected float previousValue;
	protected float valueDelta;
    /// <summary>
    /// Starts as Left, its default, so enabling with a value above 0.5 raises one centre-crossed
    /// event at once. It is not reset on disable.
    /// </summary>
    DotPosition dotPosition;

	protected float step
	{
		get
		{
			return SettingsManager.sound.scrollbarSteps;
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		dot.SetScale(1f);
		outline.SetScale(1f);

		scrollbar.SetValueWithoutNotify(PlayerManager.GetSensitivity() - 0.5f);
		previousValue = scrollbar.value;
        CheckDotState(scrollbar.value);
	}

    protected override void OnDisable()
    {
        base.OnDisable();

        PlayerManager.SetSensitivity(scrollbar.value + 0.5f);
    }

    void OnApplicationFocus(bool focus)
    {
        if (!focus)
        {
            Reset();
        }
    }

	public virtual void OnScrollbarValueChanged(float value)
	{
		// previousValue only moves when an event fires, so small moves add up. If scrollbarSteps
		// were 20, the threshold would be 0.05, and moving 0.50 to 0.53 to 0.56 would fire once,
		// at 0.56.
		valueDelta = Mathf.Abs(value - previousValue);
		float threshold = 1f / step;

		if (valueDelta > threshold)
		{
			Events.OnSensitivityScrollbarValueChanged(value);
            previousValue = value;
        }

        if (value == 1f)
		{
			Events.OnSensitivityPointerReachedMaximum();
		}

        if (value == 0f)
		{
			Events.OnSensitivityPointerReachedMinimum();
		}

        CheckDotState(value);
    }

	public virtual void OnPointerDown()
	{
		dot.StopTweens();
		dot.Sequence
		(
            dot.Scale(0.1f, 1.4f).SetEase(Ease.InOutSine)
        );

		outline.StopTweens();
		outline.Sequence
		(
            outline.Scale(0.1f, 1.65f).SetEase(Ease.InOutSine)
        );
	}

	public virtual void OnPointerUp()
	{
        // Values strictly between 0.45 and 0.55 ease to exactly 0.5 over 0.1 s. The changed event
        // below is raised at release, before that tween ends.
        if (scrollbar.value > 0.45f && scrollbar.value < 0.55f)
        {
            Sequence
            (
				Value(0.1f, scrollbar.value, 0.5f, value => scrollbar.value = value).SetEase(Ease.InOutSine)
            );
        }

        dot.StopTweens();
		dot.Sequence
		(
            dot.Scale(0.1f, 1f).SetEase(Ease.InOutSine)
        );

		outline.StopTweens();
		outline.Sequence
		(
            outline.Scale(0.1f, 1f).SetEase(Ease.InOutSine)
        );

        Events.OnSettingsSensitivityChanged();
    }

	protected virtual void Reset()
	{
		dot.SetScale(1f);
		outline.SetScale(1f);
	}
	
    void CheckDotState(float value)
    {
        switch(dotPosition)
        {
            case DotPosition.Left:
            {
                if(value > 0.5f)
                {
                    dotPosition = DotPosition.Right;

                    Events.OnSensitivityPointerCenterCrossed();
                }
                break;
            }
            case DotPosition.Right:
            {
                if(value <= 0.5f)
                {
                    Events.OnSensitivityPointerCenterCrossed();
                    dotPosition = DotPosition.Left;
                }
                break;
            }
        }
    }
}
}
