/*
 * Checks MaterialParams: saving its effective parameters as key-value pairs and loading them back,
 * and merging two parameter lists by material name.
 */
using System.Collections.Generic;
using System.Text;
using HomeTypeCore;
using UnityEngine;
using Xunit;

namespace Tests.HomeTypeCoreTests
{
    public class MaterialParamsTests
    {
        /// <summary>
        /// Each attribute name is given its own one-element array.
        /// </summary>
        static readonly List<string[]> AttrNames = new List<string[]> { new[] { "_Color" }, new[] { "_Shininess" }, new[] { "_MainTex" }, new[] { "_BumpMap" } };

        [Fact]
        public void SavedParametersLoadBackTheSame()
        {
            // The source string sets a name, a colour, a float, a two-number scale, a texture file
            // and a maturl. The round trip below must keep every one of them.
            MaterialParams mp = new MaterialParams(HomeTypeCore.Utility.ParseKeyValueRegex("name=wood;_Color=0.5,0.25,1,1;_Shininess=0.7;_MainTex=2,3;_BumpMap=n.png;maturl=m.unity3d"), AttrNames);

            // As the plan XML does it: each entry becomes key=value inside one command.
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> p in MaterialParams.GetEffectiveParamString(mp, "f4"))
                sb.Append(p.Key).Append('=').Append(p.Value).Append(';');
            // The rebuilt string is parsed by the same ParseKeyValueRegex that read the original.
            MaterialParams back = new MaterialParams(HomeTypeCore.Utility.ParseKeyValueRegex(sb.ToString()), AttrNames);

            Assert.Equal("wood", back.name);
            Assert.Equal(new Color(0.5f, 0.25f, 1, 1), back.colorParams["_Color"]);
            Assert.Equal(0.7f, back.floatParams["_Shininess"], 4);
            Assert.Equal(new Vector2(2, 3), back.scaleParams["_MainTex"]);
            Assert.Equal("n.png", back.texParams["_BumpMap"]);
            // A texture that came from a file name is marked as not yet loaded.
            Assert.False(back.isLoadeds["_BumpMap"]);
            Assert.Equal("m.unity3d", back.maturl);
        }

        [Fact]
        public void NothingSetGivesNoParamString()
        {
            // A material with only a name has nothing to save, and the result is null rather than
            // an empty set.
            Assert.Null(MaterialParams.GetEffectiveParamString(new MaterialParams("wood"), "f4"));
        }

        [Fact]
        public void MixMergesByNameWithTheNewerValuesWinning()
        {
            MaterialParams oldWood = new MaterialParams("wood");
            oldWood.floatParams["_Shininess"] = 0.1f;
            oldWood.texParams["_BumpMap"] = "old.png";
            MaterialParams newWood = new MaterialParams("wood");
            newWood.floatParams["_Shininess"] = 0.9f;
            MaterialParams glass = new MaterialParams("glass");

            // The old list holds wood. The new list holds wood and glass.
            List<MaterialParams> mix = MaterialParams.GetMixMaterialParamList(new List<MaterialParams> { oldWood }, new List<MaterialParams> { newWood, glass });

            Assert.Equal(new[] { "wood", "glass" }, mix.ConvertAll(m => m.name));
            // Wood appears once in the merged list, with shininess taken from the newer entry.
            Assert.Equal(0.9f, mix[0].floatParams["_Shininess"]);
            // The bump map is set only in the old wood entry, so it carries over.
            Assert.Equal("old.png", mix[0].texParams["_BumpMap"]);
            // The old entry is left unchanged by the merge.
            Assert.Equal(0.1f, oldWood.floatParams["_Shininess"]);
        }
    }
}
