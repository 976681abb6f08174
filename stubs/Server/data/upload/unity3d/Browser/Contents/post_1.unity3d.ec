UnityStandIn AssetBundle
name=post_1
mainAsset=GameObject
size=0.4,2.8,0.4
