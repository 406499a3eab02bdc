// Stand-in for Tayx Graphy's NumString utilities namespace: the game imports it but uses none of
// its types.
namespace Tayx.Graphy.Utils.NumString
{
}
