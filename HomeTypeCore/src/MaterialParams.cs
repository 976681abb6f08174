/*
 * Parameter changes of one material, as given in a load or material command: colours, floats,
 * texture scales and textures by shader property name, plus an optional material package. The
 * property names of each kind come from the config (Database.matAttributeNames: colour, float,
 * texture scale, texture). GetEffectiveParamString writes the set values back in the key form the
 * constructor reads, so a saved plan loads with the same parameters.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace HomeTypeCore
{
    public class MaterialParams
    {
        public string name;
        public string maturl;
        public string maturlName;
        public string shader;
        public Material urlMaterial;

        public Dictionary<string, Color> colorParams = new Dictionary<string, Color>();
        public Dictionary<string, float> floatParams = new Dictionary<string, float>();
        public Dictionary<string, Vector2> scaleParams = new Dictionary<string, Vector2>();
        public Dictionary<string, string> texParams = new Dictionary<string, string>();
        //贴图是否已加载（每个 texParams 的键都有一项）
        public Dictionary<string, bool> isLoadeds = new Dictionary<string, bool>();

        public MaterialParams(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// 从命令键值构造。attrNames[0] 颜色属性名，[1] 浮点属性名，[2] 贴图缩放属性名，[3] 贴图属性名；
        /// 每个属性取键值中的第一个值。颜色为 "r,g,b[,a]"（0..1），缩放为 "x,y"。
        /// </summary>
        public MaterialParams(Dictionary<string, List<string>> kv, List<string[]> attrNames)
        {
            name = First(kv, "name");
            maturl = First(kv, "maturl");
            maturlName = First(kv, "maturlName");
            shader = First(kv, "shader");

            if (kv == null || attrNames == null)
                return;

            foreach (string n in Names(attrNames, 0))
            {
                string v = First(kv, n);
                if (v != null)
                {
                    Vector4 c = Utility.ParseVector<Vector4>(v);
                    colorParams[n] = new Color(c.x, c.y, c.z, v.Split(',').Length > 3 ? c.w : 1f);
                }
            }
            foreach (string n in Names(attrNames, 1))
            {
                string v = First(kv, n);
                if (v != null)
                    floatParams[n] = Utility.ParseFloat(v);
            }
            foreach (string n in Names(attrNames, 2))
            {
                string v = First(kv, n);
                if (v != null)
                    scaleParams[n] = Utility.ParseVector<Vector2>(v);
            }
            foreach (string n in Names(attrNames, 3))
            {
                string v = First(kv, n);
                if (v != null)
                {
                    texParams[n] = v;
                    isLoadeds[n] = false;
                }
            }
        }

        static string First(Dictionary<string, List<string>> kv, string key)
        {
            List<string> list;
            if (kv != null && kv.TryGetValue(key, out list) && list != null && list.Count > 0)
                return list[0];
            return null;
        }

        static string[] Names(List<string[]> attrNames, int i)
        {
            if (i < attrNames.Count && attrNames[i] != null)
                return attrNames[i];
            return new string[0];
        }

        public void Print()
        {
            Debug.Log(ToText());
        }

        string ToText()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("MaterialParams name=").Append(name);
            if (!string.IsNullOrEmpty(maturl))
                sb.Append(" maturl=").Append(maturl);
            foreach (KeyValuePair<string, Color> p in colorParams)
                sb.Append(" ").Append(p.Key).Append("=").Append(p.Value.ToString());
            foreach (KeyValuePair<string, float> p in floatParams)
                sb.Append(" ").Append(p.Key).Append("=").Append(p.Value.ToString(CultureInfo.InvariantCulture));
            foreach (KeyValuePair<string, Vector2> p in scaleParams)
                sb.Append(" ").Append(p.Key).Append("=").Append(p.Value.ToString());
            foreach (KeyValuePair<string, string> p in texParams)
                sb.Append(" ").Append(p.Key).Append("=").Append(p.Value);
            return sb.ToString();
        }

        public static void PrintList(List<MaterialParams> list)
        {
            if (list == null)
                return;
            foreach (MaterialParams mp in list)
            {
                mp.Print();
            }
        }

        /// <summary>
        /// 按 name 合并两组参数：同名的合成一项，add 中的值覆盖 old 中的值；其余按出现顺序保留。
        /// 结果是新的对象，不改动输入。
        /// </summary>
        public static List<MaterialParams> GetMixMaterialParamList(List<MaterialParams> old, List<MaterialParams> add)
        {
            List<MaterialParams> result = new List<MaterialParams>();
            Dictionary<string, MaterialParams> byName = new Dictionary<string, MaterialParams>();
            foreach (List<MaterialParams> list in new List<MaterialParams>[] { old, add })
            {
                if (list == null)
                    continue;
                foreach (MaterialParams mp in list)
                {
                    if (mp == null)
                        continue;
                    string key = mp.name == null ? string.Empty : mp.name;
                    MaterialParams target;
                    if (!byName.TryGetValue(key, out target))
                    {
                        target = new MaterialParams(mp.name);
                        byName.Add(key, target);
                        result.Add(target);
                    }
                    target.Overlay(mp);
                }
            }
            return result;
        }

        //用 mp 中已设的值覆盖本对象
        void Overlay(MaterialParams mp)
        {
            if (mp.maturl != null) maturl = mp.maturl;
            if (mp.maturlName != null) maturlName = mp.maturlName;
            if (mp.shader != null) shader = mp.shader;
            if (mp.urlMaterial != null) urlMaterial = mp.urlMaterial;
            foreach (KeyValuePair<string, Color> p in mp.colorParams) colorParams[p.Key] = p.Value;
            foreach (KeyValuePair<string, float> p in mp.floatParams) floatParams[p.Key] = p.Value;
            foreach (KeyValuePair<string, Vector2> p in mp.scaleParams) scaleParams[p.Key] = p.Value;
            foreach (KeyValuePair<string, string> p in mp.texParams) texParams[p.Key] = p.Value;
            foreach (KeyValuePair<string, bool> p in mp.isLoadeds) isLoadeds[p.Key] = p.Value;
        }

        /// <summary>
        /// 已设的参数，键为 XML 元素名（与构造函数读取的键相同），值为文本；什么都没设时为 null。
        /// </summary>
        public static Dictionary<string, string> GetEffectiveParamString(MaterialParams mp, string fmt)
        {
            if (mp == null)
                return null;

            Dictionary<string, string> d = new Dictionary<string, string>();
            foreach (KeyValuePair<string, Color> p in mp.colorParams)
                d[p.Key] = F(p.Value.r, fmt) + "," + F(p.Value.g, fmt) + "," + F(p.Value.b, fmt) + "," + F(p.Value.a, fmt);
            foreach (KeyValuePair<string, float> p in mp.floatParams)
                d[p.Key] = F(p.Value, fmt);
            foreach (KeyValuePair<string, Vector2> p in mp.scaleParams)
                d[p.Key] = F(p.Value.x, fmt) + "," + F(p.Value.y, fmt);
            foreach (KeyValuePair<string, string> p in mp.texParams)
                d[p.Key] = p.Value;
            if (!string.IsNullOrEmpty(mp.maturl))
                d["maturl"] = mp.maturl;
            if (!string.IsNullOrEmpty(mp.maturlName))
                d["maturlName"] = mp.maturlName;
            if (!string.IsNullOrEmpty(mp.shader))
                d["shader"] = mp.shader;

            if (d.Count == 0)
                return null;
            if (mp.name != null)
                d["name"] = mp.name;
            return d;
        }

        static string F(float f, string fmt)
        {
            return f.ToString(fmt, CultureInfo.InvariantCulture);
        }
    }
}
