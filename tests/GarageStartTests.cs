/*
 * Tests Garage start-up on a first launch and on a later one. A first launch is expected to mark
 * the start and make a guest profile. It sets every migration flag and default setting, offers
 * sign-in, shows car 0, and produces no server traffic and no errors. A later launch keeps the
 * saved profile and shows the saved car. It signs in by device, or by account when google_auth is
 * set. Ui, Shown and Label find objects under Canvas by path.
 */
using GameSparks.Core;
using UnityEngine;
using Xunit;

// Garage.Start on a first and on a later launch
public class GarageStartTests
{
    internal static GameObject Ui(string path) => GameObject.Find("Canvas").transform.Find(path).gameObject;

    internal static bool Shown(string path) => Ui(path).activeSelf;

    /// <summary>The flags of the one-time migrations, set in every save made by this version.</summary>
    internal static readonly string[] Upgrades = { "upgrade2", "upgrade3", "upgrade64", "update_ver70_language_v2", "update_ver112" };

    internal static string Label(string path) => Ui(path).GetComponent<UnityEngine.UI.Text>().text;

    [Fact]
    public void FirstLaunchMakesProfileAndOffersSignIn()
    {
        GarageScene.NewLaunch();
        GarageScene.Build();
        PlayerLoop.Frame();

        Assert.Equal(1, PlayerPrefs.GetInt("firststart10"));
        Assert.StartsWith("Guest", (string)PrefsJSON.GetString("player", "nickname"));
        Assert.All(Upgrades, key => Assert.Equal(1, PlayerPrefs.GetInt(key)));
        Assert.Equal(1, (int)PrefsJSON.GetInt("settings", "quality_pack"));
        Assert.Equal(1, (int)PrefsJSON.GetInt("settings", "language"));
        Assert.True(Shown("VKButton") && Shown("StartAuthPage") && Shown("GoogleAuthBtn"));
        Assert.Equal(0, Garage.car.GetComponent<CarInfo>().carId);
        Assert.Equal("Normal", Garage.car.transform.parent.name);
        Assert.Equal("CAR0", Label("Bar/carNameTitle"));
        Assert.Equal("Ver.1.6.7.1c114", Label("Bar/verGame"));
        Assert.Empty(GameSparksServer.Log);
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void LaterLaunchFollowsSavedChoiceAndShowsSavedCar()
    {
        GarageScene.NewLaunch();
        Garage garage = GarageScene.Build();
        PlayerLoop.Frame();
        garage.SelectFirstCar(1);
        garage.OpenPage("vkontakte");
        // Clearing upgrade3 and setting water to 0 before the relaunch; the relaunch is expected
        // to bring water back to 1.
        PlayerPrefs.DeleteKey("upgrade3");
        PrefsJSON.Set("settings", "water", "0");

        GarageScene.Relaunch();
        PlayerLoop.Run(2);
        Assert.Equal(1, Garage.car.GetComponent<CarInfo>().carId);
        Assert.Equal(1, (int)PrefsJSON.GetInt("settings", "water"));
        Assert.False(Shown("StartAuthPage") || Shown("VKButton"));
        // The saved profile makes the relaunch hide the first sign-in pages and send a device
        // authentication first.
        Assert.StartsWith("DeviceAuthenticationRequest", GameSparksServer.Log[0]);
        Assert.True(UserData.isAuth && Shown("GoogleAuthBtn"));

        // With google_auth set, the next relaunch sends an account authentication and hides the
        // Google button.
        PlayerPrefs.SetInt("google_auth", 1);
        GarageScene.Relaunch();
        PlayerLoop.Run(2);
        Assert.Contains("AuthenticationRequest {\"userName\":\"player@example.com\"}", GameSparksServer.Log);
        Assert.True(UserData.isAuth);
        Assert.False(Shown("GoogleAuthBtn"));
        Assert.Empty(Debug.errors);
    }
}
