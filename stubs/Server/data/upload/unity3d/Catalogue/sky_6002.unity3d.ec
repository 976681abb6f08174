UnityStandIn AssetBundle
name=sky_6002
mainAsset=Material
