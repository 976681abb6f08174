/*
 * The namespace HomeTypes is imported by SystemUndoBase but holds no type that is used; declaring
 * it here keeps that using directive valid inside this library.
 */
namespace HomeTypes
{
}
