/*
 * 下拉列表的一项：its position in the list, the shown text, the key behind it (province or city
 * code) and, for class lists, the class record.
 */
public class ListData
{
    public int index;
    public string content;
    public string pkey;
    public ClassListData cdata;
}
