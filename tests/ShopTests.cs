/*
 * Covers the garage shop. Shop.Open builds a garage with a given gold balance, and the tests call
 * Donat and Garage methods directly. They then inspect money, inventory, the Pages array, toasts,
 * the GameSparksServer log, HttpClient requests and Application.openedUrls. Purchase crediting
 * depends on the server stub: SetPaid and AddProduct decide whether Consume adds gold.
 */
using System.Linq;
using CI.HttpClient;
using GameSparks.Core;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using Money = MoneyTransaction.Type;
using Item = PrefabManager.TypeComponent;

// Donat and the money buttons, pages and links
public class ShopTests
{
    [Fact]
    public void ExchangeSpendsGoldOnSilverAndComponentsAndRefusesWithoutIt()
    {
        // The four exchanges use up exactly 1575 gold, leaving 10000 silver and one of each
        // component. Repeating exchanges with no gold changes nothing, and the texts on the
        // exchange page show the new totals.
        Garage g = Shop.Open(gold: 1575);
        Donat donat = g.GetComponent<Donat>();
        donat.Exchange(0);
        donat.Exchange(9627);
        donat.Exchange(5291);
        donat.Exchange(1705);
        Assert.Equal(0, MoneyTransaction.GetMoney(Money.Gold));
        Assert.Equal(10000, MoneyTransaction.GetMoney(Money.Silver));
        donat.Exchange(9627);
        donat.Exchange(0);
        Assert.Equal(new[] { 1, 1, 1 }, new[] { DB.Inventory.Count(Item.metal), DB.Inventory.Count(Item.spring), DB.Inventory.Count(Item.other) });
        Assert.Equal(10000, MoneyTransaction.GetMoney(Money.Silver));
        Transform win = g.Pages[13].transform.Find("win");
        Assert.Equal(new[] { "1", "1", "1", "10000" }, new[] { "Metal", "Spring", "Other", "Silver" }.Select(n => win.Find(n + "/Text").GetComponent<UnityEngine.UI.Text>().text));
    }

    [Fact]
    public void ConsumeCreditsOnlyWhatTheServerFoundPaid()
    {
        Garage g = Shop.Open(gold: 40);
        // The product's receipt nests an escaped JSON payload whose json and signature fields must
        // reach the server request.
        var product = new Product(new ProductDefinition("gold100", "com.offroad.gold100"), "{\"Payload\":\"{\\\"json\\\":\\\"order-1\\\",\\\"signature\\\":\\\"sig-1\\\"}\"}");
        // With the server not reporting the order as paid, Consume shows an error toast and leaves
        // gold at 40.
        g.GetComponent<Donat>().Consume(product);
        PlayerLoop.Frame();
        Assert.Equal(new[] { "Ошибка проверки платежа" }, World.Toasts());
        Assert.Equal(40, MoneyTransaction.GetMoney(Money.Gold));
        Assert.Contains(GameSparksServer.Log, l => l.StartsWith("googlePlayBuyGoods") && l.Contains("sig-1") && l.Contains("order-1"));

        // Once the order is paid, gold rises by the product's 100 to 140, the bar updates, the
        // level is taken from the server, and a credit toast and an HTTP request naming the
        // product follow.
        GameSparksServer.SetPaid(true);
        GameSparksServer.AddProduct("com.offroad.gold100", 1, 100);
        GameSparksServer.Level = 4;
        g.GetComponent<Donat>().Consume(product);
        PlayerLoop.Frame();
        Assert.Equal(140, MoneyTransaction.GetMoney(Money.Gold));
        Assert.Equal("140", Shop.Bar("goldText"));
        Assert.Equal(4, ProfileManager.GetLevel());
        Assert.Equal(Lang.mess["you_are_credited"] + ": 100 " + Lang.mess["golda"], World.Toasts().Last());
        Assert.Contains(HttpClient.Requests, u => u.Query.Contains("product_id=com.offroad.gold100"));
    }

    [Fact]
    public void EachPurchaseFailureHasItsToast()
    {
        Garage g = Shop.Open();
        // Toasts arrive in enum order, one for each failure reason. Error is called with a null
        // product.
        foreach (PurchaseFailureReason reason in System.Enum.GetValues(typeof(PurchaseFailureReason)))
        {
            g.GetComponent<Donat>().Error(null, reason);
        }
        string e = Lang.mess["shop_erorr"], repeat = Lang.mess["show_error_please_repeat"];
        Assert.Equal(new[] { repeat, e + " №2", e + " №3", repeat, Lang.mess["shop_erorr_canceled"], Lang.mess["shop_erorr_decline"], e + " №1", e + " №4" }, World.Toasts());
    }

    [Fact]
    public void ComponentButtonsAddOneOfEachAndResetClearsPrefs()
    {
        Garage g = Shop.Open();
        // Ids 0 to 3 add one metal, one spring and one other in total.
        for (int id = 0; id < 4; id++)
        {
            g.AddComponents(id);
        }
        Assert.Equal(new[] { 1, 1, 1 }, new[] { DB.Inventory.Count(Item.metal), DB.Inventory.Count(Item.spring), DB.Inventory.Count(Item.other) });
        // ResetAllPrefs also clears the firststart10 key.
        g.ResetAllPrefs();
        Assert.False(PlayerPrefs.HasKey("firststart10"));
    }

    [Fact]
    public void OpenPageShowsTheNamedPagesAndSkipsSignInWhenSignedIn()
    {
        Garage g = Shop.Open();
        var pages = new (string name, int[] shown)[]
        {
            ("engine", new[] { 1 }), ("change_car", new[] { 2 }), ("transmission", new[] { 3 }), ("spring", new[] { 4 }),
            ("listservers", new[] { 5, 6 }), ("createserver", new[] { 5, 7 }), ("device", new[] { 9 }), ("wheels", new[] { 10 }),
            ("exchange", new[] { 0, 13 }), ("skins", new[] { 14 }), ("vkontakte", new[] { 0 }), ("main", new[] { 0 }), ("none", new int[0]),
        };
        // Each OpenPage hides the previous pages. "none" leaves none shown, and "vkontakte" opens
        // a link and sets vkjoin to 1.
        foreach (var (name, shown) in pages)
        {
            g.OpenPage(name);
            Assert.Equal(shown, Enumerable.Range(0, 15).Where(i => g.Pages[i].activeSelf));
        }
        Assert.Equal(new[] { "http://bit.ly/2PLzU6C" }, Application.openedUrls);
        Assert.Equal(1, PlayerPrefs.GetInt("vkjoin"));

        // When signed in, bonus and donat open without loaders or server calls, and only donat's
        // page stays shown.
        UserData.isAuth = true;
        g.OpenPage("bonus");
        g.OpenPage("donat");
        Assert.Equal(new[] { 0, 12 }, Enumerable.Range(0, 15).Where(i => g.Pages[i].activeSelf));
        Assert.False(g.Pages[11].GetComponent<BonusCode>().loader.gameObject.activeSelf || g.Pages[12].transform.Find("win/loader").gameObject.activeSelf);
        Assert.Empty(GameSparksServer.Log);
    }

    [Fact]
    public void ClosePageFallsBackToMainAndLinksAndSettingsOpen()
    {
        Garage g = Shop.Open();
        g.OpenPage("listservers");
        // Closing sub-page 6 does not bring back the main page; closing page 5 does.
        g.ClosePage(g.Pages[6]);
        Assert.False(g.Pages[0].activeSelf);
        g.ClosePage(g.Pages[5]);
        Assert.True(g.Pages[0].activeSelf);

        // An unknown link name opens nothing, so only three URLs are recorded.
        foreach (string link in new[] { "googleplay", "vk", "vkmessage", "other" })
        {
            g.OpenURL(link);
        }
        Assert.Equal(new[] { "https://play.google.com/store/apps/details?id=com.galtara.offroad", "https://vk.com/jaldenogames", "https://vk.me/jaldenogames" }, Application.openedUrls);

        GameObject settings = World.Get<GameObject>(g, "cacheCanvasSettings");
        settings.SetActive(false);
        // OpenSettings reuses the cached canvas and reactivates it, so two calls still leave a
        // single Settings.
        g.OpenSettings();
        g.OpenSettings();
        Assert.True(settings.activeSelf);
        Assert.Single(Object.FindObjectsOfType<Settings>());
    }
}
