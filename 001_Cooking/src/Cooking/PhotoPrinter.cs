/*
 * Prints a captured photo into the player's hand, lets the player drag and rotate it and stick it
 * onto the fridge, and restores photos saved earlier. PrintPhoto creates the photo and puts a
 * three-state machine in Printed. Hovering and pressing Interact moves it to Dragging, where the
 * photo follows the drag position until Interact lands a forward raycast on the fridge. Entering
 * Placed saves the photo's texture and local pose to the slot. Update runs the machine only after
 * the first print has set isActivated, and Start rebuilds the saved photos on the fridge.
 */
using System;
using Cooking.Classes;
using DG.Tweening;
using Cyletix;
using Cyletix.Extensions;
using RedBlueGames.LiteFSM;
using Rewired;
using UnityEngine;

namespace Cooking
{
    public class PhotoPrinter : MonoSingleton<PhotoPrinter>
    {
        private static readonly int _MainTex = Shader.PropertyToID("_MainTex");
        [SerializeField] protected bool isActivated;
        [SerializeField] protected Transform photoHandTrans;
        [SerializeField] protected Transform photoFridgeTrans;
        [SerializeField] protected DraggingHelper draggingHelper;
        [SerializeField] protected GameObject photoPrefab;
        [SerializeField] protected float rotationSpeed = 20f;

        public Action onPhotoPlaced;
        protected GameObject currentPhoto;
        protected Texture2D currentPhotoTexture;
        protected CachedValue<bool> isHighlighting = new CachedValue<bool>();
        protected CachedValue<bool> isDragging = new CachedValue<bool>();
        protected StateMachine<PhotoState> state = new StateMachine<PhotoState>();
        protected MaterialPropertyBlock matPropBlock;

        private void Awake( )
        {
            // Printed has only an update callback, Dragging has an enter and an update, and Placed
            // has only an enter, so once placed the photo stays still until the next PrintPhoto.
            state = new StateMachine<PhotoState>(
                new State<PhotoState>(PhotoState.Printed, null, null, Printed_Update),
                new State<PhotoState>(PhotoState.Dragging, Dragging_Enter, null, Dragging_Update),
                new State<PhotoState>(PhotoState.Placed, Placed_Enter));
            matPropBlock = new MaterialPropertyBlock();
        }

        private void Start( )
        {
            var cnt = 0;
            foreach (var photoData in GameManager.DataManager.GetCurrentSlot().photos)
            {
                var photo = CreatePhoto(photoData.LoadTexture(), photoFridgeTrans);
                // Each restored photo sits 0.0001 further along -Z than the one before, so the
                // third sits at -0.0002 and overlapping photos never share a depth.
                photo.transform.localPosition = photoData.localPosition.GetAddZ(-0.0001f * cnt);
                photo.transform.localRotation = photoData.localRotation;
                // Restored photos are decoration only, so their collider is removed.
                photo.GetComponent<Collider>().UniversalDestroy();
                cnt++;
            }
        }

        private void Update( )
        {
            if (!isActivated)
            {
                return;
            }

            state.Update();
        }

        private void Printed_Update( )
        {
            // Hovering is tested only against currentPhoto; pressing Interact while hovering
            // starts the drag.
            var pointInside = NainaiCursorManager.I.CheckIsHovering(currentPhoto, false, 0);
            isHighlighting.Change(pointInside);
            if (pointInside && CookInput.Player.GetButtonDown(CookAction.Interact))
            {
                state.ChangeState(PhotoState.Dragging);
            }
        }

        private void Dragging_Enter(PhotoState prevState)
        {
            // Reparenting to photoFridgeTrans here makes the local pose saved in Placed_Enter
            // relative to the fridge, which is how Start restores it.
            currentPhoto.transform.parent = photoFridgeTrans;
            currentPhoto.transform.forward = Vector3.forward;
        }

        private void Dragging_Update( )
        {
            // When GetDragPosition reports no position, the photo keeps its place but can still be
            // rotated below.
            if (draggingHelper.GetDragPosition(out var pos))
            {
                currentPhoto.transform.position = pos;
                if (
                    CookInput.Player.GetButtonDown(CookAction.Interact)
                    && Physics.Raycast(pos, Vector3.forward, out var hit, 1f, Layers.Masks.Fridge))
                {
                    // Sets the photo 0.0016 in front of the hit surface, along -Z.
                    currentPhoto.transform.position = hit.point + Vector3.back * 0.0016f;
                    state.ChangeState(PhotoState.Placed);
                    return;
                }
            }

            // Rotates about Z by the axis value times rotationSpeed each frame; an axis value of 1
            // with a speed of 20 turns it -20 degrees per frame.
            currentPhoto.transform.eulerAngles =
                currentPhoto.transform.eulerAngles.GetAddZ(-CookInput.Player.GetAxis(15) * rotationSpeed);
        }

        private void Placed_Enter(PhotoState prevState)
        {
            // Saves the texture and the photo's pose local to photoFridgeTrans, and writes the
            // save before notifying listeners.
            GameManager.DataManager.GetCurrentSlot()
                .AddPhoto(currentPhotoTexture, currentPhoto.transform.localPosition, currentPhoto.transform.localRotation);
            GameManager.DataManager.Save();
            onPhotoPlaced?.Invoke();
        }

        public void PrintPhoto(Texture2D photo)
        {
            currentPhoto = CreatePhoto(photo, photoHandTrans);
            // Tweens the photo up to local Y 0.16 over 1 s, starting from the hand anchor's
            // origin.
            currentPhoto.transform.DOLocalMoveY(0.16f, 1f);
            currentPhotoTexture = photo;
            // Turns the state machine updates on; until the first print, Update does nothing. A
            // later print starts over from Printed.
            isActivated = true;
            state.ChangeState(PhotoState.Printed);
        }

        private GameObject CreatePhoto(Texture2D image, Transform parent)
        {
            // Reading renderer.material on the first child gives that renderer its own material
            // instance, so each photo shows its own texture.
            var photoObject = photoPrefab.GenFromPrefab(parent, Vector3.zero, true);
            var renderer = photoObject.transform.GetChild(0).GetComponent<Renderer>();
            renderer.material.mainTexture = image;
            return photoObject;
        }
    }
}
