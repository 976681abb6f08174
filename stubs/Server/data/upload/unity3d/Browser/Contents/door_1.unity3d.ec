UnityStandIn AssetBundle
name=door_1
mainAsset=GameObject
