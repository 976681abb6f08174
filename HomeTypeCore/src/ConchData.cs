/*
 * Per-model metadata stored in every furniture bundle: the names of the sub objects, their mesh
 * bounds, lightmap indices and tiling offsets, packed second UV sets, and (filled at load time)
 * the initial material of each sub.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HomeTypeCore
{
    public class ConchData : ScriptableObject
    {
        public List<string> subs = new List<string>();
        public List<Vector3> boundsMin = new List<Vector3>();
        public List<Vector3> boundsMax = new List<Vector3>();
        public List<int> lightmapIndex = new List<int>();
        public List<Vector4> tilingOffsets = new List<Vector4>();
        //每个 sub 的第二套 UV，"u,v,u,v,..."
        public List<string> uv2 = new List<string>();

        public Dictionary<string, Material> initMats;

        /// <summary>
        /// 解出一组 UV："u0,v0,u1,v1,..."；奇数个数时最后一个忽略，空文本得空数组。
        /// </summary>
        public Vector2[] ParseUVs(string packed)
        {
            if (string.IsNullOrEmpty(packed))
                return new Vector2[0];

            string[] arr = packed.Split(',');
            Vector2[] uvs = new Vector2[arr.Length / 2];
            for (int i = 0; i < uvs.Length; i++)
            {
                uvs[i] = new Vector2(Utility.ParseFloat(arr[i * 2]), Utility.ParseFloat(arr[i * 2 + 1]));
            }
            return uvs;
        }
    }
}
