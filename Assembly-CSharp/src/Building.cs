// The maker's namespace Building: TouchElementController imports it and uses none of its types, so it
// is declared empty.
namespace Building
{
}
