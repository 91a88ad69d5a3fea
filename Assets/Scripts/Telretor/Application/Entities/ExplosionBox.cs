/*
 * Records the starting local position and rotation of every Node under this object when it wakes,
 * and puts them back each time the object is enabled. Bang sends every child off with a one-second
 * random spin and move, so the piece can be blown apart and then reassembled on re-enable.
 */
namespace Telretor.Application.Entities
{
    using UnityEngine;
    using Telretor.Entities;

    public class ExplosionBox : Node
    {
        Node[] childrens;
        Vector3[] childrensPos;
        Quaternion[] childrensRot;

        void Awake()
        {
            // The search includes inactive children and this object itself, which is why Bang and
            // Restore skip the entry equal to this.
            childrens = GetComponentsInChildren<Node>(true);

            childrensPos = new Vector3[childrens.Length];
            childrensRot = new Quaternion[childrens.Length];

            for (int i = 0; i < childrens.Length; i++)
            {
                childrensPos[i] = childrens[i].transform.localPosition;
                childrensRot[i] = childrens[i].transform.localRotation;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            Restore();
        }

        public void Bang()
        {
            float randRot()
            {
                // Integer Random.Range excludes its maximum, so the base angle is 180 to 359
                // degrees before it is scaled by Math.Chance(50).
                return Random.Range(180, 360) * Math.Chance(50) ;
            }

            for (int i = 0; i < childrens.Length; i++)
            {
                Node child = childrens[i];

                if (child != this)
                {
                    child.StopTweens();

                    float secs = 1.0f;

                    // Example: a child at local (0, 1, 0) gives (0, 0.5, 0) times 15, so (0, 7.5,
                    // 0). Its x is then replaced by a value from 1 to 3, scaled by
                    // Math.Chance(50).
                    Vector3 relativeEndPos = (child.transform.localPosition + Vector3.down * 0.5f) * 15;
                    relativeEndPos.x = ((Random.value + 0.5f) * 2) * Math.Chance(50);

                    child.Sequence(child.RotateBy(secs, randRot(), randRot(), randRot()));
                    child.Sequence(child.Move(secs, relativeEndPos));
                }
            }
        }

        void Restore()
        {
            for (int i = 0; i < childrens.Length; i++)
            {
                if (childrens[i] != this)
                {
                    childrens[i].transform.localPosition = childrensPos[i];
                    childrens[i].transform.localRotation = childrensRot[i];
                }
            }
        }
    }
}
