// Stand-in for SimpleMiniMapSystem's MiniMapIcon: the icon object that marks this object on the
// minimap. SetIconVisibilty shows or hides it; ChangeMinimapIcon keeps the index of the icon
// picture to show.
using UnityEngine;

namespace SimpleMiniMapSystem
{
    public class MiniMapIcon : MonoBehaviour
    {
        public GameObject miniMapIcon;
        public int iconIndex;

        public void SetIconVisibilty(bool visible)
        {
            if (miniMapIcon != null)
            {
                miniMapIcon.SetActive(visible);
            }
        }

        public void ChangeMinimapIcon(int index)
        {
            iconIndex = index;
        }
    }
}
