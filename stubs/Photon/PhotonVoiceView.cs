// Stand-in for Photon Voice's PhotonVoiceView: no voice is recorded or played; whether the player
// speaks is a value a test sets.
using UnityEngine;

namespace Photon.Voice.PUN
{
    public class PhotonVoiceView : MonoBehaviour
    {
        public bool IsSpeaking { get; set; }
    }
}
