/*
 * Serializable save model: a version string plus a fixed-size array of slots, each holding a play
 * count, a phone flag, photo records and learned tutorial keys. Each type implements Clone by
 * building a new instance, with collections copied through DeepClone. A photo stores only a file
 * path; the image is written through DataManager when the record is created and read back from
 * disk by LoadTexture.
 */
using System;
using System.IO;
using Cyletix;
using Cyletix.Clone;
using Cyletix.Extensions;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Cooking
{
    [Serializable]
    public class SaveData : IClone<SaveData>
    {
        public string version;
        public SaveSlot[] saveSlots;

        public CachedValue<bool> test = new();

        /// <summary>
        /// The array starts with null entries until SetSlot fills them; version comes from
        /// Application.version.
        /// </summary>
        public SaveData(int slotCount)
        {
            version = Application.version;
            saveSlots = new SaveSlot[slotCount];
        }

        /// <summary>
        /// Lets Clone build an instance without allocating a slot array.
        /// </summary>
        private SaveData()
        {
        }

        /// <summary>
        /// Only version and slots are copied; test starts fresh in the copy.
        /// </summary>
        public SaveData Clone() => new()
        {
            version = version,
            saveSlots = saveSlots.DeepClone()
        };

        /// <summary>
        /// An index outside 0..slotCount-1 throws IndexOutOfRangeException.
        /// </summary>
        public void SetSlot(int index, SaveSlot slot)
        {
            saveSlots[index] = slot;
        }
    }

    [Serializable]
    public class SaveSlot : IClone<SaveSlot>
    {
        public int levelsPlayed;
        public bool hasUsedPhone;
        public System.Collections.Generic.List<PhotoData> photos = new();
        public KeysData tutorData = new();

        public SaveSlot Clone() => new()
        {
            levelsPlayed = levelsPlayed,
            hasUsedPhone = hasUsedPhone,
            photos = photos.DeepClone(),
            tutorData = tutorData.Clone()
        };

        public void AddPhoto(Texture2D texture, Vector3 localPosition, Quaternion localRotation)
        {
            // The texture is written to a file right away; only the returned path is kept.
            photos.Add(PhotoData.Create(texture, localPosition, localRotation));
        }

        /// <summary>
        /// Back to a new slot: no level played, phone unused, no photos, no tutorial learned.
        /// </summary>
        public void Reset()
        {
            levelsPlayed = 0;
            hasUsedPhone = false;
            photos.Clear();
            // A new KeysData replaces the old one, so any reference taken earlier keeps its old
            // keys.
            tutorData = new();
        }
    }
    
    [Serializable]
    public class PhotoData : IClone<PhotoData>
    {
        public string path;
        public Vector3 localPosition;
        public Quaternion localRotation;
        
        public PhotoData Clone()
        {
            return new PhotoData()
            {
                path = path,
                localPosition = localPosition,
                localRotation = localRotation
            };
        }

        /// <summary>
        /// The 1x1 texture is resized by LoadImage to the decoded image; a missing file makes
        /// ReadAllBytes throw, and each call creates a new texture.
        /// </summary>
        public Texture2D LoadTexture()
        {
            byte[] data = File.ReadAllBytes(path);
            Texture2D texture = new Texture2D(1, 1);
            
            texture.LoadImage(data);
            return texture;
        }

        public static PhotoData Create(Texture2D texture, Vector3 localPosition, Quaternion localRotation)
        {
            return new PhotoData()
            {
                path = DataManager.SaveImageToFile(texture),
                localPosition = localPosition,
                localRotation = localRotation
            };
        }
    }
    
    [Serializable]
    public class KeysData : IClone<KeysData>
    {
        public System.Collections.Generic.List<string> keys;
        
        public KeysData Clone()
        {
            return new()
            {
                keys = keys.DeepClone()
            };
        }

        public KeysData()
        {
            // Starts empty so Has and Add work on a fresh instance.
            keys = new();
        }

        /// <summary>
        /// Linear search over the list; Add does not reject duplicates.
        /// </summary>
        public bool Has(string key) => keys.Contains(key);

        public void Add(string key)
        {
            keys.Add(key);
        }
    }
}
