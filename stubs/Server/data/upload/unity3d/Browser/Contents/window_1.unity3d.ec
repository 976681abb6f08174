UnityStandIn AssetBundle
name=window_1
mainAsset=GameObject
size=0.9,1.5,0.05
child=R_Y_N80
conchData.subs=R_Y_N80
