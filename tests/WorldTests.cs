/*
 * Checks world pieces driven by triggers, timers and button calls: the location label, winter
 * snow, tag-filtered gates, areas and spawn points, TuningObj, instance managers, ScreenShot and
 * popup titles. Each test starts a scene with World.Reset or MapScene.Build and adds components
 * with World.Add and an optional setup callback. It then sends trigger messages carrying Body
 * colliders or advances PlayerLoop time, and checks active states, texts and World.Toasts.
 */
using System.IO;
using System.Linq;
using PELLANOR.VehiclePhysics;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// world triggers, ScreenShot, messages
public class WorldTests
{
    /// <summary>
    /// Puts a BoxCollider on a new object with the given tag, which is all the triggers below use
    /// to tell players apart.
    /// </summary>
    internal static Collider Body(string tag) => new GameObject(tag) { tag = tag }.AddComponent<BoxCollider>();

    /// <summary>
    /// The object is returned inactive, so it starts hidden and any component added later waits for
    /// activation before its Awake runs.
    /// </summary>
    internal static GameObject Inactive(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    [Fact]
    public void LocationNameShownForPlayerAndHiddenTwoSecondsAfterLastEntry()
    {
        World.Reset("GameSummer");
        GameObject ui = World.Path("Canvas/LocationUI");
        ui.AddComponent<WindowPage>();
        Text text = World.Path("Canvas/LocationUI/Text").AddComponent<Text>();
        ui.SetActive(false);
        World.Add<Messages>("MAIN");
        var village = World.Add<LocationCollider>("Village", l => World.Set(l, "langName", "village"));
        var unknown = World.Add<LocationCollider>("Unknown", l => World.Set(l, "langName", "nowhere"));

        // A "PlayerMP" body leaves the label hidden, and only "Player" shows it.
        village.SendMessage("OnTriggerEnter", Body("PlayerMP"));
        Assert.False(ui.activeSelf);
        village.SendMessage("OnTriggerEnter", Body("Player"));
        Assert.True(ui.activeSelf);
        Assert.Equal("Village", text.text);
        PlayerLoop.RunSeconds(1.5f);
        // langName "village" shows as "Village", while "nowhere" shows as "#nowhere".
        unknown.SendMessage("OnTriggerEnter", Body("Player"));
        Assert.Equal("#nowhere", text.text);
        // The label hides 2 s after the last entry, not the first: at 1.5 s after the second entry
        // it still shows, and at 2.1 s it is hidden.
        PlayerLoop.RunSeconds(1.5f);
        Assert.True(ui.activeSelf);
        PlayerLoop.RunSeconds(0.6f);
        Assert.False(ui.activeSelf);
    }

    static bool[] SnowStates(string scene, out GameObject[] cams)
    {
        World.Reset(scene);
        // A fixed seed makes the random snow toggles repeat on every run.
        Random.InitState(7);
        // The second camera starts inactive, so the first is the active one the snow follows.
        var both = cams = new[] { new GameObject("Cam0"), Inactive("Cam1") };
        cams[0].tag = cams[1].tag = "MainCamera";
        World.Add<CameraChanger>("MAIN/Cameras", c => c.vehicleCameras.AddRange(both));
        var prefab = Inactive("Snow");
        prefab.AddComponent<Snow>();
        World.Add<WeatherSystem>("Weather", w => World.Set(w, "snowPrefab", prefab));
        var states = new bool[12];
        for (int i = 0; i < states.Length; i++)
        {
            // GameObject.Find returns only active objects, so each of the twelve checks, 360 s
            // apart, is true while the snow clone is active, and every such clone hangs under the
            // first camera.
            PlayerLoop.RunSeconds(360, 1f);
            GameObject snow = GameObject.Find("Snow(Clone)");
            states[i] = snow != null;
            Assert.True(snow == null || snow.transform.parent == cams[0].transform);
        }
        return states;
    }

    [Fact]
    public void SnowOnlyInWinterTogglesAtRandomAfterCooldownAndFollowsActiveCamera()
    {
        Assert.DoesNotContain(true, SnowStates("GameSummer", out _));
        bool[] winter = SnowStates("GameWinter", out GameObject[] cams);
        Assert.Contains(true, winter);
        Assert.Contains(false, winter);
        Transform snow = cams[0].transform.Find("Snow(Clone)");
        // Moving the snow off zero lets the next asserts show that NextCamera reparents it to the
        // second camera at local zero.
        snow.position = new Vector3(5, 5, 5);
        GameObject.Find("MAIN/Cameras").GetComponent<CameraChanger>().NextCamera();
        Assert.Same(cams[1].transform, snow.parent);
        Assert.Equal(Vector3.zero, snow.localPosition);
    }

    [Fact]
    public void TriggersReactToTheirTagsOnly()
    {
        World.Reset("GameSummer");
        var open = new AnimationClip { name = "open" };
        var close = new AnimationClip { name = "close" };
        var gate = new GameObject("Gate");
        var anim = gate.AddComponent<Animation>();
        MapScene.Set(World.Add<OpenFreeKPP>(gate), "animOpen", open, "animClose", close);
        // An Untagged stay does nothing. A PlayerMP stay plays "open" and marks the clip legacy,
        // which the legacy Animation component needs, and a Player exit plays "close".
        gate.SendMessage("OnTriggerStay", Body("Untagged"));
        Assert.False(anim.isPlaying);
        gate.SendMessage("OnTriggerStay", Body("PlayerMP"));
        Assert.True(anim.IsPlaying("open") && open.legacy);
        gate.SendMessage("OnTriggerExit", Body("Player"));
        Assert.True(anim.IsPlaying("close"));

        var area = new GameObject("Area");
        var reversed = new GameObject("Reversed");
        World.Add<TriggerArea>("TA", t => World.Set(t, "goArea", area));
        World.Add<TriggerArea>("TR", t => { World.Set(t, "goArea", reversed); World.Set(t, "isReverse", true); });
        // Before any entry, the plain area is inactive and the reversed one active.
        Assert.False(area.activeSelf);
        Assert.True(reversed.activeSelf);
        foreach (var name in new[] { "TA", "TR" })
        {
            GameObject.Find(name).SendMessage("OnTriggerEnter", Body("PlayerMP"));
            GameObject.Find(name).SendMessage("OnTriggerEnter", Body("Player"));
        }
        Assert.True(area.activeSelf);
        Assert.False(reversed.activeSelf);
        GameObject.Find("TA").SendMessage("OnTriggerExit", Body("Player"));
        Assert.False(area.activeSelf);

        // A PlayerMP stay marks the spawn occupied, a Player stay leaves it empty, and a PlayerMP
        // exit empties it again.
        var spawn = World.Add<SpawnTrigger>("Spawn");
        spawn.SendMessage("OnTriggerStay", Body("PlayerMP"));
        Assert.False(spawn.isEmpty);
        spawn.SendMessage("OnTriggerStay", Body("Player"));
        Assert.True(spawn.isEmpty);
        spawn.SendMessage("OnTriggerStay", Body("PlayerMP"));
        spawn.SendMessage("OnTriggerExit", Body("PlayerMP"));
        Assert.True(spawn.isEmpty);
    }

    [Fact]
    public void TuningObjAppliesItsActionsOnStartAndReOpen()
    {
        World.Reset("GameSummer");
        var on = Inactive("On");
        var off = new GameObject("Off");
        var part = new GameObject("Part");
        part.transform.position = new Vector3(1, 2, 3);
        var mount = new GameObject("Mount").transform;
        mount.position = new Vector3(0, 10, 0);
        var tun = World.Add<TuningObj>("Tun", t => World.Set(t, "objectTun", new[]
        {
            new TuningObj.ObjectTun { gameObject = on, typeAction = TuningObj.TypeAction.enable },
            new TuningObj.ObjectTun { gameObject = off, typeAction = TuningObj.TypeAction.disable },
            new TuningObj.ObjectTun { gameObject = part, posGameObject = mount, typeAction = TuningObj.TypeAction.changePos },
        }));
        // The first frame applies all three actions; changePos parents the part to mount and moves
        // it from (1,2,3) to mount's position (0,10,0).
        PlayerLoop.Frame();
        Assert.True(on.activeSelf);
        Assert.False(off.activeSelf);
        Assert.Same(mount, part.transform.parent);
        Assert.Equal(new Vector3(0, 10, 0), part.transform.position);
        on.SetActive(false);
        // ReOpen applies the actions again, re-enabling the object that was turned off just
        // before.
        tun.ReOpen();
        Assert.True(on.activeSelf);
    }

    [Fact]
    public void InstancesAreNamedAsPrefabsAndOneManagerIsKept()
    {
        World.Reset("Garage");
        var prefab = new GameObject("Chat");
        World.Add<MainInstance>("MainInstance", m => World.Set(m, "goInstance", new[] { prefab }));
        // The two objects named "Chat" are the prefab and its instance, which keeps the prefab's
        // name without "(Clone)".
        Assert.Equal(2, Object.FindObjectsOfType<Transform>().Count(t => t.name == "Chat"));

        var first = World.Add<GameManagerInstance>("GameManager");
        var second = World.Add<GameManagerInstance>("GameManager2");
        PlayerLoop.Frame();
        // The first manager stays as instance and the second is destroyed; the first survives a
        // scene load, and destroying it clears instance.
        Assert.Same(first, GameManagerInstance.instance);
        Assert.True(second == null);
        SceneManager.LoadScene("GameSummer");
        PlayerLoop.Frame();
        Assert.True(first != null);
        Object.Destroy(first.gameObject);
        PlayerLoop.Frame();
        Assert.Null(GameManagerInstance.instance);
    }

    [Fact]
    public void ScreenShotHidesUiSavesToGalleryRestoresAndToasts()
    {
        World.Reset("GameSummer");
        // A fresh temp folder is used as persistentDataPath, and the finally block deletes it.
        string dir = Path.Combine(Path.GetTempPath(), "shot-" + System.Guid.NewGuid());
        Application.persistentDataPath = dir;
        var logo = Inactive("Logo");
        var canvases = new[] { new GameObject("UI"), new GameObject("Map") };
        var effects = new[] { new GameObject("E0"), Inactive("E1"), Inactive("E2") };
        var effectNumber = new GameObject("Num").AddComponent<Text>();
        var shot = MapScene.Set(World.Add<ScreenShot>("Shot"), "ScreenShotLogo", logo, "disableCanvas", canvases, "effectsList", effects, "effectNumText", effectNumber);
        try
        {
            // The shot hides the listed canvases and shows the logo at once. Between 0.9 s and 1.1
            // s later it restores them, shows a success toast and leaves one file in Gallery.
            shot.TakeScreenshot();
            Assert.All(canvases, c => Assert.False(c.activeSelf));
            Assert.True(logo.activeSelf);
            PlayerLoop.RunSeconds(0.9f);
            Assert.Empty(World.Toasts());
            PlayerLoop.RunSeconds(0.2f);
            Assert.All(canvases, c => Assert.True(c.activeSelf));
            Assert.False(logo.activeSelf);
            Assert.Equal(new[] { "Screenshot saved successfully" }, World.Toasts());
            Assert.StartsWith("Offroad Track Mudrunner_", Path.GetFileName(Directory.GetFiles(Path.Combine(dir, "Gallery")).Single()));

            Directory.Delete(Path.Combine(dir, "Gallery"), true);
            // A plain file named Gallery in place of the folder makes the next save fail, which
            // gives an error toast while the canvases still come back.
            File.WriteAllText(Path.Combine(dir, "Gallery"), "");
            shot.ChangeShowLogo(false);
            shot.TakeScreenshot();
            Assert.False(logo.activeSelf);
            PlayerLoop.RunSeconds(1.1f);
            Assert.StartsWith("Error saving screenshot: ", World.Toasts()[1]);
            Assert.All(canvases, c => Assert.True(c.activeSelf));
        }
        finally
        {
            Application.persistentDataPath = null;
            Directory.Delete(dir, true);
        }

        // Starting from effect 1 (E0 active), ChangeEffect moves to 2, 3 and back to 1, with
        // exactly one effect active each time.
        foreach (string n in new[] { "2", "3", "1" })
        {
            shot.ChangeEffect();
            Assert.Equal(n, effectNumber.text);
            Assert.Single(effects, e => e.activeSelf);
        }
        Assert.True(effects[0].activeSelf);
        logo.SetActive(true);
        // Closing the panel hides every effect and the logo, and the next ChangeEffect goes on
        // from effect 1 to 2.
        shot.CloseScreenShotPanel();
        Assert.All(effects, e => Assert.False(e.activeSelf));
        Assert.False(logo.activeSelf);
        shot.ChangeEffect();
        Assert.Equal("2", effectNumber.text);
    }

    [Fact]
    public void PopUpTitleOnlyWhenGiven()
    {
        MapScene.Build();
        MapScene.Messages();
        // Three popups are shown: one with a title, one with an empty title, and one with empty
        // text; MapScene.PopUps lists only two, both "Farm".
        GameMessage.instance.ShowPopUp(new GameMessage.PopUp { title = "village", text = "ferma" });
        GameMessage.instance.ShowPopUp(new GameMessage.PopUp { title = "", text = "ferma" });
        GameMessage.instance.ShowPopUp(new GameMessage.PopUp { title = "a", text = "" });
        Assert.Equal(new[] { "Farm", "Farm" }, MapScene.PopUps());
        Transform[] shown = Object.FindObjectsOfType<WindowPage>().Where(w => w.name == "PopUp(Clone)").Select(w => w.transform.Find("Win/win/ScrollView/Viewport/Content/title")).ToArray();
        // The title row shows only when a title is given: "Village" for the first popup, hidden
        // for the second.
        Assert.True(shown[0].gameObject.activeSelf);
        Assert.Equal("Village", shown[0].Find("text").GetComponent<Text>().text);
        Assert.False(shown[1].gameObject.activeSelf);
    }
}
