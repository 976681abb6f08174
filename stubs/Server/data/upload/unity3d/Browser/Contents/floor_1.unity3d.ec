UnityStandIn AssetBundle
name=floor_1
mainAsset=Material
