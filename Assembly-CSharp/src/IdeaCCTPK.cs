// The maker's namespace IdeaCCTPK: NGUIBuildController imports it and uses none of its types, so it is
// declared empty.
namespace IdeaCCTPK
{
}
