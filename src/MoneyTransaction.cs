/*
 * Keeps the silver and gold balances as text in PrefsJSON under "player". Additions are capped,
 * removals may not go below zero, and each save can refresh the garage bar when MAIN carries a
 * Garage.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class MoneyTransaction
{
    public enum Type { Silver, Gold };
    public enum TypeTransfer { add, delete };

    public static void SetMoney(ObscuredInt value, Type type)
    {
        SaveMoney(value, type, true);
    }

    /// <summary>
    /// Silver caps at 999999 and gold at 99999, so adding 50 to 99990 gold saves 99999; the method
    /// returns true in each case.
    /// </summary>
    public static bool AddMoney(ObscuredInt value, Type type, bool isRefresh = true)
    {
        int maxSilver = 999999;
        int maxGold = 99999;

        int curr = GetMoney(type);
        
        if (type == Type.Silver)
        {
            if ((curr + value) > maxSilver)
                curr = maxSilver;
            else
                curr = curr + value;
        }
        else if (type == Type.Gold)
        {
            if ((curr + value) > maxGold)
                curr = maxGold;
            else
                curr = curr + value;
        }

        SaveMoney(curr, type, isRefresh);
        return true;
    }

    /// <summary>
    /// Takes the value only when the balance covers it: 30 minus 50 saves nothing and returns
    /// false, while 30 minus 30 leaves 0.
    /// </summary>
    public static bool DeleteMoney(ObscuredInt value, Type type, bool isRefresh = true)
    {
        int curr = GetMoney(type);
        if(curr - value >= 0)
        {
            curr = curr - value;
            SaveMoney(curr, type, isRefresh);
            return true;
        }
        return false;
    }

    public static int GetMoney(Type type)
    {
        // Starts at 0, so a type outside the switch reads as 0.
        int currMoney = 0;
        switch (type)
        {
            case Type.Silver:
                currMoney = PrefsJSON.GetInt("player", "silver");
                break;
            case Type.Gold:
                currMoney = PrefsJSON.GetInt("player", "gold");
                break;
        }
        return currMoney;
    }

    private static void SaveMoney(ObscuredInt value, Type type, bool isRefresh)
    {
        switch (type)
        {
            case Type.Silver:
                PrefsJSON.Set("player", "silver", string.Empty + value);
                break;
            case Type.Gold:                
                PrefsJSON.Set("player", "gold", string.Empty + value);
                break;
        }
        // The refresh runs only when MAIN carries a Garage component.
        if(isRefresh && GameObject.Find("MAIN").GetComponent<Garage>())
        {
            GameObject.Find("MAIN").GetComponent<Garage>().RefreshBar();
        }
        
    }

    private static string ToString(int val)
    {
        string Res = string.Format(string.Empty + int.Parse(val.ToString()));
        Res = Res.ToString().Replace(',', '.');
        return string.Empty + Res;
    }
}
