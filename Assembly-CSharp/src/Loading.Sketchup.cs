// The maker's namespace Loading.Sketchup: LoadXMLController imports it and uses none of its types, so
// it is declared empty.
namespace Loading.Sketchup
{
}
