using System;
using System.IO;
using Cyletix.Runtime.Render;
using UnityEngine;

namespace Cooking
{
    /// <summary>
    /// Holds the save data of one slot, kept as JSON in persistentDataPath/save.json. A missing
    /// file, or one written by another version, starts a new save.
    /// </summary>
    public class DataManager
    {
        private static string SavePath => Path.Combine(Application.persistentDataPath, "save.json");

        protected SaveData data;

        public DataManager()
        {
            if (File.Exists(SavePath)) data = JsonUtility.FromJson<SaveData>(File.ReadAllText(SavePath));
            if (data?.version != Application.version) ClearData();
        }

        public SaveSlot GetCurrentSlot() => data.saveSlots[0];

        public void Save()
        {
            File.WriteAllText(SavePath, JsonUtility.ToJson(data));
        }

        /// <summary>
        /// Deletes the save file and starts a new save in memory; the photo files are kept.
        /// </summary>
        public void ClearData()
        {
            File.Delete(SavePath);
            data = new SaveData(1);
            data.SetSlot(0, new SaveSlot());
        }

        /// <summary>
        /// Writes the texture as a PNG in persistentDataPath and returns its full path.
        /// </summary>
        public static string SaveImageToFile(Texture2D texture)
        {
            var fileName = $"Photo_{DateTime.Now:yyyy-MM-dd_HH-mm-ss-fff}.png";
            Screenshot.SaveToFile(texture, fileName);
            return Path.Combine(Application.persistentDataPath, fileName);
        }
    }
}
