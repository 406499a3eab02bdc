/*
 * Moves the object along its own forward axis from the Vertical input each frame, crossfades a
 * child's idle and walk clips, and while moving turns it gradually toward the camera's forward
 * direction.
 */
using UnityEngine;

public class ThirdPersonMovement : MonoBehaviour
{
   public Transform mainCamera;
   private Vector3 moveDirection;
   public AnimationClip WalkingAnim;
   public AnimationClip IdleAnim;
   private Animation anim;

    public float speed = 6f;

    void Start()
    {
        moveDirection = transform.position;
        // The Animation is read from the first child, so the object needs at least one child
        // carrying one.
        anim = transform.GetChild(0).GetComponent<Animation>();
    }

	void Update()
	{
        Rigidbody rigB = GetComponent<Rigidbody>();
        moveDirection = new Vector3(0, 0, Input.GetAxis("Vertical"));
        moveDirection = transform.TransformDirection(moveDirection);
        moveDirection *= speed * Time.deltaTime;

        // Negative input returns before animating or moving, so pressing backward leaves the
        // character still.
        if(Input.GetAxis("Vertical") < 0)
        {
            return;
        }

        if (moveDirection == Vector3.zero)
        {
            anim.CrossFade(IdleAnim.name);
        }
        else
        {
            anim.CrossFade(WalkingAnim.name);
            Quaternion LookAtTarget = Quaternion.identity;
            // Each frame covers 5% of the remaining turn toward the camera's facing; the x and z
            // quaternion components are then copied back from the current rotation.
            LookAtTarget = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(mainCamera.forward), 0.05f);
            Quaternion saveX = transform.rotation;
            LookAtTarget.x = saveX.x;
            LookAtTarget.z = transform.rotation.z;
            transform.rotation = LookAtTarget;
        }
        rigB.position += moveDirection;
	}
	
}
