/*
 * Every frame sets local Y to targetBone's local Y minus springY, keeping local X and Z.
 */
using UnityEngine;

public class Spring : MonoBehaviour {

    [SerializeField]
    private Transform targetBone;
    [SerializeField]
    private float springY;

    void Awake () {
		
	}

    void Update() {
        var pos = transform.localPosition;
        pos.y = targetBone.localPosition.y - springY;
        transform.localPosition = pos;
    }
}
