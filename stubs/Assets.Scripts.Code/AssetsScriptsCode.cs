// Stand-in for the Assets.Scripts.Code namespace: the game imports it but uses none of its types.
namespace Assets.Scripts.Code
{
}
