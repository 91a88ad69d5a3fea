/*
 * Base MonoBehaviour for the game's scene objects. It provides a create and destroy cycle that
 * only toggles activation, guarded event subscription, local transform and UI accessors, and
 * DOTween builders. Start subscribes a node once, unless a parent already did so through
 * SubscribeChildren. Sequences built by Sequence or Spawn are kept in a list so StopTweens,
 * PauseTweens and ResumeTweens act on them. Destroy kills them before the object is deactivated.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;

namespace Telretor.Entities
{
    public class Node : MonoBehaviour
    {
        /// <summary>
        /// True between Create and Destroy; Destroy keeps the GameObject, so a node can be created
        /// again.
        /// </summary>
        public bool isCreated { get; private set; }

        /// <summary>
        /// Holds only sequences made by Sequence or Spawn; single tweens from Move, Fade and the
        /// like are tracked only once placed in one of those.
        /// </summary>
        private readonly List<Tween> tweens = new List<Tween>();

        /// <summary>
        /// Set by the first SetSubscription call, so a node its parent already subscribed skips the
        /// subscribe in Start.
        /// </summary>
        private bool started;
        /// <summary>
        /// Mirrors whether Subscribe has run, so SetSubscription never adds or removes handlers
        /// twice.
        /// </summary>
        private bool subscribed;

        public virtual void Start()
        {
            if (started == false)
            {
                SetSubscription(true);
            }
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void OnCreate()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        /// <summary>
        /// OnCreate runs after activation, so it sees an active GameObject; Create(false) marks the
        /// node created and leaves its active state alone.
        /// </summary>
        public virtual void Create(bool active = true)
        {
            isCreated = true;

            if (active)
            {
                Activate();
            }

            OnCreate();
        }

        /// <summary>
        /// Tweens are killed first so their callbacks cannot fire on the deactivated object; then
        /// the OnDestroy hook runs, then deactivation.
        /// </summary>
        public virtual void Destroy()
        {
            isCreated = false;

            StopTweens();
            OnDestroy();
            Deactivate();
        }

        public void Activate()
        {
            gameObject.SetActive(true);
        }

        public void Deactivate()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Overrides call base and then add handlers, as the screens do; calling Subscribe directly
        /// bypasses the guard in SetSubscription.
        /// </summary>
        public virtual void Subscribe()
        {
            subscribed = true;
        }

        public virtual void Unsubscribe()
        {
            subscribed = false;
        }

        public void SubscribeChildren()
        {
            foreach (var node in GetChildren())
            {
                node.SetSubscription(true);
            }
        }

        public void UnsubscribeChildren()
        {
            foreach (var node in GetChildren())
            {
                node.SetSubscription(false);
            }
        }

        private void SetSubscription(bool subscription)
        {
            // Marked even when the state does not change, so a later Start does nothing.
            started = true;

            if (subscribed != subscription)
            {
                if (subscription)
                {
                    Subscribe();
                }
                else
                {
                    Unsubscribe();
                }

                subscribed = subscription;
            }
        }

        /// <summary>
        /// Includes inactive nodes and keeps those whose nearest Node above is this one, so Nodes
        /// under plain GameObjects count too: A holding a plain Group that holds B gives
        /// B.GetParent() == A.
        /// </summary>
        private IEnumerable<Node> GetChildren()
        {
            return GetComponentsInChildren<Node>(true).Where(node => node != this && node.GetParent() == this).ToList();
        }

        public virtual int GetPoolStartElementsCount()
        {
            return 0;
        }

        public virtual void SetParent(Node parent, bool worldPositionStays = false)
        {
            // worldPositionStays defaults to false, so local position, rotation and scale are kept
            // rather than world ones.
            transform.SetParent(parent.transform, worldPositionStays);
        }

        public Node GetParent()
        {
            // GetComponentInParent also checks the parent itself; a root object returns null.
            return transform.parent == null ? null : transform.parent.GetComponentInParent<Node>();
        }

        /// <summary>
        /// All position, rotation and scale accessors work in local space.
        /// </summary>
        public void SetPosition(Vector3 position)
        {
            transform.localPosition = position;
        }

        public void SetPosition(double x = 0, double y = 0, double z = 0)
        {
            SetPosition(new Vector3((float) x, (float) y, (float) z));
        }

        public void SetPositionX(double x)
        {
            // Reads the other two axes and writes all three.
            SetPosition(x, GetPositionY(), GetPositionZ());
        }

        public void SetPositionY(double y)
        {
            SetPosition(GetPositionX(), y, GetPositionZ());
        }

        public void SetPositionZ(double z)
        {
            SetPosition(GetPositionX(), GetPositionY(), z);
        }

        public Vector3 GetPosition()
        {
            return transform.localPosition;
        }

        public float GetPositionX()
        {
            return GetPosition().x;
        }

        public float GetPositionY()
        {
            return GetPosition().y;
        }

        public float GetPositionZ()
        {
            return GetPosition().z;
        }

        public void SetRotation(Vector3 rotation)
        {
            transform.localEulerAngles = rotation;
        }

        public void SetRotation(double x, double y, double z)
        {
            SetRotation(new Vector3((float) x, (float) y, (float) z));
        }

        public void SetRotationX(double x)
        {
            SetRotation(x, GetRotation().y, GetRotation().z);
        }

        public void SetRotationZ(double z)
        {
            SetRotation(GetRotation().x, GetRotation().y, z);
        }

        /// <summary>
        /// Unity reports local Euler angles within 0 to 360, so a set of -10 reads back as 350.
        /// </summary>
        public Vector3 GetRotation()
        {
            return transform.localEulerAngles;
        }

        public float GetRotationX()
        {
            return GetRotation().x;
        }

        public float GetRotationY()
        {
            return GetRotation().y;
        }

        public void SetScale(double scale)
        {
            SetScale(new Vector3((float) scale, (float) scale, (float) scale));
        }

        public void SetScale(Vector3 scale)
        {
            transform.localScale = scale;
        }

        public Vector3 GetScale()
        {
            return transform.localScale;
        }

        public float GetScaleZ()
        {
            return GetScale().z;
        }

        public void LerpPositionX(double x, double factor)
        {
            // Mathf.Lerp clamps the factor: 0 toward 10 with 0.25 gives 2.5, and calling it every
            // frame eases toward the target.
            SetPositionX(Mathf.Lerp(GetPositionX(), (float) x, (float) factor));
        }

        public void LerpPositionY(double y, double factor)
        {
            SetPositionY(Mathf.Lerp(GetPositionY(), (float) y, (float) factor));
        }

        public void LerpPositionZ(double z, double factor)
        {
            SetPositionZ(Mathf.Lerp(GetPositionZ(), (float) z, (float) factor));
        }

        public void LerpRotationX(double x, double factor)
        {
            var rotation = GetRotation();
            SetRotation(LerpAngle(rotation.x, x, factor), rotation.y, rotation.z);
        }

        public void LerpRotationY(double y, double factor)
        {
            var rotation = GetRotation();
            SetRotation(rotation.x, LerpAngle(rotation.y, y, factor), rotation.z);
        }

        public void LerpRotationZ(double z, double factor)
        {
            var rotation = GetRotation();
            SetRotation(rotation.x, rotation.y, LerpAngle(rotation.z, z, factor));
        }

        private static float LerpAngle(float from, double to, double factor)
        {
            // The factor is clamped to 0..1, and the gap to the target goes through Math.WrapAngle
            // before it is scaled.
            return from + Math.WrapAngle((float) to - from) * Mathf.Clamp01((float) factor);
        }

        /// <summary>
        /// Needs a CanvasGroup on the same GameObject; SetColor, SetProgress and the width methods
        /// likewise need a Graphic, an Image and a RectTransform.
        /// </summary>
        public void SetFade(double fade)
        {
            GetComponent<CanvasGroup>().alpha = (float) fade;
        }

        public float GetFade()
        {
            return GetComponent<CanvasGroup>().alpha;
        }

        public virtual void SetColor(UnityEngine.Color color)
        {
            GetComponent<Graphic>().color = color;
        }

        public void SetProgress(double progress)
        {
            GetComponent<Image>().fillAmount = (float) progress;
        }

        public float GetProgress()
        {
            return GetComponent<Image>().fillAmount;
        }

        public void SetWidth(double width)
        {
            // The cast throws InvalidCastException when the transform is not a RectTransform; the
            // height is kept.
            var rect = (RectTransform) transform;
            rect.sizeDelta = new Vector2((float) width, rect.sizeDelta.y);
        }

        public float GetWidth()
        {
            return ((RectTransform) transform).sizeDelta.x;
        }

        public void SetField(double field)
        {
            GetComponentInChildren<UnityEngine.Camera>().fieldOfView = (float) field;
        }

        public void SetKinematic(bool kinematic)
        {
            GetComponent<Rigidbody>().isKinematic = kinematic;
        }

        public Sequence Sequence(params object[] items)
        {
            var sequence = DOTween.Sequence();

            // Tweens are appended in order, and Action<Sequence> items from Delay, Finish,
            // Complete, Name and Loops are applied at their position; any other item, null
            // included, is skipped.
            foreach (var item in items)
            {
                if (item is Tween tween)
                {
                    sequence.Append(tween);
                }
                else if (item is Action<Sequence> apply)
                {
                    apply(sequence);
                }
            }

            return Own(sequence);
        }

        public Sequence Spawn(params Tween[] sequences)
        {
            var sequence = DOTween.Sequence();

            foreach (var tween in sequences)
            {
                // Join runs all the given tweens together, so the sequence lasts as long as the
                // longest one.
                sequence.Join(tween);
            }

            return Own(sequence);
        }

        private Sequence Own(Sequence sequence)
        {
            // Dead tweens are pruned on each add, so finished sequences do not pile up.
            tweens.RemoveAll(tween => tween.IsActive() == false);
            tweens.Add(sequence);

            return sequence;
        }

        /// <summary>
        /// Returns an item for Sequence, not a tween; a null action only waits.
        /// </summary>
        public object Delay(double duration, Action action = null)
        {
            return (Action<Sequence>) (sequence =>
            {
                sequence.AppendInterval((float) duration);

                if (action != null)
                {
                    sequence.AppendCallback(() => action());
                }
            });
        }

        public object Finish(Action action)
        {
            // Appends the callback at the current end, so its place among the items sets when it
            // runs; Complete fires when the whole sequence ends, wherever it is listed.
            return (Action<Sequence>) (sequence => sequence.AppendCallback(() => action()));
        }

        public object Complete(Action action)
        {
            return (Action<Sequence>) (sequence => sequence.OnComplete(() => action()));
        }

        public object Name(string name)
        {
            return (Action<Sequence>) (sequence => sequence.SetId(name));
        }

        public object Loops(int count = -1, LoopType type = LoopType.Restart)
        {
            // A count of -1 loops forever in DOTween.
            return (Action<Sequence>) (sequence => sequence.SetLoops(count, type));
        }

        public object Loops(LoopType type)
        {
            return Loops(-1, type);
        }

        public Tweener Value(double duration, double from, double to, Action<float> action)
        {
            return DOTween.To(value => action(value), (float) from, (float) to, (float) duration);
        }

        public Tweener Fade(double duration, double fade)
        {
            // DOTween reads the getter when the tween starts, so the fade begins from the alpha at
            // that moment.
            return DOTween.To(() => GetFade(), value => SetFade(value), (float) fade, (float) duration);
        }

        public Tweener Scale(double duration, double scale)
        {
            return Scale(duration, scale, scale, scale);
        }

        public Tweener Scale(double duration, double x, double y, double z)
        {
            return DOTween.To(() => GetScale(), value => SetScale(value), new Vector3((float) x, (float) y, (float) z), (float) duration);
        }

        public Tweener Move(double duration, Vector3 position)
        {
            return DOTween.To(() => GetPosition(), value => SetPosition(value), position, (float) duration);
        }

        public Tweener Move(double duration, double x, double y, double z = 0)
        {
            return Move(duration, new Vector3((float) x, (float) y, (float) z));
        }

        public Tweener MoveBy(double duration, double x = 0, double y = 0, double z = 0, bool snapping = false)
        {
            return DOTween.To(() => GetPosition(), value =>
            {
                // SetRelative makes the target an offset: at y 0, MoveBy(0.2, 0, 150) ends at 150;
                // snapping rounds each axis on every update.
                SetPosition(snapping ? new Vector3(MathF.Round(value.x), MathF.Round(value.y), MathF.Round(value.z)) : value);
            }, new Vector3((float) x, (float) y, (float) z), (float) duration).SetRelative();
        }

        public Tweener Rotate(double duration, Vector3 rotation)
        {
            var from = Vector3.zero;

            return DOTween.To(() =>
            {
                // The getter runs when the tween starts, captures the rotation then and returns 0,
                // so the value runs from 0 to 1 as a blend factor.
                from = GetRotation();
                return 0f;
            }, value =>
            {
                var delta = rotation - from;
                // Each axis moves by its difference passed through Math.WrapAngle, scaled by the
                // factor.
                SetRotation(from + new Vector3(Math.WrapAngle(delta.x), Math.WrapAngle(delta.y), Math.WrapAngle(delta.z)) * value);
            }, 1f, (float) duration);
        }

        public Tweener Rotate(double duration, double z)
        {
            // X and Y are read when this is called, not when the tween starts.
            return Rotate(duration, new Vector3(GetRotationX(), GetRotationY(), (float) z));
        }

        public Tweener RotateBy(double duration, double x, double y, double z)
        {
            // Relative Euler tween without wrapping, so a z of 360 makes a full turn.
            return DOTween.To(() => GetRotation(), value => SetRotation(value), new Vector3((float) x, (float) y, (float) z), (float) duration).SetRelative();
        }

        public Tweener Field(double duration, double field)
        {
            return DOTween.To(() => GetComponentInChildren<UnityEngine.Camera>().fieldOfView, value => SetField(value), (float) field, (float) duration);
        }

        public Tween GetTween(string name)
        {
            // Equals(object, object) compares ids without failing on a null id; only active tweens
            // are returned.
            return tweens.Find(tween => tween.IsActive() && Equals(tween.id, name));
        }

        public void StopTween(string name, bool complete = false)
        {
            // Kills every owned tween with this id, active or not; looping over a copy lets
            // callbacks from a completing kill add sequences without breaking the loop.
            foreach (var tween in tweens.Where(tween => Equals(tween.id, name)).ToList())
            {
                tween.Kill(complete);
            }
        }

        public void StopTweens(bool complete = false, bool children = false)
        {
            foreach (var tween in tweens.ToList())
            {
                tween.Kill(complete);
            }

            tweens.RemoveAll(tween => tween.IsActive() == false);

            // Every descendant node is reached once, because GetComponentsInChildren also returns
            // nested nodes and the call below leaves children false.
            if (children)
            {
                foreach (var node in GetComponentsInChildren<Node>(true).Where(node => node != this))
                {
                    node.StopTweens(complete);
                }
            }
        }

        public void PauseTweens()
        {
            // Only owned sequences are paused or resumed.
            tweens.ForEach(tween => tween.Pause());
        }

        public void ResumeTweens()
        {
            tweens.ForEach(tween => tween.Play());
        }
    }
}
