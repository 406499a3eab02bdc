// Stand-in for SimpleMiniMapSystem's MiniMapCamera: the minimap's zoom. Init hooks the zoom
// buttons; each click moves zoom by zoomStep within minZoom..maxZoom (a smaller zoom shows less
// of the map).
using UnityEngine;
using UnityEngine.UI;

namespace SimpleMiniMapSystem
{
    public class MiniMapCamera : MonoBehaviour
    {
        public Button button_ZoomIn;
        public Button Button_ZoomOut;

        public float zoom = 100f;
        public float zoomStep = 20f;
        public float minZoom = 20f;
        public float maxZoom = 300f;

        public void Init()
        {
            if (button_ZoomIn != null)
            {
                button_ZoomIn.onClick.AddListener(ZoomIn);
            }
            if (Button_ZoomOut != null)
            {
                Button_ZoomOut.onClick.AddListener(ZoomOut);
            }
        }

        private void ZoomIn()
        {
            zoom = Mathf.Max(zoom - zoomStep, minZoom);
        }

        private void ZoomOut()
        {
            zoom = Mathf.Min(zoom + zoomStep, maxZoom);
        }
    }
}
