// Part of the stand-in for the Unity engine: LayerMask and the project's layer table.
//
// The table is filled by the host (the Player's project settings) with SetLayerNames;
// it starts with Unity's built-in layers (0 Default, 1 TransparentFX, 2 Ignore Raycast, 4 Water, 5 UI).
// The table may hold more than 32 names: layer numbers 32 and up are valid layer values, but an int mask
// has 32 bits, so in a mask layer n stands on bit (n & 31), as C#'s `1 << n` puts it. A mask test of a
// layer n >= 32 therefore also matches layer n - 32 (and the other way round). The host should put the
// layers that masks name (raycast and culling masks) below 32. NameToLayer("Ignore_Raycast") falls back
// to the built-in "Ignore Raycast" when the table holds no layer spelt with the underscore.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly List<string> s_Names = new List<string>();

        static LayerMask()
        {
            ResetLayerNames();
        }

        private int m_Mask;

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask m;
            m.m_Mask = intVal;
            return m;
        }

        /// The layer number of the name, or -1.
        public static int NameToLayer(string layerName)
        {
            if (layerName == null)
                return -1;
            lock (s_Names)
            {
                int i = s_Names.IndexOf(layerName);
                if (i < 0 && layerName == "Ignore_Raycast")
                    i = s_Names.IndexOf("Ignore Raycast");
                return i;
            }
        }

        /// The name of the layer, or "" for an unnamed or unknown layer.
        public static string LayerToName(int layer)
        {
            lock (s_Names)
            {
                if (layer < 0 || layer >= s_Names.Count || s_Names[layer] == null)
                    return "";
                return s_Names[layer];
            }
        }

        /// True when the mask includes the layer (bit layer & 31, see above).
        internal static bool Contains(int mask, int layer)
        {
            return (mask & (1 << layer)) != 0;
        }

        // ---- host side: the project's layer table ----

        /// Replaces the table: names[i] is layer i (null or "" leaves it unnamed). More than 32 entries
        /// are allowed. Entries left null among 0..5 keep Unity's built-in names (unless `names` puts
        /// that name at another number).
        public static void SetLayerNames(IList<string> names)
        {
            lock (s_Names)
            {
                ResetLayerNames();
                if (names == null)
                    return;
                for (int i = 0; i < s_Names.Count; i++)
                {
                    // a built-in name that the host places elsewhere moves there
                    int at = IndexIn(names, s_Names[i]);
                    if (s_Names[i] != null && at >= 0 && at != i)
                        s_Names[i] = null;
                }
                for (int i = 0; i < names.Count; i++)
                {
                    if (!string.IsNullOrEmpty(names[i]))
                        SetLayerNameLocked(i, names[i]);
                }
            }
        }

        /// Back to Unity's built-in layers only.
        public static void ResetLayerNames()
        {
            lock (s_Names)
            {
                s_Names.Clear();
                SetLayerNameLocked(0, "Default");
                SetLayerNameLocked(1, "TransparentFX");
                SetLayerNameLocked(2, "Ignore Raycast");
                SetLayerNameLocked(4, "Water");
                SetLayerNameLocked(5, "UI");
            }
        }

        private static int IndexIn(IList<string> names, string name)
        {
            for (int i = 0; i < names.Count; i++)
            {
                if (names[i] != null && names[i] == name)
                    return i;
            }
            return -1;
        }

        private static void SetLayerNameLocked(int layer, string layerName)
        {
            while (s_Names.Count <= layer)
                s_Names.Add(null);
            s_Names[layer] = string.IsNullOrEmpty(layerName) ? null : layerName;
        }
    }
}
