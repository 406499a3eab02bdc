/*
 * Tests the garage car shop: previewing cars on the change_car page, the pause and level lock that
 * ChangeCar keeps, buying a car through the server, and the one-time first-car choice. Shop builds
 * a fresh garage with car 0 chosen and the player signed in. It writes the same silver and gold to
 * GameSparksServer and to MoneyTransaction, so a purchase can be checked against both. Its lookups
 * read Garage fields and child objects by name. Tests call Shop.Wait between ChangeCar calls,
 * because a second call made too soon leaves the shown car unchanged.
 */
using GameSparks.Core;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Money = MoneyTransaction.Type;

/// <summary>The Garage (GarageScene.BuildShop) started for a new player who owns car 0, signed in, with the money given.</summary>
static class Shop
{
    /// <summary>
    /// The 20 loop steps come before SelectFirstCar, so car 0 is chosen on a garage that has
    /// already run its start-up; sign-in and money are set after the choice.
    /// </summary>
    public static Garage Open(int silver = 0, int gold = 0)
    {
        GarageScene.NewLaunch();
        Garage g = GarageScene.BuildShop();
        PlayerLoop.Run(20);
        g.SelectFirstCar(0);
        GameSparksServer.Authenticated = true;
        SetMoney(silver, gold);
        return g;
    }

    public static void SetMoney(int silver, int gold)
    {
        // The assignment gives the server balance and the local balance the same value; for
        // example, SetMoney(30000, 0) leaves 30000 silver in both.
        MoneyTransaction.SetMoney(GameSparksServer.Silver = silver, Money.Silver);
        MoneyTransaction.SetMoney(GameSparksServer.Gold = gold, Money.Gold);
    }

    /// <summary>
    /// Win, Bar and Sprites look up a Garage field by the string given, so a renamed field only
    /// fails when a test runs.
    /// </summary>
    public static GameObject Win(string field) => World.Get<GameObject>(GameObject.Find("MAIN").GetComponent<Garage>(), field);

    public static string Bar(string field) => World.Get<Text>(GameObject.Find("MAIN").GetComponent<Garage>(), field).text;

    public static GameObject Info(string path) => Win("infoWin").transform.Find(path).gameObject;

    public static string Text(string path) => Info(path).GetComponent<Text>().text;

    public static string Price => Text("bg/Components/ScrollView/Viewport/Content/monet/Text");

    public static Sprite MoneyIcon => Info("bg/Components/ScrollView/Viewport/Content/monet/Image").GetComponent<Image>().sprite;

    public static Sprite[] Sprites(string field) => World.Get<Sprite[]>(GameObject.Find("MAIN").GetComponent<Garage>(), field);

    /// <summary>
    /// 0.6 s is the pause these tests leave between ChangeCar calls; ChangeCarKeepsCoolDown shows
    /// that a call without it is ignored.
    /// </summary>
    public static void Wait() => PlayerLoop.RunSeconds(0.6f);
}

// ChangeCar, checkLockedCar, GenerateWinBuyCar, buying a car, SelectFirstCar, ResetCar, CameraGarage
public class CarsTests
{
    /// <summary>
    /// Previewing car 1 shows it with its price of 25000 and one cargo icon but keeps car 0
    /// selected; buying it with 30000 silver selects car 1 and leaves 5000 both locally and on the
    /// server.
    /// </summary>
    [Fact]
    public void PreviewedCarIsOfferedWithItsCargoAndBoughtThroughTheServer()
    {
        Garage g = Shop.Open(silver: 30000);
        g.OpenPage("change_car");
        Shop.Wait();
        g.ChangeCar(1);
        PlayerLoop.Frame();

        Assert.Equal(1, Garage.car.GetComponent<CarInfo>().carId);
        Assert.Equal("Normal", Garage.car.transform.parent.name);
        Assert.Equal(0, DB.Cars.GetId());
        Assert.Equal(0f, Garage.car.GetComponent<PELLANOR.VehiclePhysics.VehicleController>().sound.masterVolume);
        Assert.Equal(new Vector3(0, 1, -5), Camera.main.transform.localPosition);
        Assert.Equal(Lang.mess["car1"], Shop.Text("title/Text"));
        Assert.Equal("25000", Shop.Price);
        Assert.Equal(Lang.mess["buy"], Shop.Text("bg/Components/DefaultBuys/Set/Text"));
        Transform cargo = Shop.Info("bg/ScrollViewCargo/Viewport/Content").transform;
        Assert.Equal(1, cargo.childCount);
        Assert.Same(PrefabManager.instance.cargoData[0].icon, cargo.GetChild(0).GetComponent<Image>().sprite);

        g.BuyTuning();
        PlayerLoop.Frame();
        Assert.Contains(GameSparksServer.Log, l => l.StartsWith("buyItem"));
        Assert.True(DB.Cars.IsBuy(1));
        Assert.Equal(1, DB.Cars.GetId());
        Assert.True(g.Pages[0].activeSelf);
        Assert.Equal(5000, MoneyTransaction.GetMoney(Money.Silver));
        Assert.Equal(5000, GameSparksServer.Silver);
        Assert.Empty(Debug.errors);
    }

    /// <summary>
    /// Car 2, once added, is shown but stays unselected while level 5 is required, and the locked
    /// window replaces the info window; after SetLevel(5) it becomes the selected car. Id 9 only
    /// logs an error.
    /// </summary>
    [Fact]
    public void ChangeCarKeepsCoolDownSameCarAndLevelLock()
    {
        Garage g = Shop.Open();
        g.OpenPage("change_car");
        Shop.Wait();
        g.ChangeCar(1);
        GameObject shown = Garage.car;
        g.ChangeCar(0);
        Assert.Same(shown, Garage.car);
        Shop.Wait();
        g.ChangeCar(1);
        Assert.Same(shown, Garage.car);

        DB.Cars.Add(2);
        Shop.Wait();
        g.ChangeCar(2);
        Assert.Equal(2, Garage.car.GetComponent<CarInfo>().carId);
        Assert.Equal(new Vector3(0, 2, -8), Camera.main.transform.localPosition);
        Assert.Equal(0, DB.Cars.GetId());
        Assert.True(Shop.Win("lockedWin").activeSelf);
        Assert.Equal(string.Format(Lang.mess["needed_access_level"], 5), Shop.Win("lockedWin").transform.Find("box/Text").GetComponent<Text>().text);
        Assert.False(Shop.Win("infoWin").activeSelf);

        ProfileManager.SetLevel(5);
        Shop.Wait();
        g.ChangeCar(0);
        Shop.Wait();
        g.ChangeCar(2);
        Assert.Equal(2, DB.Cars.GetId());
        Assert.False(Shop.Win("lockedWin").activeSelf);

        Shop.Wait();
        g.ChangeCar(9);
        Assert.Contains("Несуществующая машина", Debug.errors);
        g.OpenPage("main");
        Assert.False(g.checkLockedCar(6));
        Assert.False(Shop.Win("lockedWin").activeSelf);
    }

    /// <summary>
    /// SelectFirstCar(2) closes the choice without buying car 2, while SelectFirstCar(1) buys and
    /// selects car 1; after that, CheckSelectFirstCar no longer opens the choice.
    /// </summary>
    [Fact]
    public void FirstCarIsChosenOnceAndResetCarShowsTheSavedOne()
    {
        GarageScene.NewLaunch();
        Garage g = GarageScene.BuildShop();
        PlayerLoop.Run(20);
        g.CheckSelectFirstCar();
        WindowPage choice = World.Get<WindowPage>(g, "selectFirstCar");
        Assert.True(choice.gameObject.activeSelf);
        g.SelectFirstCar(2);
        Assert.False(choice.gameObject.activeSelf);
        Assert.False(DB.Cars.IsBuy(2));

        g.SelectFirstCar(1);
        Assert.True(DB.Cars.IsBuy(1));
        Assert.Equal(1, DB.Cars.GetId());
        Assert.Equal(1, Garage.car.GetComponent<CarInfo>().carId);
        g.CheckSelectFirstCar();
        Assert.False(choice.gameObject.activeSelf);

        g.OpenPage("change_car");
        Shop.Wait();
        g.ChangeCar(0);
        // Previewing car 0 and going back to main shows the saved car 1 again.
        g.OpenPage("main");
        Assert.Equal(1, Garage.car.GetComponent<CarInfo>().carId);
    }
}
