/*
 * What a left-panel click picks: a material or a model.
 */
namespace HomeTypeCore
{
    public enum SelectElementType
    {
        Material = 0,
        ModelObject = 1
    }
}
