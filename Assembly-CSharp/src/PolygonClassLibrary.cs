// The maker's namespace PolygonClassLibrary: Model3D and XMLManager import it and use none of its
// types, so it is declared empty.
namespace PolygonClassLibrary
{
}
