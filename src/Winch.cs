/*
 * Lets the local player hook a winch rope from their car to another player's car or to a terrain
 * object, then drags the car toward it. A touch raycast picks the target, and TerrainHit or
 * PlayerHit choose the rope points, check range and call SendShowWinch, which broadcasts a
 * ShowRope RPC to all clients. ShowAllWinch applies such a broadcast: it adds or removes WinchObj
 * visuals in listWinch and, only for the rope's owner, sets the pull target and enableWinch. While
 * enableWinch is set, Update runs OnEnableWinch each frame to push the car or release the rope.
 */
using Photon.Pun;
using System.Collections.Generic;
using UnityEngine;

public class Winch : MonoBehaviour {
    public enum TypeConnection {
        Hide,
        CarCar,
        CarTree
    };
    public enum SideJoint {
        Forward,
        Backward
    };
    /// <summary>
    /// Rope range in world units, set once in Start from the winch tuning level; OnEnableWinch
    /// allows 3 more before releasing the rope.
    /// </summary>
    private float maxDistance;
    [SerializeField] private ScriptBtn btnRope;
    [SerializeField] private GameObject prefabWinch;
    private GameObject myCarObj;
    private Rigidbody myCarRigidbody;
    /// <summary>
    /// Ropes currently drawn on this client for every player; entries are matched by
    /// WinchObj.player1IdCache, the pulling player's actor number.
    /// </summary>
    [SerializeField] private List<WinchObj> listWinch = new List<WinchObj>();
    /// <summary>
    /// enableRaycast means the player is choosing a target; enableWinch means this client owns an
    /// active rope and is being pulled, and it is set and cleared only in ShowAllWinch.
    /// </summary>
    private bool enableRaycast;
    private bool enableWinch;
    private float tempRopeForce = 10000;
    private float tempForLerpStart = 0;
    [SerializeField] private LayerMask layer;
    /// <summary>
    /// Force added on each pulling frame; the reverse pull also scales its turning rate by power /
    /// 40000, so the default of 40000 gives a factor of 1.
    /// </summary>
    [SerializeField] private float power = 40000;
    /// <summary>
    /// kydaObj is the pull target and otkydaObj the pulling end on this car; both are assigned for
    /// the local owner in ShowAllWinch, and TerrainHit also uses otkydaObj for its range check.
    /// </summary>
    private Transform kydaObj;
    private Transform otkydaObj;
    /// <summary>
    /// One shared anchor that TerrainHit moves; tree ropes owned by this client pull toward it.
    /// </summary>
    [SerializeField] private Transform KydaForTree;
    private ControlUI controlUI;
    /// <summary>
    /// True when the rope sits on this car's back rope point, which makes OnForceCar push backward.
    /// </summary>
    private bool isReverse = false;
    /// <summary>
    /// Frame countdown that keeps the raycast idle after ActionWinch(bool); timerDisableHandbrake
    /// counts seconds between handbrake reminders.
    /// </summary>
    private float timer = 0;
    private float timerDisableHandbrake = 0;

    private void Start() {
        myCarObj = MainScript.car;
        myCarRigidbody = myCarObj.GetComponent<Rigidbody>();
        controlUI = GetComponent<ControlUI>();
        // Tuning level 0 and any unknown level give 20; levels 1 to 3 give 23, 25 and 27.
        switch(DB.Tuning.Get("winch")) {
            case 0:
            default:
                maxDistance = 20;
                break;
            case 1:
                maxDistance = 23;
                break;
            case 2:
                maxDistance = 25;
                break;
            case 3:
                maxDistance = 27;
                break;
        }
    }

    /// <summary>
    /// Button toggle: flips target-picking mode and then takes the same path as ActionWinch(bool).
    /// </summary>
    public void ActionWinch() {
        enableRaycast = !enableRaycast;
        ActionWinch(enableRaycast);
    }

    public void ActionWinch(	bool enable)    {
		// Setting timer to 1 skips the raycast on the next Update, which only counts it down to 0,
		// so a touch ending in that frame is ignored.
		timer = 1;
		enableRaycast =  enable;
        
		    if(enableRaycast)
        	        btnRope.ChangeIcon(1);
                       
            else
            {
                btnRope.ChangeIcon(0);
                // Turning the mode off always asks every client to remove this player's ropes,
                // whether one exists or not; for Hide the player2Id of -1 and the zero vector are
                // not used by ShowAllWinch.
                SendShowWinch( Winch.TypeConnection.Hide, PhotonNetwork.LocalPlayer.ActorNumber, -1,  Winch.SideJoint.Forward, Winch.SideJoint.Forward,new Vector3());
            }    
    }

    public void SendShowWinch(TypeConnection typeConnection, int player1Id, int player2Id,  SideJoint sideJointpl1, SideJoint sideJointpl2, Vector3 treePos) {
        // The busy check looks up player2Id among rope owners; for Hide and tree ropes that id is
        // -1.
        if(!isUsedWhich(player2Id))
           DataSend.photonView.RPC("ShowRope", RpcTarget.All, (int)typeConnection, player1Id, player2Id, (int)sideJointpl1, (int)sideJointpl2, treePos);
      else
            GameToast.showToast(Lang.mess["rope_busy"], (int)MessageAndroid.TOAST_DURATION.SHORT);
        
    }

    public void ShowAllWinch(int typeConnection, int player1Id, int player2Id,  int sideJoint1, int sideJoint2, Vector3 treePos)
    {
       
        // The RPC carries the enums as ints, which are cast back here; a value outside the three
        // cases does nothing.
        TypeConnection connection = (TypeConnection)typeConnection;
       switch(connection)
        {
            case TypeConnection.Hide:
                // Every rope owned by player1Id is removed; the i-- keeps the loop on the element
                // that slid into the freed index.
                for(int i=0; i<listWinch.Count; i++) {
                    if(listWinch[i].player1IdCache == player1Id) {
                        // A rope that already destroyed itself in WinchObj.Update still holds its
                        // cached id but compares equal to null under Unity's rules, so it is only
                        // dropped from the list.
                        if(listWinch[i] != null) {
                         
                            listWinch[i].Hide();
                        }
                       
                        listWinch.RemoveAt(i);
                        i--;
                    }
                }
                if(player1Id == PhotonNetwork.LocalPlayer.ActorNumber)
                    enableWinch = false;
                break;
            case TypeConnection.CarCar:
                
                GameObject winchObjGO = Instantiate(prefabWinch);
               
                WinchObj winch1Obj = winchObjGO.GetComponent<WinchObj>();
               
                listWinch.Add(winch1Obj);
               
                winch1Obj.SetCarCar(player1Id, player2Id, sideJoint1, sideJoint2);
               
                // Only the rope owner's client gets a pull target, while other clients just draw
                // the rope; the target is the other car's root, found by its Player# name.
                if(player1Id == PhotonNetwork.LocalPlayer.ActorNumber) {
                    otkydaObj = GameObject.Find("Player#" + player1Id).transform;
                    kydaObj = GameObject.Find("Player#" + player2Id).transform;
                    enableWinch = true;
                }
                break;
            case TypeConnection.CarTree:
                
                GameObject winchObjGO2 = Instantiate(prefabWinch);
                
                WinchObj winch2Obj = winchObjGO2.GetComponent<WinchObj>();

                listWinch.Add(winch2Obj);
              
                winch2Obj.SetTree(player1Id, sideJoint1, treePos);
                
                // The pull target is this client's KydaForTree as placed by TerrainHit; treePos
                // only feeds the drawn rope.
                if(player1Id == PhotonNetwork.LocalPlayer.ActorNumber) {
                  
                    otkydaObj = GameObject.Find("Player#" + player1Id).transform;
                    kydaObj =   KydaForTree;
                    enableWinch = true;
                }
                break;
        }
       
    }

    /// <summary>
    /// Compares against player1IdCache, so it reports whether that player is already pulling with a
    /// rope, not whether someone holds them.
    /// </summary>
    private bool isUsedWhich(int player2Id) {
        for(int i=0; i<listWinch.Count; i++) {
            if(listWinch[i].player1IdCache == player2Id) {
                return true;
            }
        }

        return false;
    }

    private bool TerrainHit(RaycastHit hit) {
        CarInfo myCarInfo;
        SideJoint sideJointPl1 = SideJoint.Forward;

        bool isGood = false;

        // The anchor sits 1 unit above the hit object's transform origin, not at the raycast hit
        // point.
        Vector3 positionForKyda = hit.transform.position;
        KydaForTree.position = new Vector3(positionForKyda.x, positionForKyda.y + 1, positionForKyda.z);
        Vector3 kydaPosition = KydaForTree.position;

        myCarInfo = GameObject.Find("Player#" + PhotonNetwork.LocalPlayer.ActorNumber).GetComponent<CarInfo>();
        // The nearer of this car's two rope points wins: with the front at 12 and the back at 15,
        // Forward is picked with isReverse false, and with maxDistance 20 the rope is sent because
        // 12 < 20.
        if(Vector3.Distance(myCarInfo.ropePointForward.position, kydaPosition) < Vector3.Distance(myCarInfo.ropePointBackward.position, kydaPosition)) {
            isReverse = false;
            otkydaObj = myCarInfo.ropePointForward;
            sideJointPl1 = SideJoint.Forward;
        }
        else {
            isReverse = true;
            otkydaObj = myCarInfo.ropePointBackward;
            sideJointPl1 = SideJoint.Backward;
            
        }
       
        if(Vector3.Distance(otkydaObj.position, kydaPosition) < maxDistance) {
            isGood = true;
            SendShowWinch(TypeConnection.CarTree, PhotonNetwork.LocalPlayer.ActorNumber, -1, sideJointPl1, SideJoint.Forward, kydaPosition);
        }
        return isGood;
    }

    private bool PlayerHit(RaycastHit hit) {
        CarInfo myCarInfo;
        CarInfo enemyCarInfo;

        SideJoint sideJointPl1 = SideJoint.Forward;
        SideJoint sideJointPl2 = SideJoint.Forward;

        bool isGood = false;
        // The target player is the owner of the hit object's PhotonView; both cars are then found
        // by their Player# names.
        int player2Id = hit.transform.GetComponent<PhotonView>().Owner.ActorNumber;

        myCarInfo = GameObject.Find("Player#" + PhotonNetwork.LocalPlayer.ActorNumber).GetComponent<CarInfo>();
        enemyCarInfo = GameObject.Find("Player#" + player2Id).GetComponent<CarInfo>();

        // Distances for the four pairings of own front or back with target front or back; the
        // smallest decides both sides.
        float[] dist = new float[4];
        dist[0] = Vector3.Distance(myCarInfo.ropePointForward.position, enemyCarInfo.ropePointForward.position);
        dist[1] = Vector3.Distance(myCarInfo.ropePointForward.position, enemyCarInfo.ropePointBackward.position);
        dist[2] = Vector3.Distance(myCarInfo.ropePointBackward.position, enemyCarInfo.ropePointForward.position);
        dist[3] = Vector3.Distance(myCarInfo.ropePointBackward.position, enemyCarInfo.ropePointBackward.position);

        float tempMin = 999999;
        for(int i=0; i<4; i++) {
            if(dist[i] < tempMin) {
                tempMin = dist[i];
            }
        }

        // On a tie the lower index wins because the loop breaks at the first match; distances 8,
        // 6, 7 and 9 give minimum 6 at index 1, so own Forward meets target Backward with
        // isReverse false.
        for(int i=0; i<4; i++) {
            if(dist[i] == tempMin) {
                switch(i) {
                    case 0:
                        isReverse = false;
                        sideJointPl1 = SideJoint.Forward;
                        sideJointPl2 = SideJoint.Forward;
                        break;
                    case 1:
                        isReverse = false;
                        sideJointPl1 = SideJoint.Forward;
                        sideJointPl2 = SideJoint.Backward;
                        break;
                    case 2:
                        isReverse = true;
                        sideJointPl1 = SideJoint.Backward;
                        sideJointPl2 = SideJoint.Forward;
                        break;
                    case 3:
                        isReverse = true;
                        sideJointPl1 = SideJoint.Backward;
                        sideJointPl2 = SideJoint.Backward;
                        break;
                }
                break;
            }
        }

        // Unlike TerrainHit, the range test uses the two car roots rather than the chosen rope
        // points.
        if(Vector3.Distance(MainScript.car.transform.position, hit.transform.position) < maxDistance) {
            isGood = true;
            SendShowWinch(TypeConnection.CarCar, PhotonNetwork.LocalPlayer.ActorNumber, player2Id, sideJointPl1, sideJointPl2,new Vector3());
        }
        return isGood;
    }

    private void Update() {
        // Picking runs only while the mode is on, no rope is pulling this car and the frame timer
        // has run out.
        if(enableRaycast && !enableWinch && timer <= 0) {
            Ray ray = new Ray();
            RaycastHit hit = new RaycastHit();

            if(Input.touchCount > 0) {
                Touch touch = Input.GetTouch(0);
                // Only the first touch is read, and only in the frame it ends, so a tap selects on
                // release.
                if(touch.phase == TouchPhase.Ended) {
                    ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
                    // Rays reach 10000 units and hit only the layers in the layer mask.
                    if(Physics.Raycast(ray, out hit, 10000, layer)) {
                        if(hit.transform.tag != myCarObj.tag) // не самого себя
                        {
                            
                            bool isGood = false;
                            switch(hit.transform.tag) {
                                case "Terrain":
                                    isGood = TerrainHit(hit);
                                break;
                                case "PlayerMP":
                                    isGood = PlayerHit(hit);
                                break;
                                default:
                                    GameToast.showToast(Lang.mess["dontpick_rope"], (int)MessageAndroid.TOAST_DURATION.SHORT);
                                // The return skips the enableWinch step for this frame, but
                                // enableWinch is false in this branch anyway.
                                return;
                            }
                            // False means the target was out of range; TerrainHit and PlayerHit
                            // send nothing in that case.
                            if(!isGood) {
                                GameToast.showToast(Lang.mess["long_rope"], (int)MessageAndroid.TOAST_DURATION.SHORT);
                            }
                        }
                        else {
                            Debug.Log("нельзя выбрать самого себя");
                        }
                    }
                }
            }
        }
        else if(timer>=-1)
            timer--;
        
        // Runs after picking, so a rope sent this frame starts pulling only once ShowAllWinch has
        // set enableWinch.
        if(enableWinch)
            OnEnableWinch(enableWinch);
    }

    private void OnEnableWinch(	bool _enableWinch)
    {
        
        // Pulling waits while the handbrake is on; a reminder toast appears instead after every 5
        // seconds of accumulated handbrake time.
        if(!controlUI.hanbrakeBool) {
            // Unity's null check also catches a car destroyed when its player left.
            if(kydaObj != null) {
                float distToKyda = Vector3.Distance(myCarObj.transform.position, kydaObj.position);
                // With maxDistance 20 the car is pushed while 3.5 < distance < 23; at 23 or more
                // the rope is released, and within 3.5 the pushing simply stops.
                // ActionWinch(false) only sends a Hide, so enableWinch stays set until
                // ShowAllWinch handles that Hide.
                if(distToKyda < maxDistance + 3) {
                    if(distToKyda > 3.5f) {
                        OnForceCar(isReverse);
                    }
                }
                else {
                    ActionWinch(false);
                    GameToast.showToast(Lang.mess["crope_rope"], (int)MessageAndroid.TOAST_DURATION.SHORT);
                }
            }
            else {
                ActionWinch(false);
            }

        }
        else {
            timerDisableHandbrake += Time.deltaTime;
            // timerDisableHandbrake is not reset when the handbrake is released, so elapsed time
            // carries over to the next wait.
            if(timerDisableHandbrake >= 5) {
                timerDisableHandbrake = 0;
                GameToast.showToast(Lang.mess["disable_handbrake"], (int)MessageAndroid.TOAST_DURATION.SHORT);
            }
        }
    }

    /// <summary>
    /// The parameter hides the isReverse field; the caller passes the field's value.
    /// </summary>
    private void OnForceCar(	bool isReverse) {
        if(!isReverse) {
            
            // Force and turning apply only below a speed of 1.5, so the car is nudged in steps
            // rather than accelerated continuously.
            if(myCarRigidbody.velocity.magnitude < 1.5f) {

                myCarRigidbody.AddForce(myCarObj.transform.forward * power);
                Vector3 targetDir = kydaObj.transform.position - myCarObj.transform.position;
                Quaternion rotation = Quaternion.LookRotation(targetDir);
                // Turns the nose toward the target by a Time.deltaTime fraction each frame.
                myCarObj.transform.rotation = Quaternion.Lerp(myCarObj.transform.rotation, rotation, Time.deltaTime);
            }

        }
        else {
            Vector3 targetDir = kydaObj.transform.position - myCarObj.transform.position;
            // Reverse faces the car away from the target so that its back points at it, then
            // pushes backward.
            Quaternion rotation = Quaternion.LookRotation(targetDir * -1);
            if(myCarRigidbody.velocity.magnitude < 1.5f) {
                myCarRigidbody.AddForce(-myCarObj.transform.forward * power);
                myCarObj.transform.rotation = Quaternion.Lerp(myCarObj.transform.rotation, rotation, Time.deltaTime * (power / 40000));
            }
        }

    }
}
