// The maker's namespace Loading.Material: LoadXMLController imports it and uses none of its types, so
// it is declared empty.
namespace Loading.Material
{
}
