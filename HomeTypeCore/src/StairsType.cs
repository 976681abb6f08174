/*
 * Kind of staircase. Straight flights and spiral stairs each have several spellings in the code,
 * config and saved plans; Stone is the default for plans saved without a stairsType.
 */
namespace HomeTypeCore
{
    public enum StairsType
    {
        //直梯
        Straight = 0,
        I = Straight,
        Stairs = Straight,
        Stone = Straight,

        //旋转楼梯
        Revolve = 1,
        Spiral = Revolve,

        //L 形楼梯
        L = 2
    }
}
