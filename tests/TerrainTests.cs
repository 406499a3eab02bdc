/*
 * Exercises how the car reacts to terrain, driving components through Unity message calls and
 * PlayerLoop frames. Surface triggers change speed, power and grip, and water over the snorkel
 * stalls the engine. Mud and a deformable plane respond to the car, wheel sprays and surface
 * particles follow speed and surface, and a river pushes the body while its texture scrolls. Car
 * attaches the parts that the dirt and splash code read between MapScene.Build and MapScene.Begin,
 * so they exist before the scene starts. Biom adds one configured trigger object per test.
 */
using MD_Plugin;
using PELLANOR.VehiclePhysics;
using PELLANOR.WheelController3D;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Kind = BiomTrigger.BiomType;

// BiomTrigger, DirtCar, DirtPlane, WheelSplash, RiverForce, RiverTexture/InWater, SurfaceParticles
public class TerrainTests
{
    /// <summary>
    /// The optional factory supplies the particle preset registered for the water surface; without
    /// it no splash preset is registered at all.
    /// </summary>
    static GameObject Car(System.Func<ParticleSystem> waterSplash = null)
    {
        MainScript main = MapScene.Build();
        GameObject car = MapScene.CarPrefab;
        car.AddComponent<DirtCar>();
        var info = car.GetComponent<CarInfo>();
        info.skinnedMeshRenderer = new[] { MapScene.Child(car, "Body/Skin").AddComponent<SkinnedMeshRenderer>() };
        GameObject rays = MapScene.Child(car, "RaycastsDirt");
        info.mDM_RaycastEvent = new[] { MapScene.Child(rays, "0").AddComponent<MDM_RaycastEvent>(), MapScene.Child(rays, "1").AddComponent<MDM_RaycastEvent>() };
        // The raycast holder starts inactive; the DirtPlane test expects entering the plane to
        // switch it on and leaving to switch it off.
        rays.SetActive(false);
        // Each child of ParticleVisuals gets a renderer, which the splash test later compares
        // against the preset's material.
        foreach (Transform t in car.transform.Find("ParticleVisuals"))
        {
            t.gameObject.AddComponent<ParticleSystemRenderer>();
        }
        if (waterSplash != null)
        {
            // Only a water entry is registered, so a trigger of any other kind finds no preset;
            // the splash test relies on ice leaving the system stopped.
            main.splashParticles = new[] { new MainScript.splashParticle { biomType = Kind.water, particleSystem = waterSplash() } };
        }
        return MapScene.Begin();
    }

    /// <summary>
    /// The trigger object is named after its kind, and both percentages default to zero, so only
    /// the values passed in take effect.
    /// </summary>
    static BiomTrigger Biom(Kind type, float speed = 0, float power = 0) =>
        World.Add<BiomTrigger>(type.ToString(), b => { b.biomType = type; b.speedLimiterPercent = speed; b.maxPowerPercent = power; });

    /// <summary>
    /// Checks every wheel, so a single wheel left on the previous surface's preset fails the
    /// assertion.
    /// </summary>
    static void Grip(VehicleController vc, WheelController.FrictionPreset preset, float k) =>
        Assert.All(vc.Wheels, w => Assert.True(w.wheelController.activeFrictionPreset == preset && w.wheelController.fFriction.forceCoefficient == k));

    [Fact]
    public void BiomSetsSpeedPowerFrictionSlipAndWaterOverSnorkelCrashesEngineOnceAfterFiveSeconds()
    {
        GameObject car = Car();
        var vc = car.GetComponent<VehicleController>();
        Collider player = car.GetComponent<Collider>();
        GameObject visuals = car.transform.Find("ParticleVisuals").gameObject;
        BiomTrigger ice = Biom(Kind.ice, 20, 10);
        ice.transform.position = car.transform.position - new Vector3(0, 0.2f, 0);
        ice.SendMessage("OnTriggerEnter", player);
        Assert.True(visuals.activeSelf);
        // The exit values give the unmodified limits of 30 and 100: 30 less 20% is 24 and 100 less
        // 10% is 90, matching the ice trigger's percentages.
        Assert.Equal(24f, vc.speedLimiter, 3);
        Assert.Equal(90f, vc.engine.maxPower, 3);
        // Grip is checked after a stay message: ice sets preset Ice with coefficient 1, and
        // leaving restores TarmacDry with coefficient 2.
        ice.SendMessage("OnTriggerStay", player);
        Grip(vc, WheelController.FrictionPreset.Ice, 1);
        ice.SendMessage("OnTriggerExit", player);
        Assert.False(visuals.activeSelf);
        Assert.Equal(30f, vc.speedLimiter, 3);
        Assert.Equal(100f, vc.engine.maxPower, 3);
        Grip(vc, WheelController.FrictionPreset.TarmacDry, 2);

        // The engine is started and run for 20 frames before entering the water, so the later
        // stall has a running engine to stop.
        vc.engine.Start();
        PlayerLoop.Run(20);
        BiomTrigger water = Biom(Kind.water);
        water.SendMessage("OnTriggerEnter", player);
        Collider snorkel = WorldTests.Body("Snorkel");
        GameObject alert = MapScene.Ui("DescAction");
        // Each frame sends a stay with the snorkel collider. At iteration 147 neither the alert
        // nor the stall has happened, and by the end of iteration 158 both have, which places the
        // delay between those frames.
        for (int i = 0; i < 159; i++)
        {
            if (i == 147)
            {
                Assert.False(alert.activeSelf);
                Assert.True(vc.engine.isRunning);
            }
            PlayerLoop.Frame();
            water.SendMessage("OnTriggerStay", snorkel);
        }
        Assert.True(alert.activeSelf);
        Assert.False(vc.engine.isRunning);
        Assert.Equal(Lang.mess["startengine_gydroforce"], MapScene.Ui("DescAction/Image/Text").GetComponent<Text>().text);
        // Hiding the alert and running on shows the stall is reported once: a later stay in the
        // water does not show the alert again.
        alert.SetActive(false);
        PlayerLoop.Run(10);
        water.SendMessage("OnTriggerStay", snorkel);
        Assert.False(alert.activeSelf);
    }

    [Fact]
    public void MudDarkensCarWithGasAndDirtPlaneDeformsUnderEachRaycastWhilePlayerInside()
    {
        GameObject car = Car();
        Collider player = car.GetComponent<Collider>();
        var info = car.GetComponent<CarInfo>();
        BiomTrigger mud = Biom(Kind.dirt);
        mud.SendMessage("OnTriggerEnter", player);
        // Two seconds in mud without gas, then 3.2 seconds with gas held, bring the dirt contrast
        // to 0.46. Two more seconds after leaving leave it unchanged.
        PlayerLoop.RunSeconds(2);
        ControlUI.isGas = true;
        PlayerLoop.RunSeconds(3.2f);
        Assert.Equal(0.46f, info.meshRenderer[0].material.GetFloat("_DirtContrast"), 3);
        mud.SendMessage("OnTriggerExit", player);
        PlayerLoop.RunSeconds(2);
        Assert.Equal(0.46f, info.meshRenderer[0].material.GetFloat("_DirtContrast"), 3);

        var plane = new GameObject("Plane");
        var land = plane.AddComponent<MDM_InteractiveLandscape>();
        var refresher = plane.AddComponent<MD_MeshColliderRefresher>();
        // Landscape and collider refresher start disabled; entering the plane is expected to
        // enable both together with the raycast holder.
        land.enabled = refresher.enabled = false;
        plane.AddComponent<DirtPlane>();
        GameObject rays = car.transform.Find("RaycastsDirt").gameObject;
        plane.SendMessage("OnTriggerEnter", player);
        Assert.True(rays.activeSelf && land.enabled && refresher.enabled);
        // Points are recorded in call order, not by raycast index: event 1 fires first, so
        // Vector3.one comes first.
        info.mDM_RaycastEvent[1].RaycastHitAt(Vector3.one);
        info.mDM_RaycastEvent[0].RaycastHitAt(Vector3.up);
        Assert.Equal(new[] { Vector3.one, Vector3.up }, land.modifiedPoints);
        plane.SendMessage("OnTriggerExit", player);
        Assert.False(rays.activeSelf || land.enabled || refresher.enabled);
        // A hit after leaving adds nothing (count stays 2), while one after re-entering adds a
        // third point.
        info.mDM_RaycastEvent[0].RaycastHitAt(Vector3.zero);
        Assert.Equal(2, land.modifiedPoints.Count);
        plane.SendMessage("OnTriggerEnter", player);
        info.mDM_RaycastEvent[0].RaycastHitAt(Vector3.zero);
        Assert.Equal(3, land.modifiedPoints.Count);
    }

    [Fact]
    public void BoughtEngineKeepsItsPowerThroughBiomAndBoost()
    {
        MapScene.Build();
        // Engine level 2 is saved before Begin, so the car spawns tuned: 110 is the base 100 plus
        // that level's 10, as TuningTests also expects.
        DB.Tuning.Set("engine", 2);
        GameObject car = MapScene.Begin();
        var vc = car.GetComponent<VehicleController>();
        Assert.Equal(110f, vc.engine.maxPower, 3);
        // A negative power percent raises power: 130 fits the base 100 raised 20% to 120 plus the
        // tuning's 10. Leaving returns to 110, not 100, so the bought bonus survives.
        BiomTrigger sand = Biom(Kind.sand, power: -20);
        sand.SendMessage("OnTriggerEnter", car.GetComponent<Collider>());
        Assert.Equal(130f, vc.engine.maxPower, 3);
        sand.SendMessage("OnTriggerExit", car.GetComponent<Collider>());
        Assert.Equal(110f, vc.engine.maxPower, 3);
        ControlUI ui = MapScene.Main.GetComponent<ControlUI>();
        // ChangeHL toggles the boost: the first call gives 150 and the second returns to 110.
        ui.ChangeHL();
        Assert.Equal(150f, vc.engine.maxPower, 3);
        ui.ChangeHL();
        Assert.Equal(110f, vc.engine.maxPower, 3);
    }

    [Fact]
    public void WheelSplashTakesBiomPresetAndEmitsBySpeedAndSurfaceWhileGasHeld()
    {
        ParticleSystemRenderer look = null;
        // The preset's values (start speed 4, rate 20, rotation multiplier 3, its own material)
        // are distinct so that copying and scaling can be traced.
        GameObject car = Car(() =>
        {
            var preset = new GameObject("Spray").AddComponent<ParticleSystem>();
            look = preset.gameObject.AddComponent<ParticleSystemRenderer>();
            look.sharedMaterial = new Material((Shader)null);
            var m = preset.main;
            m.startSpeed = 4;
            var e = preset.emission;
            e.rateOverTime = 20;
            var r = preset.rotationOverLifetime;
            r.enabled = true;
            r.zMultiplier = 3;
            return preset;
        });
        var splash = car.transform.Find("ParticleVisuals/FL").GetComponent<WheelSplash>();
        var ps = splash.GetComponent<ParticleSystem>();
        var v = ps.velocityOverLifetime;
        v.y = 2;
        v.z = 5;
        Collider water = WorldTests.Body("Biom");
        var kind = water.gameObject.AddComponent<BiomTrigger>();
        ControlUI.isGas = true;
        splash.wc.angularVelocity = 4;
        splash.wc.steerAngle = 15;
        // Ice has no registered preset, so entering leaves the system stopped; water starts it
        // with the preset's rotation multiplier and material.
        kind.biomType = Kind.ice;
        splash.SendMessage("OnTriggerEnter", water);
        Assert.False(ps.isPlaying);
        kind.biomType = Kind.water;
        splash.SendMessage("OnTriggerEnter", water);
        Assert.True(ps.isPlaying && ps.emission.enabled);
        Assert.Equal(3f, ps.rotationOverLifetime.zMultiplier);
        Assert.Same(look.sharedMaterial, splash.GetComponent<ParticleSystemRenderer>().sharedMaterial);
        // Sets the surface drag, advances one two-second frame and sends a stay, returning the
        // emission rate that results.
        System.Func<float, float> rate = drag =>
        {
            splash.SetDragFromSurface(drag);
            PlayerLoop.Frame(2f);
            splash.SendMessage("OnTriggerStay", water);
            return ps.emission.rateOverTime.constantMax;
        };
        // At drag 0.5 every scaled value is 0.2 of its source: rate 20 to 4, start speed 4 to 0.8,
        // velocity z 5 to 1 and y 2 to 0.4.
        Assert.Equal(4f, rate(0.5f), 3);
        Assert.Equal(0.8f, ps.main.startSpeed.constant, 3);
        Assert.Equal(1f, ps.velocityOverLifetime.z.constantMax, 3);
        Assert.Equal(0.4f, ps.velocityOverLifetime.y.constantMax, 3);
        // The spray is pitched 270 degrees and yawed to the wheel's heading plus the 15-degree
        // steer angle.
        Assert.True(Quaternion.Angle(Quaternion.Euler(270, splash.wc.transform.eulerAngles.y + 15, 0), splash.transform.rotation) < 0.1f);
        // The rate rises with drag (5.684 at 1.5, 13.848 at 9) but not in proportion to it.
        Assert.Equal(5.684f, rate(1.5f), 3);
        Assert.Equal(13.848f, rate(9f), 3);
        // Releasing gas disables emission; with gas back, leaving the water disables it as well,
        // even though a stay follows.
        ControlUI.isGas = false;
        rate(0.5f);
        Assert.False(ps.emission.enabled);
        ControlUI.isGas = true;
        rate(0.5f);
        splash.SendMessage("OnTriggerExit", water);
        rate(0.5f);
        Assert.False(ps.emission.enabled);

        // With a visual wheel assigned, the editor helper sizes the trigger box to (0.3, 0.0625,
        // 1) and moves the spray onto the visual's position.
        splash.wc.Visual = car.transform.Find("Wheel/W0").gameObject;
        splash.wc.Visual.transform.position = new Vector3(1, 2, 3);
        splash.AddTriggerForButtonEditor();
        Assert.Equal(new Vector3(0.3f, 0.0625f, 1f), splash.GetComponent<BoxCollider>().size);
        Assert.Equal(new Vector3(1, 2, 3), splash.transform.position);
    }

    [Fact]
    public void RiverPushesPlayerAndCameraInWaterShowsScreen()
    {
        GameObject car = Car();
        var rb = car.GetComponent<Rigidbody>();
        var river = World.Add<RiverForce>("River");
        // A 90-degree yaw turns the river's forward axis to world +x, so the expected push points
        // along x.
        river.transform.eulerAngles = new Vector3(0, 90, 0);
        PlayerLoop.Frame();
        // Force is measured as a change across the two stay messages; together they must add
        // exactly (10, 0, 0) to the car's body.
        Vector3 before = rb.addedForce;
        river.SendMessage("OnTriggerStay", WorldTests.Body("PlayerMP"));
        river.SendMessage("OnTriggerStay", car.GetComponent<Collider>());
        Assert.True(Vector3.Distance(new Vector3(10, 0, 0), rb.addedForce - before) < 0.001f);

        var mr = new GameObject("Water").AddComponent<MeshRenderer>();
        // Speed is set before Awake; after 30 frames the offset is (0, 1), and clearing left makes
        // the next frame move x instead.
        var tex = World.Add<RiverTexture>(mr.gameObject, t => t.speed = 100);
        PlayerLoop.Run(30);
        Assert.Equal(new Vector2(0, 1), mr.material.mainTextureOffset);
        tex.left = false;
        PlayerLoop.Frame();
        Assert.Equal(1.033f, mr.material.mainTextureOffset.x, 3);

        GameObject screen = MapScene.Ui("InWater");
        Collider cam = WorldTests.Body("MainCamera");
        // A stay before any enter shows nothing. Enter sets the static inWater flag and shows the
        // screen, and a stay inside shows it again after hiding. After exit, a stay leaves both
        // off.
        tex.SendMessage("OnTriggerStay", cam);
        Assert.False(screen.activeSelf);
        tex.SendMessage("OnTriggerEnter", cam);
        Assert.True(MainScript.inWater && screen.activeSelf);
        screen.SetActive(false);
        tex.SendMessage("OnTriggerStay", cam);
        Assert.True(screen.activeSelf);
        tex.SendMessage("OnTriggerExit", cam);
        tex.SendMessage("OnTriggerStay", cam);
        Assert.False(MainScript.inWater || screen.activeSelf);
    }

    [Fact]
    public void SurfaceParticlesSmokeBySlipAndDustBySpeedAndSurface()
    {
        // The car is assembled inside an inactive object, so both particle prefabs and the axle
        // are in place before activation runs its setup.
        World.Reset("GameSummer");
        var car = WorldTests.Inactive("Car");
        var vc = car.AddComponent<VehicleController>();
        vc.groundDetection.smokePrefab = WorldTests.Inactive("Smoke");
        vc.groundDetection.dustPrefab = WorldTests.Inactive("Dust");
        vc.groundDetection.smokePrefab.AddComponent<ParticleSystem>();
        vc.groundDetection.dustPrefab.AddComponent<ParticleSystem>();
        vc.axles.Add(new Axle());
        var wc = MapScene.Child(car, "WL").AddComponent<WheelController>();
        vc.axles[0].leftWheel.wheelController = wc;
        vc.axles[0].rightWheel.wheelController = MapScene.Child(car, "WR").AddComponent<WheelController>();
        wc.isGrounded = true;
        car.SetActive(true);
        PlayerLoop.Frame();
        SurfaceParticles sp = vc.GetSurfaceParticles(vc.Wheels[0]);
        Assert.Same(wc.transform, sp.smokeGo.transform.parent);
        Assert.Equal(0.375f, sp.smoke.shape.radius, 3);

        // At slip 0.85, angular velocity 5 gives no smoke and 20 gives time-based smoke. Forward
        // velocity 3 then switches smoke to distance-based emission.
        wc.fFriction.slip = 0.85f;
        wc.angularVelocity = 5;
        PlayerLoop.RunSeconds(2);
        Assert.Equal(0f, sp.smoke.emission.rateOverTime.constant);
        wc.angularVelocity = 20;
        PlayerLoop.RunSeconds(2);
        Assert.True(sp.smoke.emission.rateOverTime.constant > 0.01f);
        Assert.Equal(0f, sp.smoke.emission.rateOverDistance.constant);
        vc.ForwardVelocity = 3;
        PlayerLoop.Frame();
        Assert.Equal(0f, sp.smoke.emission.rateOverTime.constant);
        Assert.True(sp.smoke.emission.rateOverDistance.constant > 0.01f);

        // Dust intensity 2 at speed 6 gives red dust at 0.1 per distance and no smoke; leaving the
        // ground stops the dust.
        var mud = new GroundDetection.GroundEntity { dustIntensity = 2, dustColor = Color.red };
        vc.groundDetection.SetGroundEntity(wc, mud);
        vc.Speed = 6;
        PlayerLoop.Frame();
        Assert.Equal(0f, sp.smoke.emission.rateOverDistance.constant);
        Assert.Equal(0.1f, sp.dust.emission.rateOverDistance.constant, 3);
        Assert.Equal(Color.red, sp.dust.main.startColor.color);
        wc.isGrounded = false;
        PlayerLoop.Frame();
        Assert.Equal(0f, sp.dust.emission.rateOverDistance.constant);
    }
}
