// The maker's namespace Welsatra.Scene3D: View3dUIController imports it and uses none of its types, so
// it is declared empty.
namespace Welsatra.Scene3D
{
}
