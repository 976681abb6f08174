UnityStandIn AssetBundle
name=light_1
mainAsset=GameObject
size=0.3,0.1,0.3
