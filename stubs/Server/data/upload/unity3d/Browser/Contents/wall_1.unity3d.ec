UnityStandIn AssetBundle
name=wall_1
mainAsset=Material
