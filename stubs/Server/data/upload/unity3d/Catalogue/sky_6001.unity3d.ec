UnityStandIn AssetBundle
name=sky_6001
mainAsset=Material
