/*
 * Draws one rope as a two-point LineRenderer that is refreshed every frame. It runs from a car's
 * rope point to either another car's rope point or a fixed tree position. SetCarCar or SetTree
 * must run after instantiation, because nothing is drawn before then. The object destroys itself
 * once a tracked endpoint transform is gone.
 */
using Photon.Pun;
using UnityEngine;

public class WinchObj : MonoBehaviour {
    /// <summary>
    /// player1IdCache is the pulling player's actor number, which Winch matches for removal and
    /// busy checks; player2IdCache is set only for car-to-car ropes.
    /// </summary>
    public int player1IdCache, player2IdCache;
    LineRenderer lineRenderer;
    private Transform player1Transform, player2Transform;
    private Vector3 treeVector3;
    /// <summary>
    /// isEnable stays false until SetCarCar or SetTree runs, so Update draws nothing before that;
    /// isCar picks which pair of endpoints is used.
    /// </summary>
    private bool isCar, isEnable;

    private void Awake() {
        lineRenderer = GetComponent<LineRenderer>();
    }

    public void SetCarCar(int player1Id, int player2Id, int sideJoint1, int sideJoint2) {
        isCar = true;
        player1IdCache = player1Id;
        player2IdCache = player2Id;

        CarInfo player1CarInfo = GameObject.Find("Player#" + player1Id).GetComponent<CarInfo>();
        CarInfo player2CarInfo = GameObject.Find("Player#" + player2Id).GetComponent<CarInfo>();
        
        // Any side other than Forward means the back rope point.
        if(sideJoint1 == (int)Winch.SideJoint.Forward) {   
            // GetComponent<CarInfo>() on a CarInfo returns a CarInfo from the same GameObject.
            player1Transform = player1CarInfo.GetComponent<CarInfo>().ropePointForward;
        }
        else {      
            player1Transform = player1CarInfo.GetComponent<CarInfo>().ropePointBackward;
        }

        if(sideJoint2 == (int)Winch.SideJoint.Forward) {   
            player2Transform = player2CarInfo.GetComponent<CarInfo>().ropePointForward;
        }
        else {
            player2Transform = player2CarInfo.GetComponent<CarInfo>().ropePointBackward;
        }
       
        isEnable = true;
    }

    public void SetTree(int player1Id, int sideJoint1, Vector3 treeVector) {
        isCar = false;
        player1IdCache = player1Id;
        // The tree end is a world position copied here, so it does not follow KydaForTree if that
        // moves later.
        treeVector3 = treeVector;

        CarInfo player1CarInfo = GameObject.Find("Player#" + player1Id).GetComponent<CarInfo>();
        if(sideJoint1 == (int)Winch.SideJoint.Forward) {   
            player1Transform = player1CarInfo.ropePointForward;
        }
        else {
            player1Transform = player1CarInfo.ropePointBackward;
        }
        
        isEnable = true;
    }

    public void Hide() {
        if(gameObject)
            Destroy(gameObject);
    }

    private void Update() {
        if(isEnable) {
            if(isCar) {
                // Unity's bool conversion is false for a destroyed Transform, so a rope whose car
                // is removed destroys itself; Winch drops the null entry from its list on the next
                // Hide for that owner.
                if(player1Transform && player2Transform) {
                    lineRenderer.SetPosition(0, player1Transform.position);
                    lineRenderer.SetPosition(1, player2Transform.position);
                }
                else {
                    Hide();
                }
                
            }
            else {
                if(player1Transform) {
                    lineRenderer.SetPosition(0, player1Transform.position);
                    lineRenderer.SetPosition(1, treeVector3);
                }
                else {
                    Hide();
                }
            }
        }
    }
}
