/*
 * Animates a crown node in and out through DOTween sequences and remembers whether it is shown.
 * ShowCrown pops the scale to 1.15 over 0.25 s and settles it at 1 while a half-turn spin plays.
 * HideCrown reverses the pop and deactivates the node when it finishes.
 */
#pragma warning disable IDE0005
using DG.Tweening;

using Telretor.Entities;

namespace Telretor.Application.Entities
{

public class Crown : Entity
{

	public Node             crown;

	protected bool          isShowed;

	protected override void OnEnable()
	{

		base.OnEnable();

		isShowed = false;

		crown.SetScale(0);
	}

	public void ShowCrown()
	{
		isShowed = true;

		crown.Activate();
		crown.SetScale(0);

		crown
			.Sequence(crown.Scale(0.25f, 1.15f).SetEase(Ease.InSine),
			          crown.Scale(0.05f, 1f)   .SetEase(Ease.InOutSine));

		crown
			.Sequence(crown.RotateBy(0.8f, 0, 180, 0).SetEase(Ease.OutCubic));

		// Incremental looping adds 180 degrees per one-second cycle, so the crown keeps turning
		// continuously under the name Rotate.
		crown
			.Sequence(crown.RotateBy(1, 0, 180, 0).SetEase(Ease.Linear),
			          crown.Loops(LoopType.Incremental),
			          crown.Name("Rotate"));
	}

	public void HideCrown()
	{
		isShowed = false;

		crown
			.Sequence(crown.Scale(0.05f, 1.15f).SetEase(Ease.InOutSine),
			          crown.Scale(0.25f, 0f)   .SetEase(Ease.InSine),
			          crown.Finish(()=>
			          {
				          crown.Deactivate();
			          }));
	}

	public bool IsShowed()
	{
		return isShowed;
	}

}

}
