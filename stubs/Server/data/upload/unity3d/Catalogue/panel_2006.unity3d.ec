UnityStandIn AssetBundle
name=panel_2006
mainAsset=GameObject
size=0.3,0.02,0.3
child=面板
conchData.subs=面板
