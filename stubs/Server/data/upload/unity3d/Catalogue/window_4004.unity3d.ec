UnityStandIn AssetBundle
name=window_4004
mainAsset=GameObject
size=1.2,1.4,0.05
child=R_Y_P90
child=R_Y_N90
conchData.subs=R_Y_P90,R_Y_N90
