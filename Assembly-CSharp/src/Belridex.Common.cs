// The maker's namespace Belridex.Common: TouchPopManager and TouchPopManagerBase import it and use none
// of its types (TouchRenderUI calls the global Utility.HasContent), so it is declared empty.
namespace Belridex.Common
{
}
