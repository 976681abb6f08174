// The maker's namespace Diy3DPlugIn.SignalMessage: ClientInit, LocalFilesController, ModifyCubemap and
// ModifyFootHeight import it and use none of its types, so it is declared empty.
namespace Diy3DPlugIn.SignalMessage
{
}
