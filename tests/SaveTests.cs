/*
 * Checks that the saved profile holds together. A profile is seeded with PrefsJSON.EncodeText,
 * changed through MoneyTransaction, DB, ProfileManager and PrefsJSON, then read back through
 * PrefsJSON getters, the garage bar texts and the notice lines under the Canvas. RefreshJSON
 * reloads from the store, so it tells edits that persist from edits that are dropped.
 * PlayerLoop.Frame and RunSeconds supply the frames that UI updates and timed hiding wait for.
 * Every test begins with NewProfile or GarageStarted, and Debug.errors is checked empty where the
 * UI is involved.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using GameSparks.Core;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Money = MoneyTransaction.Type;
using Item = PrefabManager.TypeComponent;

// PrefsJSON, DB, MoneyTransaction, ProfileManager
public class SaveTests
{
    /// <summary>
    /// The nickname mixes Cyrillic letters with escaped quotes, so the round trip through the
    /// encoded store also checks escaping. carId picks the car whose per-car tuning entries later
    /// DB.Tuning calls read and write.
    /// </summary>
    static void NewProfile(string carId = "0")
    {
        World.Reset();
        var data = new JSONClass();
        data["player"]["nickname"] = "Гость \"7\"";
        data["player"]["carId"] = carId;
        data["settings"]["sens_steer"] = "0.5";
        PrefsJSON.EncodeText(data);
    }

    /// <summary>
    /// Reads a text under Canvas/Bar. Find returns null when the garage UI has not been built, so
    /// this throws unless GarageStarted ran first.
    /// </summary>
    static string Bar(string field) => GameObject.Find("Canvas").transform.Find("Bar/" + field).GetComponent<Text>().text;

    /// <summary>
    /// The single Frame lets the garage's start-up code fill the bar before any assertion reads it.
    /// </summary>
    static void GarageStarted()
    {
        GarageScene.NewLaunch();
        GarageScene.Build();
        PlayerLoop.Frame();
    }

    /// <summary>
    /// Builds an inactive template. The tests hand it over as a prefab field, and the code under
    /// test then shows clones of it, such as "LvlUp(Clone)", rather than this object.
    /// </summary>
    static GameObject Window(string name, string textChild, string imageChild = null)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        go.AddComponent<WindowPage>();
        GarageScene.Text(go, textChild);
        if (imageChild != null)
        {
            GarageScene.Node(go, imageChild).AddComponent<Image>();
        }
        return go;
    }

    /// <summary>The FastMessage list and PrefabManager (icons, level-up popup) of the scene's Canvas.</summary>
    static Transform Notices(Sprite metalIcon)
    {
        Transform content = World.Path("Canvas/InfoUI/FastMessageScrollView/Viewport/Content").transform;
        World.Add<FastMessage>("FastMessage", f => World.Set(f, "lineMessage", Window("Line", "Title", "Icon")));
        // Reuses an existing singleton, so a second call in the same test does not create a second
        // PrefabManager.
        PrefabManager p = PrefabManager.instance ? PrefabManager.instance : World.Add<PrefabManager>("PrefabManager");
        // Only metal gets an icon entry, which is why a later notice for super boost shows its
        // Icon image disabled.
        p.componentsInfo = new[] { new PrefabManager.Components { typeComponent = Item.metal, icon = metalIcon } };
        World.Set(p, "prefabLvlUp", Window("LvlUp", "level"));
        return content;
    }

    [Fact]
    public void SavedProfileReadsBackTheSameAfterRefresh()
    {
        NewProfile("2");
        MoneyTransaction.AddMoney(1500, Money.Silver, false);
        DB.Cars.Add(2);
        DB.Tuning.Upgrade("Engine");
        DB.Tuning.Wheel.Add(3);
        ProfileManager.SetLevel(4);
        string saved = PrefsJSON.GetJSON();

        PrefsJSON.RefreshJSON();
        Assert.Equal(saved, (string)PrefsJSON.GetJSON());
        Assert.Equal(saved, PrefsJSON.DeCompressBase64(ObscuredPrefs.GetString("data_r")).ToString());
        Assert.Equal("Гость \"7\"", (string)PrefsJSON.GetString("player", "nickname"));
        Assert.Equal(1500, MoneyTransaction.GetMoney(Money.Silver));
        Assert.True(DB.Cars.IsBuy(2));
        Assert.Equal(1, DB.Tuning.Get("engine"));
        Assert.True(DB.Tuning.Wheel.Get(3));
        Assert.Equal(4, (int)PrefsJSON.GetInt("player", "level"));
        Assert.Equal(0.5f, (float)PrefsJSON.GetFloat("settings", "sens_steer"));
        Assert.Equal(3, (int)PrefsJSON.GetInt("others", "count_tuns"));
    }

    [Fact]
    public void MissingKeysReadEmptyAndAddRemoveLastOnlyUntilASave()
    {
        NewProfile();
        // A missing key, a path that continues below a string leaf, and a missing nested path all
        // read as the empty string, 0 or false rather than throwing.
        Assert.Equal("", (string)PrefsJSON.GetString("none"));
        Assert.Equal("", (string)PrefsJSON.GetString("player", "nickname", "deeper"));
        Assert.Equal(0, (int)PrefsJSON.GetInt("none", "x", "y"));
        Assert.Equal(0.0, (double)PrefsJSON.GetDouble("player", "none"));
        Assert.False(PrefsJSON.GetBool("cars", "9", "buy"));

        // Add is readable at once but is not written to the store: the RefreshJSON that follows
        // drops "extra".
        PrefsJSON.Add("extra", "1");
        PrefsJSON.Add("cars", "9", "buy", "true");
        Assert.True(PrefsJSON.GetBool("cars", "9", "buy"));
        PrefsJSON.RefreshJSON();
        Assert.Equal("", (string)PrefsJSON.GetString("extra"));

        PrefsJSON.Add("extra", "1");
        PrefsJSON.Remove("player", "nickname");
        // Set writes the whole in-memory tree, so the pending Add and Remove made just before it
        // survive the refresh that follows.
        PrefsJSON.Set("player", "silver", "5");
        PrefsJSON.RefreshJSON();
        Assert.Equal("1", (string)PrefsJSON.GetString("extra"));
        Assert.Equal("", (string)PrefsJSON.GetString("player", "nickname"));
    }

    [Fact]
    public void TuningIsPerCarMaxNeverDropsWheelsAndBonusesKeepTheirRules()
    {
        // Three upgrades and one back-upgrade leave the level at 2 while the max stays at 3, so
        // lowering a level never lowers its recorded max.
        NewProfile("1");
        for (int i = 0; i < 3; i++)
        {
            DB.Tuning.Upgrade("Lift");
        }
        DB.Tuning.BackUpgrade("LIFT");
        Assert.Equal(2, DB.Tuning.Get("lift"));
        Assert.Equal(3, DB.Tuning.GetMax("Lift"));

        // Switching carId shows that levels and maxima are kept per car. On car 2 a back-upgrade
        // at level 0 stays at 0.
        PrefsJSON.Set("player", "carId", "2");
        Assert.Equal(0, DB.Tuning.GetMax("lift"));
        DB.Tuning.BackUpgrade("lift");
        Assert.Equal(0, DB.Tuning.Get("lift"));
        // A stored 60 followed by one upgrade reads 51, not 61, so an out-of-range stored level is
        // not simply incremented.
        PrefsJSON.Set("cars", "2", "lift", "60");
        DB.Tuning.Upgrade("lift");
        Assert.Equal(51, DB.Tuning.Get("lift"));

        // Wheel 0 counts as owned without being added. After adding 4, GetAll holds exactly the
        // keys 0 and 4.
        Assert.True(DB.Tuning.Wheel.Get(0));
        Assert.False(DB.Tuning.Wheel.Get(4));
        DB.Tuning.Wheel.Add(4);
        DB.Tuning.Wheel.Select(4);
        Assert.Equal(4, DB.Tuning.Wheel.Get());
        Assert.Equal(new[] { 0, 4 }, DB.Tuning.Wheel.GetAll().Keys.ToArray());
        // The seven counted calls on car data are the three upgrades, the two back-upgrades, the
        // one upgrade and the wheel add. Select adds nothing.
        Assert.Equal(7, (int)PrefsJSON.GetInt("others", "count_tuns"));

        // Bonus names are also case-insensitive: 3 minus one consume gives 2. As with tuning, a
        // stored 60 becomes 49 after one consume, not 59.
        DB.Bonus.Add("Nitro", 3);
        DB.Bonus.Consume("NITRO");
        Assert.Equal(2, DB.Bonus.Get("Nitro"));
        PrefsJSON.Set("bonus", "nitro", "60");
        DB.Bonus.Consume("nitro");
        Assert.Equal(49, DB.Bonus.Get("nitro"));
    }

    [Fact]
    public void InventoryCapsSmallAdditionsAndNoticesNameAndIcon()
    {
        NewProfile();
        var icon = new Sprite();
        Transform content = Notices(icon);
        // Each inventory change adds a notice line under Content. Metal's line gets the text and
        // the icon set up by Notices.
        DB.Inventory.Add(Item.metal, 5);
        Transform line = content.GetChild(0);
        Assert.True(line.gameObject.activeSelf);
        Assert.Equal("+ 5 metal", line.Find("Title").GetComponent<Text>().text);
        Assert.Same(icon, line.Find("Icon").GetComponent<Image>().sprite);

        // 95 plus 5 reads 99, not 100, while 99 plus 20 reads 119, so the ceiling applies only to
        // this small addition.
        PrefsJSON.Set("inventory", "9627", "95");
        DB.Inventory.Add(9627, 5);
        Assert.Equal(99, DB.Inventory.Count(Item.metal));
        DB.Inventory.Add(9627, 20);
        Assert.Equal(119, DB.Inventory.Count(Item.metal));

        // Adding 3 super boosts or two auto boosts still leaves a count of 1 each, yet the notice
        // reports the requested "+ 3".
        DB.Inventory.Add(Item.BONUS_SUPER_BOOST, 3);
        DB.Inventory.Add(Item.BONUS_AUTO_BOOST);
        DB.Inventory.Add(Item.BONUS_AUTO_BOOST);
        Assert.Equal(1, DB.Inventory.Count(Item.BONUS_SUPER_BOOST));
        Assert.Equal(1, DB.Inventory.Count(Item.BONUS_AUTO_BOOST));
        Assert.Equal("+ 3 super boost", content.GetChild(3).Find("Title").GetComponent<Text>().text);
        Assert.False(content.GetChild(3).Find("Icon").GetComponent<Image>().enabled);

        // Consuming more than is held floors the count at 0, and consuming absent notes still
        // posts a "- 2 note" line. The seven lines end with that one.
        DB.Inventory.Consume(Item.metal, 999);
        DB.Inventory.Consume(Item.note, 2);
        Assert.Equal(0, DB.Inventory.Count(9627));
        Assert.Equal(0, DB.Inventory.Count(Item.note));
        Assert.Equal(7, content.childCount);
        Assert.Equal("- 2 note", content.GetChild(6).Find("Title").GetComponent<Text>().text);

        // Notice lines remove themselves once about four seconds pass, leaving Content empty.
        PlayerLoop.RunSeconds(4.2f);
        Assert.Equal(0, content.childCount);
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void MoneyCapsRefusesOverdraftAndRefreshesGarageBar()
    {
        GarageStarted();
        // Silver is capped at 999999 and gold at 99999: 999990 + 20 shows 999999 and 99990 + 20
        // shows 99999.
        Assert.True(MoneyTransaction.AddMoney(999990, Money.Silver));
        MoneyTransaction.AddMoney(20, Money.Silver);
        MoneyTransaction.AddMoney(99990, Money.Gold);
        MoneyTransaction.AddMoney(20, Money.Gold);
        Assert.Equal("999999", Bar("silverText"));
        Assert.Equal("99999", Bar("goldText"));
        Assert.Equal((string)PrefsJSON.GetString("player", "nickname"), Bar("nickNameText"));

        // Deleting more than the balance returns false and leaves the balance alone. Deleting the
        // exact balance succeeds and the bar shows 0.
        Assert.False(MoneyTransaction.DeleteMoney(100000, Money.Gold));
        Assert.Equal(99999, MoneyTransaction.GetMoney(Money.Gold));
        Assert.True(MoneyTransaction.DeleteMoney(99999, Money.Gold));
        Assert.Equal("0", Bar("goldText"));

        MoneyTransaction.SetMoney(7, Money.Silver);
        Assert.Equal("7", Bar("silverText"));
        // With the third argument false the balance changes (7 + 5 = 12) but the bar keeps the old
        // "7".
        MoneyTransaction.AddMoney(5, Money.Silver, false);
        Assert.Equal(12, MoneyTransaction.GetMoney(Money.Silver));
        Assert.Equal("7", Bar("silverText"));
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void ServerExpSavesLevelAndShowsLevelUpPopupOnlyOnNewLevel()
    {
        GarageStarted();
        Notices(null);
        // Init stores level 1 and exp 30 with 100 needed for the level, and the bar's level text
        // starts with the level number followed by a size tag.
        ProfileManager.Init(1, 30, 100);
        Assert.Equal("1", (string)PrefsJSON.GetString("player", "level"));
        Assert.Equal("30", (string)PrefsJSON.GetString("player", "exp"));
        Assert.StartsWith("1<size", Bar("levelText"));

        // Without GameSparksServer.Authenticated, AddExp changes neither level nor exp.
        ProfileManager.AddExp(80);
        Assert.Equal(1, ProfileManager.GetLevel());
        Assert.Equal(30, ProfileManager.GetExp());

        GameSparksServer.Authenticated = true;
        GameSparksServer.Exp = 30;
        // With the server's exp at 30, adding 80 gives 110, which passes 100: the level becomes 2
        // with 10 left over, and 200 is needed next. The frame lets the bar and the popup update.
        ProfileManager.AddExp(80);
        PlayerLoop.Frame();
        Assert.Equal(200, ProfileManager.GetFullExp());
        Assert.Equal("2", (string)PrefsJSON.GetString("player", "level"));
        Assert.Equal("10", (string)PrefsJSON.GetString("player", "exp"));
        Assert.StartsWith("2<size", Bar("levelText"));
        Transform win = GameObject.Find("Canvas").transform.Find("LvlUp(Clone)");
        Assert.True(win.gameObject.activeSelf);
        Assert.Equal("2 Level", win.Find("level").GetComponent<Text>().text);
        // The level-up popup hides itself after about two seconds.
        PlayerLoop.RunSeconds(2.1f);
        Assert.False(win.gameObject.activeSelf);

        // 10 + 5 gives 15 without a level change, so no second popup clone appears.
        ProfileManager.AddExp(5);
        PlayerLoop.Frame();
        Assert.Equal(15, ProfileManager.GetExp());
        Assert.Single(GameObject.Find("Canvas").transform.Cast<Transform>(), t => t.name == "LvlUp(Clone)");
        Assert.Empty(Debug.errors);
    }
}
