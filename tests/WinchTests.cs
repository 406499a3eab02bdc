/*
 * Checks the winch and the older rope tools in an online map session by what they send, draw and
 * apply. Session builds the scene and resets the shared winch and car fields. Pick arms the winch,
 * and Tap feeds one released touch whose raycast hits a chosen object, so tests call them in that
 * order. Each test then reads the ShowRope calls in PhotonNetwork.SentRpcs, the car rigidbody's
 * addedForce, LineRenderer points, toasts and the count of live WinchObj ropes. RemoteCar adds a
 * second player and car, so ropes can join two cars and be cut when that player leaves.
 */
using System.Linq;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using Xunit;

// the winch (Winch, WinchObj), the old winch Rope, RopeMP and RopeLineRenderer
public class WinchTests
{
    /// <summary>
    /// Set by every Session call and read by Pick and the tests, so each test works on the winch of
    /// its own freshly built scene.
    /// </summary>
    static Winch winch;
    static GameObject car;

    // An online session: the cars have rope points, the winch its rope prefab and the anchor for a tree.
    static void Session(int winchLevel = 0)
    {
        MapScene.BuildOnline();
        // Both car prefabs get a forward point at local z = 2 and a backward point at z = -2, and
        // the asserts below derive rope ends from these; for example, a car at z = -8 has its
        // forward point at z = -6.
        foreach (GameObject prefab in new[] { MapScene.Prefabs.transform.Find("Car0").gameObject, MapScene.CarPrefab })
        {
            var info = prefab.GetComponent<CarInfo>();
            info.ropePointForward = MapScene.Child(prefab, "Body/RopeForward").transform;
            info.ropePointForward.localPosition = new Vector3(0, 0, 2);
            info.ropePointBackward = MapScene.Child(prefab, "Body/RopeBackward").transform;
            info.ropePointBackward.localPosition = new Vector3(0, 0, -2);
        }
        GameObject rope = MapScene.Child(MapScene.Prefabs, "WinchObj");
        rope.AddComponent<LineRenderer>();
        rope.AddComponent<WinchObj>();
        winch = MapScene.Main.GetComponent<Winch>();
        // Casting -1 to LayerMask sets every bit, so no layer is masked out of the winch's ray.
        MapScene.Set(winch, "prefabWinch", rope, "KydaForTree", new GameObject("KydaForTree").transform, "layer", (LayerMask)(-1));
        // Camera.main finds cameras by the MainCamera tag, so the scene needs one tagged camera.
        new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        // The level is stored before Begin spawns the car: level 3 lets the first test reach a
        // tree 26 units away, while at level 0 a tree 40 units away is refused.
        DB.Tuning.Set("winch", winchLevel);
        car = MapScene.Begin();
        // With the car at the origin and unrotated, its rope points land at (0,0,2) and (0,0,-2)
        // in world space, which the asserts compare against.
        car.transform.position = Vector3.zero;
        car.transform.rotation = Quaternion.identity;
    }

    /// <summary>
    /// The collider lets the queued raycast hit name this object, and the tag decides how the winch
    /// treats it: "Terrain" is roped as a tree and "Untagged" is refused.
    /// </summary>
    static GameObject Thing(string tag, Vector3 position)
    {
        var go = new GameObject(tag) { tag = tag };
        go.AddComponent<BoxCollider>();
        go.transform.position = position;
        return go;
    }

    // A tap: a lifted finger and what the ray hits.
    static void Tap(GameObject target)
    {
        // The hit is pushed before the frame, so the raycast made while handling the touch returns
        // it; both are cleared afterwards so later frames see no tap.
        Physics.PushHit(new RaycastHit { collider = target.GetComponent<Collider>(), distance = 10 });
        Input.touchList.Add(new Touch { phase = TouchPhase.Ended });
        PlayerLoop.Frame();
        Input.touchList.Clear();
        Physics.ClearHits();
    }

    static void Pick()
    {
        winch.ActionWinch();
        PlayerLoop.Frame();
    }

    static int Ropes() => Object.FindObjectsOfType<WinchObj>().Length;

    static GameObject RemoteCar(Vector3 position)
    {
        // The remote player owns the spawned car, so its PhotonView.Owner is that player, and
        // removing the player later takes that rope end away.
        Player other = PhotonNetwork.AddRemotePlayer("Other", "id-Other");
        return PhotonNetwork.InstantiateAsRemote(other, "Car1", position, Quaternion.identity);
    }

    [Fact]
    public void TreeInReachIsRopedForEveryoneAndPullsUntilTheRopeBreaks()
    {
        // The tree sits 26 units ahead at y = -1, yet the sent point in Args[5] is (0,0,26), so
        // the hit object's height is not passed on.
        Session(3);
        Pick();
        Tap(Thing("Terrain", new Vector3(0, -1, 26)));

        // Single also proves the tap sent exactly one ShowRope; because the target is
        // RpcTarget.All, the sender builds its own WinchObj, which is why one rope exists.
        var sent = PhotonNetwork.SentRpcs.Single(r => r.MethodName == "ShowRope");
        Assert.Equal(RpcTarget.All, sent.Target);
        Assert.Equal((int)Winch.TypeConnection.CarTree, sent.Args[0]);
        Assert.Equal(new Vector3(0, 0, 26), (Vector3)sent.Args[5]);
        Assert.Equal(1, Ropes());
        PlayerLoop.Frame();
        Assert.True(car.GetComponent<Rigidbody>().addedForce.z > 0);
        var line = Object.FindObjectOfType<WinchObj>().GetComponent<LineRenderer>();
        Assert.Equal(new Vector3(0, 0, 2), line.GetPosition(0));

        // At z = -30 the car is 56 units from the tree, and within two frames the rope breaks with
        // the "crope_rope" toast and its object is gone.
        car.transform.position = new Vector3(0, 0, -30);
        PlayerLoop.Frame();
        PlayerLoop.Frame();
        Assert.Contains(Lang.mess["crope_rope"], World.Toasts());
        Assert.Equal(0, Ropes());
    }

    [Fact]
    public void PickingRefusesOwnCarFarTreesOtherThingsAndBusyCars()
    {
        Session();
        Pick();
        // Tapping the player's own car adds no toast, since the first toast only comes from the
        // tree 40 units away.
        Tap(car);
        Tap(Thing("Terrain", new Vector3(0, 0, 40)));
        Assert.Equal(new[] { Lang.mess["long_rope"] }, World.Toasts());
        Tap(Thing("Untagged", new Vector3(0, 0, 5)));
        Assert.Equal(new[] { Lang.mess["long_rope"], Lang.mess["dontpick_rope"] }, World.Toasts());

        GameObject other = RemoteCar(new Vector3(0, 0, -8));
        var otherView = other.GetComponent<PhotonView>();
        // The other player's ShowRope ropes their car to a tree, carrying the type, their actor
        // number, -1, two sides and the end point. It builds one WinchObj here, which marks their
        // car as busy.
        PhotonNetwork.ReceiveRpc(otherView.Owner, DataSend.photonView, "ShowRope", (int)Winch.TypeConnection.CarTree, otherView.Owner.ActorNumber, -1, (int)Winch.SideJoint.Forward, (int)Winch.SideJoint.Forward, new Vector3(0, 0, -20));
        Assert.Equal(1, Ropes());
        Tap(other);
        Assert.Equal(Lang.mess["rope_busy"], World.Toasts().Last());
        Assert.DoesNotContain(PhotonNetwork.SentRpcs, r => r.MethodName == "ShowRope");
        Assert.Empty(PhotonNetwork.RpcErrors);
    }

    [Fact]
    public void CarToCarUsesTheNearestPointsAndOnlyTheOwnerPulls()
    {
        Session();
        GameObject other = RemoteCar(new Vector3(0, 0, -8));
        Pick();
        Tap(other);
        var sent = PhotonNetwork.SentRpcs.Single(r => r.MethodName == "ShowRope");
        // With the own car at 0 and the other at -8, the own backward point (z = -2) and their
        // forward point (z = -6) are 4 apart, the closest pair, so the sides are Backward then
        // Forward.
        Assert.Equal(new object[] { (int)Winch.TypeConnection.CarCar, 1, 2, (int)Winch.SideJoint.Backward, (int)Winch.SideJoint.Forward, Vector3.zero }, sent.Args);
        PlayerLoop.Frame();
        Assert.True(car.GetComponent<Rigidbody>().addedForce.z < 0);

        // A rope that another player started is only drawn here.
        var otherView = other.GetComponent<PhotonView>();
        // The force is recorded before the other player's rope arrives, so the final assert shows
        // their rope gave the local car no new pull.
        Vector3 force = car.GetComponent<Rigidbody>().addedForce;
        winch.ActionWinch(false);
        // The starter's actor number comes first (2, then 1), so this rope belongs to the other
        // player and only they pull.
        PhotonNetwork.ReceiveRpc(otherView.Owner, DataSend.photonView, "ShowRope", (int)Winch.TypeConnection.CarCar, 2, 1, (int)Winch.SideJoint.Forward, (int)Winch.SideJoint.Forward, Vector3.zero);
        PlayerLoop.Run(3);
        Assert.Equal(1, Ropes());
        Assert.Equal(force, car.GetComponent<Rigidbody>().addedForce);

        // An end of the rope is gone: WinchObj removes itself.
        PhotonNetwork.RemoveRemotePlayer(otherView.Owner);
        PlayerLoop.Run(2);
        Assert.Equal(0, Ropes());
    }

    [Fact]
    public void RopeToACarWhosePlayerLeftIsReleased()
    {
        Session();
        GameObject other = RemoteCar(new Vector3(0, 0, -8));
        Pick();
        Tap(other);
        // When the roped car's player leaves, the local winch broadcasts a ShowRope of type Hide.
        PhotonNetwork.RemoveRemotePlayer(other.GetComponent<PhotonView>().Owner);
        PlayerLoop.Run(2);
        Assert.Equal((int)Winch.TypeConnection.Hide, PhotonNetwork.SentRpcs.Last(r => r.MethodName == "ShowRope").Args[0]);
    }

    [Fact]
    public void HandbrakeBlocksPullingWithAReminderEveryFiveSeconds()
    {
        Session();
        Pick();
        Tap(Thing("Terrain", new Vector3(0, -1, 12)));
        MapScene.Main.GetComponent<ControlUI>().hanbrakeBool = true;
        // Force is zeroed after the rope is made, so the last assert shows no pull at all while
        // the handbrake is on.
        car.GetComponent<Rigidbody>().addedForce = Vector3.zero;
        // There is no reminder by 4.9 s and exactly one by 5.1 s, so the first one comes at the
        // five-second mark.
        PlayerLoop.RunSeconds(4.9f);
        Assert.DoesNotContain(Lang.mess["disable_handbrake"], World.Toasts());
        PlayerLoop.RunSeconds(0.2f);
        Assert.Single(World.Toasts(), Lang.mess["disable_handbrake"]);
        Assert.Equal(Vector3.zero, car.GetComponent<Rigidbody>().addedForce);
    }

    [Fact]
    public void OldRopePullsToATreeShowsItsRopeToTheOthersAndBreaksPastItsLength()
    {
        Session();
        var go = new GameObject("Rope");
        // Fields are set while the object is inactive, because Unity runs Rope's Awake only when
        // it is activated.
        go.SetActive(false);
        var rope = go.AddComponent<Rope>();
        MapScene.Set(rope, "btnRope", MapScene.ScriptButton("MainUI/BtnOldRope"), "lineRenderer", go.AddComponent<LineRenderer>(),
            "minDistance", 3f, "maxDistance", 20f, "power", 20000f);
        go.SetActive(true);
        PlayerLoop.Frame();

        rope.Activate();
        Tap(Thing("RopeJoint", new Vector3(0, 0, 12)));
        // The old rope sends ShowRope to Others only, so no WinchObj is built here and its own
        // LineRenderer draws it.
        Assert.Equal(RpcTarget.Others, PhotonNetwork.SentRpcs.Single(r => r.MethodName == "ShowRope").Target);
        PlayerLoop.Frame();
        // The force is the full power of 20000 along the unit direction to the joint 12 units
        // ahead, which is inside the 3 to 20 range.
        Assert.Equal(new Vector3(0, 0, 20000), car.GetComponent<Rigidbody>().addedForce);
        PlayerLoop.Run(3);
        Assert.Equal(new Vector3(0, 0, 12), go.GetComponent<LineRenderer>().GetPosition(1));
        Assert.Equal(0, Ropes());
        Assert.DoesNotContain(Lang.mess["crope_rope"], World.Toasts());

        // At 42 units from the joint, past maxDistance 20, one frame breaks the rope, shows the
        // toast and tells others to hide it.
        car.transform.position = new Vector3(0, 0, -30);
        PlayerLoop.Frame();
        Assert.Contains(Lang.mess["crope_rope"], World.Toasts());
        Assert.Equal((int)Winch.TypeConnection.Hide, PhotonNetwork.SentRpcs.Last(r => r.MethodName == "ShowRope").Args[0]);

        // The remote car at z = -38 is 8 units from the local car at z = -30, which is in range.
        GameObject other = RemoteCar(new Vector3(0, 0, -38));
        rope.Activate();
        Tap(other);
        PhotonNetwork.RemoveRemotePlayer(other.GetComponent<PhotonView>().Owner);
        PlayerLoop.Run(2);
        Assert.Equal((int)Winch.TypeConnection.Hide, PhotonNetwork.SentRpcs.Last(r => r.MethodName == "ShowRope").Args[0]);
        Assert.Empty(PhotonNetwork.RpcErrors);
    }

    [Fact]
    public void RemoteRopeLineFollowsItsEndsAndGoesWithItsTarget()
    {
        Session();
        GameObject linePrefab = MapScene.Child(MapScene.Prefabs, "RopeLine");
        linePrefab.AddComponent<LineRenderer>();
        linePrefab.AddComponent<RopeLineRenderer>();
        MapScene.Main.GetComponent<MainScript>().prefabLineRenderer = linePrefab;
        GameObject other = RemoteCar(new Vector3(0, 0, -8));
        var ropeMP = other.AddComponent<RopeMP>();

        // Show(true, 1) joins the remote car to actor 1's car; after the remote car moves to z =
        // -10, the line runs from its forward point (z = -8) to the local backward point (z = -2).
        ropeMP.Show(true, 1);
        other.transform.position = new Vector3(0, 0, -10);
        PlayerLoop.Frame();
        var line = Object.FindObjectOfType<RopeLineRenderer>().GetComponent<LineRenderer>();
        Assert.Equal(new Vector3(0, 0, -8), line.GetPosition(0));
        Assert.Equal(new Vector3(0, 0, -2), line.GetPosition(1));

        // With -1 as the target, the line ends at the given point instead.
        ropeMP.Show(true, -1, new Vector3(0, 0, -30));
        PlayerLoop.Frame();
        Assert.Equal(new Vector3(0, 0, -30), line.GetPosition(1));

        // Destroying the remote car removes its line within two frames.
        Object.Destroy(other);
        PlayerLoop.Run(2);
        Assert.Null(Object.FindObjectOfType<RopeLineRenderer>());
    }
}
