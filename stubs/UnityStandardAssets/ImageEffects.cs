// Stand-in for Unity Standard Assets' image effects namespace: the game imports it but uses none
// of its types.
namespace UnityStandardAssets.ImageEffects
{
}
