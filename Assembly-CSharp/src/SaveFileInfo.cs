/*
 * 最近一次保存的户型信息：what the save window posted with addRoom, kept on
 * Database.userInfo.saveFileInfo so a later save can reuse it.
 */
public class SaveFileInfo
{
    public string roomName;
    public string province;
    public string city;
    public string area;
    public string address;

    public int furniture;
    public int roomType;        //户型类型
    public int roomStyle;       //装修风格
    public int roomSpace;       //户型空间
    public int shareFlag;       //公开许可

    public float roomArea;
}
