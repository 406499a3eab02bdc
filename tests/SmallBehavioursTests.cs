/*
 * Checks single MonoBehaviours in isolation, one test each, in a world reset to the GameSummer
 * scene. Each test builds the smallest GameObject setup the behaviour reads and adds the behaviour
 * through World.Add, sometimes setting fields before it starts. It drives time with
 * PlayerLoop.Frame or Run and input through Input.axes and Input.keysDown. It then reads
 * transforms, colours, components or logged errors.
 */
using Photon.Pun;
using SimpleMiniMapSystem;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// small behaviours, one case each
public class SmallBehavioursTests
{
    /// <summary>
    /// Resets the world and returns a new T on a fresh GameObject named after the type.
    /// </summary>
    static T Fresh<T>() where T : Component
    {
        World.Reset("GameSummer");
        return new GameObject(typeof(T).Name).AddComponent<T>();
    }

    [Fact]
    public void IconMapBlinksItsSprite()
    {
        // With quarter-second frames the alpha is expected to go 0.5, 1, 0.5.
        var sprite = Fresh<SpriteRenderer>();
        World.Add<IconMap>(sprite.gameObject);
        PlayerLoop.Frame(0.25f);
        Assert.Equal(0.5f, sprite.color.a, 3);
        PlayerLoop.Frame(0.25f);
        Assert.Equal(1f, sprite.color.a, 3);
        PlayerLoop.Frame(0.25f);
        Assert.Equal(0.5f, sprite.color.a, 3);
    }

    [Fact]
    public void MoveUITextureScrollsDownAndWrapsPastMinus100()
    {
        var image = Fresh<RawImage>();
        // At speed 50, thirty frames are expected to move the offset to -0.5. A huge speed for one
        // frame must wrap it back to exactly 0.
        var move = World.Add<MoveUITexture>(image.gameObject, m => m.speed = 50);
        PlayerLoop.Run(30);
        Assert.Equal(-0.5f, image.material.mainTextureOffset.y, 3);
        move.speed = 300000;
        PlayerLoop.Frame();
        Assert.Equal(0f, image.material.mainTextureOffset.y);
    }

    [Fact]
    public void RandomColorPaintsOnceAndRemovesItself()
    {
        var sprite = Fresh<SpriteRenderer>();
        // One frame is expected to paint a colour other than white and remove the component.
        World.Add<RandomColor>(sprite.gameObject);
        PlayerLoop.Frame();
        Assert.NotEqual(Color.white, sprite.color);
        Assert.Null(sprite.GetComponent<RandomColor>());
    }

    [Fact]
    public void RotateForCameraStaysOnlyOnRemoteCarsOnlineAndFacesCamera()
    {
        World.Reset("GameSummer");
        var cam = new GameObject("Cam") { tag = "MainCamera" };
        cam.AddComponent<Camera>();
        cam.transform.position = new Vector3(10, 0, 0);
        var prefab = new GameObject("Car");
        // The prefab stays inactive, so its RotateForCamera child only runs on copies.
        prefab.SetActive(false);
        prefab.AddComponent<PhotonView>();
        World.Add<RotateForCamera>(MapScene.Child(prefab, "Nick"));

        // A plain copy not created through Photon: its Nick child is expected to be removed.
        var local = Object.Instantiate(prefab);
        local.SetActive(true);
        PlayerLoop.Frame();
        Assert.Null(local.transform.Find("Nick"));

        // A copy created for a remote player in a Photon room is expected to keep its Nick child.
        Resources.Register("Car", prefab);
        PhotonNetwork.ConnectUsingSettings();
        PhotonNetwork.CreateRoom("r");
        var remote = PhotonNetwork.InstantiateAsRemote(PhotonNetwork.AddRemotePlayer("Bob", "b"), "Car", Vector3.zero, Quaternion.identity);
        remote.SetActive(true);
        PlayerLoop.Frame();
        Transform nick = remote.transform.Find("Nick");
        Assert.NotNull(nick);
        // The camera is at x = 10 and the car at the origin, so facing the camera means a forward
        // of (1, 0, 0).
        Assert.Equal(1f, nick.forward.x, 3);
    }

    [Fact]
    public void SpringHoldsBoneHeightMinusOffset()
    {
        World.Reset("GameSummer");
        var bone = new GameObject("Bone");
        bone.transform.localPosition = new Vector3(5, 2, 5);
        var go = new GameObject("Spring");
        go.transform.localPosition = new Vector3(1, 0, 3);
        // Bone height 2 minus springY 0.5 gives 1.5, while x and z stay at 1 and 3.
        MapScene.Set(World.Add<Spring>(go), "targetBone", bone.transform, "springY", 0.5f);
        PlayerLoop.Frame();
        Assert.Equal(new Vector3(1, 1.5f, 3), go.transform.localPosition);
    }

    [Fact]
    public void MinimapTargetHiddenWithoutTargetThenFollowsIt()
    {
        var sprite = Fresh<SpriteRenderer>();
        sprite.transform.position = new Vector3(0, 50, 0);
        // Without a target the sprite is expected to be hidden after one frame.
        var mark = World.Add<MinimapTarget>(sprite.gameObject, m => World.Set(m, "offsetRotY", 10f));
        PlayerLoop.Frame();
        Assert.False(sprite.enabled);

        var car = new GameObject("Car").transform;
        car.position = new Vector3(3, 1, 4);
        car.eulerAngles = new Vector3(0, 120, 0);
        // The target is at (3, 1, 4) with yaw 120. The mark is expected to take the target's x and
        // z but keep its own height of 50, and with offsetRotY 10 its yaw is expected to be 40.
        mark.target = car;
        PlayerLoop.Frame();
        Assert.True(sprite.enabled);
        Assert.Equal(new Vector3(3, 50, 4), sprite.transform.position);
        Assert.Equal(40f, sprite.transform.eulerAngles.y, 2);
        Object.Destroy(car.gameObject);
        // Two frames after the car is destroyed, the missing target hides the sprite again.
        PlayerLoop.Run(2);
        Assert.False(sprite.enabled);
    }

    [Fact]
    public void WheelModelScalesRadiusByCar()
    {
        World.Reset("GameSummer");
        var car = new GameObject("Car");
        car.transform.localScale = new Vector3(2, 2, 2);
        // The car is scaled 2 and the radius is 0.5. After the wheel object is toggled, the radius
        // is expected to be 0.5 × 2 = 1.
        var wheel = World.Add<WheelModel>(MapScene.Child(car, "Wheel"), w => w.radius = 0.5f);
        wheel.gameObject.SetActive(false);
        wheel.gameObject.SetActive(true);
        Assert.Equal(1f, wheel.radius);
    }

    [Fact]
    public void ScriptBtnPressIconAndTextWithTheirErrors()
    {
        var image = Fresh<Image>();
        var go = image.gameObject;
        go.AddComponent<Button>();
        var sprites = new[] { new Sprite(), new Sprite() };
        var btn = World.Add<ScriptBtn>(go, b => World.Set(b, "sprites", sprites));
        // Released, the icon is drawn at alpha 0.2. Pressed, it is drawn at full alpha.
        btn.Press(false);
        Assert.Equal(0.2f, image.color.a, 3);
        btn.Press(true);
        Assert.Equal(1f, image.color.a);
        btn.ChangeIcon(1, true);
        Assert.Same(sprites[1], image.sprite);
        // Index 2 is past the two sprites, so the sprite stays and one error is logged. ChangeText
        // without a Text child logs a second error.
        btn.ChangeIcon(2);
        Assert.Same(sprites[1], image.sprite);
        Assert.Single(Debug.errors);
        btn.ChangeText("Go");
        Assert.Equal(2, Debug.errors.Count);
        // Once a Text child exists, ChangeText writes to it.
        var text = MapScene.Child(go, "Text").AddComponent<Text>();
        btn.ChangeText("Go");
        Assert.Equal("Go", text.text);
    }

    [Fact]
    public void OrbitalCameraEasesToHelperKeptWithinMaxDistance()
    {
        World.Reset("GameSummer");
        var cam = new GameObject("Cam");
        cam.transform.position = new Vector3(0, 0, -25);
        // The camera starts 25 units back with a 20-unit limit. After two frames the helper is
        // expected at z -20.25 and the camera at -24.8, moving toward the helper rather than
        // jumping to it.
        World.Add<OrbitalCamera>(cam, o => o._Maximum_Scroll_Distance = 20);
        PlayerLoop.Run(2);
        Assert.NotNull(GameObject.Find("_CenterObject_FIX"));
        Assert.Equal(-20.25f, GameObject.Find("SmoothHelpGameObject").transform.position.z, 3);
        Assert.Equal(-24.8f, cam.transform.position.z, 3);
    }

    [Fact]
    public void ThirdPersonMovementWalksForwardOnlyAndIdlesWhenStill()
    {
        World.Reset("GameSummer");
        var man = new GameObject("Man");
        man.AddComponent<Rigidbody>();
        var anim = MapScene.Child(man, "Model").AddComponent<Animation>();
        var walk = new AnimationClip { name = "Walk" };
        var idle = new AnimationClip { name = "Idle" };
        anim.AddClip(walk, "Walk");
        anim.AddClip(idle, "Idle");
        World.Add<ThirdPersonMovement>(man, t => { t.mainCamera = new GameObject("Cam").transform; t.WalkingAnim = walk; t.IdleAnim = idle; });
        // Forward input moves 0.2 in one frame and plays Walk. Backward input moves nothing. No
        // input plays Idle.
        Input.axes["Vertical"] = 1;
        PlayerLoop.Frame();
        Assert.Equal(0.2f, man.transform.position.z, 3);
        Assert.True(anim.IsPlaying("Walk"));
        Input.axes["Vertical"] = -1;
        PlayerLoop.Frame();
        Assert.Equal(0.2f, man.transform.position.z, 3);
        Input.axes["Vertical"] = 0;
        PlayerLoop.Frame();
        Assert.True(anim.IsPlaying("Idle"));
    }

    [Fact]
    public void PanelShowsWindControlsWithToggle()
    {
        var toggle = Fresh<Toggle>();
        var go = toggle.gameObject;
        var parts = new[] { new GameObject("Wind"), new GameObject("Rot"), new GameObject("Force") };
        // The toggle starts off, so after a frame all three parts are hidden. Switching it on
        // shows them.
        World.Add<Panel>(go, p => { p.windZone = parts[0]; p.SliderRot = parts[1]; p.ScrollbarForce = parts[2]; });
        PlayerLoop.Frame();
        Assert.All(parts, p => Assert.False(p.activeSelf));
        toggle.isOn = true;
        PlayerLoop.Frame();
        Assert.All(parts, p => Assert.True(p.activeSelf));
    }

    [Fact]
    public void OnDestroyDemoKeysHideSwitchAndDestroy()
    {
        World.Reset("GameSummer");
        var target = new GameObject("Target");
        var icon = target.AddComponent<MiniMapIcon>();
        icon.miniMapIcon = MapScene.Child(target, "Icon");
        World.Add<OnDestroyDemo>("Demo", d => d.objectToDestroy = target);
        // Clearing keysDown after each frame holds every key for exactly one frame. L then J are
        // expected to hide the minimap icon and set its index to 4. K is expected to destroy the
        // target.
        foreach (var key in new[] { KeyCode.L, KeyCode.J })
        {
            Input.keysDown.Add(key);
            PlayerLoop.Frame();
            Input.keysDown.Clear();
        }
        Assert.False(icon.miniMapIcon.activeSelf);
        Assert.Equal(4, icon.iconIndex);
        Input.keysDown.Add(KeyCode.K);
        PlayerLoop.Frame();
        // The == comparison uses Unity's null check, which is true once the object is destroyed.
        Assert.True(target == null);
    }
}
