/*
 * Tracks engine and breakdown state for the player's car: starting and stopping the engine,
 * recording a breakdown type, counting down a timed self-repair for damage breakdowns, and running
 * the paid or free options in the repair list. Start caches the controller and engine from
 * MainScript.car and stops the engine, so the car starts switched off. Crashes records a breakdown
 * and shows its description and repair buttons; while the breakdown is damages, Update counts
 * timerFixUp down and calls Repair at zero. Update also shows or hides the engine window as the
 * engine stops or starts, and crash changes go to other players by Photon RPC only when they
 * differ from the last value sent.
 */
using PELLANOR.VehiclePhysics;
using UnityEngine;
using UnityEngine.UI;

public class CrashesController : MonoBehaviour
{
    public enum TypeCrashes
    {
        none = 0,
        gydroforceBiom = 1,
        damages = 2,
        gydroforceWater = 3
    }
    public TypeCrashes typeCrashes;

    public enum TypeRemont
    {
        none = 0,
        sos = 1,
        towTruckReset = 2,
        fixUp = 3,
        fixUpArmor = 4,
        towTruckRemZona = 5,
        toRespawn = 6
    }

    /// <summary>
    /// engineAction is the window shown while the engine is off, DescAction carries the breakdown
    /// text and repair timer, and Remlist is the repair-option list whose buttons call Remont.
    /// </summary>
    public GameObject engineAction, DescAction, Remlist;
    public Transform contentRemList;

    public Image alertImage;

    [HideInInspector]
    public bool isCrashed;
    Engine vehicleEngine;
    PELLANOR.VehiclePhysics.VehicleController vehicleController;

    public AudioClip starEngine;

    private void Start()
    {
        vehicleController = MainScript.car.GetComponent<PELLANOR.VehiclePhysics.VehicleController>();
        vehicleEngine = vehicleController.engine;

        vehicleEngine.Stop();
        // Cached because Update writes the countdown into this text every frame during a damages
        // breakdown.
        descText = DescAction.transform.Find("Image").Find("Text").GetComponent<Text>();
    }

    /// <summary>
    /// Checks run in order: in water the start is refused; otherwise DamageSystem.Damage(false)
    /// runs first, and the engine starts only with no breakdown and fuel above 0. Each refusal
    /// plays starEngine and shows a toast: error_is_biom, error_startengine or error_nonefuel.
    /// </summary>
    public void StartEngine()
    {
        if (!MainScript.car.GetComponent<CarInfo>().isWater)
        {
            GetComponent<DamageSystem>().Damage(false);
            if (typeCrashes == TypeCrashes.none)
            {
                if (MainScript.car.GetComponent<PELLANOR.VehiclePhysics.VehicleController>().fuel.amount > 0)
                {
                    MainScript.car.GetComponent<PELLANOR.VehiclePhysics.VehicleController>().engine.Start();
                }
                else
                {
                    MainScript.car.GetComponent<CarInfo>().otherAudioSource.clip = starEngine;
                    MainScript.car.GetComponent<CarInfo>().otherAudioSource.Play();

                    GameToast.showToast(Lang.mess["error_nonefuel"], (int)MessageAndroid.TOAST_DURATION.SHORT);
                    print(Lang.mess["error_nonefuel"]);
                }
            }
            else
            {
                MainScript.car.GetComponent<CarInfo>().otherAudioSource.clip = starEngine;
                MainScript.car.GetComponent<CarInfo>().otherAudioSource.Play();

                GameToast.showToast(Lang.mess["error_startengine"], (int)MessageAndroid.TOAST_DURATION.SHORT);
                print(Lang.mess["error_startengine"]);
            }
        }
        else
        {
            MainScript.car.GetComponent<CarInfo>().otherAudioSource.clip = starEngine;
            MainScript.car.GetComponent<CarInfo>().otherAudioSource.Play();

            GameToast.showToast(Lang.mess["error_is_biom"], (int)MessageAndroid.TOAST_DURATION.SHORT);
            print(Lang.mess["error_is_biom"]);
        }
    }

    /// <summary>
    /// A quiet start used after repairs, with no damage call, fuel check or toast. It starts the
    /// engine only if typeCrashes is already none, so callers must clear it first.
    /// </summary>
    public void fixStartEngine()
    {
        if (typeCrashes == TypeCrashes.none)
        {
            if (MainScript.car.GetComponent<PELLANOR.VehiclePhysics.VehicleController>())
                MainScript.car.GetComponent<PELLANOR.VehiclePhysics.VehicleController>().engine.Start();
        }
        else
        {
            if (MainScript.car.GetComponent<CarInfo>() != null)
            {
                MainScript.car.GetComponent<CarInfo>().otherAudioSource.clip = starEngine;
                MainScript.car.GetComponent<CarInfo>().otherAudioSource.Play();
            }
        }
    }

    public void StopEngine()
    {
        MainScript.car.GetComponent<PELLANOR.VehiclePhysics.VehicleController>().engine.Stop();
    }

    /// <summary>
    /// type is the int value of TypeRemont; none (0) or any unlisted number does nothing.
    /// </summary>
    public void Remont(int type)
    {
        switch (type)
        {
            case (int)TypeRemont.sos://SOS
                // Costs 100 silver; the window closes and the localized "sos" chat message is sent
                // only if DeleteMoney reports success.
                if (MoneyTransaction.DeleteMoney(100, MoneyTransaction.Type.Silver, true))
                {
                    GetComponent<ChatManager>().Send(Lang.mess["sos"]);
                    Remlist.GetComponent<WindowPage>().DisableWin();
                }
                else
                {
                    GameToast.showToast(Lang.mess["none_money"], (int)MessageAndroid.TOAST_DURATION.SHORT);
                }

                break;
            case (int)TypeRemont.towTruckReset://towTruckReset
                // Detaches and closes the list without touching crash state or the timer.
                GetComponent<MainScript>().AttachDeatach(false);
                Remlist.GetComponent<WindowPage>().DisableWin();
                break;
            case (int)TypeRemont.fixUp://fixUp
                // Needs at least 1000 silver, tools above 0, and the car out of water. The 1000 is
                // charged first, then the int Random.Range(0, 2) returns 0 or 1: on 1 the
                // breakdown clears and StartEngine is tried; on 0 the money is spent, the
                // breakdown stays, and the list still closes.
                if (MoneyTransaction.GetMoney(MoneyTransaction.Type.Silver) >= 1000)
                {
                    if (DB.Tuning.Get("tools") > 0)
                    {
                        if (!MainScript.car.GetComponent<CarInfo>().isWater)
                        {
                            MoneyTransaction.DeleteMoney(1000, MoneyTransaction.Type.Silver, true);
                            int ranint = Random.Range(0, 2);
                            if (ranint == 1)
                            {
                                typeCrashes = TypeCrashes.none;
                                StartEngine();
                            }
                            else
                            {
                                GameToast.showToast(Lang.mess["error_startengine_replay"], (int)MessageAndroid.TOAST_DURATION.SHORT);
                                print(Lang.mess["error_startengine_replay"]);
                            }
                            Remlist.GetComponent<WindowPage>().DisableWin();
                        }
                        else
                        {
                            GameToast.showToast(Lang.mess["error_fixup_is_biom"], (int)MessageAndroid.TOAST_DURATION.SHORT);
                            print(Lang.mess["error_fixup_is_biom"]);
                        }
                    }
                    else
                    {
                        GameToast.showToast(Lang.mess["none_tools"], (int)MessageAndroid.TOAST_DURATION.SHORT);
                        print(Lang.mess["none_tools"]);
                    }
                }
                else
                {
                    GameToast.showToast(Lang.mess["none_money"], (int)MessageAndroid.TOAST_DURATION.SHORT);
                }
                break;
            // Same cost and checks as fixUp, but it always clears the breakdown, resetting state
            // as Repair does, and restores damage with Remont(80).
            case (int)TypeRemont.fixUpArmor://fixUpArmor
                if (MoneyTransaction.GetMoney(MoneyTransaction.Type.Silver) >= 1000)
                {
                    if (DB.Tuning.Get("tools") > 0)
                    {
                        if (!MainScript.car.GetComponent<CarInfo>().isWater)
                        {
                            MoneyTransaction.DeleteMoney(1000, MoneyTransaction.Type.Silver, true);
                            isCrashed = false;
                            // Resets the countdown so the next damage breakdown starts from a full
                            // 40.
                            timerFixUp = 40;
                            SendServerCrash(false);
                            typeCrashes = TypeCrashes.none;
                            fixStartEngine();
                            Remlist.GetComponent<WindowPage>().DisableWin();
                            GetComponent<DamageSystem>().Remont(80);
                        }
                        else
                        {
                            GameToast.showToast(Lang.mess["error_fixup_is_biom"], (int)MessageAndroid.TOAST_DURATION.SHORT);
                            print(Lang.mess["error_fixup_is_biom"]);
                        }
                    }
                    else
                    {
                        GameToast.showToast(Lang.mess["none_tools"], (int)MessageAndroid.TOAST_DURATION.SHORT);
                        print(Lang.mess["none_tools"]);
                    }
                }
                else
                {
                    GameToast.showToast(Lang.mess["none_money"], (int)MessageAndroid.TOAST_DURATION.SHORT);
                }
                break;
            // Free, with no money or tools check: detaches, shuts down the mission, clears all
            // crash state and calls DamageSystem.Remont(0).
            case (int)TypeRemont.towTruckRemZona://remont zona
                GetComponent<MainScript>().AttachDeatach(false);
                Remlist.GetComponent<WindowPage>().DisableWin();
                GetComponent<Mission>().Shutdown();

                isCrashed = false;
                timerFixUp = 40;
                SendServerCrash(false);
                typeCrashes = TypeCrashes.none;
                fixStartEngine();
                GetComponent<DamageSystem>().Remont(0);

                break;
            // Does the same as the tow-truck option after releasing the winch, then refuels to
            // half capacity (e.g. 60 → 30), releases an engaged handbrake and turns the orbit
            // camera back on.
            case (int)TypeRemont.toRespawn://respawn
                GetComponent<Winch>().ActionWinch(false);

                GetComponent<MainScript>().AttachDeatach(false);
                Remlist.GetComponent<WindowPage>().DisableWin();
                GetComponent<Mission>().Shutdown();

                isCrashed = false;
                timerFixUp = 40;
                SendServerCrash(false);
                typeCrashes = TypeCrashes.none;
                fixStartEngine();
                GetComponent<DamageSystem>().Remont(0);

                vehicleController.fuel.amount = vehicleController.fuel.capacity / 2;
                // Handbrake is a toggle, so it is called only when on, to switch it off.
                if (GetComponent<ControlUI>().hanbrakeBool)
                {
                    GetComponent<ControlUI>().Handbrake();
                }
                GetComponent<ControlUI>().DisableHandCam(true);
                break;
        }
    }


    /// <summary>
    /// Only gydroforceWater and damages change the windows; water shows the "Remont" button and
    /// damages shows "Remont2" and notifies other players. Any type still sets typeCrashes and
    /// isCrashed and refreshes the silver balance text.
    /// </summary>
    public void Crashes(TypeCrashes type)
    {
        typeCrashes = type;

        if (type == TypeCrashes.gydroforceWater)
        {
            DescAction.GetComponent<WindowPage>().EnableWin();

            MainScript.car.GetComponent<PELLANOR.VehiclePhysics.VehicleController>().engine.Stop();

            contentRemList.Find("Remont").gameObject.SetActive(true);
            contentRemList.Find("Remont2").gameObject.SetActive(false);

            DescAction.transform.Find("Image").Find("Text").GetComponent<Text>().text = Lang.mess["startengine_gydroforce"];
        }
        else if (type == TypeCrashes.damages)
        {
            DescAction.GetComponent<WindowPage>().EnableWin();

            MainScript.car.GetComponent<PELLANOR.VehiclePhysics.VehicleController>().engine.Stop();

            contentRemList.Find("Remont").gameObject.SetActive(false);
            contentRemList.Find("Remont2").gameObject.SetActive(true);

            DescAction.transform.Find("Image").Find("Text").GetComponent<Text>().text = Lang.mess["startengine_damage"];

            SendServerCrash(true);
        }

        isCrashed = true;
        Remlist.transform.Find("Win").Find("CurrBalance").GetComponent<Text>().text = Lang.mess["curr_balance"] + ": " + MoneyTransaction.GetMoney(MoneyTransaction.Type.Silver) + " " + Lang.mess["silvera"].ToLower();
    }

    /// <summary>
    /// Sends only on a change: lastAction starts false, so a false before any true sends nothing,
    /// and true then false each go out once. The last RPC argument is 0 here; Update sends 1 for an
    /// out-of-fuel stop.
    /// </summary>
    void SendServerCrash(bool action)
    {
        if (lastAction != action)
        {
            lastAction = action;
            print("SendServerCrash: " + action);
            DataSend.photonView.RPC("SendSupportCollider", Photon.Pun.RpcTarget.Others, action, Photon.Pun.PhotonNetwork.LocalPlayer.ActorNumber, 0);
        }
    }

    #region Repair
    bool lastAction;
    bool isEngineShow;

    float speedFixUpCache;
    /// <summary>
    /// Worked out once from the tools level (0 → 1, 1 → 1.3, 2 → 1.5, any other → 1) and kept,
    /// since every result is nonzero. At 1.3 the 40-unit timer ends after about 30.8 real seconds.
    /// </summary>
    float speedFixUp
    {
        get
        {
            if (speedFixUpCache == 0)
            {
                switch (DB.Tuning.Get("tools"))
                {
                    case 0:
                        speedFixUpCache = 1;
                        break;
                    case 1:
                        speedFixUpCache = 1.3f;
                        break;
                    case 2:
                        speedFixUpCache = 1.5f;
                        break;
                    default:
                        speedFixUpCache = 1;
                        break;
                }
            }
            return speedFixUpCache;
        }
    }
    float timerFixUp = 40;
    private void Update()
    {
        // isEngineShow makes each start or stop edge act once: starting hides both windows, and
        // stopping shows the engine window, also sending an RPC with code 1 when fuel is 0.1 or
        // less.
        if (isEngineShow && vehicleEngine.starting)
        {
            isEngineShow = false;
            engineAction.GetComponent<WindowPage>().DisableWin();
            DescAction.GetComponent<WindowPage>().DisableWin();
        }
        else if (!isEngineShow && vehicleEngine.stopping)
        {
            if (vehicleController.fuel.amount <= 0.1f)
            {
                DataSend.photonView.RPC("SendSupportCollider", Photon.Pun.RpcTarget.Others, true, Photon.Pun.PhotonNetwork.LocalPlayer.ActorNumber, 1);
            }

            isEngineShow = true;
            engineAction.GetComponent<WindowPage>().EnableWin();
        }

        if (isEngineShow)
        {
            Color AlertColor = alertImage.color;
            // PingPong(Time.time * 2, 1) takes the alert alpha from 0 to 1 and back once per
            // second.
            AlertColor.a = Mathf.PingPong(Time.time * 2, 1);
            alertImage.color = AlertColor;
        }

        if (typeCrashes == TypeCrashes.damages)
        {
            if (timerFixUp > 0)
            {
                timerFixUp -= Time.deltaTime * speedFixUp;
                // Shows whole remaining seconds, clamped to 0..999, using the localized labels.
                descText.text = Lang.mess["time_remont"] + ": " + Mathf.Clamp(Mathf.RoundToInt(timerFixUp), 0, 999) + " " + Lang.mess["sec."].ToLower();
            }
            else
            {
                Repair();
            }
        }
    }

    Text descText;
    /// <summary>
    /// typeCrashes is cleared before fixStartEngine because that method starts only when no
    /// breakdown is set. The timer resets to 40, both windows close, damage is restored with
    /// Remont(65), and other players are told the crash has ended.
    /// </summary>
    public void Repair()
    {
        isCrashed = false;
        timerFixUp = 40;
        typeCrashes = TypeCrashes.none;
        fixStartEngine();
        Remlist.GetComponent<WindowPage>().DisableWin();
        GetComponent<DamageSystem>().Remont(65);
        DescAction.GetComponent<WindowPage>().DisableWin();

        SendServerCrash(false);
    }
    #endregion
}
