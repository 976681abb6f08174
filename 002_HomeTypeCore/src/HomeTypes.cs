// The maker's namespace HomeTypes: SystemUndoBase imports it and uses none of its types, so it is
// declared empty.
namespace HomeTypes
{
}
