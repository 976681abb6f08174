/*
 * Kind of an undo step. SystemUndoBase calls the static method "Handler" + ToString() on the
 * handler class, so each name is the tail of a handler name and no value has a second name.
 * Value 0 is the default of a new step.
 */
namespace HomeTypeCore
{
    public enum UndoOperateType
    {
        CameraTransform = 0,
        CreateObject,
        SimplePolygonChange,
        PolygonSplit,
        PolgonMerge,
        DeletePolygon,
        ModelTransform,
        DeleteModel,
        CopyModel,
        ChangeFixMaterial,
        ChangeMaterial
    }
}
