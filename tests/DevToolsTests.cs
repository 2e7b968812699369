/*
 * Exercises the developer tools inside a game world: most tests reset World, build components with
 * World.Make, drive them by direct calls or by running frames, and then check the controllers'
 * shared singletons. Tests that read Unity's log subscribe Record to
 * Application.logMessageReceived and, in finally, unsubscribe and clear the static logs list,
 * because that list is shared by every test in the class. The HTTP tests start GameServer with a
 * HttpClient object. They stop and destroy both and remove the session token afterwards, so a
 * later test does not start logged in. DevToolsTests calls only the static cipher and digest
 * helpers and needs no world.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Alriria.Core;
using Alriria.Core.Utility;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The developer tools and utilities: the debug overlay and its cheats, the test-button harness, the
/// HTTP demo, the tween samples, analytics, crash reporting, Play Games sign-in, encryption and digests.
/// </summary>
public class DevToolsTests
{
    // Throwaway values made up for the tests; the project holds no key of its own.
    const string Password = "test-password-1";
    const string Salt = "test-salt-0001";

    /// <summary>
    /// Encrypts a text longer than one block, so more than one cipher block is involved. It then
    /// tries two key pairs that each differ from the encryption pair in only one part, the password
    /// or the salt.
    /// </summary>
    [Fact]
    public void AESEncryption_DecryptsWithTheSamePasswordAndSalt_AndNotWithAnother()
    {
        byte[] plain = Encoding.UTF8.GetBytes("a saved game that is longer than one block of sixteen bytes");

        byte[] cipher = AESEncryption.encrypt(plain, Password, Salt);
        byte[] back = AESEncryption.decrypt(cipher, Password, Salt);

        // Only the first plain.Length bytes are compared, since the cipher can be longer than the
        // plain text it came from.
        Assert.False(cipher.Take(plain.Length).SequenceEqual(plain));
        // The buffer is the cipher's length; the bytes after the plain text stay zero.
        Assert.Equal(plain, back.Take(plain.Length).ToArray());
        Assert.All(back.Skip(plain.Length), b => Assert.Equal(0, b));

        foreach (var other in new[] { ("another-password", Salt), (Password, "another-salt") })
        {
            byte[] wrong = null;
            // A wrong password or salt may throw CryptographicException or return other bytes;
            // both outcomes pass as long as the original text does not come back.
            try { wrong = AESEncryption.decrypt(cipher, other.Item1, other.Item2); }
            catch (CryptographicException) { }
            Assert.True(wrong == null || !wrong.Take(plain.Length).SequenceEqual(plain));
        }
    }

    [Fact]
    public void Digest_GivesTheHmacSha1OfAKnownMessage()
    {
        // RFC 2202, HMAC-SHA1 test case 2.
        Assert.Equal("EFFCDF6AE5EB2FA2D27416D5F184DF9C259A7C79",
            Digest.computeHMACSHA1(Encoding.ASCII.GetBytes("what do ya want for nothing?"), "Jefe"));
    }
}

public class DevToolsGameTests
{
    /// <summary>
    /// Filled by Record and read by Logged, both under lock(logs); each test that subscribes Record
    /// clears it in finally.
    /// </summary>
    static readonly List<string> logs = new List<string>();

    static void Record(string text, string stackTrace, LogType type)
    {
        // Exceptions get the "Exception: " prefix so Logged("Exception: ") can tell whether any
        // exception was logged, whatever its message.
        lock (logs) logs.Add(type == LogType.Exception ? "Exception: " + text : text);
    }

    static bool Logged(string start)
    {
        // Matches on the start of an entry, so a test can check a known prefix while the rest of
        // the line varies.
        lock (logs) return logs.Any(l => l.StartsWith(start));
    }

    /// <summary>Runs frames until done answers true; a reply over real HTTP takes a few frames.</summary>
    static void Until(Func<bool> done, float seconds = 10f)
    {
        var clock = Stopwatch.StartNew();
        while (!done())
        {
            // The limit is checked before each step, so a condition that never holds fails the
            // test after about the given seconds of wall time instead of hanging; each step
            // advances the world by 0.05 s.
            Assert.True(clock.Elapsed.TotalSeconds < seconds, "timed out");
            World.Run(0.05f);
        }
    }

    [Fact]
    public void Overlay_AddAllSaveAndReset_ChangeTheGame()
    {
        World.Reset("Scene.Campungku");
        var viewer = World.Make<Viewer>();
        viewer.gameObject.SetActive(true);
        SOItem[] items = Resources.LoadAll<SOItem>("GameAsset/ItemList");
        SOPetticleRif[] petticles = Resources.LoadAll<SOPetticleRif>("GameAsset/PetticleList");
        Assert.NotEmpty(items);
        Assert.NotEmpty(petticles);

        viewer.AddAllItems();
        viewer.AddAllPetticleRif();
        viewer.AddCash();
        viewer.SaveGame();

        // Reads the save back from the active slot, so these checks see what SaveGame wrote rather
        // than the in-memory controllers.
        JsonGameData saved = GameSessionManager.shared().loadOnSlot(GameSessionManager.shared().activeSlot);
        foreach (SOItem item in items)
        {
            // Each item is expected at 50 or its stack limit, whichever is lower: an item limited
            // to 10 holds 10, one limited to 99 holds 50.
            Assert.Equal(Math.Min(50, item.itemStackLimit), saved.inventories.Single(i => i.itemID == item.objectID).quantity);
        }
        Assert.Equal(petticles.Length, saved.petticles.Length);
        Assert.Equal(249999, saved.currency.Aggregate);

        viewer.ResetData();

        Assert.All(items, item => Assert.Equal(0, InventoryController.shared().GetItemQty(item)));
        Assert.Empty(PetticleManager.shared().GetPetticles());
        Assert.Equal(0, CurrencyController.shared().PlayerCurrency.Aggregate);
        // After ResetData, the active slot holds no save any more, not just an empty inventory.
        Assert.Null(GameSessionManager.shared().loadOnSlot(GameSessionManager.shared().activeSlot));
    }

    [Fact]
    public void Overlay_StateQuestAndExperienceCheats()
    {
        World.Reset("Scene.Campungku");
        var viewer = World.Make<Viewer>();
        viewer.gameObject.SetActive(true);
        SOQuest[] quests = Resources.LoadAll<SOQuest>("GameAsset/QuestList");
        // The same model object is read again after the cheats, so its fields reflect what
        // ExperienceUp did to it.
        PlayerCreatureModel roub = PartyManager.shared().GetRoubStatistic();
        int experience = roub.Experience, level = roub.Level;

        viewer.AllStateTrue();
        viewer.CompleteAllQuest();
        viewer.ExperienceUp();

        foreach (EventStateType state in Enum.GetValues(typeof(EventStateType)))
        {
            Assert.True(EventStateController.shared().IsEventStateMeet(new EventState(state, true)));
        }
        Assert.Equal(quests.Length, QuestController.shared().AllQuest.Count);
        Assert.All(QuestController.shared().AllQuest, q => Assert.Equal(QuestStateType.Finished, q.questState));
        // Accepts either a level rise, where the experience value may have changed in any way, or
        // the same level with exactly 100 more experience.
        Assert.True(roub.Level > level || roub.Experience == experience + 100);

        viewer.AllStateFalse();
        Assert.All(EventStateController.shared().GetEventState().Values, s => Assert.False(s.value));
    }

    [Fact]
    public void TestButtons_GetAllItems_AndResetBackToTheSavedGame()
    {
        World.Reset("Scene.Campungku");
        var buttons = World.Make<ButtonClick>();
        // Assigned before SetActive, so the list is in place when the component first runs.
        buttons.battles = new List<SOBattleDetail>();
        buttons.gameObject.SetActive(true);
        World.Run(0.05f);
        SOItem[] items = Resources.LoadAll<SOItem>("GameAsset/ItemList");

        buttons.GetAllItems();

        // This button fills to 100 or the stack limit, whichever is lower, unlike the overlay's
        // 50: a limit of 99 gives 99 here, and a limit of 10 gives 10.
        Assert.All(items, item => Assert.Equal(Math.Min(100, item.itemStackLimit), InventoryController.shared().GetItemQty(item)));
        Assert.Equal(Currency.MAX_CURRENCY, CurrencyController.shared().PlayerCurrency.Aggregate);

        // Nothing was saved, so the controllers go back to the empty new game.
        buttons.Reset();

        Assert.All(items, item => Assert.Equal(0, InventoryController.shared().GetItemQty(item)));
        Assert.Equal(0, CurrencyController.shared().PlayerCurrency.Aggregate);
    }

    [Fact]
    public void HttpDemo_PostsThroughHttpClient_AndShowsTheServersReply()
    {
        World.Reset();
        // Start returns the server's base URL, which becomes the client's host and is the prefix
        // cut off each reply's URL below.
        string url = GameServer.Start(("user", "pw"));
        var http = new GameObject("HttpClient").AddComponent<HttpClient>();
        http.host = url;
        Application.logMessageReceived += Record;
        try
        {
            var demo = World.Make<HttpClientDemoScript>();
            demo.username = "trial";
            demo.school = "school";
            demo.resultTextBox = new GameObject("Result").AddComponent<Text>();
            var replies = new Dictionary<string, string>();
            // Replies are keyed by the path after the host, and a later reply on the same path
            // overwrites the earlier one.
            http.OnRequestCompleted += (u, r) => replies[u.Substring(url.Length)] = r;
            demo.gameObject.SetActive(true);
            World.Run(0.05f);

            // A trial login makes the account and gives the client its token.
            demo.Login();
            Until(() => replies.ContainsKey("api/masteruser/trial_login/"));
            // An empty result box means the demo met no error during login.
            Assert.Equal(string.Empty, demo.resultTextBox.text);
            string token = JsonUtility.FromJson<LoginJsonResponse>(replies["api/masteruser/trial_login/"]).auth_token;
            Until(() => Logged("token : " + token + "\n"));
            Assert.False(Logged("Exception: "));

            // The game saves slot 0 under it: no backup yet, and the refusal is shown as it came.
            const string backup = "api/gamesave/load_success_backup_save/";
            var slot0 = new System.Collections.Hashtable { { "game", "1" }, { "slot", "0" } };
            void Save(int money)
            {
                CurrencyController.shared().AddMoney(new Currency(money));
                new SaveGameApiClient().Save(PlatformType.PC, JsonGameData.PopulateJsonString(), 0);
                // Remove both waits for the save's reply and discards it, so the next Save waits
                // for its own reply and not the earlier one's.
                Until(() => replies.Remove("api/gamesave/perform_save/"));
                HttpClient.shared().Post(backup, slot0);
            }
            Save(100);
            Until(() => demo.resultTextBox.text != "");
            // The shown error is "ERROR: ", the full request URL, a space, and the server's body
            // as it came.
            Assert.StartsWith("ERROR: " + url + backup + " {\"detail\":", demo.resultTextBox.text);
            // Saved twice, the backup is the save before the last; the demo loads the last.
            Save(50);
            Until(() => replies.ContainsKey(backup));
            // The first save carried 100 and the second 100 + 50 = 150, so a backup holding 100 is
            // the earlier of the two.
            Assert.Equal(100, JsonUtility.FromJson<LoadGameJsonResponse>(replies[backup]).data.currency.Aggregate);
            demo.Load();
            Until(() => Logged("achievement count"));
            Assert.Equal(string.Empty, demo.resultTextBox.text);
        }
        finally
        {
            // Cleanup runs even when an assertion fails; removing the token keeps a logged-in
            // session from leaking into later tests.
            Application.logMessageReceived -= Record;
            logs.Clear();
            GameServer.Stop();
            UnityEngine.Object.DestroyImmediate(http.gameObject);
            GameSessionManager.shared().removeToken();
        }
    }

    [Fact]
    public void TweenSamples_MoveAndRotateTheirObjects()
    {
        World.Reset();
        var mover = World.Make<MoveSample>();
        mover.gameObject.SetActive(true);
        var rotator = World.Make<RotateSample>();
        rotator.gameObject.SetActive(true);

        World.Run(0.05f);
        // The mover is still at x = 0 after the first step.
        Assert.Equal(0f, mover.transform.position.x);

        float furthest = 0f, turned = 0f;
        // The maxima are tracked frame by frame because both tweens go back and forth, so the
        // final transform alone would not show how far they went.
        for (int frame = 0; frame < 90; frame++)
        {
            Engine.RunFrame();
            furthest = Math.Max(furthest, mover.transform.position.x);
            turned = Math.Max(turned, Vector3.Angle(rotator.transform.localRotation * Vector3.up, Vector3.up));
        }
        // Two units along x and back again; a quarter turn around x.
        Assert.InRange(furthest, 1.9f, 2.001f);
        // Ending short of the furthest point shows the mover has started back.
        Assert.True(mover.transform.position.x < furthest);
        Assert.InRange(turned, 89f, 90.1f);
    }

    [Fact]
    public void Analytics_LogsTheControllersEvents_WithLevelAreaAndVersion()
    {
        World.Reset("Scene.Campungku");
        Application.logMessageReceived += Record;
        try
        {
            SOQuest quest = Resources.LoadAll<SOQuest>("GameAsset/QuestList").First();

            FlurryAnalyticsController.shared().LogCompletedQuest(new Quest(quest));
            FlurryAnalyticsController.shared().LogProgress("Camp Ungku");

            string level = PartyManager.shared().GetRoubStatistic().Level.ToString();
            // The quest event and the progress event both end with these same fields; the level is
            // read after the quest is logged.
            string common = "Player Level=" + level + ", Area=Camp Ungku, App Version=" + Analytics.BundleVersion.GetVersion() + "}";
            Assert.True(Logged("Analytics event: Quest Completed - " + quest.objectID + " {Quest ID=" + quest.objectID + ", Quest Name="));
            // Only the ending is checked for the quest event, because the quest name in the middle
            // comes from the asset.
            lock (logs) Assert.EndsWith(common, logs.Last(l => l.StartsWith("Analytics event: Quest Completed")));
            Assert.True(Logged("Analytics event: Progress - Camp Ungku {" + common));
        }
        finally
        {
            Application.logMessageReceived -= Record;
            logs.Clear();
        }
    }

    [Fact]
    public void CrashReporting_StartsOnAwake_AndQuitClearsTheLoadingTarget()
    {
        World.Reset();
        // The loading target is set before the component is added, so there is something for
        // quitting to clear.
        GameManager.shared().UtilitiesData.setString("LoadingScene_target_string", "Scene.Campungku");
        var crashlytics = new GameObject("Crashlytics").AddComponent<UnityCrashlytics>();

        UnityEngine.SceneManagement.SceneManager.LoadScene("Scene.Mainmenu");
        Engine.RunFrame();
        // Unity's overloaded != treats a destroyed object as null, so this asserts the component
        // survived the scene load.
        Assert.True(crashlytics != null);

        Application.Quit();
        // Quitting clears the stored target, so getString returns null.
        Assert.Null(GameManager.shared().UtilitiesData.getString("LoadingScene_target_string"));
        UnityEngine.Object.DestroyImmediate(crashlytics.gameObject);
    }

    [Fact]
    public void PlayGames_NotSignedIn_SignInFails_AndAchievementsAreSkipped()
    {
        var gpg = new GPGRepository();
        gpg.setupGPG();
        var answers = new List<string>();
        Application.logMessageReceived += Record;
        try
        {
            gpg.signIn(false, () => answers.Add("signed in"), () => answers.Add("sign-in failed"));
            gpg.signOut(() => answers.Add("signed out"), () => answers.Add("sign-out failed"));
            gpg.TriggerKillAlcyons();
            gpg.TriggerCraftPotion(MiniGameType.HPPotion);

            Assert.False(gpg.isLoggedIn());
            // Only the failure callbacks fire, once each and in call order, since the player never
            // signs in.
            Assert.Equal(new[] { "sign-in failed", "sign-out failed" }, answers);
            // Nothing was reported, so no report's answer was logged.
            Assert.False(Logged("achievement"));
        }
        finally
        {
            Application.logMessageReceived -= Record;
            logs.Clear();
        }
    }

    [Fact]
    public void Overlay_LoginButtonOnTheApiTab_LogsInOnTheServer()
    {
        World.Reset();
        var http = new GameObject("HttpClient").AddComponent<HttpClient>();
        http.host = GameServer.Start(("user", "pw"));
        try
        {
            var viewer = World.Make<Viewer>();
            viewer.user_name = "user";
            viewer.password = "pw";
            viewer.isVisible = true;
            viewer.gameObject.SetActive(true);

            // Each click is followed by one frame so the overlay can handle it: first the tab,
            // then its Login button.
            GUI.Click("API");
            Engine.RunFrame();
            GUI.Click("Login");
            Engine.RunFrame();
            // The login counts as done once the session holds a token from the server.
            Until(() => GameSessionManager.shared().hasToken());
        }
        finally
        {
            GameServer.Stop();
            UnityEngine.Object.DestroyImmediate(http.gameObject);
            GameSessionManager.shared().removeToken();
        }
    }
}
