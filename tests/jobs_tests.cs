/*
 * Runs the game's start-up, ads, purchases, localization and cross-promotion end to end in one
 * process, and xUnit creates a fresh instance for each test. The constructor sends console output
 * into a StringWriter and gives the test a new temporary persistentDataPath. It also points the
 * cross-promotion host at an unused local port and resets static game state, so only files written
 * in that folder can carry over. Tests then drive frames through Frames.Run and assert how often
 * given text appears in the captured output.
 */
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

// Each test is a new run of the game, with its own persistentDataPath, against the stand-ins.
public class jobs_tests : IDisposable
{
    /// <summary>
    /// Reaches the private static and instance fields and methods that the tests reset or call
    /// through reflection.
    /// </summary>
    private const BindingFlags _hidden = BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;
    /// <summary>
    /// The folder named data in the output directory, holding campaign.json and the PNG images that
    /// the server returns.
    /// </summary>
    private static readonly string _sample_data = Path.Combine(AppContext.BaseDirectory, "data");
    private readonly StringWriter _log = new StringWriter();
    private HttpListener _server;

    public jobs_tests()
    {
        // Every Debug.Log from the game and the engine classes ends up here, which is what count
        // searches.
        Console.SetOut(_log);
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        Application.platform = RuntimePlatform.LinuxPlayer;
        // Purchases start out unpaid; a test that needs a successful purchase turns paying on
        // itself.
        UnityPurchasing.PayInTests(false);
        // Uses a port that was just freed and has no listener, so campaign fetches fail until a
        // test calls serve.
        generated_coreReskinData.CPHostName = "http://127.0.0.1:" + free_port();
        restart();
        // This runs after restart and leaves every RunTimeReskinData field null, so the start-up
        // test can tell which colours start-up filled in.
        foreach (FieldInfo colour in typeof(RunTimeReskinData).GetFields()) colour.SetValue(null, null);
    }

    /// <summary>
    /// Closing the listener makes GetContext throw, which ends the server's background thread.
    /// </summary>
    public void Dispose() => _server?.Close();

    // The player quits and starts again: only what the game keeps on disk stays.
    private static void restart()
    {
        Frames.Clear();
        // Static flags and store handles live for the whole process, so they are put back to their
        // starting values here.
        typeof(firebase_init).GetField("_is_started_once", _hidden).SetValue(null, false);
        typeof(Purchaser).GetField("m_StoreController", _hidden).SetValue(null, null);
        typeof(Purchaser).GetField("m_StoreExtensionProvider", _hidden).SetValue(null, null);
        // Fresh instances replace the singletons, so none of their in-memory state from the last
        // run remains.
        abmob_manager.Instance = new abmob_manager();
        cp_manager.Instance = new cp_manager();
        current_session.Instance = new current_session();
    }

    /// <summary>
    /// Awake runs inside this call; Start waits for the next Frames.Run.
    /// </summary>
    private static void start() => new GameObject("firebase").AddComponent<firebase_init>();

    // Game time passes in frames of 0.1 s; waiting for an answer lets no game time pass.
    private static void run(float seconds)
    {
        for (float t = 0; t < seconds; t += 0.1f)
        {
            Frames.Run(0.1f);
            Thread.Sleep(10);
        }
    }

    /// <summary>
    /// Runs zero-length frames, so finished requests let their coroutines resume while
    /// WaitForSeconds timers stay put. It gives up after 1000 frames without failing and leaves the
    /// assertion that follows to catch it.
    /// </summary>
    private static void wait(Func<bool> until)
    {
        for (int frame = 0; frame < 1000 && !until(); frame++)
        {
            Frames.Run(0);
            Thread.Sleep(10);
        }
    }

    /// <summary>
    /// Counts non-overlapping occurrences of the text in everything captured so far in this test.
    /// </summary>
    private int count(string text) => Regex.Matches(_log.ToString(), Regex.Escape(text)).Count;

    /// <summary>
    /// Binding to port 0 makes the OS pick a free loopback port, which is released again before
    /// use.
    /// </summary>
    private static int free_port()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    private void serve(string data_folder)
    {
        int port = free_port();
        _server = cp_server.Start(port, data_folder);
        generated_coreReskinData.CPHostName = "http://127.0.0.1:" + port;
    }

    /// <summary>
    /// Builds a folder to serve that holds the sample images and the given campaign.json, so a test
    /// can change only the campaign.
    /// </summary>
    private static string campaign_folder(string campaign_json)
    {
        string folder = Directory.CreateTempSubdirectory().FullName;
        foreach (string image in Directory.GetFiles(_sample_data, "*.png")) File.Copy(image, Path.Combine(folder, Path.GetFileName(image)));
        File.WriteAllText(Path.Combine(folder, "campaign.json"), campaign_json);
        return folder;
    }

    /// <summary>
    /// Calls GetCpData 100 times and collects the distinct non-null links, so every campaign it can
    /// return is expected to show up.
    /// </summary>
    private static HashSet<string> links() =>
        Enumerable.Range(0, 100).Select(_ => cp_manager.Instance.GetCpData()?.link).Where(link => link != null).ToHashSet();

    [Fact]
    public void start_up_sets_everything_up_once_and_keeps_colours_already_set()
    {
        // Set before start, so the test can check that start-up leaves a colour that is already
        // set alone.
        RunTimeReskinData.ScoringColor = new Color(0, 0, 1, 1);
        start();
        Assert.Equal(new Color(0xCE / 255f, 0xBE / 255f, 0x94 / 255f, 1), RunTimeReskinData.MemmoryGameColor);
        // Each other field of generated_reskinData holds an HTML colour string that must match the
        // parsed value of the RunTimeReskinData field with the same name.
        foreach (FieldInfo html in typeof(generated_reskinData).GetFields().Where(f => f.Name != "ScoringColor"))
        {
            ColorUtility.TryParseHtmlString((string)html.GetValue(null), out Color colour);
            Assert.Equal(colour, typeof(RunTimeReskinData).GetField(html.Name).GetValue(null));
        }
        Assert.Equal(new Color(0, 0, 1, 1), RunTimeReskinData.ScoringColor);
        Assert.Contains("analytics: z_srt_session z_lan=" + Application.systemLanguage, _log.ToString());
        Assert.Equal(1, count("banner ADMOB_BANNER_ANDROID_UNIT_ID hidden"));
        Assert.Equal(1, count("OnInitialized: PASS"));

        // A second start in the same run must not refill colours, log the session event again or
        // initialize purchasing again.
        RunTimeReskinData.MemmoryGameColor = null;
        start();
        Assert.Null(RunTimeReskinData.MemmoryGameColor);
        Assert.Equal(1, count("z_srt_session"));
        Assert.Equal(1, count("OnInitialized: PASS"));
    }

    [Fact]
    public void a_label_gets_its_string_and_font_and_one_without_text_logs()
    {
        var label = new GameObject("label");
        Text text = label.AddComponent<Text>();
        label.AddComponent<localized_text>().stringType = localization.localized_strings_enum.RATE_PLS;
        // This localized_text has no Text beside it, so its Start is expected to log cant find
        // Text exactly once.
        new GameObject("no text").AddComponent<localized_text>();
        Frames.Run(0.1f);
        Assert.Equal("Please Rate Us", text.text);
        Assert.Equal("impactreg", text.font.name);
        Assert.Equal(1, count("cant find Text"));
        Assert.Equal("42", localization.Instance.Localized().get_GAME_SCORE_WITH_NO(42));
    }

    [Fact]
    public void arabic_strings_are_shaped_and_in_display_order()
    {
        // Expected values are presentation-form code points in left-to-right drawing order, as
        // ArabicFixer produces them. Lines keep their order, and a run of digits keeps its own
        // order.
        var arabic = new ar_localized();
        Assert.Equal("\uFE90\uFECC\uFEBC\uFEDF\uFE8D", arabic.START_HARD);
        Assert.Equal("\uFEAA\uFED8\uFEDF" + Environment.NewLine + "\uFE95\uFEB0\uFED3", arabic.GAME_YOU_WON);
        Assert.Equal("\uFEE5\uFEF5\uFE8D \uFEE2\uFEF4\uFED7", arabic.RATE_NOW);
        Assert.Equal("123", arabic.get_GAME_SCORE_WITH_NO(123));
    }

    [Fact]
    public void the_banner_shows_and_hides_and_not_once_ads_are_removed()
    {
        start();
        abmob_manager.Instance.ShowBunner();
        Assert.Equal(1, count("banner ADMOB_BANNER_ANDROID_UNIT_ID shown"));
        abmob_manager.Instance.HideBunner();
        Assert.Equal(2, count("banner ADMOB_BANNER_ANDROID_UNIT_ID hidden"));

        // RemoveAds writes PlayerPrefs at once, so the flag survives the restart. No further
        // banner may show, in this run or the next.
        user_data.Instance.RemoveAds();
        abmob_manager.Instance.ShowBunner();
        restart();
        start();
        abmob_manager.Instance.ShowBunner();
        // Start-up hid the banner once and HideBunner once; after the restart with ads removed,
        // start-up is expected to log no further hide.
        Assert.Equal(1, count("shown"));
        Assert.Equal(2, count("hidden"));
    }

    [Fact]
    public void an_interstitial_shows_then_not_for_50_seconds_and_the_next_one_loads()
    {
        start();
        Assert.True(abmob_manager.Instance.ShowInter());
        Assert.Equal(1, count("interstitial ADMOB_INTERSTITIAL_ANDROID_UNIT_ID shown"));
        // A second show right after the first must be refused. A fresh current_session has no
        // last-show time, so it stands in for waiting 50 seconds.
        Assert.False(abmob_manager.Instance.ShowInter());
        current_session.Instance = new current_session();
        Assert.True(abmob_manager.Instance.ShowInter());

        user_data.Instance.RemoveAds();
        current_session.Instance = new current_session();
        Assert.False(abmob_manager.Instance.ShowInter());
        // The second show needs a newly loaded ad, because the interstitial here closes and
        // unloads as soon as it shows; RemoveAds then blocks a third.
        Assert.Equal(2, count("interstitial ADMOB_INTERSTITIAL_ANDROID_UNIT_ID shown"));
    }

    [Fact]
    public void remove_ads_fails_unpaid_and_when_paid_removes_ads_for_good()
    {
        start();
        Purchaser.Instance.BuyRemoveAds();
        Assert.Equal(1, count("OnPurchaseFailed: FAIL. Product: 'remove_ads', PurchaseFailureReason: PaymentDeclined"));
        Assert.False(user_data.Instance.isRemovedAds());

        UnityPurchasing.PayInTests(true);
        // A banner shown before the paid purchase must end up hidden after it.
        abmob_manager.Instance.ShowBunner();
        Purchaser.Instance.BuyRemoveAds();
        Assert.Equal(1, count("ProcessPurchase: PASS. Product: 'remove_ads'"));
        Assert.True(_log.ToString().LastIndexOf("hidden") > _log.ToString().LastIndexOf("shown"));
        restart();
        start();
        Assert.True(user_data.Instance.isRemovedAds());
        // The first start-up hid once and the purchase hid once; after the restart with ads
        // removed, start-up is expected not to hide again.
        Assert.Equal(2, count("hidden"));
    }

    [Fact]
    public void restore_hands_back_owned_products_on_apple_platforms_only()
    {
        // Nothing has started yet, so the store has no controller.
        Purchaser.Instance.RestorePurchases();
        Assert.Equal(1, count("RestorePurchases FAIL. Not initialized."));
        start();
        Purchaser.Instance.RestorePurchases();
        Assert.Equal(1, count("RestorePurchases FAIL. Not supported on this platform. Current = LinuxPlayer"));

        UnityPurchasing.PayInTests(true);
        // Buying adds remove_ads to the store's owned list, which each restore hands back once:
        // one purchase plus two restores gives three passes.
        Purchaser.Instance.BuyRemoveAds();
        foreach (RuntimePlatform apple in new[] { RuntimePlatform.IPhonePlayer, RuntimePlatform.OSXPlayer })
        {
            // Left changed on purpose; the next test's constructor sets LinuxPlayer again.
            Application.platform = apple;
            Purchaser.Instance.RestorePurchases();
        }
        Assert.Equal(3, count("ProcessPurchase: PASS. Product: 'remove_ads'"));
        Assert.Equal(2, count("RestorePurchases continuing: True"));
    }

    [Fact]
    public void purchase_failures_log_their_events()
    {
        Purchaser.Instance.BuyRemoveAds();
        Assert.Equal(1, count("analytics: z_no_ads_fld z_reason=not_init"));
        start();
        // BuyProductID is private; an id that was never configured should log the not_available
        // event.
        typeof(Purchaser).GetMethod("BuyProductID", _hidden).Invoke(Purchaser.Instance, new object[] { "gold" });
        Assert.Equal(1, count("analytics: z_no_ads_fld z_reason=not_available"));
        // A purchase of an unknown product must log z_unrecognized and must not remove ads.
        Purchaser.Instance.ProcessPurchase(new PurchaseEventArgs(new Product("gold")));
        Assert.Equal(1, count("analytics: z_no_ads_p_fld z_reason=z_unrecognized"));
        Assert.False(user_data.Instance.isRemovedAds());
    }

    [Fact]
    public void cross_promotion_hands_out_a_ready_campaign_and_stops_polling()
    {
        serve(_sample_data);
        start();
        // Right after start nothing has arrived, because answers need both frames and network
        // time.
        Assert.Null(cp_manager.Instance.GetCpData());
        wait(() => links().Count == 2);
        Assert.Equal(new[] { "https://example.com/cards", "https://example.com/puzzle" }, links().OrderBy(link => link));
        cp_manager.cp_visual_data campaign = cp_manager.Instance.GetCpData();
        Texture2D image = campaign.noraml_sprite.texture;
        // Each sample image has its own size, (4, 2) for the cards link and (3, 5) otherwise,
        // which LoadImage reads from the PNG.
        Assert.Equal(campaign.link.EndsWith("cards") ? (4, 2) : (3, 5), (image.width, image.height));
        run(31);
        // 31 seconds of game time is past the 30-second retry interval, so a single campaign
        // request shows that polling has stopped.
        Assert.Equal(1, count("GET /get_campaign"));
    }

    [Fact]
    public void cross_promotion_stops_when_no_campaign_runs()
    {
        serve(campaign_folder("{\"has_campaign\": false}"));
        start();
        wait(() => count("no campaign is running") == 1);
        run(31);
        Assert.Equal(1, count("no campaign is running"));
        Assert.Equal(1, count("GET /get_campaign"));
        Assert.Null(cp_manager.Instance.GetCpData());
    }

    [Fact]
    public void cross_promotion_leaves_out_an_image_of_another_size()
    {
        string campaign = File.ReadAllText(Path.Combine(_sample_data, "campaign.json"));
        // Declaring one image 4 high instead of 5 makes validation reject that image.
        serve(campaign_folder(campaign.Replace("\"noraml_height\": 5", "\"noraml_height\": 4")));
        start();
        wait(() => count("ERROR tryGetcampaign try get images") == 1 && links().Count == 1);
        Assert.Equal(new[] { "https://example.com/cards" }, links());
        // SpriteProvider deletes a rejected image's cache file, so only the accepted image stays
        // on disk.
        Assert.Single(Directory.GetFiles(Application.persistentDataPath, "sprite_*"));
    }

    [Fact]
    public void cross_promotion_asks_again_30_seconds_after_an_error()
    {
        // With no serve call the host has no listener, so the first campaign request fails.
        start();
        wait(() => count("ERROR tryGetcampaign") == 1);
        // At 29.5 seconds the retry is not yet due; one more second passes 30, and wait then lets
        // the second request fail.
        run(29.5f);
        Assert.Equal(1, count("ERROR tryGetcampaign"));
        run(1);
        wait(() => count("ERROR tryGetcampaign") == 2);
        Assert.Equal(2, count("ERROR tryGetcampaign"));
    }

    [Fact]
    public void cross_promotion_fetches_nothing_once_ads_are_removed()
    {
        serve(_sample_data);
        user_data.Instance.RemoveAds();
        start();
        run(2);
        // cp-server logs every request it receives, so zero lines means no request was sent.
        Assert.Equal(0, count("cp-server:"));
    }

    [Fact]
    public void cross_promotion_images_come_from_the_cache_on_the_next_start()
    {
        serve(_sample_data);
        start();
        wait(() => links().Count == 2);
        restart();
        start();
        wait(() => links().Count == 2);
        Assert.Equal(2, links().Count);
        // Both runs ask for the campaign, but the two image requests come only from the first run;
        // the second run reads the sprite_ files kept under the same persistentDataPath.
        Assert.Equal(2, count("GET /get_campaign"));
        Assert.Equal(2, count("GET /get_image"));
    }
}
