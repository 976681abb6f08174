UnityStandIn AssetBundle
name=window_4003
mainAsset=GameObject
size=0.6,1.2,0.05
child=R_Y_N90
conchData.subs=R_Y_N90
