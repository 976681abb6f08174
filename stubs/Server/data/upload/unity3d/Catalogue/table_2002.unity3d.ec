UnityStandIn AssetBundle
name=table_2002
mainAsset=GameObject
size=1.4,0.75,0.8
child=桌面
conchData.subs=桌面
