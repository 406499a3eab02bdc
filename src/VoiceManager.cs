using System.Collections.Generic;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The list of players speaking in the voice chat (on MAIN). Each remote player's CheckSpeaker
/// adds and removes its line; a player who leaves the room loses it too.
/// </summary>
public class VoiceManager : MonoBehaviourPunCallbacks
{
    [SerializeField] Transform contentVoice;
    // A line of the list, with a child "name" (Text).
    [SerializeField] GameObject prefabVoice;

    // Lines by the player's ActorNumber.
    Dictionary<int, GameObject> voiceList = new Dictionary<int, GameObject>();

    public void AddVoiceList(int actorNumber, string nickName)
    {
        // One line a player.
        if (voiceList.ContainsKey(actorNumber))
        {
            return;
        }

        GameObject line = Instantiate(prefabVoice);
        line.transform.SetParent(contentVoice, false);
        line.transform.Find("name").GetComponent<Text>().text = nickName;
        voiceList.Add(actorNumber, line);
    }

    public void RemoveVoiceList(int actorNumber)
    {
        GameObject line;
        if (voiceList.TryGetValue(actorNumber, out line))
        {
            Destroy(line);
            voiceList.Remove(actorNumber);
        }
    }

    public override void OnPlayerLeftRoom(Player otherPlayer)
    {
        RemoveVoiceList(otherPlayer.ActorNumber);
    }
}
