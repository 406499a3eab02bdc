/*
 * Applies a vehicle's upgrades (engine, lift, body kits, snorkel, fuel tank, tools, horn, wheels,
 * skin) and its terrain-dependent power, speed and friction. Init must run first: it reads the
 * baseline values from the VehicleController, Rigidbody and "Body" transform into the default
 * fields, then calls every Change* method with the saved ids for a bought car, or 0 otherwise. The
 * upgrade methods compute from those defaults, so re-applying an id does not compound. ChangeWheel
 * rebuilds the wheel models, copies their size and mass into the wheel controllers, and registers
 * the car with uTireManager through RegVehicle.
 */
using UnityEngine;
using PELLANOR.VehiclePhysics;
using PELLANOR.WheelController3D;
using System.Collections.Generic;
using TSD.uTireRuntime;
using Photon.Pun;
using UnityEngine.SceneManagement;

public class ChangeTuning : MonoBehaviour
{
    /// <summary>
    /// Baselines captured once by Init; the upgrade and SetParams formulas always start from these
    /// values.
    /// </summary>
    [HideInInspector] public float defaultPower;
    [HideInInspector] public float defaultSpeed;
    [HideInInspector] public float defaultFuel;
    [HideInInspector] public float defaultDamage;
    [HideInInspector] public float defaultBrakeTorque;
    [HideInInspector] public float defaultBrakeFriction;
    [HideInInspector] public float defaultHeight;
    [HideInInspector] public float defaultWeight;

    /// <summary>
    /// Percent bonuses: addedPower is set by ChangeEngine and summed by SetParams, and addedFuel is
    /// set by ChangeFuel.
    /// </summary>
    [HideInInspector] public float addedPower;
    [HideInInspector] public float addedSpeed;
    [HideInInspector] public float addedFuel;

    VehicleController vehicleController;
    CarInfo carInfoCache;
    /// <summary>
    /// Lazily fetched CarInfo; it calls GetComponent only while the C# reference is null, so a
    /// destroyed component already held in the cache is not fetched again.
    /// </summary>
    CarInfo carInfo
    {
        get
        {
            if (object.ReferenceEquals(carInfoCache, null))
            {
                carInfoCache = GetComponent<CarInfo>();
            }
            return carInfoCache;
        }
    }
    
    /// <summary>
    /// Percent modifiers, for example -30 for 30 percent less, assigned outside this class and
    /// summed by SetParams.
    /// </summary>
    [HideInInspector] public float percentHLSpeed;
    [HideInInspector] public float percentBiomSpeed;
    [HideInInspector] public float percentHLPower;
    [HideInInspector] public float percentBiomPower;
    /// <summary>
    /// Filled once by SetFriction in the order of vehicleController.Wheels; setSlip indexes it by
    /// that same order, so SetFriction must have run before setSlip.
    /// </summary>
    List<WheelController> WheelControllers = new List<WheelController>();

    /// <summary>
    /// Reads the _ColorMap texture from the first skinned renderer, or from the first mesh renderer
    /// when the car has no skinned renderers.
    /// </summary>
    public Texture GetDefaultTexture()
    {
        Texture texture = null;
        if (carInfo.skinnedMeshRenderer.Length > 0)
        {
            texture = carInfo.skinnedMeshRenderer[0].material.GetTexture("_ColorMap");
        }
        else
        {
            texture = carInfo.meshRenderer[0].material.GetTexture("_ColorMap");
        }
        return texture;
    }

    public void Init()
    {
        addedPower = 0f;
        vehicleController = GetComponent<VehicleController>();
        defaultPower = vehicleController.engine.maxPower;
        defaultSpeed = vehicleController.speedLimiter;
        defaultDamage = vehicleController.damage.allowedDamage;
        defaultFuel = vehicleController.fuel.capacity;
        defaultBrakeTorque = vehicleController.brakes.maxTorque;
        defaultBrakeFriction = vehicleController.brakes.frictionTorque;
        // Finds the "Body" child by name; ChangeLift offsets from this height.
        defaultHeight = transform.Find("Body").transform.localPosition.y;
        defaultWeight = GetComponent<Rigidbody>().mass;
        // Slot 0 of defaultSkins holds the car's own texture, so ChangeSkin(0) restores it.
        SingletonBehaviour<PrefabManager>.instance.defaultSkins[0] = GetDefaultTexture();

        // A bought car gets its stored tuning ids, and wheels use their own store; any other car
        // gets id 0 for every part.
        if (DB.Cars.IsBuy(GetComponent<CarInfo>().carId))
        {
            ChangeEngine(DB.Tuning.Get("engine"));
            ChangeLift(DB.Tuning.Get("lift"));
            ChangeBody(DB.Tuning.Get("body"));
            ChangeSnorkel(DB.Tuning.Get("snorkel"));
            ChangeFuel(DB.Tuning.Get("fuel"));
            ChangeTools(DB.Tuning.Get("tools"));
            ChangeHorn(DB.Tuning.Get("horn"));
            ChangeWheel(DB.Tuning.Wheel.Get());
            ChangeSkin(DB.Tuning.Get("skin"));
        }
        else
        {
            ChangeEngine(0);
            ChangeLift(0);
            ChangeBody(0);
            ChangeSnorkel(0);
            ChangeFuel(0);
            ChangeTools(0);
            ChangeHorn(0);
            ChangeWheel(0);
            ChangeSkin(0);
        }

        ChangeQuality();

        // Each axle whose steerCoefficient is positive marks both of its wheels as steering.
        for (int i = 0; i < vehicleController.axles.Count; i++)
        {
            if (vehicleController.axles[i].geometry.steerCoefficient > 0)
            {
                vehicleController.axles[i].leftWheel.wheelController.isSteer = true;
                vehicleController.axles[i].rightWheel.wheelController.isSteer = true;
            }
        }
    }

    /// <summary>
    /// Pairs Wheels[i] with listMeshRendereWheel[i] by index, so the list must be at least as long
    /// as Wheels and in matching order; ChangeWheel builds it in the order of the children under
    /// "Wheel".
    /// </summary>
    public void RegVehicle(List<MeshRenderer> listMeshRendereWheel)
    {
        List<WheelMeshConnection> wheelMeshConnections = new List<WheelMeshConnection>();
        List<Wheel> wheels = vehicleController.Wheels;
        for (int i = 0; i < wheels.Count; i++)
        {
            wheelMeshConnections.Add(new WheelMeshConnection(wheels[i].wheelController, listMeshRendereWheel[i]));
        }
        Vehicle vehicle = new Vehicle(GetComponent<Rigidbody>(), wheelMeshConnections, 0.4f, 40f, 0f, 0f, Measurement.KPH);
        vehicle.rigidBody = GetComponent<Rigidbody>();
        vehicle.flatTireRadiusMultiplier = 0.85f;
        vehicle.maxSteeringAngle = 40f;
        uTireManager.RegisterVehicle(vehicle);
    }

    /// <summary>
    /// Shadow state 0 turns off the shadows of the car's renderers; any other state turns them on.
    /// </summary>
    public void ChangeQuality()
    {
        UnityEngine.Rendering.ShadowCastingMode mode = UnityEngine.Rendering.ShadowCastingMode.On;
        // The shadow setting is read from the "settings" prefs under the key named by the shadow
        // parameter.
        if (PrefsJSON.GetInt("settings", CounterState.paramSettings.shadow.ToString()) == 0)
        {
            mode = UnityEngine.Rendering.ShadowCastingMode.Off;
        }
        // Uses the skinned renderers when there are any, otherwise the mesh renderers, which is
        // the same choice GetDefaultTexture and ChangeSkin make.
        Renderer[] renderers = carInfo.skinnedMeshRenderer.Length > 0 ? (Renderer[])carInfo.skinnedMeshRenderer : carInfo.meshRenderer;
        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].shadowCastingMode = mode;
        }
    }

    /// <summary>
    /// Mass is always set relative to defaultWeight, so calls replace each other instead of adding
    /// up; for example, 1500 and 200 give 1700.
    /// </summary>
    public void ChangeWeight(float addedWeight)
    {
        GetComponent<Rigidbody>().mass = defaultWeight + addedWeight;
    }

    /// <summary>
    /// Engine id n gives 3 * (n + 1) + 1 percent: id 1 gives 7, so maxPower becomes defaultPower *
    /// 1.07, and id 2 gives 10. For id 0 or below, addedPower becomes 0 and maxPower is not written
    /// here.
    /// </summary>
    public void ChangeEngine(int id)
    {
        int added = 3 * (id + 1) + 1;
        if (id > 0)
            vehicleController.engine.maxPower = defaultPower + (defaultPower / 100f * added);
        else
            added = 0;
        addedPower = added;
    }

    /// <summary>
    /// Combines the engine upgrade (addedPower) and the terrain (Biom) and HL percentages on top of
    /// the defaults. For example, +10, +20 and -10 give defaultPower * 1.20, clamped to 0..900, and
    /// the speed limit is clamped to 0.8..50.
    /// </summary>
    public void SetParams()
    {
        float procentN = addedPower + percentBiomPower + percentHLPower;
        vehicleController.engine.maxPower = Mathf.Clamp(defaultPower + (defaultPower / 100 * procentN), 0, 900);

        // Speed uses only the terrain and HL percentages; for example, defaultSpeed 20 with -30
        // and 0 gives 20 + 0.2 * -30 = 14, inside the 0.8..50 clamp.
        procentN = percentBiomSpeed + percentHLSpeed;
        vehicleController.speedLimiter = Mathf.Clamp(defaultSpeed + (defaultSpeed / 100 * procentN), 0.8f, 50);
    }

    /// <summary>
    /// Picks the friction preset from biomType. Both none and dirt use TarmacDry, but only none
    /// also resets the force coefficient through setSlip(2), to 2. Ice uses the Ice preset, and any
    /// other biome value changes nothing.
    /// </summary>
    public void SetFriction(bool enabled, BiomTrigger.BiomType biomType = BiomTrigger.BiomType.none)
    {
        // Builds the WheelController cache on the first call only.
        if (WheelControllers.Count == 0)
        {
            for (int i = 0; i < vehicleController.Wheels.Count; i++)
            {
                WheelControllers.Add(vehicleController.Wheels[i].WheelController);
            }
        }

        switch (biomType)
        {
            case BiomTrigger.BiomType.none:
                for (int i = 0; i < vehicleController.Wheels.Count; i++)
                {
                    WheelControllers[i].SetActiveFrictionPreset(WheelController.FrictionPreset.TarmacDry);
                }
                setSlip(2);
                break;
            case BiomTrigger.BiomType.dirt:
                for (int i = 0; i < vehicleController.Wheels.Count; i++)
                {
                    WheelControllers[i].SetActiveFrictionPreset(WheelController.FrictionPreset.TarmacDry);
                }
                break;
            case BiomTrigger.BiomType.ice:
                for (int i = 0; i < vehicleController.Wheels.Count; i++)
                {
                    WheelControllers[i].SetActiveFrictionPreset(WheelController.FrictionPreset.Ice);
                }
                break;
        }
    }

    /// <summary>
    /// Maps the value to a forward-friction force coefficient by thresholds: below 0.1 gives 0.5,
    /// below 0.3 gives 1, below 0.5 gives 1.2, below 0.8 gives 1.5, and anything else gives 2. For
    /// example, 0.4 gives 1.2, and the 2 passed by SetFriction gives 2.
    /// </summary>
    public void setSlip(float height)
    {
        float slip = 0;
        if (height < 0.1f)
        {
            slip = 0.5f;
        }
        else if (height < 0.3f)
        {
            slip = 1;
        }
        else if (height < 0.5f)
        {
            slip = 1.2f;
        }
        else if (height < 0.8f)
        {
            slip = 1.5f;
        }
        else
        {
            slip = 2;
        }

        // The loop bound comes from Wheels.Count while the index goes into WheelControllers, so
        // both lists must be the same length.
        for (int i = 0; i < vehicleController.Wheels.Count; i++)
        {
            WheelControllers[i].fFriction.forceCoefficient = slip;
        }
    }

    /// <summary>
    /// Raises the body 0.02 per lift level above defaultHeight; id 3 gives +0.06. Id 0 leaves the
    /// current position as it is.
    /// </summary>
    public void ChangeLift(int id)
    {
        if (id > 0)
        {
            Vector3 pos = transform.Find("Body").localPosition;
            pos.y = defaultHeight + 0.02f * id;
            transform.Find("Body").localPosition = pos;
        }
    }

    public void ChangeBody(int id)
    {
        // First every kit and its parts are reset, then only the first child (the base) and the spare
        // wheel mount (Zapaska) are shown, and finally tun0..tun{id} are turned on cumulatively.
        Transform tuns = carInfo.devices.Find("Tuns");
        for (int i = 0; i < tuns.childCount; i++)
        {
            tuns.GetChild(i).gameObject.SetActive(false);
			// Turns every part inside each kit back on, so that only the kit objects themselves
			// decide what is visible.
			for (int g = 0; g < tuns.GetChild(i).childCount; g++)
			{
                tuns.GetChild(i).GetChild(g).gameObject.SetActive(true);
            }
        }
        // The spare wheel mount "Zapaska" stays visible whatever its index, while child 0 is the
        // base and every other kit is hidden.
        for (int i = 0; i < tuns.childCount; i++)
        {
			if (tuns.GetChild(i).name == "Zapaska")
			{
                tuns.GetChild(i).gameObject.SetActive(true);
                continue;
			}
			if (i == 0)
            {
                tuns.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                tuns.GetChild(i).gameObject.SetActive(false);
            }
        }
        // The loop includes id itself, so tun0 through tun{id} are all shown; names that don't
        // exist are skipped, and a kit with a TuningObj gets ReOpen after it is activated.
        for (int i = 0; i <= id; i++)
        {
            if (tuns.Find("tun" + i))
            {
                tuns.Find("tun" + i).gameObject.SetActive(true);
                if (tuns.Find("tun" + i).GetComponent<TuningObj>())
                    tuns.Find("tun" + i).GetComponent<TuningObj>().ReOpen();
            }
        }
    }

    /// <summary>
    /// Does nothing when the car has no "Snorkel" device. Id 0 uses "SnorkelOff" as the snorkel
    /// point and any other id uses "SnorkelOn", and the matching object is made visible.
    /// </summary>
    public void ChangeSnorkel(int id)
    {
        if (carInfo.devices.Find("Snorkel"))
        {
            if (id == 0)
            {
                carInfo.devices.Find("Snorkel").gameObject.SetActive(false);
                carInfo.snorkelPoint = carInfo.devices.Find("SnorkelOff");
                carInfo.devices.Find("SnorkelOn").gameObject.SetActive(false);
                carInfo.devices.Find("SnorkelOff").gameObject.SetActive(true);
            }
            else
            {
                carInfo.devices.Find("Snorkel").gameObject.SetActive(true);
                carInfo.snorkelPoint = carInfo.devices.Find("SnorkelOn");
                carInfo.devices.Find("SnorkelOn").gameObject.SetActive(true);
                carInfo.devices.Find("SnorkelOff").gameObject.SetActive(false);
            }

            // Only the owned copy, or any copy when offline, gets the "Snorkel" tag on its point.
            if (GetComponent<PhotonView>().IsMine || !PhotonNetwork.IsConnected)
            {
                carInfo.snorkelPoint.tag = "Snorkel";
            }

            carInfo.snorkelPoint.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The extra tank (id 1) adds 50 percent: addedFuel becomes 50 and fuel.capacity becomes
    /// defaultFuel * 1.50. Id 0 takes it off again.
    /// </summary>
    public void ChangeFuel(int id)
    {
        // The tank model is toggled only if the car has a "Fuel" device, but capacity is handled
        // separately and only for id 0 or 1; other ids leave the capacity unchanged.
        if (carInfo.devices.Find("Fuel"))
        {
            if (id == 0)
            {
                carInfo.devices.Find("Fuel").gameObject.SetActive(false);
            }
            else
            {
                carInfo.devices.Find("Fuel").gameObject.SetActive(true);
            }
        }

        // Capacity is rewritten when this view is owned or the client is connected to Photon.
        if (GetComponent<PhotonView>().IsMine || PhotonNetwork.IsConnected)
        {
            if (vehicleController && id == 1)
            {
                addedFuel = 50f;
                vehicleController.fuel.capacity = defaultFuel + defaultFuel / 100 * addedFuel;
            }
            else if (vehicleController && id == 0)
            {
                addedFuel = 0f;
                vehicleController.fuel.capacity = defaultFuel;
            }
        }
    }

    public void ChangeTools(int id)
    {
        if (carInfo.devices.Find("RepairKit"))
        {
            if (id == 0)
            {
                carInfo.devices.Find("RepairKit").gameObject.SetActive(false);
            }
            else
            {
                carInfo.devices.Find("RepairKit").gameObject.SetActive(true);
            }
        }
    }

    public void ChangeWheel(int id)
    {
		// Owned copies, every car in the Garage scene, and every car offline get the full wheel
		// prefab; other copies get the low one.
		bool IamMine = GetComponent<PhotonView>().IsMine;
        if (SceneManagerHelper.ActiveSceneName == "Garage")
        {
            IamMine = true;
        }
        if (!PhotonNetwork.IsConnected)
        {
			IamMine = true;
        }


        Transform wheelArr = gameObject.transform.Find("Wheel");
        PrefabManager prefab = SingletonBehaviour<PrefabManager>.instance;
        GameObject wheel = null;
        bool rot = true;
        List<MeshRenderer> listMeshRendereWheel = new List<MeshRenderer>();
        GameObject wheelLow = null;

        // Each child of "Wheel" is one wheel slot. Its old model is destroyed, and a prefab whose
        // id matches is picked from WheelNormal or WheelHeavy according to carType.
        for (int i = 0; i < wheelArr.childCount;i++)
        {
            if (wheelArr.GetChild(i).childCount > 0)
            {
                Destroy(wheelArr.GetChild(i).GetChild(0).gameObject);
            }

            if (carInfo.carType == CarInfo.CarType.normal)
            {
                for (int j = 0; j < prefab.WheelNormal.Length; j++)
                {
                    if (prefab.WheelNormal[j].id == id)
                    {
                        wheelLow = prefab.WheelNormal[j].prefabLow;
                        if (IamMine)
                            wheel = Instantiate(prefab.WheelNormal[j].prefab, wheelArr.GetChild(i));
                        else
                            wheel = Instantiate(prefab.WheelNormal[j].prefabLow, wheelArr.GetChild(i));
                        break;
                    }
                }
            }
            else
            {
                for (int j = 0; j < prefab.WheelHeavy.Length; j++)
                {
                    if (prefab.WheelHeavy[j].id == id)
                    {
                        wheelLow = prefab.WheelHeavy[j].prefabLow;
                        if (IamMine)
                            wheel = Instantiate(prefab.WheelHeavy[j].prefab, wheelArr.GetChild(i));
                        else
                            wheel = Instantiate(prefab.WheelHeavy[j].prefabLow, wheelArr.GetChild(i));
                        break;
                    }
                }
            }

            // rot starts true and flips after each slot, so slots 0, 2, 4 and so on get a mirrored
            // z scale while the slots between them do not; all slots are turned 90 degrees about
            // Y.
            if (rot)
            {
                wheel.transform.localPosition = new Vector3(0, 0f, 0);
                wheel.transform.localEulerAngles = new Vector3(0, 90, 0);
                wheel.transform.localScale = new Vector3(wheel.transform.localScale.x, wheel.transform.localScale.y, -wheel.transform.localScale.z);
            }
            else
            {
                wheel.transform.localPosition = new Vector3(0, 0, 0);
                wheel.transform.localEulerAngles = new Vector3(0, 90, 0);
            }
            rot = !rot;
            // Each wheel's first child's MeshRenderer is collected in slot order for RegVehicle.
            listMeshRendereWheel.Add(wheel.transform.GetChild(0).GetComponent<MeshRenderer>());
        }

        {
            // Puts the low model of the last matched wheel onto the spare mount: either the first
            // "Zapaska" directly under Tuns, or an active "Zapaska" inside an active kit.
            // spareFound and the breaks stop the search at the first hit.
            Transform tuns = gameObject.transform.Find("Body").Find("Devices").Find("Tuns");
            bool spareFound = false;
            for (int i = 0; i < tuns.childCount && !spareFound; i++)
            {
                if (tuns.GetChild(i).name == "Zapaska")
                {
                    if (tuns.GetChild(i).childCount > 0)
                    {
                        Destroy(tuns.GetChild(i).GetChild(0).gameObject);
                    }

                    GameObject wheleL = Instantiate(wheelLow, tuns.GetChild(i));
                    wheleL.transform.localPosition = new Vector3(0, 0f, 0);
                    wheleL.transform.localEulerAngles = new Vector3(0, 0, 0);
                    wheleL.transform.localScale = new Vector3(1, 1, 1);
                    break;
                }
                else
                {
                    if (tuns.GetChild(i).gameObject.activeInHierarchy)
                    {
                        for (int j = 0; j < tuns.GetChild(i).childCount; j++)
                        {
                            if (tuns.GetChild(i).GetChild(j).gameObject.activeInHierarchy && tuns.GetChild(i).GetChild(j).name == "Zapaska")
                            {
                                if (tuns.GetChild(i).GetChild(j).childCount > 0)
                                {
                                    Destroy(tuns.GetChild(i).GetChild(j).GetChild(0).gameObject);
                                }

                                GameObject wheleL = Instantiate(wheelLow, tuns.GetChild(i).GetChild(j));
                                wheleL.transform.localPosition = new Vector3(0, 0f, 0);
                                wheleL.transform.localEulerAngles = new Vector3(0, 0, 0);
                                wheleL.transform.localScale = new Vector3(1, 1, 1);
                                spareFound = true;
                                break;
                            }
                        }
                    }
                }
            }

            // Rebuilds Wheels from the axles, left then right for each axle. Every wheel
            // controller takes its radius, width, mass and rim offset from the WheelModel of the
            // last instantiated wheel, and only that wheel's WheelModel is then removed.
            if (GetComponent<VehicleController>())
            {
                GetComponent<VehicleController>().Wheels.Clear();
                WheelModel wheelM = wheel.GetComponent<WheelModel>();
                for (int i = 0; i < GetComponent<VehicleController>().axles.Count; i++)
				{
                    GetComponent<VehicleController>().axles[i].leftWheel.WheelController.tireRadius = wheelM.radius;
                    GetComponent<VehicleController>().axles[i].leftWheel.WheelController.tireWidth = wheelM.width;
                    GetComponent<VehicleController>().axles[i].leftWheel.WheelController.mass = wheelM.mass;
                    GetComponent<VehicleController>().axles[i].leftWheel.WheelController.rimOffset = wheelM.rimOffset;
                    GetComponent<VehicleController>().Wheels.Add(GetComponent<VehicleController>().axles[i].leftWheel);

                    GetComponent<VehicleController>().axles[i].rightWheel.WheelController.tireRadius = wheelM.radius;
                    GetComponent<VehicleController>().axles[i].rightWheel.WheelController.tireWidth = wheelM.width;
                    GetComponent<VehicleController>().axles[i].rightWheel.WheelController.mass = wheelM.mass;
                    GetComponent<VehicleController>().axles[i].rightWheel.WheelController.rimOffset = wheelM.rimOffset;
                    GetComponent<VehicleController>().Wheels.Add(GetComponent<VehicleController>().axles[i].rightWheel);
                }
                Destroy(wheel.GetComponent<WheelModel>());
            }

            // Registration with uTireManager happens for owned or offline cars and in the Garage.
            if (IamMine || SceneManager.GetActiveScene().name == "Garage")
            {
                RegVehicle(listMeshRendereWheel);
            }
        }
    }

    public void ChangeHorn(int id)
    {
        // The horn id is used directly as an index into AudioHorns.
        transform.Find("Audio").Find("Horn").GetComponent<AudioSource>().clip = SingletonBehaviour<PrefabManager>.instance.AudioHorns[id];
    }
    /// <summary>
    /// Id 777 stands for a custom skin loaded from the file at "skin_path", and only when isMine is
    /// true; any other id is an index into defaultSkins.
    /// </summary>
    public void ChangeSkin(int id, bool isMine = true)
    {
        if (id != 777)
        {
            ChangeSkin(SingletonBehaviour<PrefabManager>.instance.defaultSkins[id]);
        }
        else
        {
            if (isMine)
            {
                byte[] fileData = System.IO.File.ReadAllBytes(DB.Tuning.GetString("skin_path"));
                var t2d = new Texture2D(256, 256, TextureFormat.RGB24, false);
                t2d.filterMode = FilterMode.Trilinear;
                // LoadImage replaces the 256x256 placeholder size with the decoded image's size.
                t2d.LoadImage(fileData);
                if (SceneManager.GetActiveScene().name == "Garage")
                {
                    // In the Garage, the loaded image is also shown as the selected-skin sprite,
                    // centred, at 100 pixels per unit.
                    GameObject.Find("MAIN").GetComponent<Garage>().selectedSkinImage.sprite = Sprite.Create(t2d, new Rect(0.0f, 0.0f, t2d.width, t2d.height), new Vector2(0.5f, 0.5f), 100.0f);
                }
                ChangeSkin(t2d);
            }
        }
    }

    /// <summary>
    /// Sets _ColorMap on every skinned renderer if there are any, otherwise on every mesh renderer.
    /// </summary>
    public void ChangeSkin(Texture skin_texture)
    {
        if (carInfo.skinnedMeshRenderer.Length > 0)
        {
            for (int i = 0; i < carInfo.skinnedMeshRenderer.Length; i++)
            {
                carInfo.skinnedMeshRenderer[i].material.SetTexture("_ColorMap", skin_texture);
            }

        }
        else
        {
            for (int i = 0; i < carInfo.meshRenderer.Length; i++)
            {
                carInfo.meshRenderer[i].material.SetTexture("_ColorMap", skin_texture);
            }
        }
    }
}
