/*
 * Runs the room chat panel. Outgoing text is sent as a SendChatMessage RPC to every client, the
 * sender included, and each client's DataSend passes it back to Receiving, which adds a line and
 * counts it as unread. OpenChat records whether the panel is open, clears the unread badge and
 * rebuilds the player list from the room. A shared coroutine scrolls the message list to its
 * newest line, and the send button stays locked for four seconds after each send.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;
using Photon.Realtime;

public class ChatManager : MonoBehaviour
{
    [SerializeField] Transform content, contentPlayerList;
    [SerializeField] GameObject prefabMessage, prefabPlayerList;
    [SerializeField] InputField inputField;
    [SerializeField] Button btnSend;
    [SerializeField] Text textNewMessage;


    /// <summary>
    /// allowSend is the send lock: it is false from a send until wait() ends.
    /// </summary>
    bool isOpenChat, allowSend = true;
    int countUnreadMessage;

    public void OpenChat(bool isOpen)
    {
        isOpenChat = isOpen;
        countUnreadMessage = 0;
        textNewMessage.text = string.Empty;

        StartCoroutine(NormalizedPosition());
        // The room name label is looked up four parents above the message content, so the
        // hierarchy must keep that shape.
        content.parent.parent.parent.parent.Find("RoomName").GetComponent<Text>().text = Lang.mess["room_name"] + ": '" + PhotonNetwork.CurrentRoom.Name + "'";

        // обновление листа игроков
        for (int i = 0; i < contentPlayerList.childCount; i++)
        {
            // Destroy is deferred to the end of the frame, so childCount stays the same while this
            // loop runs.
            Destroy(contentPlayerList.GetChild(i).gameObject);
        }

        Player[] players = PhotonNetwork.PlayerList;
        for (int i = 0; i < players.Length; i++)
        {
            GameObject playerLine = Instantiate(prefabPlayerList);
            playerLine.transform.SetParent(contentPlayerList.transform, false);
            playerLine.transform.Find("name").GetComponent<Text>().text = players[i].NickName;
        }
    }

    public void Send()
    {
        if(allowSend)
        {            
            string nickName = PhotonNetwork.LocalPlayer.NickName;
            int carId = DB.Cars.GetId();
            string message = inputField.text;
            // Text longer than 70 characters is cut to its first 70; a text of exactly 70 passes
            // unchanged.
            if(message.Length >= 70)
            {
                message = message.Substring(0, 70);
            }
            
            // RpcTarget.All includes the sender, so the player's own message comes back through
            // Receiving like any other.
            DataSend.photonView.RPC("SendChatMessage", RpcTarget.All, nickName, carId, message);
            allowSend = false;
            inputField.text = null;
            btnSend.transform.Find("Text").GetComponent<Text>().text = Lang.mess["waiting"] + "...";
            btnSend.interactable = false;            
            StartCoroutine(wait());
        }        
    }

    /// <summary>
    /// Sends the given text at once, skipping the 70-character cut and the four-second lock.
    /// </summary>
    public void Send(string message)
    {
        string nickName = PhotonNetwork.LocalPlayer.NickName;
        int carId = DB.Cars.GetId();        
        
        DataSend.photonView.RPC("SendChatMessage", RpcTarget.All, nickName, carId, message);        
    }

    /// <summary>
    /// Releases the send lock after four seconds and restores the button caption.
    /// </summary>
    IEnumerator wait()
    {
        yield return new WaitForSeconds(4f);
        btnSend.interactable = true;
        allowSend = true;
        btnSend.transform.Find("Text").GetComponent<Text>().text = Lang.mess["send"];
    }

    public void Receiving(string nickname, int carId, string message)
    {
        GameObject mess = Instantiate(prefabMessage);
        mess.transform.SetParent(content.transform, false);
        mess.transform.Find("Name").GetComponent<Text>().text = nickname + ":";
        mess.transform.Find("Text").GetComponent<Text>().text = message;
        StartCoroutine(NormalizedPosition());

        // The count stops at 99 and rises while the chat is open too; OpenChat sets it back to
        // zero, and the badge is only drawn while the panel is closed.
        if(countUnreadMessage < 99)
            countUnreadMessage++;

        if (isOpenChat == false)
        {
            textNewMessage.text = "+" + countUnreadMessage;
        }        
    }

    /// <summary>
    /// Waits a tenth of a second so the newest line is in the layout, then sets the scroll to 0,
    /// which is its bottom.
    /// </summary>
    IEnumerator NormalizedPosition()
    {
        yield return new WaitForSeconds(0.1f);
        content.parent.parent.GetComponent<ScrollRect>().verticalNormalizedPosition = 0f;
    }
}
