/*
 * Singleton component that holds inspector-filled asset tables (wheel and trailer prefabs, horn
 * clips, money icons, default skins, component and cargo icons) and answers lookups over them.
 * Each icon lookup scans its array in order and returns null when no entry matches. It also shows
 * a level-up window for two seconds on request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PrefabManager : SingletonBehaviour<PrefabManager>
{
    /// <summary>
    /// One wheel entry. The type field holds one of the nested type values (none, normal, heavy).
    /// </summary>
    [Serializable]
    public class WheelPrefab
    {
        public int id;
        public MoneyTransaction.Type moneyType;
        public float coefPrice;
        public type type;
        public GameObject prefab, prefabLow;
        public Sprite icon;
    }

    [Serializable]
    public class TrailerPrefab
    {
        public int id;
        public MoneyTransaction.Type moneyType;
        public float coefPrice;
        public type type;
        public GameObject prefab;
        public Sprite icon;
    }

    /// <summary>
    /// Wheels are kept in two separate arrays, one for WheelNormal and one for WheelHeavy.
    /// </summary>
    public WheelPrefab[] WheelNormal, WheelHeavy;

    public TrailerPrefab[] Trailers;

    public AudioClip[] AudioHorns;

    public Sprite[] monetIcons;

    public Texture[] defaultSkins;

    public Sprite GetMoneyIcon(MoneyTransaction.Type type)
    {
        // Silver uses the first icon, gold the second, so monetIcons
        // needs at least two entries.
        if (type == MoneyTransaction.Type.Silver)
        {
            return monetIcons[0];
        }
        else
        {
            // Any type other than Silver lands here, not only gold.
            return monetIcons[1];
        }
    }

    [SerializeField]
    private GameObject prefabLvlUp;
    public void ShowlevelUp(int lvl)
    {
        StartCoroutine(levelUpCoroutine(lvl));
    }
    /// <summary>
    /// The window is created under the object named "Canvas", which is looked up by name on each
    /// call. Its "level" child shows the number followed by the localized word, for example 5 gives
    /// "5 " plus Lang.mess["level"]. After two seconds the window's WindowPage disables it.
    /// </summary>
    public IEnumerator levelUpCoroutine(int lvl)
    {
        var win = Instantiate(prefabLvlUp, GameObject.Find("Canvas").transform);
        win.transform.Find("level").GetComponent<Text>().text = lvl + " " + Lang.mess["level"];
        win.GetComponent<WindowPage>().EnableWin();

        
        yield return new WaitForSeconds(2f);

        win.GetComponent<WindowPage>().DisableWin();
    }

    /// <summary>
    /// Each member has an explicit number, and Unity serializes enums as these integers. Changing a
    /// number changes which member stored data maps to.
    /// </summary>
    [Serializable]
    public enum TypeComponent
    {
        metal = 9627,
        spring = 5291,
        other = 1705,
        wood = 8172,
        armyconvert = 1263,
        note = 6222,
        seeds = 7728,
        BONUS_AUTO_BOOST = 4417,
        BONUS_SUPER_BOOST = 4418,
    }

    [Serializable]
    public class Components
    {
        public TypeComponent typeComponent;
        public Sprite icon;
    }
    public Components[] componentsInfo;

    [Serializable]
    public class Types
    {
        public TypeComponent typeComponent;
        public int count;
        public int maxCount;

        //Получение Иконки
        public Sprite icon
        {
            get
            {
                Sprite icon = null;

                var all_icons = SingletonBehaviour<PrefabManager>.instance.componentsInfo;

                for (int i = 0; i < all_icons.Length; i++)
                {
                    if (typeComponent == all_icons[i].typeComponent)
                    {
                        icon = all_icons[i].icon;
                    }
                }

                return icon;
            }
        }
    }

    [Serializable]
    public class CargoData
    {
        public CargoInfo.CargoName cargoName;
        public Sprite icon;
    }

    public CargoData[] cargoData;

    /// <summary>
    /// Returns the first componentsInfo entry with this type, or null.
    /// </summary>
    public Sprite GetIcon(TypeComponent type)
    {
        Sprite icon = null;

        for (int i = 0; i < componentsInfo.Length; i++)
        {
            if(componentsInfo[i].typeComponent == type)
            {
                icon = componentsInfo[i].icon;
                break;
            }
        }

        return icon;
    }

    /// <summary>
    /// Returns the first cargoData entry with this cargo name, or null.
    /// </summary>
    public Sprite GetCargoIcon(CargoInfo.CargoName cargoName)
    {
        Sprite icon = null;

        for (int i = 0; i < cargoData.Length; i++)
        {
            if (cargoData[i].cargoName == cargoName)
            {
                icon = cargoData[i].icon;
                break;
            }
        }

        return icon;
    }

    public enum type
    {
        none, normal, heavy
    }
}
