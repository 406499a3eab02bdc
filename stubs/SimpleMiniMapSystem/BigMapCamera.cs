// Stand-in for SimpleMiniMapSystem's BigMapCamera: the full-screen map. InitBigMapButton hooks
// the button; each click opens or closes the big map (isOpen, and bigMap shown or hidden when
// set).
using UnityEngine;
using UnityEngine.UI;

namespace SimpleMiniMapSystem
{
    public class BigMapCamera : MonoBehaviour
    {
        public Button button_BigMap;
        public GameObject bigMap;
        public bool isOpen;

        public void InitBigMapButton()
        {
            if (button_BigMap != null)
            {
                button_BigMap.onClick.AddListener(ToggleBigMap);
            }
        }

        private void ToggleBigMap()
        {
            isOpen = !isOpen;
            if (bigMap != null)
            {
                bigMap.SetActive(isOpen);
            }
        }
    }
}
