// Stand-in for the M8 library's namespace: the game imports it but uses none of its types.
namespace M8
{
}
