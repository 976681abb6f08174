UnityStandIn AssetBundle
name=window_2
mainAsset=GameObject
size=1.5,1.5,0.05
child=T_X_P70
child=T_X_N70
conchData.subs=T_X_P70,T_X_N70
