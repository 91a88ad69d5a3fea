/*
 * Turns pointer input on a button into game events and state changes. A press in Prepare returns
 * to the state stored before pausing, and a press in Menu or MenuTutorial starts the game. Every
 * press, release and move is forwarded through Events, and each move carries the screen delta
 * since the last press or move.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Telretor.Entities;
using Telretor.Application.Managers;

namespace Telretor.Application.Entities
{
    public class Control : Button
    {
        protected Vector3 targetPlayerPosition;
        protected Vector3 prevPointerPosition;

        protected Vector3 currentPointerDelta;

        protected virtual void Awake()
        {
            SetInteractions(ControlManager.interactions);
        }

        protected override void OnPointerDown()
        {
            // Resetting here makes the first move after a press measure from the press point
            // rather than from the previous gesture.
            prevPointerPosition = Input.mousePosition;
            switch (StatesManager.currentState)
            {
                case StatesManager.State.Prepare:
                    StatesManager.ChangeState(PauseManager.previousState);
                    break;

                case StatesManager.State.Menu:
                case StatesManager.State.MenuTutorial:
                    StatesManager.ChangeState(StatesManager.State.Game);
                    break;
            }
            Events.OnPointerDown();
        }
        
        protected override void OnPointerUp()
        {
            Events.OnPointerUp();
        }

        protected override void OnPointerMove()
        {
            // Converting the Vector3 difference to Vector2 drops z. Moving from (100, 200) to
            // (130, 190) gives a delta of (30, -10).
            Vector2 delta = Input.mousePosition - prevPointerPosition;
            prevPointerPosition = Input.mousePosition;
            Events.OnPointerMove(delta);
        }

        public override void SetParent(Node parent,bool worldPositionStays = false)
        {
            base.SetParent(parent,worldPositionStays);
            // Index 0 places this control first among the new parent's children.
            base.transform.SetSiblingIndex(0);
        }
    }
}
