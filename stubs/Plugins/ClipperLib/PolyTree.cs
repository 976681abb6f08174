// Stand-in for ClipperLib.PolyTree of Clipper 6: holds the Clipper2 tree of closed results and the open results.
using System.Collections.Generic;

namespace ClipperLib
{
    public class PolyTree
    {
        //闭合结果(外轮廓与洞的嵌套)
        internal Clipper2Lib.PolyTree64 tree = new Clipper2Lib.PolyTree64();
        //开放路径的结果: Clipper 6 把它们作为 PolyTree 的顶层子节点
        internal List<List<IntPoint>> openPaths = new List<List<IntPoint>>();
        //求解时输入点的 Z 值表
        internal Dictionary<long, Dictionary<long, long>> zs;

        public void Clear()
        {
            tree.Clear();
            openPaths.Clear();
            zs = null;
        }
    }
}
