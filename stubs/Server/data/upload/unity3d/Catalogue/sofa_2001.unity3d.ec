UnityStandIn AssetBundle
name=sofa_2001
mainAsset=GameObject
size=2.1,0.85,0.9
child=坐垫
child=靠背
conchData.subs=坐垫,靠背
