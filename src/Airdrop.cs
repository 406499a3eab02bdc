/*
 * Runs the airdrop event for the Photon room. The master client picks a random route from the
 * children of AirCraftPoints, schedules the drop time and broadcasts the start and end points by
 * RPC. StartAirDrop spawns the local aircraft and enables Update, which flies it along the route,
 * has the master client network-spawn the crate once the drop time passes, and disables itself
 * when the aircraft arrives. GenerateAwardWin shows and grants the crate's reward, asks the
 * GameSparks backend to credit money, and broadcasts DestroyAirBox with the local actor number.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;
using M8;
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

public class Airdrop : MonoBehaviour
{
    private bool isStarted;

    [SerializeField]
    private GameObject aircraft;
    [HideInInspector]
    public GameObject currAircraft;

    private Vector3 endPoint;

    private Transform aircraftPoints;

    /// <summary>
    /// Set only on the master client. It stays 0 on other clients, which Update treats as no
    /// pending drop.
    /// </summary>
    private float dropTime;
    [SerializeField]
    private GameObject dropBox;
    [HideInInspector]
    public GameObject currDropBox;

    public void SendAirCraft()
    {
        if (PhotonNetwork.IsMasterClient)
        {
            aircraftPoints = GameObject.Find("AirCraftPoints").transform;
            // Each child is a start point whose first child is the matching end point.
            Transform point = aircraftPoints.GetChild(Random.Range(0, aircraftPoints.childCount));

            Transform end = point.GetChild(0);

            // The drop comes 30 to 119 seconds after the route is chosen.
            dropTime = Time.time + Random.Range(30, 120);

            DataSend.photonView.RPC("SendStartAirDrop", RpcTarget.All, point.position, end.position);
        }
    }

    public void StartAirDrop(Vector3 start, Vector3 end)
    {
        // Re-enables Update, which turns the component off when a flight ends.
        enabled = true;
        endPoint = end;
        currAircraft = Instantiate(aircraft);
        currAircraft.transform.position = start;
        isStarted = true;

        GameToast.showToast(Lang.mess["airdrop_started"], (int)MessageAndroid.TOAST_DURATION.SHORT);
    }

    void Update()
    {
        if (isStarted)
        {
            // Moves 6 units per second, and MoveTowards never overshoots, so the aircraft lands
            // exactly on endPoint and the equality check below is reached. If the aircraft arrives
            // before dropTime, no crate spawns; for example, with a 30 second delay the route must
            // be longer than 180 units.
            currAircraft.transform.position = Vector3.MoveTowards(currAircraft.transform.position, endPoint, Time.deltaTime * 6);
            currAircraft.transform.LookAt(endPoint);
            if ((dropTime != 0) && (Time.time > dropTime))
            {
                // Cleared first so that the crate is spawned only once per flight.
                dropTime = 0;
                if (PhotonNetwork.IsMasterClient)
                {
                    currDropBox = PhotonNetwork.Instantiate(dropBox.name, currAircraft.transform.position, currAircraft.transform.rotation);
                }
            }

            if (currAircraft.transform.position == endPoint)
            {
                Destroy(currAircraft);
                isStarted = false;
                enabled = false;
            }
        }
    }

    public void GenerateAwardWin(List<PrefabManager.Types> awardTypes, int awardSilver, int awardGold)
    {
        GameObject getAwardObj = GameObject.Find("Canvas").transform.Find("GetAward").gameObject;
        getAwardObj.GetComponent<WindowPage>().EnableWin();

        Transform content = getAwardObj.transform.Find("BG").Find("ScrollView").Find("Viewport").Find("Content");

        GameObject prefabBlockComponent = GameObject.Find("MAIN").GetComponent<MainScript>().prefabBlockComponent;
        // Destroy is deferred to the end of the frame, so childCount stays fixed while the old
        // reward blocks are cleared.
        for (int i = 0; i < content.childCount; i++)
        {
            Destroy(content.GetChild(i).gameObject);
        }

        for (int i = 0; i < awardTypes.Count; i++)
        {
            GameObject block = Instantiate(prefabBlockComponent);
            block.transform.SetParent(content.transform, false);
            block.transform.Find("Image").GetComponent<Image>().sprite = PrefabManager.instance.GetIcon(awardTypes[i].typeComponent);
            block.transform.Find("Text").GetComponent<Text>().text = "+" + awardTypes[i].count.ToString();
            // Components go straight into the local inventory, while money below is credited only
            // from the balance the server returns.
            DB.Inventory.Add((int)awardTypes[i].typeComponent, awardTypes[i].count);
        }

        if (awardSilver > 0)
        {
            GameObject block = Instantiate(prefabBlockComponent);
            block.transform.SetParent(content.transform, false);
            block.transform.Find("Image").GetComponent<Image>().sprite = PrefabManager.instance.GetMoneyIcon(MoneyTransaction.Type.Silver);
            block.transform.Find("Text").GetComponent<Text>().text = "+" + awardSilver.ToString();
            // type_award 0 marks silver and 1 marks gold. On success the returned balance replaces
            // the local total; on error only a toast is shown.
            new LogEventRequest()
            .SetEventKey("addAward")
            .SetEventAttribute("type_award", 0)
            .SetEventAttribute("award", awardSilver)
            .SetEventAttribute("action", "airdrop")
            .Send((response) =>
            {
                if (!response.HasErrors)
                {
                    GSData data = response.ScriptData;
                    MoneyTransaction.SetMoney(data.GetInt("balance").Value, MoneyTransaction.Type.Silver);
                    return;
                }
                GameToast.showToast(Lang.mess["none_internet_dont_award"], (int)MessageAndroid.TOAST_DURATION.SHORT);
            });
        }

        if (awardGold > 0)
        {
            GameObject block = Instantiate(prefabBlockComponent);
            block.transform.SetParent(content.transform, false);
            block.transform.Find("Image").GetComponent<Image>().sprite = PrefabManager.instance.GetMoneyIcon(MoneyTransaction.Type.Gold);
            block.transform.Find("Text").GetComponent<Text>().text = "+" + awardGold.ToString();
            new LogEventRequest()
            .SetEventKey("addAward")
            .SetEventAttribute("type_award", 1)
            .SetEventAttribute("award", awardGold)
            .SetEventAttribute("action", "airdrop")
            .Send((response) =>
            {
                if (!response.HasErrors)
                {
                    GSData data = response.ScriptData;
                    MoneyTransaction.SetMoney(data.GetInt("balance").Value, MoneyTransaction.Type.Gold);
                    return;
                }
                GameToast.showToast(Lang.mess["none_internet_dont_award"], (int)MessageAndroid.TOAST_DURATION.SHORT);
            });
        }

        // Sent to every client, this one included, after the reward is granted.
        DataSend.photonView.RPC("DestroyAirBox", RpcTarget.All, PhotonNetwork.LocalPlayer.ActorNumber);
    }
}
