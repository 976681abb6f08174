UnityStandIn AssetBundle
name=bed_2003
mainAsset=GameObject
size=2,0.45,1.8
child=床垫
conchData.subs=床垫
