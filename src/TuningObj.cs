/*
 * Applies a list of inspector-set actions when the object starts: enable an object, disable it, or
 * move it under posGameObject with zero local position and rotation. Entries marked none are
 * skipped. ReOpen runs the same pass again.
 */
using UnityEngine;

public class TuningObj : MonoBehaviour
{

    public enum TypeAction
    {
        none, disable, changePos, enable
    }

    [System.Serializable]
    public class ObjectTun
    {
        public GameObject gameObject;
        public Transform posGameObject;
        public TypeAction typeAction;
    }

    [SerializeField]
    private ObjectTun[] objectTun;

    public void ReOpen()
    {
        // Calls Start directly to reapply every action, for example after objects were changed.
        Start();
    }
    private void Start()
    {
        for (int i = 0; i < objectTun.Length; i++)
        {
            switch (objectTun[i].typeAction)
            {
                case TypeAction.enable:
                    {
                        objectTun[i].gameObject.SetActive(true);
                        break;
                    }

                case TypeAction.disable:
                    {
                        objectTun[i].gameObject.SetActive(false);
                        break;
                    }

                case TypeAction.changePos:
                    {
                        // Assigning parent keeps the world pose, so the next two lines snap the
                        // object onto posGameObject. Local scale is left as it was.
                        objectTun[i].gameObject.transform.parent = objectTun[i].posGameObject.transform;
                        objectTun[i].gameObject.transform.localPosition = new Vector3(0, 0, 0);
                        objectTun[i].gameObject.transform.localEulerAngles = new Vector3(0, 0, 0);
                        break;
                    }
            }
        }
    }
}
