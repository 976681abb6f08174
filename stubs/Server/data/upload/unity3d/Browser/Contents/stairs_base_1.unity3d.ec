UnityStandIn AssetBundle
name=stairs_base_1
mainAsset=GameObject
size=1,0.18,0.28
