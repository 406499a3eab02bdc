/*
 * Tests the driving scene: touch controls and gearbox, handbrake, differential and boost, horn and
 * tyre pressure, engine start and stop, crashes and repairs, damage smoke, and the fuel and repair
 * stations. Session builds the map scene and saves settings given as name/value pairs before
 * MapScene.Begin makes the player's car. It keeps that car and its VehicleController in static
 * fields that the helpers, local functions and test bodies share. Room connects to Photon and
 * creates a room so the networked paths run and their RPCs can be checked; tests that skip it see
 * the offline behaviour. Tests run one after another, so the statics always hold the car of the
 * latest Session.
 */
using PELLANOR.VehiclePhysics;
using Photon.Pun;
using TSD.uTireRuntime;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// ControlUI, horn, tyre pressure; CrashesController, DamageSystem; stations, ScreenText
public class DrivingTests
{
    /// <summary>
    /// Static so that helpers and local functions reach the current car; each call to Session
    /// replaces both fields.
    /// </summary>
    static GameObject car;
    static VehicleController vc;

    static T OnMain<T>() where T : Component => MapScene.Main.GetComponent<T>();

    static bool Shown(string path) => MapScene.Ui(path).activeSelf;

    /// <summary>
    /// The arguments are read in pairs, name then value; for example, ("control", "1", "gearbox",
    /// "1") saves control 1 and gearbox 1. With an odd count, the last name has no value and
    /// settings[i + 1] throws.
    /// </summary>
    static void Session(params string[] settings)
    {
        MapScene.Build();
        for (int i = 0; i < settings.Length; i += 2)
        {
            // Saved before Begin, so the choice is already stored when the car and its controls
            // are made; ControlsFollowSavedChoice depends on this order.
            PrefsJSON.Set("settings", settings[i], settings[i + 1]);
        }
        car = MapScene.Begin();
        vc = car.GetComponent<VehicleController>();
    }

    static void Room()
    {
        PhotonNetwork.ConnectUsingSettings();
        PhotonNetwork.CreateRoom("Forest");
    }

    /// <summary>
    /// Control 1 shows the steering wheel instead of the arrows, and gearbox 1 is manual. Starting
    /// from N, one GearUp gives 1 and two GearDown give R, each shown after two loop steps. A wheel
    /// angle of 100 with Forward held for 0.5 s gives about 0.5 on both axes. The orbit camera is
    /// off while Forward is held and back on when it is released.
    /// </summary>
    [Fact]
    public void ControlsFollowSavedChoiceAndDriveTheCar()
    {
        Session("control", "1", "gearbox", "1");
        ControlUI ui = OnMain<ControlUI>();
        TBOrbit orbit = MapScene.Main.transform.Find("Cameras/Vehicle Camera Drag").GetComponent<TBOrbit>();
        Assert.True(ui.steeringWheel.steeringWheelGraphic.gameObject.activeSelf);
        Assert.False(ui.steerArrow.activeSelf);
        Assert.True(Shown("MainUI/GearBox"));
        Assert.Equal(Transmission.TransmissionType.Manual, vc.transmission.transmissionType);
        Assert.Equal("N", ui.gearText.text);
        ui.GearUp();
        PlayerLoop.Run(2);
        Assert.Equal("1", ui.gearText.text);
        ui.GearDown();
        PlayerLoop.Run(2);
        ui.GearDown();
        PlayerLoop.Run(2);
        Assert.Equal("R", ui.gearText.text);

        ui.steeringWheel.wheelAngle = 100;
        ui.Forward(true);
        PlayerLoop.RunSeconds(0.5f);
        Assert.Equal(0.5f, ui.xAxis, 2);
        Assert.Equal(0.5f, ui.yAxis, 1);
        Assert.False(orbit.isActive);
        ui.Forward(false);
        Assert.True(orbit.isActive);

        // In Accel mode the steering axis takes the device tilt directly: an x of -0.3 gives an
        // xAxis of -0.3 after one frame.
        ui.ChangeControl((int)ControlUI.ControlType.Accel);
        Input.acceleration = new Vector3(-0.3f, 0, 0);
        PlayerLoop.Frame();
        Assert.Equal(-0.3f, ui.xAxis);
        ui.ChangeControl((int)ControlUI.ControlType.Arrow);
        Assert.True(ui.steerArrow.activeSelf);
        Assert.False(ui.steeringWheel.steeringWheelGraphic.gameObject.activeSelf);
        // Pressing Right while Left is held clears leftBool, and after 1 s of Right the steering
        // axis reaches 1.
        ui.Left(true);
        ui.Right(true);
        Assert.False(ui.leftBool);
        PlayerLoop.RunSeconds(1);
        Assert.Equal(1f, ui.xAxis);

        // Switching to Auto hides the gearbox and makes the transmission automatic; the arrow and
        // auto choices are both saved as 0.
        ui.ChangeGearBox((int)ControlUI.GearBoxType.Auto);
        Assert.False(Shown("MainUI/GearBox"));
        Assert.Equal(Transmission.TransmissionType.Automatic, vc.transmission.transmissionType);
        Assert.Equal(0, (int)PrefsJSON.GetInt("settings", "gearbox"));
        Assert.Equal(0, (int)PrefsJSON.GetInt("settings", "control"));
    }

    /// <summary>
    /// Handbrake cancels forward driving, and after 1 s the drag has risen to 35. Pressing Forward
    /// releases it at once, setting drag back to 0.002 and the button sprite back to 0. With wheel
    /// 1 off the ground, Handbrake neither engages nor sets any input.
    /// </summary>
    [Fact]
    public void HandbrakeDifferentialBoostAndCamera()
    {
        Session();
        ControlUI ui = OnMain<ControlUI>();
        Rigidbody rb = car.GetComponent<Rigidbody>();
        ui.Forward(true);
        ui.Handbrake();
        Assert.True(ui.hanbrakeBool);
        Assert.False(ControlUI.forwardBool);
        Assert.Equal("1", ui.handbrakeBtn.GetComponent<Image>().sprite.name);
        PlayerLoop.RunSeconds(1);
        Assert.Equal(35f, rb.drag, 1);
        ui.Forward(true);
        Assert.False(ui.hanbrakeBool);
        Assert.Equal(0.002f, rb.drag);
        Assert.Equal("0", ui.handbrakeBtn.GetComponent<Image>().sprite.name);
        vc.Wheels[1].wheelController.isGrounded = false;
        ui.Handbrake();
        Assert.False(ui.hanbrakeBool);
        Assert.Equal(0, ui.handbrakeInput);

        var states = new System.Collections.Generic.List<string>();
        // Three presses step through the differential states: transmission locking with open
        // axles, then everything locking, then everything open.
        for (int i = 0; i < 3; i++)
        {
            ui.ChangeDifferential();
            states.Add(vc.transmission.differentialType + "/" + vc.axles[0].differentialType + "/" + vc.axles[1].differentialType);
        }
        Assert.Equal(new[] { "Locking/Open/Open", "Locking/Locking/Locking", "Open/Open/Open" }, states);

        // At boost stage 2, ChangeHL gives 220 power with a limiter of 12; a second call returns
        // to 100 and 30.
        ui.stageHL = 2;
        ui.ChangeHL();
        Assert.Equal(220f, vc.engine.maxPower, 2);
        Assert.Equal(12f, vc.speedLimiter, 2);
        ui.ChangeHL();
        Assert.Equal(100f, vc.engine.maxPower, 2);
        Assert.Equal(30f, vc.speedLimiter, 2);

        // ChangeCam moves the CameraChanger to camera 1 and turns on the drag camera.
        ui.ChangeCam();
        Assert.Equal(1, MapScene.Main.transform.Find("Cameras").GetComponent<CameraChanger>().currentCamera);
        Assert.True(MapScene.Main.transform.Find("Cameras/Vehicle Camera Drag").gameObject.activeSelf);
    }

    /// <summary>
    /// The horn plays without RPC errors even when no room exists. Pressure 2 and pressure 1 are
    /// requested back to back. Half a second later further changes are disabled and the deflate
    /// sound is on. After 1.1 s in all, every tyre is at 0.2 pressure, forward slip is 0.75, the
    /// radius lies between 0.34 and 0.45, and changes are enabled again. Pressure 0 restores 1.0
    /// within 1.1 s.
    /// </summary>
    [Fact]
    public void HornAndOneTyrePressureChangeAtATime()
    {
        Session();
        MainScript ms = OnMain<MainScript>();
        ms.Horn();
        Assert.True(car.transform.Find("Audio/Horn").GetComponent<AudioSource>().isPlaying);
        Assert.Empty(PhotonNetwork.RpcErrors);

        ms.PressureOpen();
        Assert.True(Shown("PressureWin"));
        Assert.False(Shown("MainUI/BtnPressure"));
        ms.Pressure(2);
        ms.Pressure(1);
        PlayerLoop.RunSeconds(0.5f);
        Assert.True(MainScript.isPressureDisable);
        Assert.True(car.transform.Find("Audio/Deflate").gameObject.activeSelf);
        PlayerLoop.RunSeconds(0.6f);
        Vehicle tyres = uTireManager.GetVehicle(car.GetComponent<Rigidbody>());
        Assert.All(tyres.wheels, w => Assert.Equal(0.2f, w.tirePressure, 3));
        Assert.All(vc.Wheels, w => Assert.Equal(0.75f, w.wheelController.forwardFriction.slip));
        Assert.All(vc.Wheels, w => Assert.InRange(w.Radius, 0.34f, 0.45f));
        Assert.False(MainScript.isPressureDisable);
        Assert.False(car.transform.Find("Audio/Deflate").gameObject.activeSelf);
        ms.Pressure(0);
        PlayerLoop.RunSeconds(1.1f);
        Assert.All(tyres.wheels, w => Assert.Equal(1f, w.tirePressure, 3));
    }

    /// <summary>
    /// StartEngine hides the EngineAction window on the next frame, and the engine is running 0.6 s
    /// later; StopEngine shows the window again and stops the engine.
    /// </summary>
    [Fact]
    public void EngineStartsAndStopsWithItsWindow()
    {
        Session();
        CrashesController cc = OnMain<CrashesController>();
        Assert.True(Shown("EngineAction"));
        cc.StartEngine();
        PlayerLoop.Frame();
        Assert.False(Shown("EngineAction"));
        PlayerLoop.RunSeconds(0.6f);
        Assert.True(vc.engine.isRunning);
        cc.StopEngine();
        PlayerLoop.Frame();
        Assert.True(Shown("EngineAction"));
        Assert.False(vc.engine.isRunning);
    }

    /// <summary>
    /// Each refusal is expected to leave the engine not starting, show the key's message as the
    /// latest toast and still play the start clip. The clip is stopped afterwards so the next
    /// case's isPlaying check reflects only that case.
    /// </summary>
    [Fact]
    public void EngineRefusesInWaterAfterCrashAndOnEmptyTank()
    {
        Session();
        CrashesController cc = OnMain<CrashesController>();
        CarInfo info = car.GetComponent<CarInfo>();
        void Refused(string key)
        {
            cc.StartEngine();
            Assert.False(vc.engine.starting);
            Assert.Equal(Lang.mess[key], World.Toasts()[^1]);
            Assert.Same(cc.starEngine, info.otherAudioSource.clip);
            Assert.True(info.otherAudioSource.isPlaying);
            info.otherAudioSource.Stop();
        }
        info.isWater = true;
        Refused("error_is_biom");
        info.isWater = false;
        // The water crash refuses with error_startengine; typeCrashes is then reset by hand, so
        // the third case is refused only because the tank is empty.
        cc.Crashes(CrashesController.TypeCrashes.gydroforceWater);
        Refused("error_startengine");
        cc.typeCrashes = CrashesController.TypeCrashes.none;
        vc.fuel.amount = 0;
        Refused("error_nonefuel");
    }

    /// <summary>
    /// A water crash shows its description and the first repair option, with the balance of 700 in
    /// the list. Once in a room, a damage crash shows the second option instead. Two damage crashes
    /// send SendSupportCollider only once, with true, the local actor number and 0.
    /// </summary>
    [Fact]
    public void CrashesShowTheirWindowsAndDamageCrashIsSentOnce()
    {
        Session();
        PrefsJSON.Set("player", "silver", "700");
        CrashesController cc = OnMain<CrashesController>();
        cc.Crashes(CrashesController.TypeCrashes.gydroforceWater);
        Assert.True(Shown("DescAction"));
        Assert.Equal(Lang.mess["startengine_gydroforce"], MapScene.Ui("DescAction/Image/Text").GetComponent<Text>().text);
        Assert.True(Shown("RemList/Win/Content/Remont"));
        Assert.False(Shown("RemList/Win/Content/Remont2"));
        Assert.Contains("700", MapScene.Ui("RemList/Win/CurrBalance").GetComponent<Text>().text);
        Assert.True(cc.isCrashed);

        Room();
        cc.Crashes(CrashesController.TypeCrashes.damages);
        cc.Crashes(CrashesController.TypeCrashes.damages);
        Assert.False(Shown("RemList/Win/Content/Remont"));
        Assert.True(Shown("RemList/Win/Content/Remont2"));
        Assert.Equal(new object[] { true, PhotonNetwork.LocalPlayer.ActorNumber, 0 }, Assert.Single(PhotonNetwork.SentRpcs, r => r.MethodName == "SendSupportCollider").Args);
    }

    /// <summary>
    /// With tools level 2 the damage crash lasts 27 s: at 26 s it is still on and shows one second
    /// left. At 27 s it clears, damage drops from 1000 to 650, the engine starts, the window hides,
    /// and SendSupportCollider is last sent with false.
    /// </summary>
    [Fact]
    public void DamageCrashIsRepairedInTimeSetByToolsLevel()
    {
        Session();
        DB.Tuning.Set("tools", 2);
        Room();
        vc.damage.Damage = 1000;
        OnMain<DamageSystem>().Damage();
        Assert.Equal(CrashesController.TypeCrashes.damages, OnMain<CrashesController>().typeCrashes);
        PlayerLoop.RunSeconds(26);
        Assert.Equal(CrashesController.TypeCrashes.damages, OnMain<CrashesController>().typeCrashes);
        Assert.Equal(Lang.mess["time_remont"] + ": 1 " + Lang.mess["sec."].ToLower(), MapScene.Ui("DescAction/Image/Text").GetComponent<Text>().text);
        PlayerLoop.RunSeconds(1);
        Assert.Equal(CrashesController.TypeCrashes.none, OnMain<CrashesController>().typeCrashes);
        Assert.Equal(650f, vc.damage.Damage, 1);
        Assert.True(vc.engine.starting || vc.engine.isRunning);
        Assert.False(Shown("DescAction"));
        Assert.Equal(false, PhotonNetwork.SentRpcs.FindLast(r => r.MethodName == "SendSupportCollider").Args[0]);
    }

    /// <summary>
    /// ds.Remont(80) leaves 400 of 500 damage. SOS outside a room toasts none_money. In a room with
    /// 150 silver, SOS sends the sos chat message, leaves 50 silver and closes the repair list.
    /// </summary>
    [Fact]
    public void RemontOptionsPayRepairAndRespawn()
    {
        Session();
        CrashesController cc = OnMain<CrashesController>();
        DamageSystem ds = OnMain<DamageSystem>();
        vc.damage.Damage = 500;
        ds.Remont(80);
        Assert.Equal(400f, vc.damage.Damage, 1);

        cc.Remont((int)CrashesController.TypeRemont.sos);
        Assert.Equal(Lang.mess["none_money"], World.Toasts()[^1]);
        Room();
        PrefsJSON.Set("player", "silver", "150");
        MapScene.Ui("RemList").SetActive(true);
        cc.Remont((int)CrashesController.TypeRemont.sos);
        Assert.Equal(Lang.mess["sos"], PhotonNetwork.SentRpcs.Find(r => r.MethodName == "SendChatMessage").Args[2]);
        Assert.Equal(50, MoneyTransaction.GetMoney(MoneyTransaction.Type.Silver));
        Assert.False(Shown("RemList"));

        // Without tools, fixUp toasts none_tools. In water, both fixUp options toast
        // error_fixup_is_biom. None of these three refusals takes any silver.
        PrefsJSON.Set("player", "silver", "100000");
        cc.Remont((int)CrashesController.TypeRemont.fixUp);
        Assert.Equal(Lang.mess["none_tools"], World.Toasts()[^1]);
        DB.Tuning.Set("tools", 1);
        car.GetComponent<CarInfo>().isWater = true;
        cc.Remont((int)CrashesController.TypeRemont.fixUp);
        cc.Remont((int)CrashesController.TypeRemont.fixUpArmor);
        Assert.Equal(Lang.mess["error_fixup_is_biom"], World.Toasts()[^1]);
        Assert.Equal(100000, MoneyTransaction.GetMoney(MoneyTransaction.Type.Silver));
        car.GetComponent<CarInfo>().isWater = false;
        // fixUp succeeds only some of the time, so 30 tries on a water crash expect between 3 and
        // 27 successes and cost 30000 silver in all, 1000 each. A success clears the crash and
        // starts the engine, which is stopped before the next try. A failure adds exactly one
        // replay toast.
        int fixedUps = 0, silver = MoneyTransaction.GetMoney(MoneyTransaction.Type.Silver);
        for (int i = 0; i < 30; i++)
        {
            int toasts = World.Toasts().Length;
            cc.typeCrashes = CrashesController.TypeCrashes.gydroforceWater;
            cc.Remont((int)CrashesController.TypeRemont.fixUp);
            if (cc.typeCrashes == CrashesController.TypeCrashes.none)
            {
                fixedUps++;
                Assert.True(vc.engine.starting);
                vc.engine.Stop();
            }
            else
            {
                Assert.Equal(new[] { Lang.mess["error_startengine_replay"] }, World.Toasts()[toasts..]);
            }
        }
        Assert.InRange(fixedUps, 3, 27);
        Assert.Equal(silver - 30000, MoneyTransaction.GetMoney(MoneyTransaction.Type.Silver));

        // fixUpArmor clears a damage crash, sends SendSupportCollider with false and leaves 320 of
        // the 400 damage.
        cc.Crashes(CrashesController.TypeCrashes.damages);
        cc.Remont((int)CrashesController.TypeRemont.fixUpArmor);
        Assert.Equal(CrashesController.TypeCrashes.none, cc.typeCrashes);
        Assert.False(cc.isCrashed);
        Assert.Equal(false, PhotonNetwork.SentRpcs.FindLast(r => r.MethodName == "SendSupportCollider").Args[0]);
        Assert.Equal(320f, vc.damage.Damage, 1);

        // Offline, the tow truck sets damage to 0, places the car at x 0 or 100 and starts the
        // engine.
        PhotonNetwork.Disconnect();
        cc.Remont((int)CrashesController.TypeRemont.towTruckRemZona);
        Assert.Equal(0f, vc.damage.Damage);
        Assert.Contains(car.transform.position.x, new[] { 0f, 100f });
        Assert.True(vc.engine.starting);

        // Respawn sets damage to 0, raises 5 fuel to 25, releases the handbrake and turns the
        // orbit camera back on.
        vc.damage.Damage = 700;
        vc.fuel.amount = 5;
        OnMain<ControlUI>().Handbrake();
        cc.Remont((int)CrashesController.TypeRemont.toRespawn);
        Assert.Equal(0f, vc.damage.Damage);
        Assert.Equal(25f, vc.fuel.amount);
        Assert.False(OnMain<ControlUI>().hanbrakeBool);
        Assert.True(MapScene.Main.transform.Find("Cameras/Vehicle Camera Drag").GetComponent<TBOrbit>().isActive);
    }

    /// <summary>
    /// Level sets the damage and checks the smoke: 450 gives a lifetime of 0.5, 650 gives 1, 750
    /// gives 2, and 850 turns it black. 100 hides the smoke without any crash. 1000 keeps black
    /// smoke, starts a damages crash and shows its window.
    /// </summary>
    [Fact]
    public void DamageSetsSmokeLevelsAndCrashesAtFull()
    {
        Session();
        DamageSystem ds = OnMain<DamageSystem>();
        ParticleSystem smoke = car.GetComponent<CarInfo>().smokeParticleSystem;
        void Level(float damage, float lifetime, Color color)
        {
            vc.damage.Damage = damage;
            ds.Damage();
            Assert.True(smoke.gameObject.activeSelf);
            Assert.Equal(lifetime, smoke.startLifetime);
            Assert.Equal(color, smoke.startColor);
        }
        Level(450, 0.5f, Color.white);
        Level(650, 1f, Color.white);
        Level(750, 2f, Color.white);
        Level(850, 2f, Color.black);
        vc.damage.Damage = 100;
        ds.Damage();
        Assert.False(smoke.gameObject.activeSelf);
        Assert.Equal(CrashesController.TypeCrashes.none, OnMain<CrashesController>().typeCrashes);
        Level(1000, 2f, Color.black);
        Assert.Equal(CrashesController.TypeCrashes.damages, OnMain<CrashesController>().typeCrashes);
        Assert.True(Shown("DescAction"));
    }

    /// <summary>
    /// Fuel of 12.37 is shown as 12.3 with its unit, and 300 damage as 30% with a fill of 0.3.
    /// FuelMode switches the display to 10 and back again.
    /// </summary>
    [Fact]
    public void StationsRefuelAndRepairThroughScreenText()
    {
        Session();
        ScreenText st = OnMain<ScreenText>();
        Collider player = car.GetComponent<Collider>();
        vc.fuel.amount = 12.37f;
        vc.damage.Damage = 300;
        var fuel = World.Add<FuelStation>(new GameObject("FuelStation"), f => MapScene.Set(f, "speedFuel", 2f));
        var repair = World.Add<RepairStation>(new GameObject("RepairStation"));
        PlayerLoop.RunSeconds(1.1f);
        Assert.Equal("12.3Л", st.fuelText.text);
        Assert.Equal("30%", st.damageText.text);
        Assert.Equal(0.3f, st.damageLine.fillAmount, 3);
        st.FuelMode();
        Assert.Equal("10Л", st.fuelText.text);
        st.FuelMode();
        Assert.Equal("12.3Л", st.fuelText.text);

        // Colliders that are not the car's start neither refuelling nor repair.
        fuel.SendMessage("OnTriggerEnter", new GameObject("Rock").AddComponent<BoxCollider>());
        repair.SendMessage("OnTriggerEnter", new GameObject("Rock").AddComponent<BoxCollider>());
        PlayerLoop.RunSeconds(1.1f);
        Assert.Equal(12.37f, vc.fuel.amount, 2);
        Assert.Equal(300f, vc.damage.Damage);

        // With the car in both stations and speedFuel 2, 1.1 s adds 10 fuel and removes 50 damage.
        // After 4.2 s more, the tank is at 50, the fuel icon's green is 0 and the damage is 0.
        // Setting 40 fuel and 500 damage afterwards leaves both unchanged, so stations that have
        // finished do not start again while the car stays inside.
        fuel.SendMessage("OnTriggerEnter", player);
        repair.SendMessage("OnTriggerEnter", player);
        PlayerLoop.RunSeconds(1.1f);
        Assert.Equal(22.37f, vc.fuel.amount, 2);
        Assert.Equal(250f, vc.damage.Damage, 1);
        PlayerLoop.RunSeconds(4.2f);
        Assert.Equal(50f, vc.fuel.amount);
        Assert.Equal(0f, MapScene.Ui("MainUI/FuelIcon").GetComponent<Image>().color.g);
        Assert.Equal(0f, vc.damage.Damage);
        vc.fuel.amount = 40;
        vc.damage.Damage = 500;
        PlayerLoop.RunSeconds(2.1f);
        Assert.Equal(40f, vc.fuel.amount);
        Assert.Equal(500f, vc.damage.Damage);

        // Entering and leaving the repair station at once repairs nothing; 500 damage still shows
        // smoke with a lifetime of 1.
        repair.SendMessage("OnTriggerEnter", player);
        repair.SendMessage("OnTriggerExit", player);
        fuel.SendMessage("OnTriggerExit", player);
        Assert.True(car.GetComponent<CarInfo>().smokeParticleSystem.gameObject.activeSelf);
        Assert.Equal(1f, car.GetComponent<CarInfo>().smokeParticleSystem.startLifetime);
        PlayerLoop.RunSeconds(2.1f);
        Assert.Equal(500f, vc.damage.Damage);
    }
}
