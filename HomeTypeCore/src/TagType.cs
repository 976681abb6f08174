/*
 * Catalogue tab of the 3D left panel. (int)tag indexes Database.bigClassIDs (5 entries: 0..4);
 * a toggle name's last digit is cast to it, so the values 2..4 need no names.
 */
namespace HomeTypeCore
{
    public enum TagType
    {
        Empty = 0,
        Furnishing = 1    //默认
    }
}
