UnityStandIn AssetBundle
name=post_1
mainAsset=GameObject
