using System.Collections.Generic;
using Cooking.MobileSim;
using UnityEngine;
using UnityEngine.UI;

namespace Cooking
{
    /// <summary>
    /// Gallery of the photos sent from the phone camera; picking one closes the app and hands its
    /// texture to the caller.
    /// </summary>
    public class PhotosApp : BaseApp
    {
        public delegate void OnSelectCallback(Texture2D photo);

        [SerializeField] protected Transform photosContainer;
        /// <summary>
        /// A button with a RawImage that shows the photo.
        /// </summary>
        [SerializeField] protected Button photoPrefab;

        protected List<PhotoInfo> photos = new List<PhotoInfo>();
        protected OnSelectCallback onSelect;

        public void SavePhoto(PhotoInfo photoInfo)
        {
            photos.Add(photoInfo);
        }

        public void OpenApp(OnSelectCallback onSelect)
        {
            this.onSelect = onSelect;
            GeneratorHelper.ClearChildren(photosContainer);
            foreach (var photo in photos)
            {
                var button = GeneratorHelper.GenFromPrefab(photoPrefab, photosContainer, Vector3.zero, true);
                button.GetComponent<RawImage>().texture = photo.texture;
                button.onClick.AddListener(() => Select(photo.texture));
            }
            IsActivated = true;
        }

        protected void Select(Texture2D photo)
        {
            IsActivated = false;
            onSelect?.Invoke(photo);
        }
    }
}
