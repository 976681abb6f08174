UnityStandIn AssetBundle
name=cabinet_2004
mainAsset=GameObject
size=1.5,2.2,0.6
child=柜门
conchData.subs=柜门
