/*
 * Drives the game camera as two nodes: this rig follows the player in LateUpdate, while the child
 * component holds the camera's offset, tilt and field of view. Events switch presets. Reset, level
 * start, finish and store each set or tween the component's pose, a perfect landing with flips
 * pulses the field of view, and pause or resume freezes both nodes' tweens. isFollowPlayer gates
 * position following and isAllowCameraRotation gates tilt following, so tweens and per-frame
 * following do not overwrite each other. Each frame the rig position is also sent to shaders.
 */
using UnityEngine;
using System;
using DG.Tweening;
using Telretor;
using Telretor.Entities;
using Telretor.Application;
using Telretor.Application.Managers;
namespace Telretor.Application.Entities
{
    public class MainCamera : Telretor.Entities.Camera
    {
        [Header("MainCamera References")]
        public Telretor.Entities.Node component;

        /// <summary>
        /// Rig x takes 0.75 of the player's x. The per-axis factors are the amounts passed to the
        /// Lerp calls in UpdatePosition, where they are scaled by Time.timeScale.
        /// </summary>
        protected float positionSensitivityX = 0.75f;
        protected float positionInterpolationFactorX = 0.5f;
        protected float positionInterpolationFactorY = 0.05f;
        /// <summary>
        /// Starts at 1; OnGameState then retunes it by tween, from 0 up to 0.15.
        /// </summary>
        protected float positionInterpolationFactorZ = 1.0f;

        protected float fieldDefault = 70f;
        protected float fieldInterpolationFactor = 0.5f;

        /// <summary>
        /// Start, game and finish poses are applied to the child component, not to the rig.
        /// </summary>
        protected Vector3 cameraStartRot = new Vector3(27, -21, 0);
        protected Vector3 cameraGameRot = new Vector3(27, -5, 0);
        protected Vector3 cameraFinishRot = new Vector3(40, -40, 0);
        protected Vector3 cameraStartPos = new Vector3(1.25f, 2.3f, -2.9f);
        protected Vector3 cameraGamePos = new Vector3(1f, 4.5f, -5f);
        protected Vector3 cameraFinishPos = new Vector3(1.85f, 3f, -2.1f);

        protected bool isAllowCameraRotation;
        protected bool isFollowPlayer;

        /// <summary>
        /// Read from PlayerManager on every access. CameraReset, OnGameState and the update methods
        /// need it to be non-null; only LateUpdate checks for null.
        /// </summary>
        private Player player
        {
            get
            {
                return PlayerManager.player;
            }
        }


        public override void Subscribe()
        {
            base.Subscribe();
            Events.Reset += OnReset;
            Events.GameState += OnGameState;
            Events.StoreShowed += OnStoreShowed;
            Events.CameraResetRequest += OnCameraResetRequest;
            Events.PlayerFinished += OnPlayerFinished;
            Events.PlayerLanded += OnPlayerLanded;
            Events.PlayerCrashed += OnPlayerCrashed;
            Events.Pause += OnPause;
            Events.Resume += OnResume;
        }

        public override void Unsubscribe()
        {
            base.Unsubscribe();
            Events.Reset -= OnReset;
            Events.GameState -= OnGameState;
            Events.StoreShowed -= OnStoreShowed;
            Events.CameraResetRequest -= OnCameraResetRequest;
            Events.PlayerFinished -= OnPlayerFinished;
            Events.PlayerLanded -= OnPlayerLanded;
            Events.PlayerCrashed -= OnPlayerCrashed;
            Events.Pause -= OnPause;
            Events.Resume -= OnResume;
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            CameraReset();
        }

        protected virtual void OnReset()
        {
            CameraReset();
        }

        protected virtual void OnApplicationLoaded()
        {
            CameraReset();
        }

        public virtual void OnCameraResetRequest()
        {
            CameraReset();
        }

        /// <summary>
        /// Snaps the camera back for a new run: it stops all tweens, restores the default field of
        /// view and turns position following on. Rotation following stays off until OnGameState's
        /// tilt tween finishes.
        /// </summary>
        public virtual void CameraReset()
        {
            DisableStoreDrawing();
            StopTweens();
            isAllowCameraRotation = false;
            isFollowPlayer = true;
            component.StopTweens();
            component.SetField(fieldDefault);
            Vector3 target = player.transform.position;
            UpdateRotation(target, true);

            // A level not yet succeeded starts from an origin rig and the start pose. After a
            // succeeded level, the rig keeps its place and the component takes the finish pose.
            if (!LevelsManager.currentLevelSucceed)
            {
                SetPosition(0, 0, 0);
                SetRotation(0, 0, 0);
                component.SetPosition(cameraStartPos);
                component.SetRotation(cameraStartRot);
            }
            else
            {
                component.SetPosition(cameraFinishPos);
                component.SetRotation(cameraFinishRot);               

            }
            // The instant call jumps the rig to the player and also skips the backward-z clamp.
            UpdatePosition(target, true);
        }



        protected virtual void OnPlayerCrashed()
        {

        }

        protected virtual void OnPlayerLanded(bool perfect, int flips)
        {
            // Same trigger as the boost particles: the field of view eases to 80 over
            // playerPerfectStartTime, then back to 70 over playerPerfectEndTime.
            if (perfect && flips > 0)
            {
                float startTime = SettingsManager.application.playerPerfectStartTime;
                float endTime = SettingsManager.application.playerPerfectEndTime;

                component.Sequence(
                    component.Field(startTime, 80).SetEase(Ease.InOutSine),
                    component.Field(endTime, fieldDefault).SetEase(Ease.InOutSine)
                    );
            }
        }

        protected virtual void OnGameState()
        {
            if (StatesManager.previousState != StatesManager.State.Prepare)
            {
                // Drops z following to 0 and eases it up to 0.15 over 1 s, while the component
                // moves to the game pose over 2 s.
                Sequence(
                    Value(1, 0, 0.15f, (float v) => { positionInterpolationFactorZ = v; }).SetEase(Ease.OutSine)
                    );
                
                component.Sequence(                    
                    component.Move(2, cameraGamePos).SetEase(Ease.InOutSine)                 
                    );

             

                // The tilt target is 27 minus the player's y, matching UpdateRotation without
                // boost. Rotation following is turned on only after this tween finishes, so the
                // two never fight.
                component.Sequence(
                    component.Rotate(2, (cameraGameRot + new Vector3(player.transform.position.y * -1, 0, 0))).SetEase(Ease.InOutSine),
                    component.Finish(() => { isAllowCameraRotation = true; })
                    );
            }
        }

        protected virtual void OnPlayerFinished()
        {
            // Tilt following stops, but position following stays on while the component eases to
            // the finish pose over 1 s.
            isAllowCameraRotation = false;

            component.Sequence(
                component.Move(1, cameraFinishPos).SetEase(Ease.InOutSine)                 
                );

            component.Sequence(
                
                component.Rotate(1, cameraFinishRot).SetEase(Ease.InOutSine)
                );

        }

        protected void OnStoreShowed(Transform cameraTransform)
        {
            EnableStoreDrawing();
            // With the rig zeroed, the component alone carries the store camera pose. LateUpdate
            // skips the Store state, so this pose is not pulled back.
            SetPosition(0, 0, 0);
            SetRotation(0, 0, 0);
            component.SetPosition(cameraTransform.position);
            component.SetRotation(cameraTransform.rotation.eulerAngles);

        }

        protected virtual void OnPause()
        {
            PauseTweens();
            component.PauseTweens();
        }

        protected virtual void OnResume()
        {
            ResumeTweens();
            component.ResumeTweens();
        }

        protected virtual void UpdatePosition(Vector3 target, bool isInstant = false)
        {
            if (isFollowPlayer)
            {
                float zTemp = transform.position.z;
                float boostFactor = (player.GetBoostFactor() * 1.5f);
                LerpPositionX(target.x * positionSensitivityX, isInstant ? 1 : positionInterpolationFactorX * Time.timeScale);
                LerpPositionY(target.y * 0.7f, isInstant ? 1 : positionInterpolationFactorY * Time.timeScale);
                // Example: a player at z 100 with boost factor 2 gives a z target of 97, pulling
                // the camera back as boost grows. isInstant passes factor 1 on every axis.
                LerpPositionZ(target.z - boostFactor, isInstant ? 1 : positionInterpolationFactorZ * Time.timeScale);
                // Outside instant moves, z may only grow, so the rig never moves backward along
                // the track while following.
                if (!isInstant)
                {
                    SetPositionZ(Mathf.Max(zTemp, GetPositionZ()));
                }            
            }
        }

        protected virtual void UpdateRotation(Vector3 target, bool isInstant = false)
        {
            float boostFactor = (player.GetBoostFactor() * 2);
            // Tilt is 27 minus target y minus twice the boost factor; for example, y 3 with boost
            // 1 gives 22 degrees. Only the x rotation changes.
            component.LerpRotationX(cameraGameRot.x + (target.y * -1) - boostFactor, isInstant ? 1 : 0.1f * Time.timeScale);
        }

        /// <summary>
        /// Hands the rig to a 1 s tween to x 0, y 0 and z zPoint while the component returns to the
        /// game tilt. Following resumes after finishAction runs.
        /// </summary>
        public void MoveToward(float zPoint, Action finishAction)
        {
            isFollowPlayer = false;
            Sequence(
                
                Move(1, 0, 0, zPoint).SetEase(Ease.InOutQuad),
                Complete(delegate ()
                {
                    finishAction?.Invoke();
                    isFollowPlayer = true;
                })
                );
            
            component.Sequence(
           component.Rotate(1, cameraGameRot).SetEase(Ease.InOutQuad)
            );
        }

        protected virtual void LateUpdate()
        {
            

            switch (StatesManager.currentState)
            {
                
                // Paused and store views keep their current pose; no following happens.
                case StatesManager.State.Pause:
                case StatesManager.State.Store:
                    return;
                default:
                    break;
            }

            Vector3 target = Vector3.zero;

            if (player != null)
            {

                // During a crash the head bone is followed instead of the player's root.
                if (player.GetState() == Character.State.Crash)
                {
                    target = player.skeleton.boneHead.transform.position;
                }
                else
                {
                    target = player.transform.position;
                }

                UpdatePosition(target);
                if (isAllowCameraRotation)
                {
                    UpdateRotation(target);
                }
            }

        }

        private void Update()
        {
            // Shaders receive the rig's world position, with w set to 0.
            Shader.SetGlobalVector("_WorldBendPoint", new Vector4(transform.position.x, transform.position.y, transform.position.z, 0));
        }

        protected virtual void DisableStoreDrawing()
        {
            // Renders every layer except Store and StoreBike.
            GetCamera().cullingMask = ~LayerMask.GetMask("Store", "StoreBike");
        }

        protected virtual void EnableStoreDrawing()
        {
            // Renders only the UI, Store and StoreBike layers.
            GetCamera().cullingMask = LayerMask.GetMask("UI", "Store", "StoreBike");

        }
    }
}
