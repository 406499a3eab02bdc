/*
 * Reports a remote player's voice activity to the VoiceManager on "MAIN". On the local player's
 * own object the component removes itself in Start; otherwise that player's AudioSource follows
 * the volume_player setting. Update adds the owner when speaking starts and removes them when it
 * stops.
 */
using Photon.Pun;
using Photon.Voice.PUN;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CheckSpeaker : MonoBehaviour
{
    VoiceManager voiceManager;
    PhotonVoiceView photonVoiceView;
    PhotonView photonView;

    bool isAdd;

    private void Awake() 
    {
        voiceManager = GameObject.Find("MAIN").GetComponent<VoiceManager>();
        photonView = transform.parent.parent.GetComponent<PhotonView>();
        photonVoiceView = GetComponent<PhotonVoiceView>();
    }

    private void Start()
    {
        if (!photonView.IsMine)
        {
            GetComponent<AudioSource>().enabled = PrefsJSON.GetBool("settings", "volume_player");
        }
        else
        {
            Destroy(GetComponent<CheckSpeaker>());
        }
    }

    private void Update()
    {
        // isAdd makes each start and stop report only once, keyed by the owner's ActorNumber.
        if (!isAdd && photonVoiceView.IsSpeaking)
        {
            isAdd = true;
            voiceManager.AddVoiceList(photonView.Owner.ActorNumber, photonView.Owner.NickName);
        }
        if (isAdd && !photonVoiceView.IsSpeaking)
        {
            isAdd = false;
            voiceManager.RemoveVoiceList(photonView.Owner.ActorNumber);
        }
    }
}
