/*
 * Slides a corner button along x. Show places it at -150 and, after 0.15 s, bounces it to 25. Hide
 * first stops running tweens, so an unfinished Show cannot fight it, then returns the button to
 * -150.
 */
using DG.Tweening;
using Telretor.Entities;

namespace Telretor.Application.Entities
{
public class ButtonCorner : ExtendedButton
{
    const int positionStart = -150;
    const int positionFinish = 25;
	
	public virtual void Show()
	{
        SetPositionX(positionStart);

        Sequence
        (
            Delay(0.15), 
            Move(0.5, positionFinish, GetPositionY(), GetPositionZ()).SetEase(Ease.OutBounce)
        );
    }
 
    public virtual void Hide()
    {
        StopTweens();

        Sequence
        (
            Move(0.15, positionStart, GetPositionY(), GetPositionZ()).SetEase(Ease.InSine)
        );
    }
}
}
