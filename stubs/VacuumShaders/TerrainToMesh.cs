// Stand-in for VacuumShaders' Terrain To Mesh namespace: the game imports it but uses none of its
// types.
namespace VacuumShaders.TerrainToMesh
{
}
