/*
 * A pooled racer whose push builds a sequence moving it by horForce on x over 0.3 with an out-quad
 * ease.
 */
using DG.Tweening;
using Telretor.Entities;

namespace Telretor.Application.Entities
{
	public class Bot : Character, IPoolable
	{
		protected override void Push(float horForce, float forwForce)
		{
			Sequence(MoveBy(0.3, x: horForce).SetEase(Ease.OutQuad));
		}
	}
}
