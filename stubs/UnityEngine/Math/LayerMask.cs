// Stand-in for UnityEngine.LayerMask: a 32-bit layer mask plus the project's layer-name table (public so the host can fill it).
using System;
namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        int m_Mask;
        // Unity's built-in layers plus the game's own (001_Cooking/src/Layers.cs); 3 is unused.
        public static readonly string[] layerNames =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "VCam", "OutlineFood",
            "Phone", "PanColliderForFood", "FryPan", "Table", "Knife", "Food", "PostProcess", "OnlyForFood",
            "CuttingBoard", "Plate", "DragPlane", "SeasoningBox", "SeasoningBoxPlacer", "FridgeFood", "Fridge", "PhoneUI",
            "Poster", "FocusFoodModal", "", "", "", "", "", "",
        };
        public int value { get => m_Mask; set => m_Mask = value; }
        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };
        /// <summary>
        /// Names come from the fixed public layerNames table, not from the project's layer settings
        /// that Unity reads. A layer added or renamed in the project is therefore not known here
        /// unless the table is changed. Indices outside 0..31 give an empty string.
        /// </summary>
        public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? layerNames[layer] ?? "" : "";
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            for (int i = 0; i < 32; i++) if (layerNames[i] == layerName) return i;
            return -1;
        }
        public static int GetMask(params string[] layerNames)
        {
            if (layerNames == null) throw new ArgumentNullException(nameof(layerNames));
            int mask = 0;
            foreach (var n in layerNames) { int l = NameToLayer(n); if (l != -1) mask |= 1 << l; }
            return mask;
        }
    }
}
