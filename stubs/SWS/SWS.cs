// Stand-in for the Simple Waypoint System (SWS) namespace: the game imports it but uses none of
// its types.
namespace SWS
{
}
