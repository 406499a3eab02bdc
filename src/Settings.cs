/*
 * Loads, applies and saves the game's graphics, audio, control and language settings, and drives
 * the settings window's pages and selection markers. Each Change method takes a state index and an
 * action: "load" replaces the index with the value stored in PrefsJSON, "save" writes the given
 * index, and the default "view" only applies it. Graphics values live in CounterState widgets
 * gathered from two graphics pages. ChangeQualityPack writes preset indices into those widgets,
 * and SaveSettings reads every widget back, storing and applying each value through its matching
 * Change method. Start must run first, because it caches the native resolution and registers this
 * component with Garage or MainScript depending on the scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using Photon;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Assets.Scripts.Code;
using UnityEngine.SceneManagement;

public class Settings : MonoBehaviour
{
    /// <summary>
    /// Markers for the preset buttons. ChangeQualityPack and ChangeCustomQPack index them directly,
    /// so any non-empty array must hold every index those methods touch.
    /// </summary>
    [SerializeField] private GameObject[] selectedPackGraphics = null;
    /// <summary>
    /// Static so other code can read the chosen level without a reference to this component; -1
    /// until ChangeParticle runs.
    /// </summary>
    public static int qualityParticle = -1;
    /// <summary>
    /// Static copy of the last grass level passed to ChangeGrass; -1 until it first runs.
    /// </summary>
    public static int qualityGrass = -1;
    public const bool log = true;
    /// <summary>
    /// Static, so the first value read survives scene loads and every scale step in
    /// ChangeResolutionScreen divides the same base size.
    /// </summary>
    private static int resolutionWidth;
    private static int resolutionHeight;
    /// <summary>
    /// Index of the active quality preset. It is -1 until ChangeQualityPack accepts a value, and
    /// SaveSettings writes it as "quality_pack".
    /// </summary>
    private int statePack = -1;
    /// <summary>
    /// Paired by index with mainPages; OpenPage loops over mainPages.Length, so this array must be
    /// at least that long.
    /// </summary>
    [SerializeField] private GameObject[] mainBtns = null;
    [SerializeField] private WindowPage[] mainPages;
    [SerializeField] private GameObject[] selectedAllVolume = null;
    [SerializeField] private GameObject[] selectedMusicVolume = null;
    [SerializeField] private GameObject[] selectedPlayerVolume = null;
    /// <summary>
    /// Filled lazily by the counterState property; stays null until the first access.
    /// </summary>
    private CounterState[] counterStateCache;
    public GameObject[] controlActiveIcon, gearActiveIcon;
    /// <summary>
    /// Lets other code rerun the full load sequence of Start on demand.
    /// </summary>
    public void Init() => Start();
    void Start()
    {
        // Zero means nothing has been captured yet. Later calls keep the first resolution, so a
        // scaled-down screen is never taken as the new base.
        if (resolutionWidth == 0)
        {
            resolutionWidth = Screen.currentResolution.width;
            resolutionHeight = Screen.currentResolution.height;
        }
        // Each widget loads its stored value before anything reads currState, including the
        // SaveSettings call that ChangeQualityPack can trigger below.
        ResetSettings();
        if (SceneManager.GetActiveScene().name == "Garage")
        {
            Garage.settings = this;
            int cntrl = PrefsJSON.GetInt("settings", "control");
            // The fixed bound of 3 means controlActiveIcon needs at least three entries; only the
            // icon whose index equals the stored value is switched on.
            for (int i = 0; i < 3; i++)
            {
                if (cntrl == i)
                {
                    controlActiveIcon[i].SetActive(true);
                }
                else
                {
                    controlActiveIcon[i].SetActive(false);
                }
            }
            int gear = PrefsJSON.GetInt("settings", "gearbox");
            for (int i = 0; i < gearActiveIcon.Length; i++)
            {
                if (gear == i)
                {
                    gearActiveIcon[i].SetActive(true);
                }
                else
                {
                    gearActiveIcon[i].SetActive(false);
                }
            }
        }
        else
        {
            // Outside the Garage, control and gearbox are applied through the ControlUI on the
            // object named "MAIN", which must exist or these lookups throw.
            MainScript.settings = this;
            GameObject.Find("MAIN").GetComponent<ControlUI>().ChangeControl(PrefsJSON.GetInt("settings", "control"));
            GameObject.Find("MAIN").GetComponent<ControlUI>().ChangeGearBox(PrefsJSON.GetInt("settings", "gearbox"));
        }
        // Passing false re-applies the stored volume flags without overwriting them.
        ChangeAllVolume(false);
        ChangeMusicVolume(false);
        ChangePlayerVolume(false);
        // For a stored preset of 0 to 2, the preset is written into the widgets and saved again.
        // Any other stored value (for example 777 after ChangeCustomQPack followed by
        // SaveSettings) fails the range check, so the individually loaded widget values stand.
        ChangeQualityPack(PrefsJSON.GetInt("settings", "quality_pack"));
        // -777 is a placeholder only; the "load" action overwrites it with the stored value before
        // use.
        ChangeShowFPS(-777, "load");
        ChangeLanguage(-777, "load");
    }
    /// <summary>
    /// Collects every CounterState, including inactive ones, from the content of both graphics
    /// pages. The fixed path is walked with Transform.Find, so a renamed or missing node returns
    /// null and the next Find throws. The array is built once, so widgets added later are not seen.
    /// </summary>
    private CounterState[] counterState
    {
        get
        {
            if (counterStateCache == null)
            {
                var graphicsPage1 = gameObject.transform.Find("win").Find("GraphicsWin").Find("ScrollView").Find("Viewport").Find("Content").GetComponentsInChildren<CounterState>(true);
                var graphicsPage2 = gameObject.transform.Find("win").Find("GraphicsNewWin").Find("ScrollView").Find("Viewport").Find("Content").GetComponentsInChildren<CounterState>(true);
                counterStateCache = graphicsPage1.Concat(graphicsPage2).ToArray();
            }
            return counterStateCache;
        }
    }
    /// <summary>
    /// Hides every page and its button first, so at most one page is open afterwards. An unknown
    /// name leaves all of them hidden.
    /// </summary>
    public void OpenPage(string pageName)
    {
        for (int i = 0; i < mainPages.Length; ++i)
        {
            mainPages[i].gameObject.SetActive(false);
            mainBtns[i].SetActive(false);
        }
        // The page order is fixed: graphics 0, volume 1, control 2, others 3.
        switch (pageName)
        {
            case "graphics":
                mainPages[0].EnableWin();
                mainBtns[0].SetActive(true);
                break;
            case "volume":
                mainPages[1].EnableWin();
                mainBtns[1].SetActive(true);
                break;
            case "control":
                mainPages[2].EnableWin();
                mainBtns[2].SetActive(true);
                break;
            case "others":
                mainPages[3].EnableWin();
                mainBtns[3].SetActive(true);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Reads each widget's currState and routes it through the matching Change method with "save",
    /// which stores the value and applies it in one step. A widget of a type not listed here is not
    /// saved.
    /// </summary>
    public void SaveSettings()
    {
        for (int i = 0; i < counterState.Length; i++)
        {
            if (counterState[i].typeSettings == CounterState.paramSettings.texture)
            {
                ChangeTexture(counterState[i].currState, "save");
            }
            if (counterState[i].typeSettings == CounterState.paramSettings.grass)
            {
                ChangeGrass(counterState[i].currState, "save");
            }
            if (counterState[i].typeSettings == CounterState.paramSettings.far)
            {
                ChangeFar(counterState[i].currState, "save");
            }
            if (counterState[i].typeSettings == CounterState.paramSettings.aliasing)
            {
                ChangeAntialiasing(counterState[i].currState, "save");
            }
            if (counterState[i].typeSettings == CounterState.paramSettings.shadow)
            {
                ChangeShadow(counterState[i].currState, "save");
            }
            if (counterState[i].typeSettings == CounterState.paramSettings.particle)
            {
                ChangeParticle(counterState[i].currState, "save");
            }
            if (counterState[i].typeSettings == CounterState.paramSettings.postprocessing)
            {
                ChangePostprocessing(counterState[i].currState, "save");
            }
            if (counterState[i].typeSettings == CounterState.paramSettings.resolution_screen)
            {
                ChangeResolutionScreen(counterState[i].currState, "save");
            }
            if (counterState[i].typeSettings == CounterState.paramSettings.show_fog)
            {
                ChangeFOG(counterState[i].currState, "save");
            }
            if (counterState[i].typeSettings == CounterState.paramSettings.water)
            {
                ChangeWater(counterState[i].currState, "save");
            }
            if (counterState[i].typeSettings == CounterState.paramSettings.show_fps)
            {
                ChangeShowFPS(counterState[i].currState, "save");
            }
            // Steering sensitivity has no Change method here; the widget stores its own value.
            if (counterState[i].typeSettings == CounterState.paramSettings.sens_steer)
            {
                counterState[i].Save();
            }
        }
        // Stored after the loop, so the preset index always reflects statePack at the moment of
        // saving, including 777 after ChangeCustomQPack.
        PrefsJSON.Set("settings", "quality_pack", statePack.ToString());

        // The hand camera is disabled only in gameplay scenes, where the "MAIN" object with
        // ControlUI is expected.
        if (SceneManager.GetActiveScene().name != "Garage")
        {
            GameObject.Find("MAIN").GetComponent<ControlUI>().DisableHandCam(true);
        }
    }
    /// <summary>
    /// Discards unsaved widget edits by making each widget reload its stored value.
    /// </summary>
    public void ResetSettings()
    {
        for (int i = 0; i < counterState.Length; i++)
        {
            counterState[i].LoadState();
        }
    }
    /// <summary>
    /// Button entry point. It stores the new flag, then applies it through the same path used at
    /// load.
    /// </summary>
    public void ChangeAllVolumeBtm(bool state) => ChangeAllVolume(true, state);
    /// <summary>
    /// With isChange false, nothing is written and the stored flag is just applied. The flag is
    /// stored as bool.ToString() ("True" or "False") and read back with GetBool.
    /// </summary>
    public void ChangeAllVolume(bool isChange, bool state = true)
    {
        if (isChange)
        {
            PrefsJSON.Set("settings", "volume", state.ToString());
        }            
        // Marker index 0 is shown when sound is off and index 1 when it is on; the same pairing
        // holds for the music and player markers.
        if (PrefsJSON.GetBool("settings", "volume"))
        {
            // AudioListener.volume is global, so 0 mutes every source in the scene.
            AudioListener.volume = 1;
            selectedAllVolume[0].SetActive(false);
            selectedAllVolume[1].SetActive(true);
        }
        else
        {
            AudioListener.volume = 0;
            selectedAllVolume[0].SetActive(true);
            selectedAllVolume[1].SetActive(false);
        }
    }
    public void ChangeMusicVolumeBtm(bool state) => ChangeMusicVolume(true, state);
    public void ChangeMusicVolume(bool isChange, bool state = true)
    {
        if (isChange)
        {
            PrefsJSON.Set("settings", "volume_music", state.ToString());
        }            
        // Music is toggled only if a "MusicPlayer" object exists in the scene; the stored flag is
        // saved either way.
        if (GameObject.Find("MusicPlayer")) { 
            GameObject.Find("MusicPlayer").GetComponent<MusicPlayer>().Action(PrefsJSON.GetBool("settings", "volume_music"));
        }
        if (PrefsJSON.GetBool("settings", "volume_music"))
        {
            selectedMusicVolume[0].SetActive(false);
            selectedMusicVolume[1].SetActive(true);
        }
        else
        {
            selectedMusicVolume[0].SetActive(true);
            selectedMusicVolume[1].SetActive(false);
        }
    }
    public void ChangePlayerVolumeBtm(bool state) => ChangePlayerVolume(true, state);
    public void ChangePlayerVolume(bool isChange, bool state = true)
    {
        if (isChange)
        {
            PrefsJSON.Set("settings", "volume_player", state.ToString());
        }            
        if (PrefsJSON.GetBool("settings", "volume_player"))
        {
            // Only the first marker is null-checked, so the second must be assigned whenever the
            // first is.
            if (selectedPlayerVolume[0] != null)
            {
                selectedPlayerVolume[0].SetActive(false);
                selectedPlayerVolume[1].SetActive(true);
            }
            // Applies only to players currently in the Photon room. A player's object is found by
            // name, for example actor number 3 gives "Player#3". Players without a spawned object
            // or an "Audio" child are skipped.
            if (PhotonNetwork.IsConnected && PhotonNetwork.InRoom)
            {
                foreach (KeyValuePair<int, Player> player in PhotonNetwork.CurrentRoom.Players)
                {
                    if (GameObject.Find("Player#" + player.Value.ActorNumber) && GameObject.Find("Player#" + player.Value.ActorNumber).transform.Find("Audio"))
                    {
                        // Only "Audio/AudioPlayer" is checked beyond "Audio"; if that child or its
                        // AudioSource is missing, this line throws.
                        GameObject.Find("Player#" + player.Value.ActorNumber).transform.Find("Audio").Find("AudioPlayer").GetComponent<AudioSource>().enabled = true;
                    }
                }
            }
        }
        else
        {
            if (selectedPlayerVolume[0] != null)
            {
                selectedPlayerVolume[0].SetActive(true);
                selectedPlayerVolume[1].SetActive(false);
            }
            // Same per-player lookup as above, turning each voice source off instead.
            if (PhotonNetwork.IsConnected && PhotonNetwork.InRoom)
            {
                foreach (KeyValuePair<int, Player> player in PhotonNetwork.CurrentRoom.Players)
                {
                    if (GameObject.Find("Player#" + player.Value.ActorNumber) && GameObject.Find("Player#" + player.Value.ActorNumber).transform.Find("Audio"))
                    {
                        GameObject.Find("Player#" + player.Value.ActorNumber).transform.Find("Audio").Find("AudioPlayer").GetComponent<AudioSource>().enabled = false;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Marks the settings as custom. statePack becomes 777, which lies outside the 0 to 4 range of
    /// ChangeQualityPack, so SaveSettings later stores 777 as "quality_pack" and Start will not
    /// overwrite the widgets with a preset. The value is also written under the separate key
    /// "pack".
    /// </summary>
    public void ChangeCustomQPack()
    {
        statePack = 777;
        PrefsJSON.Set("settings", "pack", "777");
        if (selectedPackGraphics.Length > 0)
        {
            selectedPackGraphics[0].SetActive(false);
            selectedPackGraphics[1].SetActive(false);
            selectedPackGraphics[2].SetActive(false);
        }
    }
    public void ChangeQualityPack(int state)
    {
        // Out-of-range indices return before statePack changes, so a rejected call leaves the
        // current preset and the widgets untouched.
        if (state < 0 || state > 4)
        {
            return;
        }
        // Set before SaveSettings runs below, so the stored "quality_pack" matches the preset just
        // applied.
        statePack = state;
        switch (state)
        {
            case 0:
                if (selectedPackGraphics.Length > 0)
                {
                    selectedPackGraphics[0].SetActive(true);
                    selectedPackGraphics[1].SetActive(false);
                    selectedPackGraphics[2].SetActive(false);
                }
                // Pushes the lowest preset into the widgets. For example, texture 1 makes
                // ChangeTexture set masterTextureLimit to 1, far 0 gives a 50-unit clip plane, and
                // resolution 1 divides the base size by 1.3.
                for (int i = 0; i < counterState.Length; i++)
                {
                    if (counterState[i].typeSettings == CounterState.paramSettings.texture)
                    {
                        counterState[i].ChangeState(1);
                    }
                    if (counterState[i].typeSettings == CounterState.paramSettings.grass)
                    {
                        counterState[i].ChangeState(0);
                    }
                    if (counterState[i].typeSettings == CounterState.paramSettings.far)
                    {
                        counterState[i].ChangeState(0);
                    }
                    if (counterState[i].typeSettings == CounterState.paramSettings.aliasing)
                    {
                        counterState[i].ChangeState(0);
                    }
                    if (counterState[i].typeSettings == CounterState.paramSettings.shadow)
                    {
                        counterState[i].ChangeState(0);
                    }
                    if (counterState[i].typeSettings == CounterState.paramSettings.particle)
                    {
                        counterState[i].ChangeState(1);
                    }
                    if (counterState[i].typeSettings == CounterState.paramSettings.postprocessing)
                    {
                        counterState[i].ChangeState(0);
                    }
                    if (counterState[i].typeSettings == CounterState.paramSettings.resolution_screen)
                    {
                        counterState[i].ChangeState(1);
                    }
                    if (counterState[i].typeSettings == CounterState.paramSettings.show_fog)
                    {
                        counterState[i].ChangeState(0);
                    }
                    if (counterState[i].typeSettings == CounterState.paramSettings.water)
                    {
                        counterState[i].ChangeState(0);
                    }
                }
                // SaveSettings reads the widgets' currState back, so the ChangeState calls above
                // must run first for the preset to be stored and applied.
                SaveSettings();
                break;
            case 1:
                if (selectedPackGraphics.Length > 0)
                {
                    selectedPackGraphics[0].SetActive(false);
                    selectedPackGraphics[1].SetActive(true);
                    selectedPackGraphics[2].SetActive(false);
                }
                // Compared with preset 0, this raises texture, grass, draw distance, shadow and
                // resolution. For example, grass 1 gives density 0.4 at 26 units, and resolution 2
                // is the full base size.
                for (int i = 0; i < counterState.Length; i++)
                {
                    if (counterState[i].typeSettings == CounterState.paramSettings.texture)
                    {
                        counterState[i].ChangeState(2);
                    }
                    if (counterState[i].typeSettings == CounterState.paramSettings.grass)
                    {
                        counterState[i].ChangeState(1);
                    }
                    if (counterState[i].typeSettings == CounterState.paramSettings.far)
                    {
                        counterState[i].ChangeState(1);
                    }
                    if (counterState[i].typeSettings == CounterState.paramSettings.aliasing)
                    {
                        counterState[i].ChangeState(0);
                    }
                    if (counterState[i].typeSettings == CounterState.paramSettings.shadow)
                    {
                        counterState[i].ChangeState(1);
                    }
                    if (counterState[i].typeSettings == CounterState.paramSettings.particle)
                    {
                        counterState[i].ChangeState(1);
                    }
                    if (counterState[i].typeSettings == CounterState.paramSettings.postprocessing)
                    {
                        counterState[i].ChangeState(0);
                    }
                    if (counterState[i].typeSettings == CounterState.paramSettings.resolution_screen)
                    {
                        counterState[i].ChangeState(2);
                    }
                    if (counterState[i].typeSettings == CounterState.paramSettings.show_fog)
                    {
                        counterState[i].ChangeState(0);
                    }
                    if (counterState[i].typeSettings == CounterState.paramSettings.water)
                    {
                        counterState[i].ChangeState(0);
                    }
                }
                SaveSettings();
                break;
            case 2:
                if (selectedPackGraphics.Length > 0)
                {
                    selectedPackGraphics[0].SetActive(false);
                    selectedPackGraphics[1].SetActive(false);
                    selectedPackGraphics[2].SetActive(true);
                }
                // Raises draw distance to 80 units, enables 2x antialiasing and turns on fog,
                // water and post-processing level 1.
                for (int i = 0; i < counterState.Length; i++)
                {
                    if (counterState[i].typeSettings == CounterState.paramSettings.texture)
                    {
                        counterState[i].ChangeState(2);
                    }
                    if (counterState[i].typeSettings == CounterState.paramSettings.grass)
                    {
                        counterState[i].ChangeState(1);
                    }
                    if (counterState[i].typeSettings == CounterState.paramSettings.far)
                    {
                        counterState[i].ChangeState(2);
                    }
                    if (counterState[i].typeSettings == CounterState.paramSettings.aliasing)
                    {
                        counterState[i].ChangeState(1);
                    }
                    if (counterState[i].typeSettings == CounterState.paramSettings.shadow)
                    {
                        counterState[i].ChangeState(1);
                    }
                    if (counterState[i].typeSettings == CounterState.paramSettings.particle)
                    {
                        counterState[i].ChangeState(1);
                    }
                    if (counterState[i].typeSettings == CounterState.paramSettings.postprocessing)
                    {
                        counterState[i].ChangeState(1);
                    }
                    if (counterState[i].typeSettings == CounterState.paramSettings.resolution_screen)
                    {
                        counterState[i].ChangeState(2);
                    }
                    if (counterState[i].typeSettings == CounterState.paramSettings.show_fog)
                    {
                        counterState[i].ChangeState(1);
                    }
                    if (counterState[i].typeSettings == CounterState.paramSettings.water)
                    {
                        counterState[i].ChangeState(1);
                    }
                }
                SaveSettings();
                break;
            case 3:
                if (selectedPackGraphics.Length > 0)
                {
                    selectedPackGraphics[0].SetActive(false);
                    selectedPackGraphics[1].SetActive(false);
                    selectedPackGraphics[2].SetActive(false);
                    selectedPackGraphics[3].SetActive(false);
                }
                // Same as preset 2 but with 4x antialiasing and post-processing level 2. This case
                // does not call SaveSettings, so these values reach the widgets without being
                // stored or applied here.
                for (int i = 0; i < counterState.Length; i++)
                {
                    if (counterState[i].typeSettings == CounterState.paramSettings.texture)
                    {
                        counterState[i].ChangeState(2);
                    }
                    if (counterState[i].typeSettings == CounterState.paramSettings.grass)
                    {
                        counterState[i].ChangeState(1);
                    }
                    if (counterState[i].typeSettings == CounterState.paramSettings.far)
                    {
                        counterState[i].ChangeState(2);
                    }
                    if (counterState[i].typeSettings == CounterState.paramSettings.aliasing)
                    {
                        counterState[i].ChangeState(2);
                    }
                    if (counterState[i].typeSettings == CounterState.paramSettings.shadow)
                    {
                        counterState[i].ChangeState(1);
                    }
                    if (counterState[i].typeSettings == CounterState.paramSettings.particle)
                    {
                        counterState[i].ChangeState(1);
                    }
                    if (counterState[i].typeSettings == CounterState.paramSettings.postprocessing)
                    {
                        counterState[i].ChangeState(2);
                    }
                    if (counterState[i].typeSettings == CounterState.paramSettings.resolution_screen)
                    {
                        counterState[i].ChangeState(2);
                    }
                    if (counterState[i].typeSettings == CounterState.paramSettings.show_fog)
                    {
                        counterState[i].ChangeState(1);
                    }
                    if (counterState[i].typeSettings == CounterState.paramSettings.water)
                    {
                        counterState[i].ChangeState(1);
                    }
                }
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Steps the preset index from the arrows; it stays within 0..3.
    /// </summary>
    public void ChangeQualityPack(bool next)
    {
        // Worked example: from 2, next gives 3, and next again stays at 3. From 0, back stays at
        // 0.
        if (next)
        {
            statePack++;
            if (statePack > 3)
            {
                statePack = 3;
            }
        }
        else
        {
            statePack--;
            if (statePack < 0)
            {
                statePack = 0;
            }
        }
        ChangeQualityPack(statePack);
    }
    public void ChangeShowFPS(int state, string action = "view")
    {
        switch (action)
        {
            case "load":
                // Keys are the enum member names, so renaming a paramSettings member would leave
                // earlier stored values under the old key.
                state = PrefsJSON.GetInt("settings", CounterState.paramSettings.show_fps.ToString());
                break;
            case "save":
                PrefsJSON.Set("settings", CounterState.paramSettings.show_fps.ToString(), state.ToString());
                break;
        }
        // Only 0 and 1 are acted on; any other value leaves the counter as it is.
        switch (state)
        {
            case 0:
                // The FPSCounter is searched under the object named "Canvas"; if no such object
                // exists, the Find on it throws.
                if (GameObject.Find("Canvas").transform.Find("FPSCounter"))
                {
                    GameObject.Find("Canvas").transform.Find("FPSCounter").gameObject.SetActive(false);
                }
                break;
            case 1:
                if (GameObject.Find("Canvas").transform.Find("FPSCounter"))
                {
                    GameObject.Find("Canvas").transform.Find("FPSCounter").gameObject.SetActive(true);
                }
                break;
        }
    }
    public void ChangeFOG(int state, string action = "view")
    {
        switch (action)
        {
            case "load":
                state = PrefsJSON.GetInt("settings", CounterState.paramSettings.show_fog.ToString());
                break;
            case "save":
                PrefsJSON.Set("settings", CounterState.paramSettings.show_fog.ToString(), state.ToString());
                break;
        }
        // The value is still stored in the Garage, but fog is applied only in other scenes.
        if (SceneManager.GetActiveScene().name != "Garage")
        {
            switch (state)
            {
                case 0:
                    RenderSettings.fog = false;
                    break;
                case 1:
                    RenderSettings.fog = true;
                    break;
            }
        }
    }
    public void ChangeWater(int state, string action = "view")
    {
        switch (action)
        {
            case "load":
                state = PrefsJSON.GetInt("settings", CounterState.paramSettings.water.ToString());
                break;
            case "save":
                PrefsJSON.Set("settings", CounterState.paramSettings.water.ToString(), state.ToString());
                break;
        }
        // As with fog, the value is saved in every scene but applied only outside the Garage.
        if (SceneManager.GetActiveScene().name != "Garage")
        {
            switch (state)
            {
                case 0:
                    WaterQuality(false);
                    break;
                case 1:
                    WaterQuality(true);
                    break;
            }
        }
    }
    void WaterQuality(bool high)
    {
    }
    public void ChangeTexture(int state, string action = "view")
    {
        switch (action)
        {
            case "load":
                state = PrefsJSON.GetInt("settings", CounterState.paramSettings.texture.ToString());
                break;
            case "save":
                PrefsJSON.Set("settings", CounterState.paramSettings.texture.ToString(), state.ToString());
                break;
        }
        // masterTextureLimit drops that many mip levels from every texture. Widget 0 gives quarter
        // resolution, 1 gives half and 2 gives full.
        switch (state)
        {
            case 0:
                QualitySettings.masterTextureLimit = 2;
                break;
            case 1:
                QualitySettings.masterTextureLimit = 1;
                break;
            case 2:
                QualitySettings.masterTextureLimit = 0;
                break;
        }
    }
    /// <summary>
    /// UI entry point. Saving the language always reloads the start scene.
    /// </summary>
    public void ReloadLanguage(int state)
    {
        ChangeLanguage(state, "save");
    }
    public void ChangeLanguage(int state, string action = "view")
    {
        switch (action)
        {
            case "load":
                // Reads from PlayerPrefs rather than PrefsJSON, and only into the local parameter.
                state = PlayerPrefs.GetInt("Lang");
                break;
            case "save":
                PlayerPrefs.SetInt("Lang", state);
                // PlayerPrefs is written to disk before the scene load, which destroys this
                // component, so the choice persists even if the session ends soon after.
                PlayerPrefs.Save();
                // Also mirrored into PrefsJSON under the enum name "language".
                PrefsJSON.Set("settings", CounterState.paramSettings.language.ToString(), state.ToString());
                SceneManager.LoadScene("StartFirstScene");
                break;
        }
    }
    public void ChangeGrass(int state, string action = "view")
    {
        switch (action)
        {
            case "load":
                state = PrefsJSON.GetInt("settings", CounterState.paramSettings.grass.ToString());
                break;
            case "save":
                PrefsJSON.Set("settings", CounterState.paramSettings.grass.ToString(), state.ToString());
                break;
        }
        // The level is stored in the static field even when no terrain is present, so code that
        // runs later can still read it.
        qualityGrass = state;
        switch (qualityGrass)
        {
            case 0:
                // Density is the fraction of detail objects drawn, and distance is how far grass
                // renders. For example, level 0 draws 20% of the detail objects out to 20 units.
                // Unknown levels leave the terrain unchanged.
                if (GameObject.Find("Terrain"))
                {
                    GameObject.Find("Terrain").GetComponent<Terrain>().detailObjectDensity = 0.2f;
                    GameObject.Find("Terrain").GetComponent<Terrain>().detailObjectDistance = 20f;
                }
                break;
            case 1:
                if (GameObject.Find("Terrain"))
                {
                    GameObject.Find("Terrain").GetComponent<Terrain>().detailObjectDensity = 0.4f;
                    GameObject.Find("Terrain").GetComponent<Terrain>().detailObjectDistance = 26f;
                }
                break;
            case 2:
                if (GameObject.Find("Terrain"))
                {
                    GameObject.Find("Terrain").GetComponent<Terrain>().detailObjectDensity = 0.5f;
                    GameObject.Find("Terrain").GetComponent<Terrain>().detailObjectDistance = 35f;
                }
                break;
        }
    }
    public void ChangeFar(int state, string action = "view")
    {
        switch (action)
        {
            case "load":
                state = PrefsJSON.GetInt("settings", CounterState.paramSettings.far.ToString());
                break;
            case "save":
                PrefsJSON.Set("settings", CounterState.paramSettings.far.ToString(), state.ToString());
                break;
        }
        switch (state)
        {
            case 0:
                // Camera.main must exist, since it is not null-checked. Outside the Garage, every
                // direct child of "MAIN/Cameras" that has a Camera gets the same distance, so
                // switching cameras keeps a consistent range.
                Camera.main.farClipPlane = 50f;
                if (SceneManager.GetActiveScene().name != "Garage")
                {
                    Transform camparent = GameObject.Find("MAIN").transform.Find("Cameras");
                    for (int t = 0; t < camparent.childCount; t++)
                    {
                        if (camparent.GetChild(t).GetComponent<Camera>())
                        {
                            camparent.GetChild(t).GetComponent<Camera>().farClipPlane = 50;
                        }
                    }
                }
                break;
            case 1:
                Camera.main.farClipPlane = 65f;
                if (SceneManager.GetActiveScene().name != "Garage")
                {
                    Transform camparent = GameObject.Find("MAIN").transform.Find("Cameras");
                    for (int t = 0; t < camparent.childCount; t++)
                    {
                        if (camparent.GetChild(t).GetComponent<Camera>())
                        {
                            camparent.GetChild(t).GetComponent<Camera>().farClipPlane = 65;
                        }
                    }
                }
                break;
            case 2:
                Camera.main.farClipPlane = 80f;
                if (SceneManager.GetActiveScene().name != "Garage")
                {
                    Transform camparent = GameObject.Find("MAIN").transform.Find("Cameras");
                    for (int t = 0; t < camparent.childCount; t++)
                    {
                        if (camparent.GetChild(t).GetComponent<Camera>())
                        {
                            camparent.GetChild(t).GetComponent<Camera>().farClipPlane = 80;
                        }
                    }
                }
                break;
        }
    }
    public void ChangeResolutionScreen(int state, string action = "view")
    {
        switch (action)
        {
            case "load":
                state = PrefsJSON.GetInt("settings", CounterState.paramSettings.resolution_screen.ToString());
                break;
            case "save":
                PrefsJSON.Set("settings", CounterState.paramSettings.resolution_screen.ToString(), state.ToString());
                break;
        }
        // Scales the base size captured in Start and stays fullscreen. With a 1920x1080 base,
        // state 0 gives 1200x675, state 1 rounds 1476.9x830.8 to 1477x831, and state 2 keeps
        // 1920x1080.
        switch (state)
        {
            case 0:
                Screen.SetResolution(Mathf.RoundToInt(resolutionWidth / 1.6f), Mathf.RoundToInt(resolutionHeight / 1.6f), true);
                break;
            case 1:
                Screen.SetResolution(Mathf.RoundToInt(resolutionWidth / 1.3f), Mathf.RoundToInt(resolutionHeight / 1.3f), true);
                break;
            case 2:
                Screen.SetResolution(resolutionWidth, resolutionHeight, true);
                break;
        }
    }
    public void ChangeAntialiasing(int state, string action = "view")
    {
        switch (action)
        {
            case "load":
                state = PrefsJSON.GetInt("settings", CounterState.paramSettings.aliasing.ToString());
                break;
            case "save":
                PrefsJSON.Set("settings", CounterState.paramSettings.aliasing.ToString(), state.ToString());
                break;
        }
        // QualitySettings.antiAliasing takes an MSAA sample count, so widget values 0, 1 and 2 map
        // to 0, 2 and 4 samples.
        switch (state)
        {
            case 0:
                QualitySettings.antiAliasing = 0;
                break;
            case 1:
                QualitySettings.antiAliasing = 2;
                break;
            case 2:
                QualitySettings.antiAliasing = 4;
                break;
        }
    }
    public void ChangeShadow(int state, string action = "view")
    {
        switch (action)
        {
            case "load":
                state = PrefsJSON.GetInt("settings", CounterState.paramSettings.shadow.ToString());
                break;
            case "save":
                PrefsJSON.Set("settings", CounterState.paramSettings.shadow.ToString(), state.ToString());
                break;
        }
        // The index itself is not applied here; after saving, the current car's ChangeTuning is
        // told to refresh its quality. Garage.car or MainScript.car must be set, or this throws.
        if (SceneManager.GetActiveScene().name == "Garage")
        {
            Garage.car.GetComponent<ChangeTuning>().ChangeQuality();
        }
        else
        {
            MainScript.car.GetComponent<ChangeTuning>().ChangeQuality();
        }
    }
    public void ChangeParticle(int state, string action = "view")
    {
        switch (action)
        {
            case "load":
                state = PrefsJSON.GetInt("settings", CounterState.paramSettings.particle.ToString());
                break;
            case "save":
                PrefsJSON.Set("settings", CounterState.paramSettings.particle.ToString(), state.ToString());
                break;
        }
        // Only the static field changes; code that reads qualityParticle picks up the new level.
        qualityParticle = state;
    }
    public void ChangePostprocessing(int state, string action = "view")
    {
        switch (action)
        {
            case "load":
                state = PrefsJSON.GetInt("settings", CounterState.paramSettings.postprocessing.ToString());
                break;
            case "save":
                PrefsJSON.Set("settings", CounterState.paramSettings.postprocessing.ToString(), state.ToString());
                break;
        }
    }
    /// <summary>
    /// In gameplay scenes the change goes to ControlUI. In the Garage the value is stored here,
    /// then read back so that the highlighted icon matches what PrefsJSON actually holds.
    /// </summary>
    public void RedirectChangeControl(int state)
    {
        if (SceneManager.GetActiveScene().name != "Garage")
        {
            GameObject.Find("MAIN").GetComponent<ControlUI>().ChangeControl(state);
        }
        else
        {
            PrefsJSON.Set("settings", "control", state.ToString());
            int cntrl = PrefsJSON.GetInt("settings", "control");
            // Fixed bound of 3, unlike the gearbox loop, which uses the array length.
            for (int i = 0; i < 3; i++)
            {
                if (cntrl == i)
                {
                    controlActiveIcon[i].SetActive(true);
                }
                else
                {
                    controlActiveIcon[i].SetActive(false);
                }
            }
        }
    }
    /// <summary>
    /// Mirrors RedirectChangeControl for the gearbox, but highlights icons across the whole
    /// gearActiveIcon array.
    /// </summary>
    public void RedirectChangeGearBox(int state)
    {
        if (SceneManager.GetActiveScene().name != "Garage")
        {
            GameObject.Find("MAIN").GetComponent<ControlUI>().ChangeGearBox(state);
        }
        else
        {
            PrefsJSON.Set("settings", "gearbox", state.ToString());
            int gear = PrefsJSON.GetInt("settings", "gearbox");
            for (int i = 0; i < gearActiveIcon.Length; i++)
            {
                if (gear == i)
                {
                    gearActiveIcon[i].SetActive(true);
                }
                else
                {
                    gearActiveIcon[i].SetActive(false);
                }
            }
        }
    }
}
