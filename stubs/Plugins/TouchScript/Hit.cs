// Stand-in for the namespace TouchScript.Hit (TouchScript): the scripts import it and use nothing from it.
namespace TouchScript.Hit
{
    //引用的程序集里, 没有类型的命名空间不存在; 这个内部类型只为让 using TouchScript.Hit 成立
    internal static class NamespaceAnchor
    {
    }
}
