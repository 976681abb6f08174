// The maker's namespace EngineRoom: ClientInit and LocalFilesController import it and use none of its
// types, so it is declared empty.
namespace EngineRoom
{
}
