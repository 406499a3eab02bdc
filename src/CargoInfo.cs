/*
 * Tags a cargo model with a cargo name, which mission code matches to pick the one cargo child to
 * show.
 */
using UnityEngine;

public class CargoInfo : MonoBehaviour
{
    [SerializeField]
    public CargoName cargoName;

    public enum CargoName
    {
        none,
        farmBox,
        fishBox,
        oilBarrel,
        ironOre,
        sand,
        rock,
        manure,
        quest,
        bomb,
        oversized
    };
}
