/*
 * Maps keys to actions on one assigned object: K destroys it, L passes false to its MiniMapIcon's
 * SetIconVisibilty, and J calls ChangeMinimapIcon with 4. CalledOnDestroy only writes a log line.
 */
using UnityEngine;

namespace SimpleMiniMapSystem {
    public class OnDestroyDemo : MonoBehaviour {

        public GameObject objectToDestroy;

        public void CalledOnDestroy() {
            Debug.Log("Object destroyed");
        }

        void Update() {
            if(Input.GetKeyDown(KeyCode.K))
                Destroy(objectToDestroy);

            if(Input.GetKeyDown(KeyCode.L)) {
                objectToDestroy.GetComponent<MiniMapIcon>().SetIconVisibilty(false);
            }

            if(Input.GetKeyDown(KeyCode.J)) {
                MiniMapIcon miniMapIcon = objectToDestroy.GetComponent<MiniMapIcon>();
                miniMapIcon.ChangeMinimapIcon(4);
            }
        }
    }
}
