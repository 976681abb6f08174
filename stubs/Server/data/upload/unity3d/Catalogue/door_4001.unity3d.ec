UnityStandIn AssetBundle
name=door_4001
mainAsset=GameObject
size=0.9,2.1,0.05
child=R_Y_P90
conchData.subs=R_Y_P90
