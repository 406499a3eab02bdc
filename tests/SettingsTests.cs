/*
 * Checks that the Settings screen applies and saves options. A garage or map scene is built, the
 * flat defaults plus per-test overrides are written to the "settings" prefs, and the settings
 * canvas prefab is filled with CounterState controls before the scene starts. The tests then drive
 * Settings and CounterState methods and read the results in three places: engine globals such as
 * Camera.main.farClipPlane, QualitySettings.antiAliasing, RenderSettings.fog and
 * AudioListener.volume, the active state of icon arrays, and the stored prefs strings. The canvas
 * field is set by InGarage or OnMap, and the S, On, C and Selected helpers depend on it.
 */
using System.Linq;
using PELLANOR.VehiclePhysics;
using Photon.Pun;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using P = CounterState.paramSettings;

// Settings, CounterState, MusicPlayer volumes, control and gearbox, steering sensitivity, language
public class SettingsTests
{
    /// <summary>
    /// Flat key/value pairs read two at a time by Store. Per-test pairs are stored after these, so
    /// they overwrite them.
    /// </summary>
    static readonly string[] Defaults = { "control", "0", "gearbox", "0", "volume", "true", "volume_music", "true",
        "volume_player", "true", "quality_pack", "1", "texture", "4", "grass", "2", "far", "2", "aliasing", "2",
        "shadow", "0", "particle", "1", "postprocessing", "0", "resolution_screen", "2", "show_fog", "1",
        "water", "1", "show_fps", "0", "language", "1", "sens_steer", "0.5" };
    GameObject canvas;
    AudioSource music;

    static string Pref(string key) => PrefsJSON.GetString("settings", key);

    /// <summary>
    /// kv must have an even length, or kv[i + 1] throws. Values go through ToString, so a bool
    /// false is stored as "False".
    /// </summary>
    static void Store(params object[] kv)
    {
        for (int i = 0; i < kv.Length; i += 2)
        {
            PrefsJSON.Set("settings", kv[i].ToString(), kv[i + 1].ToString());
        }
    }

    /// <summary>
    /// The array order is the order in which On concatenates the icon states, so the icon with
    /// index 0 gives the first character.
    /// </summary>
    static GameObject[] Icons(Transform parent, string name, int n) => Enumerable.Range(0, n).Select(i =>
    {
        GameObject icon = GarageScene.Node(parent.gameObject, "icons/" + name + i);
        icon.SetActive(false);
        return icon;
    }).ToArray();

    // The settings canvas prefab as saved: inactive, both graphics pages with their controls (the second
    // page hidden), the preset highlights.
    static void Fill(GameObject prefab)
    {
        prefab.SetActive(false);
        Transform s = prefab.transform.GetChild(0);
        GameObject page1 = s.Find("win/GraphicsWin/ScrollView/Viewport/Content").gameObject, page2 = s.Find("win/GraphicsNewWin/ScrollView/Viewport/Content").gameObject;
        // Controls whose enum value comes before particle go to the first page and the rest to the
        // second, which depends on the declaration order of paramSettings.
        foreach (P t in new[] { P.texture, P.grass, P.far, P.aliasing, P.shadow, P.particle, P.postprocessing, P.resolution_screen, P.show_fog, P.water, P.show_fps, P.language, P.sens_steer })
        {
            GameObject control = GarageScene.Node(t < P.particle ? page1 : page2, t.ToString());
            GarageScene.Node(control, "btns");
            // sens_steer gets no buttons. Every other control gets buttons 0 to 3, each with a
            // "selected" child that Selected reads.
            for (int i = 0; t != P.sens_steer && i < 4; i++)
            {
                GarageScene.Node(control, "btns/" + i + "/selected");
            }
            CounterState c = control.AddComponent<CounterState>();
            c.typeSettings = t;
            World.Set(c, "startOn", true);
        }
        GarageScene.Node(page2, "sens_steer/Slider").AddComponent<Slider>();
        // Hiding the second page keeps the sens_steer slider unloaded until a test shows that
        // page.
        s.Find("win/GraphicsNewWin").gameObject.SetActive(false);
        World.Set(s.GetComponent<Settings>(), "selectedPackGraphics", Icons(s, "pack", 4));
    }

    Garage InGarage(params object[] prefs)
    {
        GarageScene.NewLaunch();
        // Starts the prefs from an empty tree, then defaults, then overrides.
        PrefsJSON.EncodeText(new JSONClass());
        Store(Defaults);
        Store(prefs);
        foreach (string key in GarageStartTests.Upgrades.Append("firststart10"))
        {
            PlayerPrefs.SetInt(key, 1);
        }
        Garage garage = GarageScene.Build();
        // Fill has to run after Build, which provides the prefab reference, and before the Frame,
        // so that the canvas created at start contains the controls.
        Fill(World.Get<GameObject>(garage, "prefabCanvasSettings"));
        GarageScene.Node(GameObject.Find("Canvas"), "FPSCounter").SetActive(false);
        // The clip holds 44100 samples at 44100 Hz, one second, and loops so that isPlaying stays
        // true.
        music = World.Add<AudioSource>("MusicPlayer", a => { a.loop = true; a.clip = AudioClip.Create("m", 44100, 1, 44100, false); });
        World.Add<MusicPlayer>(music.gameObject);
        PlayerLoop.Frame();
        // Settings' parent is the instantiated canvas, which every helper below reads from.
        canvas = Garage.settings.transform.parent.gameObject;
        return garage;
    }

    ControlUI OnMap(params object[] prefs)
    {
        MainScript main = MapScene.Build();
        // Prefs are written after MapScene.Build but before Begin, which is when the map reads
        // them.
        Store(Defaults);
        Store(prefs);
        Fill(World.Get<GameObject>(main, "prefabCanvasSettings"));
        GameObject camera = MapScene.Child(MapScene.Main, "Cameras/Vehicle Camera");
        // The tag makes Camera.main resolve. Both cameras need Camera components, because both far
        // clip planes are checked.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        MapScene.Child(MapScene.Main, "Cameras/Hood Camera").AddComponent<Camera>();
        new GameObject("Terrain").AddComponent<Terrain>();
        MapScene.Begin();
        canvas = MainScript.settings.transform.parent.gameObject;
        return MapScene.Main.GetComponent<ControlUI>();
    }

    Settings S => canvas.transform.GetChild(0).GetComponent<Settings>();

    /// <summary>
    /// Concatenates the activeSelf flags of a named GameObject[] field on Settings, for example
    /// "001" when only the third of three icons is active.
    /// </summary>
    string On(string field) => string.Concat(World.Get<GameObject[]>(S, field).Select(i => i.activeSelf ? "1" : "0"));

    /// <summary>
    /// Includes inactive objects, because the second page and its controls start hidden.
    /// </summary>
    CounterState C(P t) => canvas.GetComponentsInChildren<CounterState>(true).First(c => c.typeSettings == t);

    bool Selected(P t, int i) => C(t).transform.Find("btns/" + i + "/selected").gameObject.activeSelf;

    [Fact]
    public void GarageStartLoadsControlsAndAppliesStoredPreset()
    {
        // control 2 lights the third icon, gearbox 1 the second, and volume false gives listener
        // volume 0. Music still plays because volume_music keeps its default of true.
        InGarage("control", 2, "gearbox", 1, "volume", false, "show_fps", 1, "quality_pack", 2);

        Assert.Equal("001", On("controlActiveIcon"));
        Assert.Equal("01", On("gearActiveIcon"));
        Assert.Equal((0f, "10"), (AudioListener.volume, On("selectedAllVolume")));
        Assert.True(music.isPlaying);
        Assert.Equal("0010", On("selectedPackGraphics"));
        Assert.Equal(2, C(P.texture).currState);
        Assert.True(Selected(P.texture, 2) && !Selected(P.texture, 1));
        Assert.Equal(2, C(P.resolution_screen).currState);
        Assert.Equal(80f, Camera.main.farClipPlane);
        Assert.Equal(2, QualitySettings.antiAliasing);
        Assert.Equal(1, Settings.qualityGrass);
        Assert.False(RenderSettings.fog);
        Assert.True(GameObject.Find("Canvas").transform.Find("FPSCounter").gameObject.activeSelf);
        // Applying preset 2 rewrites aliasing and postprocessing prefs to "1", replacing the
        // default of "2" for aliasing.
        Assert.Equal(("1", "2", "1"), (Pref("aliasing"), Pref("quality_pack"), Pref("postprocessing")));

        // The redirect methods store the enum values and move the icon highlights straight away.
        S.RedirectChangeControl((int)ControlUI.ControlType.Arrow);
        S.RedirectChangeGearBox((int)ControlUI.GearBoxType.Auto);
        Assert.Equal(("0", "0"), (Pref("control"), Pref("gearbox")));
        Assert.Equal(("100", "10"), (On("controlActiveIcon"), On("gearActiveIcon")));
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void MapStartHandsControlsToControlUIAndAppliesMapOnlySettings()
    {
        // On the map, fog is on and both cameras get the far distance of 80. The terrain's detail
        // density and distance follow preset 2.
        ControlUI ui = OnMap("control", 1, "gearbox", 0, "quality_pack", 2);

        Assert.Same(S, MainScript.settings);
        Assert.Equal(ControlUI.ControlType.SteerWheel, ui.controlType);
        Assert.False(ui.steerArrow.activeSelf);
        Assert.Equal("010", On("controlActiveIcon"));
        Assert.Equal(Transmission.TransmissionType.Automatic, MainScript.car.GetComponent<VehicleController>().transmission.transmissionType);
        Assert.True(RenderSettings.fog);
        Camera[] cameras = MapScene.Main.transform.Find("Cameras").GetComponentsInChildren<Camera>();
        Assert.Equal(new[] { 80f, 80f }, cameras.Select(c => c.farClipPlane));
        Terrain terrain = GameObject.Find("Terrain").GetComponent<Terrain>();
        Assert.Equal((0.4f, 26f), (terrain.detailObjectDensity, terrain.detailObjectDistance));
        Assert.Equal("01", On("selectedMusicVolume"));

        TBOrbit orbit = MapScene.Main.transform.Find("Cameras/Vehicle Camera Drag").GetComponent<TBOrbit>();
        // SaveSettings turns the orbit camera back on.
        orbit.isActive = false;
        S.SaveSettings();
        Assert.True(orbit.isActive);

        // On the map the redirects also reach ControlUI and the car's transmission: GearHand gives
        // Manual and is stored as "1".
        S.RedirectChangeControl((int)ControlUI.ControlType.Arrow);
        S.RedirectChangeGearBox((int)ControlUI.GearBoxType.GearHand);
        Assert.Equal(ControlUI.ControlType.Arrow, ui.controlType);
        Assert.Equal("100", On("controlActiveIcon"));
        Assert.Equal(Transmission.TransmissionType.Manual, MainScript.car.GetComponent<VehicleController>().transmission.transmissionType);
        Assert.Equal(("0", "1"), (Pref("control"), Pref("gearbox")));
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void ArrowsStepPresetsDownToZeroAndPresetThreeIsNotSaved()
    {
        InGarage("quality_pack", 0);
        // Stepping up from preset 0 gives 1, with far 1 and a far clip of 65.
        S.ChangeQualityPack(true);
        Assert.Equal(("1", "1"), (Pref("quality_pack"), Pref("far")));
        Assert.Equal(65f, Camera.main.farClipPlane);

        // A third step reaches preset 3, whose controls show aliasing and postprocessing 2. The
        // stored pack stays "2", and no preset icon is lit.
        S.ChangeQualityPack(true);
        S.ChangeQualityPack(true);
        Assert.Equal((2, 2), (C(P.aliasing).currState, C(P.postprocessing).currState));
        Assert.Equal(("2", "1"), (Pref("quality_pack"), Pref("aliasing")));
        Assert.Equal(2, QualitySettings.antiAliasing);
        Assert.Equal("0000", On("selectedPackGraphics"));

        // Stepping back down returns to preset 2 and rewrites its values to "1".
        S.ChangeQualityPack(false);
        Assert.Equal("0010", On("selectedPackGraphics"));
        Assert.Equal(("2", "1", "1"), (Pref("quality_pack"), Pref("aliasing"), Pref("postprocessing")));

        // Three steps down from 2 stop at 0, giving far clip 50 and no antialiasing. Language is
        // left at 1, and the 800x600 resolution set here is replaced by the one preset 0 applies.
        Screen.SetResolution(800, 600, true);
        for (int i = 0; i < 3; i++)
        {
            S.ChangeQualityPack(false);
        }
        Assert.Equal(("0", "0"), (Pref("quality_pack"), Pref("far")));
        Assert.Equal(1, C(P.language).currState);
        Assert.Equal((1477, 831), (Screen.width, Screen.height));
        Assert.Equal((50f, 0), (Camera.main.farClipPlane, QualitySettings.antiAliasing));
    }

    [Fact]
    public void ShadowSettingTurnsTheCarShadowsOffAndOn()
    {
        InGarage();
        Renderer body = Garage.car.GetComponent<CarInfo>().meshRenderer[0];
        // ChangeStateBtn alone changes nothing on the car. The shadow mode of the first mesh
        // renderer updates only on SaveSettings.
        C(P.shadow).ChangeStateBtn(0);
        S.SaveSettings();
        Assert.Equal(ShadowCastingMode.Off, body.shadowCastingMode);
        C(P.shadow).ChangeStateBtn(1);
        S.SaveSettings();
        Assert.Equal(ShadowCastingMode.On, body.shadowCastingMode);
    }

    [Fact]
    public void CustomStateIsSavedAs777AndKeptWhenSettingsOpen()
    {
        Garage garage = InGarage("quality_pack", 2);
        // Picking a button that does not match the preset clears the preset highlight.
        C(P.texture).ChangeStateBtn(0);
        Assert.True(Selected(P.texture, 0) && !Selected(P.texture, 2));
        Assert.Equal("0000", On("selectedPackGraphics"));

        // ResetSettings restores the controls from the stored preset, so texture goes back to 2.
        S.ResetSettings();
        Assert.Equal(2, C(P.texture).currState);
        C(P.texture).ChangeStateBtn(0);
        C(P.far).ChangeStateBtn(1);
        // A mix that matches no preset is stored with quality_pack "777" alongside each control's
        // own value, and far 1 still gives 65.
        S.SaveSettings();
        Assert.Equal(("777", "0", "1"), (Pref("quality_pack"), Pref("texture"), Pref("far")));
        Assert.Equal(65f, Camera.main.farClipPlane);

        // The unsaved change to far is discarded when the settings reopen, which reload the saved
        // states 0 and 1 and keep "777".
        C(P.far).ChangeState(2);
        garage.OpenSettings();
        PlayerLoop.Frame();
        Assert.Equal((0, 1), (C(P.texture).currState, C(P.far).currState));
        Assert.Equal("777", Pref("quality_pack"));
        C(P.far).ChangeState(2);
        C(P.far).ChangeState(-1);
        Assert.Equal(1, C(P.far).currState);
    }

    [Fact]
    public void VolumeButtonsSwitchListenerMusicAndRoomPlayers()
    {
        InGarage();
        // The all-volume buttons set AudioListener.volume to 0 or 1. The music button stops or
        // restarts the looping source and stores "False" through ToString.
        S.ChangeAllVolumeBtm(false);
        Assert.Equal((0f, "10"), (AudioListener.volume, On("selectedAllVolume")));
        S.ChangeAllVolumeBtm(true);
        Assert.Equal((1f, "01"), (AudioListener.volume, On("selectedAllVolume")));
        S.ChangeMusicVolumeBtm(false);
        Assert.Equal((false, "10", "False"), (music.isPlaying, On("selectedMusicVolume"), Pref("volume_music")));
        S.ChangeMusicVolumeBtm(true);
        Assert.True(music.isPlaying);

        OnMap();
        // A room with one remote player whose Audio/AudioPlayer source is what the player-volume
        // button disables and re-enables.
        PhotonNetwork.ConnectUsingSettings();
        PhotonNetwork.CreateRoom("r");
        var remote = PhotonNetwork.AddRemotePlayer("Bob", "u2");
        World.Path("Player#" + PhotonNetwork.LocalPlayer.ActorNumber);
        AudioSource voice = World.Add<AudioSource>("Player#" + remote.ActorNumber + "/Audio/AudioPlayer");
        S.ChangePlayerVolumeBtm(false);
        Assert.Equal((false, "10", "False"), (voice.enabled, On("selectedPlayerVolume"), Pref("volume_player")));
        S.ChangePlayerVolumeBtm(true);
        Assert.Equal((true, "01"), (voice.enabled, On("selectedPlayerVolume")));
        S.ChangeMusicVolumeBtm(false);
        Assert.Equal("10", On("selectedMusicVolume"));
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void SteeringSliderLoadsWhenShownAndSavesClamped()
    {
        // Garage start leaves speedSteer at 1.5, because the slider's page is hidden.
        ControlUI.speedSteer = 1.5f;
        Garage garage = InGarage("sens_steer", 0.8);
        Assert.Equal(1.5f, ControlUI.speedSteer);

        garage.OpenSettings();
        canvas.transform.Find("Settings/win/GraphicsNewWin").gameObject.SetActive(true);
        // Once the page is shown and a frame runs, the slider loads 0.8 and speedSteer becomes 0.8
        // × 3 = 2.4.
        PlayerLoop.Frame();
        Slider slider = C(P.sens_steer).transform.Find("Slider").GetComponent<Slider>();
        Assert.Equal(0.8f, slider.value, 3);
        Assert.Equal(2.4f, ControlUI.speedSteer, 3);

        // 1.7 is saved clamped to 1, and speedSteer becomes 1 × 3 = 3.
        slider.value = 1.7f;
        S.SaveSettings();
        Assert.Equal(("1", 3f), (Pref("sens_steer"), ControlUI.speedSteer));
    }

    [Fact]
    public void ReloadLanguageSavesAndRestartsFirstScene()
    {
        InGarage();
        // Writes the language to both PlayerPrefs "Lang" and the settings prefs. The next frame
        // loads StartFirstScene.
        S.ReloadLanguage(0);
        Assert.Equal((0, "0"), (PlayerPrefs.GetInt("Lang"), Pref("language")));
        PlayerLoop.Frame();
        Assert.Equal("StartFirstScene", SceneManager.GetActiveScene().name);
    }
}
