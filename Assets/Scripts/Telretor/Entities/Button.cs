/*
 * Node that receives pointer events through explicit interface implementations. It forwards each
 * one to a protected virtual hook only while interactions is true. Subclasses override the hooks,
 * and screens switch interactions off to ignore taps during animations.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Telretor.Entities
{
    public class Button : Node, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IPointerExitHandler, IDragHandler
    {
        /// <summary>
        /// Starts true; when false, only the hook calls are blocked, and the look of the button
        /// does not change.
        /// </summary>
        private bool interactions = true;

        public void EnableInteractions()
        {
            SetInteractions(true);
        }

        public void DisableInteractions()
        {
            SetInteractions(false);
        }

        public void SetInteractions(bool enabled)
        {
            interactions = enabled;
        }

        public void SetSprite(Sprite sprite)
        {
            // Needs an Image on the same GameObject.
            GetComponent<Image>().sprite = sprite;
        }

        void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
        {
            if (interactions)
            {
                OnPointerDown();
            }
        }

        void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
        {
            if (interactions)
            {
                OnPointerUp();
            }
        }

        void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
        {
            if (interactions)
            {
                OnPointerClick();
            }
        }

        void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
        {
            if (interactions)
            {
                OnPointerExit();
            }
        }

        void IDragHandler.OnDrag(PointerEventData eventData)
        {
            if (interactions)
            {
                // Drags reach subclasses as OnPointerMove.
                OnPointerMove();
            }
        }

        protected virtual void OnPointerDown()
        {
        }

        protected virtual void OnPointerUp()
        {
        }

        protected virtual void OnPointerClick()
        {
        }

        protected virtual void OnPointerExit()
        {
        }

        protected virtual void OnPointerMove()
        {
        }
    }
}
