/*
 * Drives the garage shop through buying tuning levels, wheels and skins, checking money, saved
 * levels, the car's parts and the shop panels. Shop.Open builds a garage with the given balances.
 * Actions are mostly separated by Shop.Wait and followed by a frame so the purchase result is
 * applied. The refusal test shows that two calls without that separation buy only once.
 */
using System.IO;
using GameSparks.Core;
using PELLANOR.VehiclePhysics;
using SA.Android.Gallery;
using TSD.uTireRuntime;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Money = MoneyTransaction.Type;

// tuning, wheels, skins
public class TuningTests
{
    /// <summary>
    /// Tuning tabs are children of the second page.
    /// </summary>
    static GameObject Tab(Garage g, string name) => g.Pages[1].transform.Find(name).gameObject;

    /// <summary>
    /// Text of the progress window's first grandchild, in the form bought/maximum.
    /// </summary>
    static string Progress => Shop.Win("progress").transform.GetChild(0).GetChild(0).GetComponent<Text>().text;

    [Fact]
    public void BoughtEngineLevelIsAppliedOnceAndShownOnTheBar()
    {
        Garage g = Shop.Open(silver: 30000, gold: 5000);
        g.OpenTuning(Tab(g, "Engine"));
        Assert.Equal("0/2", Progress);
        Assert.Same(Tab(g, "Engine").transform, Shop.Win("progress").transform.parent);
        Assert.Equal(Lang.mess["engine"], Shop.Text("title/Text"));
        Assert.Contains(Lang.mess["power"] + " <color=#00FF00>+10%</color>", Shop.Text("bg/Text"));
        // Level 1 costs 2500 silver, and a purchase takes 30000 to 27500. Level 2 is then priced
        // 1200 with the second money icon, and gold drops by that amount.
        Assert.Equal("2500", Shop.Price);
        Assert.Same(Shop.Sprites("moneyIcon")[0], Shop.MoneyIcon);
        Shop.Wait();

        g.BuyTuning();
        PlayerLoop.Frame();
        ChangeTuning ct = Garage.car.GetComponent<ChangeTuning>();
        var engine = Garage.car.GetComponent<VehicleController>().engine;
        Assert.Equal(1, DB.Tuning.Get("engine"));
        Assert.Equal(27500, MoneyTransaction.GetMoney(Money.Silver));
        Assert.Equal("1/2", Progress);
        Assert.Equal("1200", Shop.Price);
        Assert.Same(Shop.Sprites("moneyIcon")[1], Shop.MoneyIcon);
        // The level adds 7 to the base 100, giving 107; applying level 1 again leaves 7, so the
        // bonus is not stacked.
        Assert.Equal(7f, ct.addedPower);
        Assert.Equal(107f, engine.maxPower, 3);
        Assert.Equal("x2.1", Shop.Bar("powerText"));
        Assert.Equal("x1", Shop.Bar("speedText"));
        Assert.Equal("50 " + Lang.mess["litr"], Shop.Bar("fuelText"));
        Assert.Equal("x1.5 " + Lang.mess["weight_capacity"], Shop.Bar("weightText"));
        ct.ChangeEngine(1);
        Assert.Equal(7f, ct.addedPower);

        Shop.Wait();
        g.BuyTuning();
        PlayerLoop.Frame();
        Assert.Equal("2/2", Progress);
        Assert.Equal(3800, MoneyTransaction.GetMoney(Money.Gold));
        // Level 2 sets the bonus to 10 rather than adding it to 7, and 5000 gold less 1200 leaves
        // 3800.
        Assert.Equal(10f, ct.addedPower);
        Assert.False(Shop.Info("bg/Components").activeSelf);
        Shop.Wait();
        // A purchase past the top level is refused with a logged error, and the saved level stays
        // 2.
        g.BuyTuning();
        PlayerLoop.Frame();
        Assert.Contains("Достигнут максимальный уровень прокачки", Debug.errors);
        Assert.Equal(2, DB.Tuning.Get("engine"));

        // Switching cars and back rebuilds the bonus from the saved level: still 10, giving 110.
        g.ChangeCar(1);
        Shop.Wait();
        g.ChangeCar(0);
        Assert.Equal(10f, Garage.car.GetComponent<ChangeTuning>().addedPower);
        Assert.Equal(110f, Garage.car.GetComponent<VehicleController>().engine.maxPower, 3);
        Assert.Equal("x2.2", Shop.Bar("powerText"));
    }

    [Fact]
    public void ExtraTankRaisesCapacityAndTankReadoutUntilTakenOff()
    {
        Garage g = Shop.Open(silver: 30000);
        Fuel fuel = Garage.car.GetComponent<VehicleController>().fuel;
        g.OpenTuning(Tab(g, "Fuel"));
        Shop.Wait();
        g.BuyTuning();
        PlayerLoop.Frame();
        // Buying the tank takes capacity from 50 to 75 with addedFuel at 50; backTuning returns
        // capacity and readout to 50.
        Assert.Equal((75f, 50f), (fuel.capacity, Garage.car.GetComponent<ChangeTuning>().addedFuel));
        Assert.Equal("75 " + Lang.mess["litr"], Shop.Bar("fuelText"));

        Shop.Wait();
        g.backTuning();
        Shop.Wait();
        Assert.Equal(50f, fuel.capacity);
        Assert.Equal("50 " + Lang.mess["litr"], Shop.Bar("fuelText"));
    }

    [Fact]
    public void BuyTuningRefusesWithoutMoneyOnServerRefusalAndDuringCoolDown()
    {
        Garage g = Shop.Open();
        g.OpenTuning(Tab(g, "Engine"));
        Shop.Wait();
        // Without money the refusal window opens and no buyItem request is sent to the server.
        g.BuyTuning();
        PlayerLoop.Frame();
        Assert.True(Shop.Win("noneMoneyWin").activeSelf);
        Assert.DoesNotContain(GameSparksServer.Log, l => l.StartsWith("buyItem"));

        Shop.Win("noneMoneyWin").SetActive(false);
        MoneyTransaction.SetMoney(9000, Money.Silver);
        // Local money covers the price but the server holds only 100, so the purchase is refused
        // and the local balance becomes the server's 100.
        GameSparksServer.Silver = 100;
        g.BuyTuning();
        PlayerLoop.Frame();
        Assert.True(Shop.Win("noneMoneyWin").activeSelf);
        Assert.Equal(100, MoneyTransaction.GetMoney(Money.Silver));
        Assert.Equal(0, DB.Tuning.Get("engine"));

        Shop.SetMoney(9000, 9000);
        Shop.Wait();
        // Two calls in one frame buy only one level.
        g.BuyTuning();
        g.BuyTuning();
        PlayerLoop.Frame();
        Assert.Equal(1, DB.Tuning.Get("engine"));

        // With the service disabled the purchase is not applied within the frame. It lands after
        // the next Wait, taking the engine to level 2 with its 10 bonus.
        GameObject.Find("MAIN").GetComponent<GSGarage>().serviceIsEnable = false;
        Shop.Wait();
        g.BuyTuning();
        PlayerLoop.Frame();
        Assert.Equal(1, DB.Tuning.Get("engine"));
        Shop.Wait();
        Assert.Equal(2, DB.Tuning.Get("engine"));
        Assert.Equal(10f, Garage.car.GetComponent<ChangeTuning>().addedPower);
    }

    [Fact]
    public void TablesGuardClampAndBodyPriceRule()
    {
        Garage g = Shop.Open(silver: 30000);
        g.OpenTuning(Tab(g, "Lift"));
        // No Wait separates the two opens, and the panel shows 0/1 and 6200 rather than the
        // engine's 0/2 and 2500 from the first test.
        g.OpenTuning(Tab(g, "Engine"));
        Assert.Equal("0/1", Progress);
        Assert.Equal("6200", Shop.Price);
        Shop.Wait();
        // A saved lift level of 3 exceeds the table's one level; it is shown as 1/1 with the buy
        // panel hidden.
        DB.Tuning.Set("lift", 3);
        g.OpenTuning(Tab(g, "Lift"));
        Assert.Equal("1/1", Progress);
        Assert.False(Shop.Info("bg/Components").activeSelf);

        Shop.Wait();
        g.OpenTuning(Tab(g, "Body"));
        Assert.Equal("0/1", Progress);
        Assert.Equal("6200", Shop.Price);
        Assert.False(Shop.Info("bg/Components/DefaultBuys").activeSelf);
        Assert.True(Shop.Info("bg/Components/BackBuys/Set").activeSelf);
        Assert.False(Shop.Info("bg/Components/BackBuys/SetBack").activeSelf);
        Transform tuns = Garage.car.transform.Find("Body/Devices/Tuns");
        Assert.False(tuns.Find("tun1").gameObject.activeSelf);
        Shop.Wait();
        // The body costs 6200 (30000 to 23800), turns on tun1, swaps Set for SetBack and drops the
        // price to 0.
        g.BuyTuning();
        PlayerLoop.Frame();
        Assert.Equal(23800, MoneyTransaction.GetMoney(Money.Silver));
        Assert.True(tuns.Find("tun1").gameObject.activeSelf);
        Assert.Equal("1/1", Progress);
        Assert.True(Shop.Info("bg/Components/BackBuys/SetBack").activeSelf);
        Assert.False(Shop.Info("bg/Components/BackBuys/Set").activeSelf);
        Assert.Equal("0", Shop.Price);

        Shop.Wait();
        // Taking it off resets the level to 0 but keeps the price at 0, and setting it again costs
        // nothing.
        g.backTuning();
        Shop.Wait();
        Assert.Equal(0, DB.Tuning.Get("body"));
        Assert.False(tuns.Find("tun1").gameObject.activeSelf);
        Assert.Equal("0", Shop.Price);
        Shop.Wait();
        g.BuyTuning();
        Shop.Wait();
        Assert.Equal(1, DB.Tuning.Get("body"));
        Assert.Equal(23800, MoneyTransaction.GetMoney(Money.Silver));
    }

    [Fact]
    public void WheelsArePreviewedBoughtAndMountedWithTheirSizes()
    {
        Garage g = Shop.Open(silver: 30000);
        g.OpenPage("wheels");
        PlayerLoop.Frame();
        Transform list = World.Get<Transform>(g, "contentWheels");
        Sprite[] active = Shop.Sprites("btnActive");
        Assert.Equal(3, list.childCount);
        Assert.Same(active[1], list.GetChild(0).GetComponent<Image>().sprite);
        Assert.Equal(Lang.mess["wheels"], Shop.Text("title/Text"));

        Shop.Wait();
        // Clicking a wheel only previews it: the saved wheel stays 0 while each mount gets exactly
        // one clone.
        list.GetChild(1).GetComponent<Button>().onClick.Invoke();
        PlayerLoop.Frame();
        Assert.Same(active[1], list.GetChild(1).GetComponent<Image>().sprite);
        Assert.Equal("5000", Shop.Price);
        Assert.Equal(0, DB.Tuning.Wheel.Get());
        Transform mounts = Garage.car.transform.Find("Wheel");
        foreach (Transform mount in mounts)
        {
            Assert.Equal(1, mount.childCount);
            Assert.Equal("Wheel1(Clone)", mount.GetChild(0).name);
        }
        // The first mount's clone is mirrored with z scale -1, and the spare gets the low variant
        // as its last child.
        Assert.Equal(-1f, mounts.GetChild(0).GetChild(0).localScale.z);
        Assert.Equal(1f, mounts.GetChild(1).GetChild(0).localScale.z);
        Transform spare = Garage.car.transform.Find("Body/Devices/Tuns/Zapaska");
        Assert.Equal("Wheel1Low(Clone)", spare.GetChild(spare.childCount - 1).name);
        VehicleController vc = Garage.car.GetComponent<VehicleController>();
        Assert.Equal(2, vc.Wheels.Count);
        // Both controllers take radius 0.45, and the tyre manager's records point at the new
        // meshes and controllers.
        Assert.All(vc.Wheels, w => Assert.Equal(0.45f, w.WheelController.tireRadius));
        Assert.Equal(0.225f, vc.Wheels[1].WheelController.tireWidth);
        Vehicle tyres = uTireManager.GetVehicle(Garage.car.GetComponent<Rigidbody>());
        Assert.Same(mounts.GetChild(1).GetChild(0).GetChild(0).GetComponent<MeshRenderer>(), tyres.wheels[1].tireMesh);
        Assert.Same(vc.Wheels[0].WheelController, tyres.wheels[0].iWheel.wheelObject);

        Shop.Wait();
        g.BuyTuning();
        PlayerLoop.Frame();
        Assert.True(DB.Tuning.Wheel.Get(1));
        Assert.Equal(1, DB.Tuning.Wheel.Get());
        Assert.False(Shop.Info("bg/Components").activeSelf);
        // Buying spends 5000 silver and marks wheel 1 both owned and fitted.
        Assert.Equal(25000, MoneyTransaction.GetMoney(Money.Silver));

        Shop.Wait();
        list.GetChild(2).GetComponent<Button>().onClick.Invoke();
        Assert.Equal(2, DB.Tuning.Wheel.Get());
        Assert.False(Shop.Info("bg/Components").activeSelf);
    }

    [Fact]
    public void PresetSkinsArePricedPreviewedAndBought()
    {
        Garage g = Shop.Open(gold: 500);
        Material paint = Garage.car.GetComponent<CarInfo>().meshRenderer[0].material;
        // Preset skins 1, 3 and 4 cost 50, 80 and 100 gold, and each preview puts its texture on
        // the car's paint.
        foreach (var (id, price) in new[] { (1, "50"), (3, "80"), (4, "100") })
        {
            g.PreviewSkin(id);
            Assert.Same(PrefabManager.instance.defaultSkins[id], paint.GetTexture("_ColorMap"));
            Assert.Equal(price, Shop.Price);
        }
        // A tester sees price 0; the flag is cleared before the next preview shows the normal
        // price and title.
        UserData.isTester = true;
        g.PreviewSkin(3);
        UserData.isTester = false;
        Assert.Equal("0", Shop.Price);
        g.PreviewSkin(3);
        Assert.Equal(Lang.mess["set_skin"] + " №3", Shop.Text("bg/Text"));

        g.BuyTuning();
        PlayerLoop.Frame();
        Assert.Equal(3, DB.Tuning.Get("skin"));
        Assert.Equal(420, MoneyTransaction.GetMoney(Money.Gold));
        Assert.False(Shop.Info("bg/Components").activeSelf);
        // Previewing another skin and leaving for the main page restores the bought skin 3.
        g.PreviewSkin(1);
        g.OpenPage("main");
        Assert.Same(PrefabManager.instance.defaultSkins[3], paint.GetTexture("_ColorMap"));
    }

    [Fact]
    public void CustomSkinIsPickedSavedToTheGalleryAndLoadedBack()
    {
        Garage g = Shop.Open(gold: 500);
        Material paint = Garage.car.GetComponent<CarInfo>().meshRenderer[0].material;
        Texture before = paint.GetTexture("_ColorMap");
        // With no picked image the paint is unchanged.
        g.SelectSkinImage();
        Assert.Same(before, paint.GetTexture("_ColorMap"));

        var picked = new Texture2D(8, 4);
        AN_MediaPicker.NextPickedImage = picked;
        g.SelectSkinImage();
        Assert.Same(picked, paint.GetTexture("_ColorMap"));
        Assert.Same(picked, g.selectedSkinImage.sprite.texture);
        Assert.Equal("200", Shop.Price);

        // Buying the custom skin saves it as skin0777.png under Gallery, records its path and id
        // 777, and charges 200 gold.
        string path = Path.Combine(Application.persistentDataPath, "Gallery", "skin0777.png");
        Assert.False(File.Exists(path));
        g.BuyTuning();
        PlayerLoop.Frame();
        Assert.True(File.Exists(path));
        Assert.Equal(path, DB.Tuning.GetString("skin_path"));
        Assert.Equal(777, DB.Tuning.Get("skin"));
        Assert.Equal(300, MoneyTransaction.GetMoney(Money.Gold));

        // ChangeSkin(777) loads the saved file into a new 8×4 texture, also shown in the
        // selected-skin image.
        Garage.car.GetComponent<ChangeTuning>().ChangeSkin(777);
        var loaded = (Texture2D)paint.GetTexture("_ColorMap");
        Assert.NotSame(picked, loaded);
        Assert.Equal((8, 4), (loaded.width, loaded.height));
        Assert.Same(loaded, g.selectedSkinImage.sprite.texture);
    }
}
