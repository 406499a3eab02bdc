/*
 * Fills the map screen's player list. Open clears the old lines. When connected to Photon, it
 * titles the panel with the room name and adds one line per player; offline, it adds one
 * placeholder line. Each connected line shows the player's colour, nickname, car and score, and
 * the same colour is applied to that player's minimap icon.
 */
using Photon.Pun;
using Photon.Pun.UtilityScripts;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.UI;

public class Minimap : MonoBehaviour
{
	public GameObject contentListPlayer;

	public GameObject prefabListPlayer;

	public void Close()
	{
	}

	public void Open()
	{
		// Destroy takes effect at the end of the frame, so childCount stays the same during this
		// loop.
		for (int i = 0; i < contentListPlayer.transform.childCount; i++)
		{
			Object.Destroy(contentListPlayer.transform.GetChild(i).gameObject);
		}
		if (PhotonNetwork.IsConnected)
		{
			contentListPlayer.transform.parent.parent.parent.Find("Title").GetComponent<Text>().text = Lang.mess["player_in_map"] + " - '" + PhotonNetwork.CurrentRoom.Name + "'";
			Player[] playerList = PhotonNetwork.PlayerList;
			foreach (Player photonPlayer in playerList)
			{
				CreateLinePlayer(photonPlayer);
			}
		}
		else
		{
			CreateLinePlayer(null, isConnected: false);
		}
	}

	private void CreateLinePlayer(Player _photonPlayer, bool isConnected = true)
	{
		try
		{
			GameObject line = Object.Instantiate(prefabListPlayer);
			line.transform.SetParent(contentListPlayer.transform, worldPositionStays: false);
			if (isConnected)
			{
				// The local player's line is marked by enabling the row's background image.
				if (_photonPlayer.ActorNumber == PhotonNetwork.LocalPlayer.ActorNumber)
				{
					line.GetComponent<Image>().enabled = true;
				}
				// The colour comes from the player's room number, so the list entry and the map
				// icon match.
				line.transform.Find("color").GetComponent<Image>().color = DataSend.GetPlayerColor(_photonPlayer.GetPlayerNumber());
				line.transform.Find("name").GetComponent<Text>().text = _photonPlayer.NickName;
				line.transform.Find("car").GetComponent<Text>().text = _photonPlayer.CustomProperties["car"].ToString();
				line.transform.Find("money").GetComponent<Text>().text = _photonPlayer.GetScore() + " " + Lang.mess["monet"];
				// The icon is found by the object name "Player#" plus the actor number. A player
				// without such an object gets only the list line.
				if (GameObject.Find("Player#" + _photonPlayer.ActorNumber))
				{
					GameObject.Find("Player#" + _photonPlayer.ActorNumber).GetComponent<SimpleMiniMapSystem.MiniMapIcon>().miniMapIcon.GetComponent<SpriteRenderer>().color = DataSend.GetPlayerColor(_photonPlayer.GetPlayerNumber());
				}
			}
			else
			{
				line.transform.Find("color").GetComponent<Image>().color = DataSend.GetPlayerColor(0);
				line.transform.Find("name").GetComponent<Text>().text = "Name";
				line.transform.Find("car").GetComponent<Text>().text = "CarName";
				line.transform.Find("money").GetComponent<Text>().text = "0" + Lang.mess["monet"];
			}
		}
		catch (System.Exception ex)
		{
			Debug.LogError("error minimap (hand): " + ex);
		}
	}
}
