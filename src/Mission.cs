/*
 * Runs the delivery mission flow for the local car. Start triggers pass their Params to ShowWin,
 * which fills the offer window and checks whether the car or the attached trailer can carry the
 * cargo. Get accepts the offer: it loads weight and cargo, hides every start trigger and starts an
 * optional countdown. Update counts down and calls DropMission at zero, Complete pays out
 * according to which vehicle carried the cargo, and DropMission, Respawn and Shutdown abort.
 * isMission and paramsMission are the shared state, and cargo visibility is mirrored to other
 * players through Photon RPCs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;
using Photon.Realtime;
using Photon.Pun.UtilityScripts;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using CodeStage.AntiCheat.ObscuredTypes;

public class Mission : MonoBehaviour
{
    /// <summary>
    /// Offer window; its children are looked up by path under BG, so those names must exist in the
    /// hierarchy.
    /// </summary>
    [SerializeField]
    private Transform winMission;
	/// <summary>
	/// Result window; its entries under BG/ScrollView/Viewport/Content are named after component
	/// types, plus "monet".
	/// </summary>
	[SerializeField]
	private Transform winCompleteMission;
	/// <summary>
	/// True from Get until Complete or DropMission. ShowWin, Get, Update, ReloadCargo, Complete and
	/// DropMission all branch on it.
	/// </summary>
	[HideInInspector]
    public bool isMission = false;
    /// <summary>
    /// Set only by ShowWin while no mission runs, so Get, Complete, DropMission and Respawn use the
    /// offer shown last. It stays null until the first ShowWin.
    /// </summary>
    private MissionInfo.Params paramsMission;
    [SerializeField]
    private Text timerMissionText;
    /// <summary>
    /// The countdown runs only when the accepted mission has a positive timer.
    /// </summary>
    private bool isTimer = false;
    private float timeLeft = 0.0f;
    public List<GameObject> MissionsTrigger;
    /// <summary>
    /// Carries the attached-trailer state from Respawn to the AttachTrailer coroutine one second
    /// later.
    /// </summary>
    private bool isTrailerEnable;

    /// <summary>
    /// Builds the localized time line for the offer text from whole seconds; for example, 135 gives
    /// 2 min 15 sec. Zero or less returns empty, so untimed missions show no time line.
    /// </summary>
    private string TimerConvert(int timer)
    {
        string text = string.Empty;
        if (timer > 0)
        {
            int min = timer / 60;
            int sec = timer - min * 60;
            text = Lang.mess["time_title"] + ": " + min + " " + Lang.mess["min"].ToLower() + " " + sec + " " + Lang.mess["sec"].ToLower() + "\n";
        }
        return text;
    }

    /// <summary>
    /// Rounds and then formats as mm:ss, so 89.6 becomes 90 and "01:30". The unrounded value
    /// decides emptiness: 0.3 still shows "00:00", and only 0 or less gives an empty string.
    /// </summary>
    string TimeLeftConvert(float timer)
    {
        //convert the floating total seconds left to and integer
        int totalTime = Mathf.RoundToInt(timer);

        string retString = string.Empty;

        if (timer > 0)
        {
            int minutes = totalTime / 60;
            int seconds = totalTime - (minutes * 60);

            retString = minutes.ToString("00") + ":" + seconds.ToString("00");
        }
        return retString;
    }

    /// <summary>
    /// Acts only while no mission is active, so passing other start triggers cannot replace an
    /// accepted mission's params. With _show it fills the cargo text and both award lists. For both
    /// show and hide, it then recomputes whether GetMission or NotMission is visible.
    /// </summary>
    public void ShowWin(MissionInfo.Params _params, bool _show)
    {
        if (!isMission)
        {
            paramsMission = _params;
            winMission.gameObject.SetActive(_show);
            int i = 0;
            string cargoType;
            if (_show)
            {
                // Stays null for a cargoType outside the four listed values.
                cargoType = null;
                switch (_params.cargoType)
                {
                    case MissionInfo.CargoType.none:
                        cargoType = Lang.mess["cargo_unknown"];
                        break;
                    case MissionInfo.CargoType.light:
                        cargoType = Lang.mess["cargo_light"];
                        break;
                    case MissionInfo.CargoType.normal:
                        cargoType = Lang.mess["cargo_normal"];
                        break;
                    case MissionInfo.CargoType.heavy:
                        cargoType = Lang.mess["cargo_heavy"];
                        break;
                }

                winMission.Find("BG/cargoName").GetComponent<Text>().text = Lang.mess[_params.cargoName.ToString()];
                // The shown weight is weight / 2 in integer division, times the car's
                // weight_factor; for example, 7 gives 3 before scaling. Get loads the full weight
                // times the factor.
                winMission.Find("BG/Desc").GetComponent<Text>().text = string.Empty
                    + TimerConvert(paramsMission.timer)
                    + string.Empty + Lang.mess["cargo_weight"] + ": " + _params.weight / 2 * MainScript.car.GetComponent<CarInfo>().weight_factor + Lang.mess["kg"].ToLower() + ".\n"
                    + Lang.mess["cargo_type"] + ": " + cargoType;

                // All entries are hidden first so rewards from a previously shown offer don't
                // linger. Each awarded type then needs a child named exactly like its enum value;
                // otherwise Find returns null and the access throws.
                for (i = 0; i < winMission.Find("BG/ScrollView/Viewport/Content").childCount; i++)
                {
                    winMission.Find("BG/ScrollView/Viewport/Content").GetChild(i).gameObject.SetActive(false);
                }
                for (i = 0; i < _params.awardComponents.Length; i++)
                {
                    winMission.Find("BG/ScrollView/Viewport/Content").Find(_params.awardComponents[i].typeComponent.ToString()).gameObject.SetActive(true);
                    winMission.Find("BG/ScrollView/Viewport/Content").Find(_params.awardComponents[i].typeComponent.ToString()).Find("Text").GetComponent<Text>().text = "+" + _params.awardComponents[i].count.ToString();
                }

                // деньги
                winMission.Find("BG/ScrollView/Viewport/Content").Find("monet").gameObject.SetActive(true);
                // Uses the same rounding of award times weight_factor that Complete pays for a
                // car-only delivery.
                winMission.Find("BG/ScrollView/Viewport/Content").Find("monet").Find("Text").GetComponent<Text>().text = "+" + Mathf.RoundToInt(_params.award * MainScript.car.GetComponent<CarInfo>().weight_factor);

                // опыт
                winMission.Find("BG/ScrollView/Viewport/Content").Find("exp").gameObject.SetActive(true);
                winMission.Find("BG/ScrollView/Viewport/Content").Find("exp").Find("Text").GetComponent<Text>().text = "+" + Mathf.RoundToInt(paramsMission.awardExp);


                // Trailer rewards follow the same pattern, but counts and money appear without a
                // plus sign and money is not scaled by weight_factor.
                for (i = 0; i < winMission.Find("BG/ScrollViewTrailer/Viewport/Content").childCount; i++)
                {
                    winMission.Find("BG/ScrollViewTrailer/Viewport/Content").GetChild(i).gameObject.SetActive(false);
                }
                for (i = 0; i < _params.awardTrailerComponents.Length; i++)
                {
                    winMission.Find("BG/ScrollViewTrailer/Viewport/Content").Find(_params.awardTrailerComponents[i].typeComponent.ToString()).gameObject.SetActive(true);
                    winMission.Find("BG/ScrollViewTrailer/Viewport/Content").Find(_params.awardTrailerComponents[i].typeComponent.ToString()).Find("Text").GetComponent<Text>().text = _params.awardTrailerComponents[i].count.ToString();
                }

                // деньги
                winMission.Find("BG/ScrollViewTrailer/Viewport/Content").Find("monet").gameObject.SetActive(true);
                winMission.Find("BG/ScrollViewTrailer/Viewport/Content").Find("monet").Find("Text").GetComponent<Text>().text = "" + _params.awardTrailer;
            }

            // Computed from the car's current state on both show and hide.
            bool isCarAward = false;
            bool isTrailerAward = false;

            // получить компонент прицепа,если есть
            Trailer trailerComponent = null;
            if (MainScript.car.GetComponent<CarInfo>().attachedTrailer)
            {
                trailerComponent = MainScript.car.GetComponent<CarInfo>().attachedTrailer.GetComponent<Trailer>();
            }


            // проверка совпадения категории груза с машины
            if (_params.cargoType <= MainScript.car.GetComponent<CarInfo>().cargoType)
            {
                if (MainScript.car.GetComponent<CarInfo>().IsCargo(_params.cargoName))
                {
                    isCarAward = true;
                }
            }
            // Quest cargo qualifies the car regardless of class or IsCargo.
            if (_params.cargoName == CargoInfo.CargoName.quest)
            {
                isCarAward = true;
            }

            // проверка совпадения категории груза с прицепа
            if (trailerComponent != null)
            {
                if (_params.cargoType <= trailerComponent.cargoType)
                {
                    if (trailerComponent.IsCargo(_params.cargoName))
                    {
                        isTrailerAward = true;
                    }
                }
            }

            // Either vehicle qualifying is enough to show GetMission.
            if (isCarAward || isTrailerAward)
            {
                winMission.Find("BG").Find("GetMission").gameObject.SetActive(true);
                winMission.Find("BG").Find("NotMission").gameObject.SetActive(false);
            }
            else
            {
                winMission.Find("BG").Find("GetMission").gameObject.SetActive(false);
                winMission.Find("BG").Find("NotMission").gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Accepts the offer stored by ShowWin. Only the cargo class of the car or trailer is checked
    /// here, not IsCargo.
    /// </summary>
    public void Get()
    {
        if (!isMission)
        {
            GameObject trailer = MainScript.car.GetComponent<CarInfo>().attachedTrailer;
            if (paramsMission.cargoType <= MainScript.car.GetComponent<CarInfo>().cargoType || (trailer != null && paramsMission.cargoType <= trailer.GetComponent<Trailer>().cargoType))
            {
                SingletonBehaviour<GameMessage>.instance.ShowPopUp(paramsMission.popUp);
                winMission.gameObject.SetActive(false);
                isMission = true;
                // Complete and DropMission later reset this extra weight with ChangeWeight(0).
                MainScript.car.GetComponent<ChangeTuning>().ChangeWeight(paramsMission.weight * MainScript.car.GetComponent<CarInfo>().weight_factor);
                paramsMission.completeTrigger.SetActive(true);
                // Hides every registered start trigger so no other offer can open during the
                // mission.
                DisableAllMissions(true);
                // showCargo also sets the trailer's isCargo flag, which Complete reads to choose
                // the payout.
                showCargo(MainScript.car, paramsMission.cargoName, true);
                if (PhotonNetwork.IsConnected)
                {
                    // Sent to all clients, sender included, with the car owner's actor number, the
                    // cargo as an int and true.
                    DataSend.photonView.RPC("SendCargo", RpcTarget.All, MainScript.car.GetComponent<PhotonView>().Owner.ActorNumber, (int)paramsMission.cargoName, true);
                }
                GetComponent<MainScript>().PingPongMiniMap(true);

                // A timer of 0 means no time limit.
                if (paramsMission.timer > 0)// param is exist
                {
                    timeLeft = paramsMission.timer;
                    isTimer = true;
                    timerMissionText.transform.parent.GetComponent<WindowPage>().EnableWin();
                }
                else
                {
                    isTimer = false;
                }
            }
        }
    }

    /// <summary>
    /// Once the countdown reaches zero, DropMission clears isMission, and the clamp to 0 makes
    /// TimeLeftConvert return an empty string, so the text is cleared and counting stops.
    /// </summary>
    private void Update()
    {
        if (isMission)
        {
            if (isTimer)
            {
                timeLeft -= Time.deltaTime;
                if (timeLeft <= 0)
                {
                    DropMission();
                    timeLeft = 0.0f;
                }
                timerMissionText.text = TimeLeftConvert(timeLeft);
            }
        }
    }

    /// <summary>
    /// Checks only the car, not the trailer. If the car no longer carries the mission's cargo name,
    /// the mission is dropped and the offer window switches to NotMission.
    /// </summary>
    public void ReloadCargo()
    {
        if (isMission)
        {
            if (!MainScript.car.GetComponent<CarInfo>().IsCargo(paramsMission.cargoName))
            {
                DropMission();
                winMission.Find("BG").Find("GetMission").gameObject.SetActive(false);
                winMission.Find("BG").Find("NotMission").gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Which vehicle Complete computes the payout for.
    /// </summary>
    private enum CompleteCargo
    {
        None,
        Car,
        Trailer,
        TrailerWithCar
    }

    /// <summary>
    /// Closes the timer window, consumes itemDeleted and grants experience. It then ends the
    /// mission and restores the start triggers before paying out.
    /// </summary>
    public void Complete()
    {
        if (isMission)
        {
            timerMissionText.transform.parent.GetComponent<WindowPage>().DisableWin();
            foreach (var item in paramsMission.itemDeleted)
            {
                DB.Inventory.Consume((int)item.typeComponent, item.count);
            }

            ProfileManager.AddExp(paramsMission.awardExp);

            CompleteCargo completeCargo = CompleteCargo.None;
            isMission = false;
            DisableAllMissions(false);
            paramsMission.completeTrigger.SetActive(false);
            MainScript.car.GetComponent<ChangeTuning>().ChangeWeight(0.0f);
            // A trailer counts only if it is attached and its isCargo flag, set by showCargo at
            // Get, is true.
            bool isTrailerCargo = false;
            if (MainScript.car.GetComponent<CarInfo>().attachedTrailer != null)
            {
                if(MainScript.car.GetComponent<CarInfo>().attachedTrailer.GetComponent<Trailer>().isCargo)
                isTrailerCargo = true;
            }
            else
            {
                isTrailerCargo = false;
            }

            int silvers = 0;
            // With trailer cargo, also holding it in the car gives TrailerWithCar; without trailer
            // cargo the Car case applies unconditionally.
            if (isTrailerCargo)
            {
                if (MainScript.car.GetComponent<CarInfo>().IsCargo(paramsMission.cargoName))
                {
                    completeCargo = CompleteCargo.TrailerWithCar;
                }
                else
                {
                    completeCargo = CompleteCargo.Trailer;
                }
            }
            else
            {
                completeCargo = CompleteCargo.Car;
            }

            // This must run before the awards are listed, because AddCountInvetoryShow adds to any
            // entry that is still active.
            for (int i = 0; i < winCompleteMission.transform.Find("BG").Find("ScrollView").Find("Viewport").Find("Content").childCount; i++)
            {
                winCompleteMission.transform.Find("BG").Find("ScrollView").Find("Viewport").Find("Content").GetChild(i).gameObject.SetActive(false);
            }

            switch (completeCargo)
            {
                case CompleteCargo.Car:
                    // For example, award 100 with weight_factor 1.5 gives 150 silvers.
                    silvers = Mathf.RoundToInt(paramsMission.award * MainScript.car.GetComponent<CarInfo>().weight_factor);
                    for (int i = 0; i < paramsMission.awardComponents.Length; i++)
                    {
                        DB.Inventory.Add((int)paramsMission.awardComponents[i].typeComponent, paramsMission.awardComponents[i].count);

                        AddCountInvetoryShow(paramsMission.awardComponents[i].typeComponent, paramsMission.awardComponents[i].count);
                    }
                    break;
                case CompleteCargo.Trailer:
                    // The trailer payout ignores weight_factor.
                    silvers = Mathf.RoundToInt(paramsMission.awardTrailer);
                    for (int i = 0; i < paramsMission.awardTrailerComponents.Length; i++)
                    {
                        DB.Inventory.Add((int)paramsMission.awardTrailerComponents[i].typeComponent, paramsMission.awardTrailerComponents[i].count);
                        AddCountInvetoryShow(paramsMission.awardTrailerComponents[i].typeComponent, paramsMission.awardTrailerComponents[i].count);
                    }
                    break;
                case CompleteCargo.TrailerWithCar:
                    // Combines both: for example, 100 × 1.5 + 40 gives 190, and both item lists
                    // are granted.
                    silvers = Mathf.RoundToInt(paramsMission.award * MainScript.car.GetComponent<CarInfo>().weight_factor + paramsMission.awardTrailer);
                    for (int i = 0; i < paramsMission.awardComponents.Length; i++)
                    {
                        DB.Inventory.Add((int)paramsMission.awardComponents[i].typeComponent, paramsMission.awardComponents[i].count);

                        AddCountInvetoryShow(paramsMission.awardComponents[i].typeComponent, paramsMission.awardComponents[i].count);
                    }
                    for (int i = 0; i < paramsMission.awardTrailerComponents.Length; i++)
                    {
                        DB.Inventory.Add((int)paramsMission.awardTrailerComponents[i].typeComponent, paramsMission.awardTrailerComponents[i].count);

                        AddCountInvetoryShow(paramsMission.awardTrailerComponents[i].typeComponent, paramsMission.awardTrailerComponents[i].count);
                    }

                    break;
            }
            // silvers is only displayed and reported here; the local balance changes only when the
            // server reply below arrives.
            SingletonBehaviour<FastMessage>.instance.Show("+ " + silvers + " " + Lang.mess["silvera"], SingletonBehaviour<PrefabManager>.instance.GetMoneyIcon(MoneyTransaction.Type.Silver), 4.0f);
            SetAwardMonet(silvers);
            winCompleteMission.GetComponent<WindowPage>().EnableWin();
            if (PhotonNetwork.IsConnected)
                PhotonNetwork.LocalPlayer.AddScore(silvers);

            showCargo(MainScript.car, paramsMission.cargoName, false);
            if (PhotonNetwork.IsConnected)
            {
                // Sent to others only, because the local car hid its cargo on the line above.
                DataSend.photonView.RPC("SendCargo", RpcTarget.Others, PhotonNetwork.LocalPlayer.ActorNumber, (int)paramsMission.cargoName, false);
            }
            GetComponent<MainScript>().PingPongMiniMap(false);

            // Reports the award to GameSparks. On success, the silver balance is set from the
            // "balance" script data. On error, a toast appears, and the items and experience
            // granted above stay.
            new LogEventRequest()
                .SetEventKey("addAward")
                .SetEventAttribute("type_award", 0)
                .SetEventAttribute("award", silvers)
                .SetEventAttribute("action", "mission")
                .Send((response) =>
                {
                    if (!response.HasErrors)
                    {
                        var scriptData = response.ScriptData;
                        MoneyTransaction.SetMoney(scriptData.GetInt("balance").Value, MoneyTransaction.Type.Silver);
                    }
                    else
                    {
                        GameToast.showToast(Lang.mess["none_internet_dont_award"]);
                    }
                });
        }
    }

    private void SetAwardMonet(int _award)
    {
        winCompleteMission.transform.Find("BG").Find("ScrollView").Find("Viewport").Find("Content").Find("monet").gameObject.SetActive(true);
        winCompleteMission.transform.Find("BG").Find("ScrollView").Find("Viewport").Find("Content").Find("monet").Find("Text").GetComponent<Text>().text = "+" + _award;
    }

    private void AddCountInvetoryShow(PrefabManager.TypeComponent type, int count)
    {
        // A type awarded for both the car and the trailer shows their sum.
        if (winCompleteMission.transform.Find("BG").Find("ScrollView").Find("Viewport").Find("Content").Find(type.ToString()).gameObject.activeSelf)
        {
            // int.Parse accepts the leading plus written below, so "+3" reads as 3, and adding 2
            // gives "+5".
            count += int.Parse(winCompleteMission.transform.Find("BG").Find("ScrollView").Find("Viewport").Find("Content").Find(type.ToString()).Find("Text").GetComponent<Text>().text);
        }
        winCompleteMission.transform.Find("BG").Find("ScrollView").Find("Viewport").Find("Content").Find(type.ToString()).gameObject.SetActive(true);
        winCompleteMission.transform.Find("BG").Find("ScrollView").Find("Viewport").Find("Content").Find(type.ToString()).Find("Text").GetComponent<Text>().text = "+" + count;
    }

    /// <summary>
    /// Aborts without a reward. Like Complete, it clears isMission, the triggers, weight and cargo;
    /// it also hides otherCheckpoints and the timer window. When no mission is active, it does
    /// nothing.
    /// </summary>
    public void DropMission()
    {
        if (isMission)
        {
            isMission = false;
            DisableAllMissions(false);
            paramsMission.completeTrigger.SetActive(false);
            showCargo(MainScript.car, paramsMission.cargoName, false);
            for (int i = 0; i < paramsMission.otherCheckpoints.Length; i++)
            {
                paramsMission.otherCheckpoints[i].SetActive(false);
            }
            MainScript.car.GetComponent<ChangeTuning>().ChangeWeight(0.0f);
            if (PhotonNetwork.IsConnected)
                DataSend.photonView.RPC("SendCargo", RpcTarget.All, MainScript.car.GetComponent<PhotonView>().Owner.ActorNumber, (int)paramsMission.cargoName, false);

            GetComponent<MainScript>().PingPongMiniMap(false);

            timerMissionText.transform.parent.GetComponent<WindowPage>().DisableWin();
        }
    }

    public void Shutdown()
    {
        DropMission();
        GetComponent<MainScript>().ChangePos();
    }

    /// <summary>
    /// true hides every registered start trigger; false shows them again.
    /// </summary>
    private void DisableAllMissions(bool action)
    {
        for (int i = 0; i < MissionsTrigger.Count; i++)
        {
            MissionsTrigger[i].SetActive(!action);
        }
    }

    /// <summary>
    /// Moves the car to the start transform of the offer shown last, so paramsMission must be set.
    /// The trailer state is recorded before AttachDeatach(false) detaches it, and Handbrake is
    /// called when hanbrakeBool is set. The mission is then dropped, and AttachTrailer reattaches
    /// the trailer one second later if there was one.
    /// </summary>
    public void Respawn()
    {
        if (MainScript.car.GetComponent<CarInfo>().attachedTrailer)
        {
            isTrailerEnable = true;
        }
        GetComponent<MainScript>().AttachDeatach(false);

        if (GetComponent<ControlUI>().hanbrakeBool)
        {
            GetComponent<ControlUI>().Handbrake();
        }
        MainScript.car.transform.position = paramsMission.missionStarted.position;
        MainScript.car.transform.rotation = paramsMission.missionStarted.rotation;

        DropMission();
        GetComponent<ControlUI>().DisableHandCam(true);
        StartCoroutine(AttachTrailer());
    }

    /// <summary>
    /// The flag is cleared even when no trailer was attached.
    /// </summary>
    IEnumerator AttachTrailer()
    {
        yield return new WaitForSeconds(1.0f);
        if(isTrailerEnable)
        {
            GetComponent<MainScript>().AttachDeatach(true);
        }
        isTrailerEnable = false;
    }

    /// <summary>
    /// Applies another player's cargo state: it finds the car named "Player#" plus the id and casts
    /// the int back to CargoName.
    /// </summary>
    public void CargoViewMP(int playerId, int cargoId, bool isShow)
    {
        showCargo(GameObject.Find("Player#" + playerId), (CargoInfo.CargoName)cargoId, isShow);
    }

    /// <summary>
    /// Showing activates only the child of Body/Cargos whose CargoInfo name matches, so every child
    /// needs a CargoInfo. Hiding passes to Trailer.HideCargo and CarInfo.DisableAllCargo.
    /// </summary>
    private void showCargo(GameObject car, CargoInfo.CargoName cargoName, bool isShow)
    {
        int CargoCount = car.transform.Find("Body").Find("Cargos").childCount;
        GameObject childTrailer = car.GetComponent<CarInfo>().attachedTrailer;
        if (isShow)
        {
            for (int i = 0; i < CargoCount; i++)
            {

                GameObject CargoOne = car.transform.Find("Body").Find("Cargos").GetChild(i).gameObject;
                if (CargoOne.GetComponent<CargoInfo>().cargoName == cargoName)
                {
                    CargoOne.SetActive(true);
                }
                else
                {
                    CargoOne.SetActive(false);
                }
            }
            if (childTrailer != null)
            {
                // Records whether the trailer can carry this cargo; Complete reads it.
                childTrailer.GetComponent<Trailer>().isCargo = childTrailer.GetComponent<Trailer>().IsCargo(cargoName);
                childTrailer.GetComponent<Trailer>().ShowCargo(cargoName);
            }
        }
        else
        {
            if (childTrailer != null)
            {
                childTrailer.GetComponent<Trailer>().HideCargo();
            }
            car.GetComponent<CarInfo>().DisableAllCargo();
        }
    }

}
