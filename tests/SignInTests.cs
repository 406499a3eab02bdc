/*
 * Drives the Garage scene through sign-in, version checks, cloud-save comparison, Google account
 * linking, the daily bonus and nickname changes against GameSparksServer, PlayerPrefs and the
 * local save. Each test starts from FirstLaunch, which resets the world, pins the server clock,
 * lets the test seed server state, then builds the scene and runs one frame so Start has run.
 * Later launches on the same device use GarageScene.Relaunch, which keeps the save and the server.
 * A sign-in is started with GuestAuth or GooglePlayAuth and finished by running two frames. The
 * test then reads UserData, money, labels, shown windows, toasts and the server's request log.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using CodeStage.AntiCheat.ObscuredTypes;
using GameSparks.Core;
using GooglePlayGames;
using Photon.Pun;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static GarageStartTests;

// sign-in, daily bonus, cloud save, nickname
public class SignInTests
{
    /// <summary>
    /// Returns the most recent toast. Enumerable.Last throws on an empty sequence, so call it only
    /// after something has shown a toast.
    /// </summary>
    static string LastToast() => World.Toasts().Last();

    /// <summary>
    /// Local gold balance. The bonus tests compare it with GameSparksServer.Gold to check that
    /// client and server agree.
    /// </summary>
    static int Gold => MoneyTransaction.GetMoney(MoneyTransaction.Type.Gold);

    /// <summary>
    /// Fresh start on a new device, in a fixed order. NewLaunch resets world and session first, and
    /// the server clock is pinned so bonus-day checks repeat. The caller's server setup runs before
    /// Build so the scene already sees it, and one frame then runs Start. Passing null skips the
    /// setup.
    /// </summary>
    static Garage FirstLaunch(Action server = null)
    {
        GarageScene.NewLaunch();
        GameSparksServer.Now = new DateTime(2024, 5, 10, 12, 0, 0);
        server?.Invoke();
        Garage garage = GarageScene.Build();
        PlayerLoop.Frame();
        return garage;
    }

    /// <summary>
    /// Seeds an existing server account with a display name and balances. With the default
    /// arguments both balances are zero.
    /// </summary>
    static void Player(int silver = 0, int gold = 0)
    {
        GameSparksServer.PlayerExists = true;
        GameSparksServer.DisplayName = "Driver";
        GameSparksServer.Silver = silver;
        GameSparksServer.Gold = gold;
    }

    [Fact]
    public void GuestSignInLoadsPlayerFromServer()
    {
        // The server account is a tester (access level 1) at level 3 who has already taken the
        // bonus for the current server day, so no bonus window may open.
        Garage garage = FirstLaunch(() =>
        {
            Player(500, 20);
            GameSparksServer.Level = 3;
            GameSparksServer.AccessLevel = 1;
            GameSparksServer.LastBonusDay = GameSparksServer.Now;
        });
        garage.GuestAuth();
        // Two frames is what these tests allow everywhere for a sign-in round trip to finish.
        PlayerLoop.Run(2);

        Assert.True(UserData.isAuth && UserData.isTester);
        Assert.Equal(GameSparksServer.UserId, (string)UserData.userId);
        Assert.Equal("Driver", (string)PrefsJSON.GetString("player", "nickname"));
        Assert.Equal(500, MoneyTransaction.GetMoney(MoneyTransaction.Type.Silver));
        Assert.Equal(20, Gold);
        Assert.Equal(3, ProfileManager.GetLevel());
        Assert.Equal("500", Label("Bar/silverText"));
        Assert.Equal("Driver", Label("Bar/nickNameText"));
        // After a clean sign-in, none of the start page, loader, bonus window or version windows
        // may stay open.
        Assert.False(Shown("StartAuthPage") || Shown("Loader") || Shown("EveryDayBonus") || Shown("NewVersionWin") || Shown("BlockVersionWin"));
        Assert.True(Shown("GoogleAuthBtn") && Shown("SelectFirstCar"));
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void ServerVersionsAskForUpdateOrBlock()
    {
        // The local code is 114, set by NewLaunch. Server game version 120 and multiplayer version
        // 115 are both newer, so the game should ask for an update without blocking.
        Garage garage = FirstLaunch(() => { GameSparksServer.GameVersion = 120; GameSparksServer.MpVersion = 115; });
        GSGarage gs = garage.GetComponent<GSGarage>();
        garage.GuestAuth();
        PlayerLoop.Run(2);
        Assert.True(Shown("NewVersionWin") && !Shown("BlockVersionWin"));
        Assert.Equal(Lang.mess["update_title"] + "!", Label("NewVersionWin/box/Title"));
        // Connecting to multiplayer while an update is pending is refused with a toast and leaves
        // Photon disconnected.
        garage.GetComponent<ConnectInMenu>().Connect();
        Assert.Equal(Lang.mess["please_update_ver"] + "!", Label("NewVersionWin/box/Text"));
        Assert.Equal(Lang.mess["please_update_game"], LastToast());
        Assert.False(PhotonNetwork.IsConnected || gs.CheckVer("other"));

        // Game version 100 is older than 114, but a block version of 114, equal to the local code,
        // is expected to open the block window instead.
        garage = FirstLaunch(() => { GameSparksServer.GameVersion = 100; GameSparksServer.BlockVersion = 114; });
        garage.GuestAuth();
        PlayerLoop.Run(2);
        Assert.True(Shown("BlockVersionWin") && !Shown("NewVersionWin"));
    }

    [Fact]
    public void SignInComparesCloudSaveCounts()
    {
        // The server holds a save with a count of 5 while the fresh local save has none. A restore
        // prompt is expected, and the cloud data must stay untouched.
        Garage garage = FirstLaunch(() => { GameSparksServer.PrefsData = "cloud"; GameSparksServer.CountTuns = 5; });
        garage.GuestAuth();
        PlayerLoop.Run(2);
        Assert.True(Shown("LoadPrefsWin"));
        Assert.Equal("cloud", GameSparksServer.PrefsData);

        // Read the three arrays column by column. Local count 2 against server count 1 uploads the
        // local save. With no server save, count 7 uploads nothing and count 8 uploads. In no case
        // may the restore prompt or its preloader appear.
        int[] local = { 2, 7, 8 };
        int?[] server = { 1, null, null };
        bool[] uploaded = { true, false, true };
        for (int i = 0; i < local.Length; i++)
        {
            // The lambda reads i while FirstLaunch runs it, before the loop moves on, so each case
            // sees its own server values.
            garage = FirstLaunch(() =>
            {
                GameSparksServer.PrefsData = server[i] == null ? null : "cloud";
                GameSparksServer.CountTuns = server[i] ?? 0;
            });
            // This is written after the scene is built but before GuestAuth, so the sign-in
            // compares this local count.
            PrefsJSON.Set("others", "count_tuns", local[i].ToString());
            garage.GuestAuth();
            PlayerLoop.Run(2);
            Assert.False(Shown("LoadPrefsWin") || Shown("PreloaderPrefs"));
            string saved = uploaded[i] ? local[i].ToString() : null;
            // An uploaded save is decoded back from the server to check it carries the local
            // count. Null means nothing was uploaded.
            Assert.Equal(saved, GameSparksServer.PrefsData == null ? null : PrefsJSON.DeCompressBase64(GameSparksServer.PrefsData)["others"]["count_tuns"].Value);
        }
    }

    [Fact]
    public void GoogleSignInAndAccountLink()
    {
        // A fresh device signing in through Google should get an account linked to the Google name
        // and store 1 in google_auth.
        Garage garage = FirstLaunch();
        garage.GooglePlayAuth();
        PlayerLoop.Run(2);
        Assert.True(UserData.isAuth && GameSparksServer.IsNameLinked("player@example.com"));
        Assert.Equal(1, PlayerPrefs.GetInt("google_auth"));
        Assert.False(Shown("GoogleAuthBtn") || Shown("StartAuthPage"));

        // Linking before any sign-in fails with system_error. After a guest sign-in, the same link
        // succeeds and sets google_auth.
        garage = FirstLaunch();
        garage.GooglePlayLink();
        PlayerLoop.Run(2);
        Assert.Equal(Lang.mess["system_error"], LastToast());
        garage.GuestAuth();
        PlayerLoop.Run(2);
        garage.GooglePlayLink();
        PlayerLoop.Run(2);
        Assert.Equal(Lang.mess["account_linked"], LastToast());
        Assert.True(GameSparksServer.IsNameLinked("player@example.com"));
        Assert.Equal(1, PlayerPrefs.GetInt("google_auth"));

        // Here the Google name already belongs to another account. Linking reports account_taken,
        // and the later Google sign-in ends in system_error, signed out, with no logged errors.
        garage = FirstLaunch(() => GameSparksServer.MarkNameLinked("player@example.com", "other"));
        garage.GuestAuth();
        PlayerLoop.Run(2);
        garage.GooglePlayLink();
        PlayerLoop.Run(2);
        Assert.Equal(Lang.mess["account_taken"], LastToast());

        garage = FirstLaunch(() => GameSparksServer.MarkNameLinked("player@example.com", "other"));
        garage.GooglePlayAuth();
        PlayerLoop.Run(2);
        Assert.Equal(Lang.mess["system_error"], LastToast());
        Assert.False(UserData.isAuth);
        Assert.Empty(Debug.errors);

        // A failed Google Play sign-in must leave the player signed out and must not write
        // google_auth.
        garage = FirstLaunch(() => PlayGamesPlatform.FailSignIn = true);
        garage.GooglePlayAuth();
        PlayerLoop.Run(2);
        Assert.Equal(Lang.mess["system_error"], LastToast());
        Assert.False(UserData.isAuth || PlayerPrefs.HasKey("google_auth"));
    }

    [Fact]
    public void SignedOutButtonsSignInFirstThenGoOn()
    {
        Garage garage = FirstLaunch();
        // Connect while signed out is expected to sign in first and then open the server list. The
        // first toast is expected to be network_error.
        garage.GetComponent<ConnectInMenu>().Connect();
        PlayerLoop.Run(2);
        Assert.Equal(Lang.mess["network_error"], World.Toasts()[0]);
        Assert.True(UserData.isAuth && PhotonNetwork.IsConnected && Shown("ServersPage") && Shown("ServerList"));

        // The bonus-code and shop pages also sign in first, and none of their loaders may stay
        // visible.
        foreach (string page in new[] { "bonus", "donat" })
        {
            garage = FirstLaunch();
            garage.OpenPage(page);
            PlayerLoop.Run(2);
            Assert.True(UserData.isAuth);
            Assert.False(Shown("BonusCode/loader") || Shown("DonatWin/win/loader") || Shown("Loader"));
        }

        // isConnected is false right after Start and true two frames later.
        GSGarage gs = FirstLaunch().GetComponent<GSGarage>();
        Assert.False(gs.isConnected());
        PlayerLoop.Run(2);
        Assert.True(gs.isConnected());

        // With the server offline, opening a page and connecting must send no request at all.
        // Forcing Init and a service-available callback while the server is still offline is then
        // expected to end in system_error with the loader hidden.
        garage = FirstLaunch(() => GameSparksServer.Online = false);
        gs = garage.GetComponent<GSGarage>();
        garage.OpenPage("bonus");
        garage.GetComponent<ConnectInMenu>().Connect();
        Assert.False(UserData.isAuth || gs.isConnected() || PhotonNetwork.IsConnected);
        Assert.Empty(GameSparksServer.Log);
        gs.Init();
        gs.GsServiceHandler(true);
        PlayerLoop.Run(2);
        Assert.Equal(Lang.mess["system_error"], LastToast());
        Assert.False(UserData.isAuth || Shown("Loader"));
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void WithoutInternetSignInIsRetriedEveryFewSeconds()
    {
        GarageScene.NewLaunch();
        // No network and no server. The scene is built without FirstLaunch, so no test code starts
        // a sign-in.
        Application.internetReachability = NetworkReachability.NotReachable;
        GameSparksServer.Online = false;
        GarageScene.Build();
        // One none_internet toast within the first four seconds and a second one two seconds later
        // set the expected retry period.
        PlayerLoop.RunSeconds(4);
        Assert.Equal(new[] { Lang.mess["none_internet"] }, World.Toasts());
        PlayerLoop.RunSeconds(2);
        Assert.Equal(2, World.Toasts().Length);

        // Once network and server both return, exactly one device authentication request is
        // expected, so the retries must not pile up requests.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        GameSparksServer.Online = true;
        PlayerLoop.Run(2);
        Assert.True(UserData.isAuth && !Shown("Loader"));
        Assert.Single(GameSparksServer.Log, l => l.StartsWith("DeviceAuthenticationRequest"));

        // After a relaunch and guest sign-in, switching the server off is expected to add one
        // toast at once, without running a frame.
        GarageScene.Relaunch().GuestAuth();
        int shown = World.Toasts().Length;
        GameSparksServer.Online = false;
        Assert.Equal(shown + 1, World.Toasts().Length);
    }

    [Fact]
    public void WithServiceOffVersionsComeFromConfigFile()
    {
        int port;
        // Port 0 lets the operating system pick a free port. The probe is closed again so
        // HttpListener can bind that same port.
        using (var probe = new TcpListener(IPAddress.Loopback, 0))
        {
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
        }
        using var http = new HttpListener();
        http.Prefixes.Add("http://127.0.0.1:" + port + "/");
        http.Start();
        // Background loop that serves the versions JSON at /index.html and an empty 404 body
        // elsewhere. GetContext throws once the listener stops, which happens when http is
        // disposed at the end of the method, and that ends the task.
        Task.Run(() =>
        {
            while (http.IsListening)
            {
                HttpListenerContext context;
                try { context = http.GetContext(); } catch (Exception) { return; }
                bool found = context.Request.Url.AbsolutePath == "/index.html";
                byte[] body = Encoding.UTF8.GetBytes(found ? "{\"curr\":{\"version_code\":120,\"version_mp\":110,\"version_block\":100}}" : "");
                context.Response.StatusCode = found ? 200 : 404;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        });

        // Runs once with no config host and once with RedirectHost pointing at the local listener.
        // The game service is disabled in both runs.
        foreach (string host in new[] { null, "http://127.0.0.1:" + port })
        {
            Garage garage = FirstLaunch();
            UnityWebRequest.RedirectHost = host;
            GSGarage gs = garage.GetComponent<GSGarage>();
            gs.serviceIsEnable = false;
            garage.GuestAuth();
            PlayerLoop.Run(2);
            garage.GetComponent<ConnectInMenu>().Connect();
            PlayerLoop.Run(3);
            // Both runs keep the device id and send nothing to GameSparks. Only with the config
            // host do sign-in, the Photon connection and the update window follow, since version
            // 120 is newer than 114.
            Assert.Equal("device-0001", (string)UserData.userId);
            Assert.Equal(host != null, UserData.isAuth && PhotonNetwork.IsConnected && Shown("NewVersionWin"));
            Assert.Equal(host == null ? 0 : 120, gs.globalVer);
            Assert.Empty(GameSparksServer.Log);
        }
    }

    [Fact]
    public void EachDayInARowMarksItsBlockAndAwardsItsGold()
    {
        // Starts with 4 gold and signs in on five consecutive server days. The awards are the
        // differences: 5, 13, 26, 52, 52, so day one gives 4 + 5 = 9. From the fourth day on, the
        // last block, Block3, is the one marked.
        Garage garage = FirstLaunch(() => Player(gold: 4));
        int[] gold = { 9, 22, 48, 100, 152 };
        for (int day = 0; day < gold.Length; day++)
        {
            GameSparksServer.Now = new DateTime(2024, 5, 10 + day, 12, 0, 0);
            // Day one reuses the first launch. Later days relaunch the same device, keeping the
            // save and the server.
            garage = day == 0 ? garage : GarageScene.Relaunch();
            garage.GuestAuth();
            PlayerLoop.Run(2);
            Assert.True(Shown("EveryDayBonus"));
            Assert.Equal(new Color(0.412f, 0.694f, 0.976f, 1f), Ui("EveryDayBonus/Block" + Math.Min(day, 3)).GetComponent<Image>().color);
            Assert.Equal(gold[day], GameSparksServer.Gold);
            Assert.Equal(gold[day], Gold);
            Assert.Equal(gold[day].ToString(), Label("Bar/goldText"));
        }
        // Block1 shows the day-two award, 22 - 9 = 13.
        Assert.Equal("13", Label("EveryDayBonus/Block1/Text"));
    }

    [Fact]
    public void BonusDayRules()
    {
        // The bonus has already been taken on the current server day.
        Garage garage = FirstLaunch(() => { Player(); GameSparksServer.LastBonusDay = GameSparksServer.Now; });
        garage.GuestAuth();
        PlayerLoop.Run(2);
        EveryDayBonus bonus = garage.GetComponent<EveryDayBonus>();
        int sent = GameSparksServer.Log.Count;
        // Show(0) must neither open the window nor send a request.
        bonus.Show(0);
        Assert.False(Shown("EveryDayBonus"));
        Assert.Equal(sent, GameSparksServer.Log.Count);

        // Offline, Show(2) still opens the window but awards nothing and shows a warning.
        GameSparksServer.Online = false;
        bonus.Show(2);
        PlayerLoop.Run(2);
        Assert.True(Shown("EveryDayBonus"));
        Assert.Equal(Lang.mess["none_internet_dont_award"], LastToast());
        Assert.Equal(0, Gold);
    }

    [Fact]
    public void AcceptedRestoreReplacesSaveReloadsGarageAndTellsOnce()
    {
        // A cloud save with another nickname, carId 1 and car 1 bought, compressed into the form
        // the server stores.
        var cloud = new JSONClass();
        cloud["player"]["nickname"] = "Cloudy";
        cloud["player"]["carId"] = "1";
        cloud["cars"]["1"]["buy"] = "true";
        cloud["others"]["count_tuns"] = "9";
        Garage garage = FirstLaunch(() => { GameSparksServer.PrefsData = cloud.SaveToCompressedBase64(); GameSparksServer.CountTuns = 9; });
        // Rebuilds the scene on every scene load, so the reload that the restore triggers ends
        // with a Garage again.
        SceneManager.sceneLoaded += (scene, mode) => GarageScene.Build();
        garage.GuestAuth();
        PlayerLoop.Run(2);
        garage.GetComponent<GSGarage>().LoadPrefs(true);
        PlayerLoop.Run(2);

        // UnityEngine.Object's bool conversion reads false once the object is destroyed, so this
        // checks that the old Garage is gone after the reload.
        Assert.False(garage);
        Assert.Equal("Cloudy", (string)PrefsJSON.GetString("player", "nickname"));
        Assert.Equal(1, Garage.car.GetComponent<CarInfo>().carId);
        Assert.True(Shown("LoadPrefsSuccess"));
        Assert.False(Shown("StartAuthPage") || PlayerPrefs.HasKey("load_success"));
        // Hiding the success window and reconnecting must not show it again: the notice appears
        // only once.
        Ui("LoadPrefsSuccess").SetActive(false);
        GameObject.Find("MAIN").GetComponent<GSGarage>().ReconnectGS();
        Assert.False(Shown("LoadPrefsSuccess"));
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void DeclinedRestoreKeepsLocalSaveAndUploadsItNextTime()
    {
        // The local encrypted save, data_r, is captured here so it can be compared after the
        // prompt is declined.
        Garage garage = FirstLaunch(() => { GameSparksServer.PrefsData = "cloud"; GameSparksServer.CountTuns = 9; });
        garage.GuestAuth();
        PlayerLoop.Run(2);
        string local = ObscuredPrefs.GetString("data_r");
        // Declining is expected to set the server count to -3, leave the local save unchanged and
        // show no preloader.
        garage.GetComponent<GSGarage>().LoadPrefs(false);
        PlayerLoop.Frame();
        Assert.True(garage);
        Assert.Equal(-3, GameSparksServer.CountTuns);
        Assert.Equal(local, ObscuredPrefs.GetString("data_r"));
        Assert.False(Shown("PreloaderPrefs"));

        // On the next launch the local save is uploaded: the server count becomes 0 and the server
        // data changes.
        GarageScene.Relaunch().GuestAuth();
        PlayerLoop.Run(2);
        Assert.Equal(0, GameSparksServer.CountTuns);
        Assert.NotEqual("cloud", GameSparksServer.PrefsData);
    }

    [Fact]
    public void NicknameIsFilteredAndSavedOnServer()
    {
        Garage garage = FirstLaunch();
        garage.GuestAuth();
        PlayerLoop.Run(2);
        GSGarage gs = garage.GetComponent<GSGarage>();
        // Expected filtering, read column by column: '#', '!', '*', '<', '>' and the umlaut
        // letters are dropped, while Latin and Cyrillic letters, digits, '_' and '-' stay. The
        // filtered name must reach the input field, the server and the bar.
        string[] typed = { "Ivan#Ж!_7", "ÄÖÜ-Fan", "Петя*Rus<>2024" };
        string[] saved = { "IvanЖ_7", "-Fan", "ПетяRus2024" };
        for (int i = 0; i < typed.Length; i++)
        {
            gs.nickInput.text = typed[i];
            gs.ChangeNick();
            PlayerLoop.Run(2);
            Assert.Equal(saved[i], gs.nickInput.text);
            Assert.Equal(saved[i], GameSparksServer.DisplayName);
            Assert.Equal(saved[i], Label("Bar/nickNameText"));
            Assert.Equal(Lang.mess["nick_saved"], LastToast());
        }
        Assert.False(Shown("NickWin/loader"));
    }

    [Fact]
    public void NicknameRules()
    {
        Garage garage = FirstLaunch();
        garage.GuestAuth();
        PlayerLoop.Run(2);
        GSGarage gs = garage.GetComponent<GSGarage>();
        string name = GameSparksServer.DisplayName;
        // Both inputs are rejected with desc_nick, and the server display name stays as it was.
        foreach (string typed in new[] { "a!!b", "abcdefghijkl" })
        {
            gs.nickInput.text = typed;
            gs.ChangeNick();
            PlayerLoop.Run(2);
            Assert.Equal(Lang.mess["desc_nick"], LastToast());
            Assert.Equal(name, GameSparksServer.DisplayName);
        }

        // Offline, the change fails with system_error and the local nickname keeps its old value.
        GameSparksServer.Online = false;
        gs.nickInput.text = "Offline";
        gs.ChangeNick();
        PlayerLoop.Run(2);
        Assert.Equal(Lang.mess["system_error"], LastToast());
        Assert.Equal(name, (string)PrefsJSON.GetString("player", "nickname"));
        Assert.False(Shown("NickWin/loader"));

        // With the service disabled, the same input is saved locally with nick_saved and no
        // request is logged.
        gs.serviceIsEnable = false;
        int sent = GameSparksServer.Log.Count;
        gs.ChangeNick();
        PlayerLoop.Run(2);
        Assert.Equal("Offline", (string)PrefsJSON.GetString("player", "nickname"));
        Assert.Equal(Lang.mess["nick_saved"], LastToast());
        Assert.Equal(sent, GameSparksServer.Log.Count);
    }
}
