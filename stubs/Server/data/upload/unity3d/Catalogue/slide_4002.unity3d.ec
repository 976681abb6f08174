UnityStandIn AssetBundle
name=slide_4002
mainAsset=GameObject
size=1.5,2.1,0.05
child=T_X_P75
conchData.subs=T_X_P75
