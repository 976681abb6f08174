/*
 * Cross-section of a pillar. Circle and Circular are two spellings of the round pillar; config
 * names are parsed with Enum.Parse.
 */
namespace HomeTypeCore
{
    public enum PostType
    {
        Rectangle = 0,

        Circle = 1,
        Circular = Circle
    }
}
