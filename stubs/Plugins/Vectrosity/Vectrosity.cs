// Stand-in for the namespace Vectrosity (Vectrosity line drawing): the scripts import it and use nothing from it.
namespace Vectrosity
{
    //引用的程序集里, 没有类型的命名空间不存在; 这个内部类型只为让 using Vectrosity 成立
    internal static class NamespaceAnchor
    {
    }
}
