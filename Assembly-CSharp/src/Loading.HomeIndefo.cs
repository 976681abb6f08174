// The maker's namespace Loading.HomeIndefo: LoadXMLController imports it and uses none of its types,
// so it is declared empty.
namespace Loading.HomeIndefo
{
}
