/*
 * Drives the offline map scene through MainScript start-up and its page switching, checking the
 * state left on scene objects after each step. Each test rebuilds the scene with MapScene.Build
 * and then advances it with MapScene.Begin or PlayerLoop frames, so tuning and prefs written
 * between those two calls are what start-up reads. The static helpers read the orbit camera, which
 * pages in the page array are active, and the tab sprites that mark the selected pause tab.
 */
using PELLANOR.VehiclePhysics;
using Photon.Pun;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// offline (MainScript Awake/Init/Start), map pages
public class MapSessionTests
{
    /// <summary>
    /// Looked up on each use, so it always reads the camera of the scene built by the current test.
    /// </summary>
    static TBOrbit Orbit => MapScene.Main.transform.Find("Cameras/Vehicle Camera Drag").GetComponent<TBOrbit>();

    /// <summary>
    /// Asserts that exactly the listed indexes are active and every other page is inactive; with no
    /// indexes given, every page must be hidden.
    /// </summary>
    static void Shown(GameObject[] pages, params int[] on)
    {
        for (int i = 0; i < pages.Length; i++)
        {
            Assert.Equal(System.Array.IndexOf(on, i) >= 0, pages[i].activeSelf);
        }
    }

    /// <summary>
    /// Reads a public GameObject field of MainScript by name through reflection and returns its
    /// Image sprite name; the tests expect "1" on the selected tab and "0" on the others.
    /// </summary>
    static string Tab(MainScript ms, string field) => ((GameObject)typeof(MainScript).GetField(field).GetValue(ms)).GetComponent<Image>().sprite.name;

    [Fact]
    public void OfflineSessionPlacesSavedCarOnLastFreeSpawnPoint()
    {
        MapScene.Build();
        // Lift 2 is what later puts the body at a local height of 0.04, and pressure 1 is what
        // makes BtnPressure appear.
        DB.Tuning.Set("lift", 2);
        DB.Tuning.Set("pressure", 1);
        Transform points = GameObject.Find("StartPoints").transform;
        // Marking child 1 occupied leaves the car to be placed on child 2 once the preloader ends.
        points.GetChild(1).GetComponent<SpawnTrigger>().isEmpty = false;
        PlayerLoop.Frame();

        GameObject car = MainScript.car;
        Assert.Equal("Car1(Clone)", car.name);
        Assert.Equal(0.04f, car.transform.Find("Body").localPosition.y, 3);
        Assert.Same(car.GetComponent<VehicleController>(), MapScene.Main.GetComponent<DesktopInputManager>().vehicleController);
        Assert.Same(car.transform, Orbit.target);
        Assert.True(MapScene.Ui("Preloader").activeSelf);
        // While the preloader is up the car is frozen in place; the constraints are released
        // together with the placement after about two seconds.
        Assert.Equal(RigidbodyConstraints.FreezeAll, car.GetComponent<Rigidbody>().constraints);
        Assert.True(MapScene.Ui("FirstStart").activeSelf);
        // A fresh prefs store starts the run counter, so one start-up reads back as 1.
        Assert.Equal(1, (int)PrefsJSON.GetInt("others", "count_run"));
        Assert.True(MapScene.Ui("MainUI/BtnPressure").activeSelf);
        Assert.NotNull(MainScript.settings);
        Assert.NotNull(car.transform.Find("ParticleVisuals/RR").GetComponent<WheelSplash>().wc);
        MapScene.Ui("MainUI/MiniMap/Button_ZoomIN").GetComponent<Button>().onClick.Invoke();
        MapScene.Ui("MainUI/MiniMap/Button_BigMap").GetComponent<Button>().onClick.Invoke();
        Assert.Equal(80f, GameObject.Find("MiniMap Camera").GetComponent<SimpleMiniMapSystem.MiniMapCamera>().zoom);
        Assert.True(GameObject.Find("BigMap Camera").GetComponent<SimpleMiniMapSystem.BigMapCamera>().isOpen);

        // Just past the two-second preloader, so the placement, the shutdown of every spawn
        // trigger and the release of constraints have all happened.
        PlayerLoop.RunSeconds(2.1f);
        Assert.False(MapScene.Ui("Preloader").activeSelf);
        Assert.Equal(points.GetChild(2).position, car.transform.position);
        Assert.All(points.GetComponentsInChildren<SpawnTrigger>(), t => Assert.False(t.enabled));
        Assert.Equal(RigidbodyConstraints.None, car.GetComponent<Rigidbody>().constraints);
        Assert.True(MapScene.Ui("Disconnect").activeSelf);
        // Hiding the offline notice by hand and waiting two more seconds checks that nothing shows
        // it again.
        MapScene.Ui("Disconnect").SetActive(false);
        PlayerLoop.RunSeconds(2);
        Assert.False(MapScene.Ui("Disconnect").activeSelf);
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void FirstStartWindowOnlyOnFirstSixRunsAndPressureButtonOnlyWithTuning()
    {
        MapScene.Build();
        // The stored counter 5 still opens the window, and no pressure tuning is set here, so the
        // pressure button stays hidden.
        PrefsJSON.Set("others", "count_run", "5");
        MapScene.Begin();
        Assert.True(MapScene.Ui("FirstStart").activeSelf);
        Assert.False(MapScene.Ui("MainUI/BtnPressure").activeSelf);

        MapScene.Build();
        // At 6 the window stays closed, and the counter reads back unchanged as 6.
        PrefsJSON.Set("others", "count_run", "6");
        MapScene.Begin();
        Assert.False(MapScene.Ui("FirstStart").activeSelf);
        Assert.Equal(6, (int)PrefsJSON.GetInt("others", "count_run"));
    }

    [Fact]
    public void PagesOpenTheirWindowsAndCloseBackToMain()
    {
        MainScript ms = MapScene.Build();
        MapScene.Begin();
        GameObject[] pages = ms.Pages;
        Button respawn = pages[1].transform.Find("RespawnMission").GetComponent<Button>();

        ms.OpenPage("pause");
        Shown(pages, 0, 1);
        Assert.False(Orbit.isActive);
        Assert.Equal(new[] { "1", "0", "0" }, new[] { Tab(ms, "pauseMainBtn"), Tab(ms, "pauseControlBtn"), Tab(ms, "pauseVolumeBtn") });
        Assert.False(respawn.interactable);
        // The respawn button follows Mission.isMission when the pause page opens, so the page is
        // opened again after the flag changes.
        ms.GetComponent<Mission>().isMission = true;
        ms.OpenPage("pause");
        Assert.True(respawn.interactable);
        // Closing the pause page keeps page 0 and leaves the orbit camera off; only opening "main"
        // or closing the map page turns it back on, as the later steps check.
        ms.ClosePage(pages[1]);
        Shown(pages, 0);
        Assert.False(Orbit.isActive);

        ms.OpenPage("pause_control");
        Shown(pages, 0, 2);
        Assert.Equal("1", Tab(ms, "pauseControlBtn"));
        ms.OpenPage("pause_volume");
        Shown(pages, 0, 3);
        Assert.Equal(new[] { "0", "0", "1" }, new[] { Tab(ms, "pauseMainBtn"), Tab(ms, "pauseControlBtn"), Tab(ms, "pauseVolumeBtn") });
        ms.HideAllPage();
        Shown(pages, 0);

        // The settings page hides the whole page array and instead shows the parent of
        // MainScript.settings, which opening "main" hides again.
        ms.OpenPage("settings");
        Shown(pages);
        Assert.True(MainScript.settings.transform.parent.gameObject.activeSelf);
        ms.OpenPage("main");
        Assert.False(MainScript.settings.transform.parent.gameObject.activeSelf);
        Assert.True(Orbit.isActive);

        ms.OpenPage("minimap");
        Shown(pages, 4);
        Assert.False(Orbit.isActive);
        Assert.Equal("Name", MapScene.Ui("MapPage/Scroll/Viewport/Content").transform.GetChild(0).Find("name").GetComponent<Text>().text);
        ms.ClosePage(pages[4]);
        Shown(pages);
        Assert.True(Orbit.isActive);

        // A connected room named "Forest" gives the chat page a room name and a player list to
        // fill in.
        PhotonNetwork.NickName = "Driver";
        PhotonNetwork.ConnectUsingSettings();
        PhotonNetwork.CreateRoom("Forest");
        ms.OpenPage("chat");
        Shown(pages, 5);
        Assert.Contains("'Forest'", MapScene.Ui("ChatPage/RoomName").GetComponent<Text>().text);
        Assert.Equal("Driver", MapScene.Ui("ChatPage/Players").transform.GetChild(0).Find("name").GetComponent<Text>().text);

        // Quitting also disconnects, and the garage request stores the target scene name before
        // the LoadLevel scene is active on the next frame.
        ms.OpenPage("quit");
        Assert.True(Application.quitRequested);
        Assert.False(PhotonNetwork.IsConnected);
        ms.OpenPage("garage");
        PlayerLoop.Frame();
        Assert.Equal("Garage", PlayerPrefs.GetString("loadlevel"));
        Assert.Equal("LoadLevel", SceneManager.GetActiveScene().name);
    }
}
