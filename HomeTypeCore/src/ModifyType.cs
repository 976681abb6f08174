/*
 * How ObjectData.ModifyLayer treats a layer change. ModifyLayer acts only for Add, while its
 * callers pass 0, Model and Normal when they move a model's parts to another layer (entering the
 * edit view, touch selection, deselection); so the three names are one value.
 */
namespace HomeTypeCore
{
    public enum ModifyType
    {
        Add = 0,
        Model = Add,
        Normal = Add
    }
}
