UnityStandIn AssetBundle
name=skylight_4005
mainAsset=GameObject
size=0.8,0.05,0.8
child=R_X_P60
conchData.subs=R_X_P60
