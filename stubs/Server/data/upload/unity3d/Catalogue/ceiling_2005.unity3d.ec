UnityStandIn AssetBundle
name=ceiling_2005
mainAsset=GameObject
size=1,0.05,1
child=面板
conchData.subs=面板
