// The start, the page bridge, the game state and its posts, and the intro menu.
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;
using static Game;

public class StartAndPagesTests
{
    /// <summary>
    /// Used as the target of page-queued database tasks; checks find its POST lines in the server
    /// text.
    /// </summary>
    const string Script = "http://www.games-host.example/queued.php";

    /// <summary>
    /// Counts the lines of the server text that name the game-log script, which gives one line for
    /// each state post sent to it.
    /// </summary>
    static int Posts => ServerText.Split('\n').Count(l => l.Contains("gamelogDB_v2.php"));

    [Theory]
    [InlineData(false, "[browser] load localGame://html/index.html")]
    [InlineData(true, "[webview] load file://")]
    public void TheGameStartsInHtmlWithTheFirstPageAndItsCallsBound(bool webView, string load)
    {
        // The 0.1-second wait lets the first page load before the test call is sent through the
        // bound calls.
        var game = new Game(webView).Do("wait 0.1", Call("TestMessage"));

        Assert.Contains(load, game.Text);
        Assert.Contains("CallOnLoaded[", game.Text);
        Assert.False(Get<Camera>("Main Camera").enabled);
        Assert.False(Get<CharacterMotor>("First Person Controller").enabled);
        Assert.Contains("Executed TestMessage", game.Text);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void EachBoundCallReachesTheGame(bool webView)
    {
        // Sends each bound call once through the same page bridge, in both browser and web-view
        // setups.
        var game = new Game(webView).Do(
            Call("GoToExternalURL", "https://example.org/help"),
            Call("LogFromWeb", "hello from the page"),
            Call("SendVersionNumberToWebPage"),
            Call("ExecuteOnPageLoad"),
            Call("Loaded7GenDocument"),
            Call("QueueDatabaseAccessTask", Script, "{}"),
            Call("QueueDatabaseAccessWithFieldsTask", Script, "{\"datatype\":\"object\",\"values\":{\"a\":\"1\"}}"));

        Assert.Contains("[open url] https://example.org/help", game.Text);
        Assert.Contains("DB Access: hello from the page", game.Text);
        Assert.Contains("engine.triggerEvent(\"CallWindowFunction\", \"SetVersionNumber\", \"1.0\")", game.Text);
        Assert.Contains("Loaded7GenDocument", game.Text);
        // The log holds "pageLoaded is null" twice, and there are two database callbacks, one for
        // each queued task.
        Assert.Equal(2, game.Log.Count(l => l == "pageLoaded is null"));
        Assert.Equal(2, game.Log.Count(l => l.Contains("\"ExecuteDBAccessCallback\")")));
        // The bare "{}" payload is reported as obsolete, while the fields payload is posted with
        // a=1.
        Assert.Contains("DB task has obsolete payload type", game.Text);
        Assert.Contains("POST " + Script + " a=1", ServerText);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void BadPostsAreCaughtAndLogged(bool webView)
    {
        // Sends four bad posts: text that is not JSON, an unknown call, a known call with an extra
        // argument, and an unknown message. Each one must appear in the log.
        var game = new Game(webView).Do("page not json", Call("NoSuchCall"), Call("TestMessage", "an extra argument"), Message("NoSuchMessage"));

        Assert.Contains("Could not figure out msg in CallbackFromJS: not json", game.Text);
        Assert.Contains("Could not figure out msg in CallbackFromJS: {\"call\":\"NoSuchCall\"", game.Text);
        Assert.Contains("Could not figure out msg in CallbackFromJS: {\"call\":\"TestMessage\",\"args\":[\"an extra argument\"]}", game.Text);
        Assert.Contains("Unknown or missing messageID in message: {\"messageID\":\"NoSuchMessage\"}", game.Text);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void FunctionsForANewPageWaitUntilThePageSaysItLoaded(bool webView)
    {
        // The web view is hidden in the 3D world and shown again with the next page.
        var game = InWorld(webView);
        // In the web-view setup, the view is hidden while the player is in the 3D world.
        if (webView) Assert.EndsWith("visible=False", game.Do("inspect WebViewObject").Log.Last());
        game.Do(Message("StartHerbSearch"), "key Return", "hold w", "wait 6", "release w");
        // Walking out of the tipi loads the movie page, and the wolf movie is not called until the
        // page reports it has loaded.
        Assert.Contains(game.Log, l => l.StartsWith(webView ? "[webview] load file://" : "[browser] load localGame://") && l.EndsWith("html/oyate-movie.html"));
        if (webView) Assert.EndsWith("visible=True", game.Do("inspect WebViewObject").Log.Last());
        Assert.DoesNotContain("PlayWolfMovie(", game.Text);

        game.Do(Call("Loaded7GenDocument"));
        // With no wolf count given, the movie gets "7", the same default the herb-hunt test finds.
        Assert.Contains("PlayWolfMovie(\"7\", \"\", \"\", \"\");", game.Text);
        Assert.False(Get<Camera>("Main Camera").enabled);
    }

    [Fact]
    public void NewUserSetsTheUserPostsTheStateAndOpensWithItsVolumes()
    {
        // The two volumes reach the entrance trigger's two audio sources, in the order forest then
        // camp, once the game player is shown.
        var game = new Game().Do(Message("NewUser", ("username", "ann"), ("backgroundForestVolume", 0.2), ("backgroundCampVolume", 0.1)));
        Assert.Equal("ann", State.userID);
        Assert.Contains("action=save-db-state userid=ann jsondata={", ServerText);
        Assert.Contains("\"userID\":\"ann\"", Server.StateOf("ann"));

        game.Do(Message("ShowingGamePlayer"));
        Assert.Contains("Follow the path to the Tipis.", game.Screen);
        var sources = Obj("Entrance Trigger").GetComponents<AudioSource>();
        Assert.Equal(new[] { 0.2f, 0.1f }, sources.Select(s => s.volume));
    }

    [Fact]
    public void VolumesChangeOnlyWhenBothAreGiven()
    {
        // With only the forest volume given, both sources keep 0.6 and 0.4.
        new Game().Do(Message("NewUser", ("username", "ann"), ("backgroundForestVolume", 0.2)), Message("ShowingGamePlayer"));
        Assert.Equal(new[] { 0.6f, 0.4f }, Obj("Entrance Trigger").GetComponents<AudioSource>().Select(s => s.volume));
    }

    [Fact]
    public void EveryStateUpdatePostsTheStateAndAfterAFailureTheQueueMovesOn()
    {
        // FailWith is shared server state, so the finally block resets it and a failing assertion
        // cannot leave later tests posting into a failing server.
        Server.FailWith = 500;
        try
        {
            // With every post failing there is one post by 2.9 seconds, a second by 3.1 and four
            // by 15.1, after which the retries run out.
            var game = new Game().Do(Message("NewUser", ("username", "bob")), "wait 2.9");
            Assert.Equal(1, Posts);
            game.Do("wait 0.2");
            Assert.Equal(2, Posts);
            game.Do("wait 12");
            Assert.Equal(4, Posts);
            Assert.Contains("Reached maximum number of retries without success", game.Text);

            // Once the server answers again, the checkpoint message posts a fifth time and the
            // stored state carries the checkpoint.
            Server.FailWith = 0;
            game.Do(Message("SetHTMLCheckpoint", ("url", "numberline.html")));
            Assert.Equal(5, Posts);
            Assert.Contains("\"HTML_Checkpoint\":\"numberline.html\"", Server.StateOf("bob"));
        }
        finally
        {
            Server.FailWith = 0;
        }
    }

    [Theory]
    [InlineData("{\"datatype\":\"object\",\"values\":{\"name\":\"ann\",\"age\":9}}", "name=ann age=9")]
    [InlineData("{\"datatype\":\"serializearray\",\"values\":[{\"name\":\"q1\",\"value\":\"12\"},{\"name\":\"q2\",\"value\":\"7\"}]}", "q1=12 q2=7")]
    public void PageQueuedFieldsBecomeFormFields(string payload, string fields)
    {
        new Game().Do(Call("QueueDatabaseAccessWithFieldsTask", Script, payload));
        // Single also fails if the script gets more than one POST line.
        string post = ServerText.Split('\n').Single(l => l.Contains("POST " + Script));
        Assert.All(fields.Split(' '), field => Assert.Contains(" " + field, post));
    }

    [Fact]
    public void PageQueuedTasksWithAnUnknownTypePostNoFields()
    {
        var game = new Game().Do(Call("QueueDatabaseAccessWithFieldsTask", Script, "{\"datatype\":\"xml\"}"));
        Assert.Contains("task.Payload does not contain valid JSON", game.Text);
        // The POST line has nothing after the address; appending a newline lets the check match
        // even when that line is the last one.
        Assert.Contains("POST " + Script + " \n", ServerText + "\n");
    }

    /// <summary>
    /// Builds saved state with a fixed score of 300, 7 lives, 12.5 seconds elapsed, one completed
    /// task, a knife and a saved position. Only the stage and level vary, and the optional extra
    /// fields go just before the closing brace.
    /// </summary>
    static string SavedState(string stage, string level, string extra = "") =>
        "{\"userID\":\"ann\",\"score\":300,\"lives\":7,\"userLevel\":\"" + level + "\",\"gameStage\":\"" + stage +
        "\",\"timeElapsed\":12.5,\"tasks\":[{\"task\":\"herb-picking-scenario-1\",\"tries\":2,\"completed\":true}]," +
        "\"inventory\":[{\"item\":\"knife\",\"quantity\":1}],\"position\":{\"x\":5,\"y\":0,\"z\":6.5}" + extra + "}";

    /// <summary>
    /// In the level-zero rows, levelZeroStage picks between the user form and the first intro page.
    /// In stage Four, a saved checkpoint opens its own page instead of the buffalo form.
    /// </summary>
    [Theory]
    [InlineData("One", "Zero", "", "[browser] load localGame://html/inputform2/inputwho.html")]
    [InlineData("One", "Zero", ",\"levelZeroStage\":\"UserNameFormDone\"", "[browser] load localGame://html/inputform2/inputwho.html")]
    [InlineData("One", "Zero", ",\"levelZeroStage\":\"UserInfoFormDone\"", "[browser] load localGame://html/spirit_intro1.html")]
    [InlineData("One", "One", "", "[browser] load localGame://html/spirit_intro4.html")]
    [InlineData("One", "Two", "", "SetHerbSearchParams(\"false\", \"96\"")]
    [InlineData("Two", "Four", "", "[browser] load localGame://html/problems1.html")]
    [InlineData("Three", "Five", "", "PlayGrandfatherSettlers(")]
    [InlineData("Four", "Six", ",\"HTML_Checkpoint\":\"bison-form.html\"", "[browser] load localGame://html/bison-form.html")]
    [InlineData("Four", "Six", "", "ShowFormAfterFirstBuffaloHunt(")]
    [InlineData("Five", "Seven", "", "[browser] load localGame://html/numberline.html")]
    public void RestoreGameStateRestoresTheStateAndStartsItsPageOrStage(string stage, string level, string extra, string expected)
    {
        // The page-loaded call lets the queued page functions run, and restoring must be false
        // once the restore has finished.
        var game = new Game().Do(Message("RestoreGameState", ("username", "ann"), ("gameState", SavedState(stage, level, extra))), Call("Loaded7GenDocument"));

        Assert.Contains(expected, game.Text);
        Assert.Equal(300, State.score);
        Assert.Equal(7, State.lives);
        Assert.Equal(12.5f, State.timeElapsed);
        Assert.True(State.GetTaskCompleted("herb-picking-scenario-1"));
        Assert.Equal(1, State.inventory.Single(i => i.item == "knife").quantity);
        Assert.Equal(new Vector3(5, 0, 6.5f), State.savedPosition);
        Assert.False(GameState.restoring);
    }

    [Fact]
    public void RestoringTheHerbHuntReentersTheTipi()
    {
        // The only "true" in the saved state is the task's completed flag, so the first herb hunt
        // is restored as not done. The herb parameters then get "24" instead of "96", and the
        // player starts inside the tipi.
        var game = new Game().Do(Message("RestoreGameState", ("username", "ann"), ("gameState", SavedState("One", "Two").Replace("true", "false"))), Call("Loaded7GenDocument"));

        Assert.Contains("SetHerbSearchParams(\"false\", \"24\"", game.Text);
        Assert.Contains("PlaySickFamilyMovie(", game.Text);
        Assert.False(State.outsideOfTipi);
    }

    [Fact]
    public void TheStateSurvivesASaveAndARestore()
    {
        var game = InWorld().Do(Message("StartSecondGameStage"), Message("SetHTMLCheckpoint", ("url", "pits.html")));
        // The easter egg is added straight to the state, so the round trip also covers that list.
        State.easterEggs.Add("Horse");
        string saved = State.JSONForCurrentState();

        // Restores into a fresh game the JSON taken from the first one, then checks that the
        // stage, level, inventory, task, egg, position and checkpoint all survive.
        new Game().Do(Message("RestoreGameState", ("username", "ann"), ("gameState", saved)));

        Assert.Equal(GameState.GameStage.Two, State.currentGameStage);
        Assert.Equal(GameState.UserLevel.Four, State.currentUserLevel);
        Assert.Equal(1, State.inventory.Single(i => i.item == "knife").quantity);
        Assert.True(State.GetTaskCompleted("herb-picking-scenario-2"));
        Assert.Equal(new[] { "Horse" }, State.easterEggs);
        Assert.Equal(new Vector3(30, 0, 0), State.savedPosition);
        Assert.Equal("pits.html", State.htmlCheckpoint);
    }

    [Fact]
    public void AListInTheGameDataGrowsAtItsEnd()
    {
        var data = new JSONData("{\"easterEggs\":[\"Horse\"]}");
        // The appended entry lands at index 1, after the existing "Horse".
        data["easterEggs"].AppendToList().Set("Winter");
        Assert.Equal("Horse", data["easterEggs"][0].GetString());
        Assert.Equal("Winter", data["easterEggs"][1].GetString());
    }

    [Fact]
    public void QuittingHandsTheStateToThePage()
    {
        var game = InWorld().Do(Message("UpdateGameStateAndQuit"), Call("Loaded7GenDocument"));
        // The page gets the state JSON as the text of a JavaScript string literal.
        string literal = System.Text.RegularExpressions.Regex.Match(game.Text, @"UpdateGameStateAndQuit\(""((?:[^""\\]|\\.)*)"", """", """", """"\);").Groups[1].Value;
        // Undoes the backslash escapes of the string literal before the state is parsed as JSON.
        var state = JsonDocument.Parse(System.Text.RegularExpressions.Regex.Unescape(literal)).RootElement;
        Assert.Equal("ann", state.GetProperty("userID").GetString());
    }

    [Fact]
    public void LevelsStagesAndCheckpointsFromThePageAreKeptAndPosted()
    {
        // A stage given with level Zero sets the level-zero stage; a later level change without a
        // stage leaves it as it was.
        var game = new Game().Do(Message("NewUser", ("username", "cy")), Message("SetUserLevel", ("level", "Zero"), ("stage", "UserInfoFormDone")));
        Assert.Equal(GameState.LevelZeroStage.UserInfoFormDone, State.levelZeroStage);

        game.Do(Message("SetUserLevel", ("level", "One")), Message("SetFirstHerbHuntCompleted"));
        Assert.Equal(GameState.UserLevel.One, State.currentUserLevel);
        Assert.Equal(GameState.LevelZeroStage.UserInfoFormDone, State.levelZeroStage);
        Assert.True(State.GetTaskCompleted("herb-picking-scenario-1"));

        // Completing the first stage posts a state with stage Two and one knife in the inventory.
        game.Do(Message("FirstGameStageCompleted"));
        Assert.Equal(GameState.GameStage.Two, State.currentGameStage);
        JsonElement saved = JsonDocument.Parse(Server.StateOf("cy")).RootElement;
        Assert.Equal("Two", saved.GetProperty("gameStage").GetString());
        Assert.Equal(1, saved.GetProperty("inventory").EnumerateArray().Single(i => i.GetProperty("item").GetString() == "knife").GetProperty("quantity").GetInt32());

        // Moving to the next stage sets stage Three and places the player at (-30, 0, 0).
        game.Do(Message("GoToNextGameStage"));
        Assert.Equal(GameState.GameStage.Three, State.currentGameStage);
        Assert.Equal(new Vector3(-30, 0, 0), Player.transform.position);
    }

    [Fact]
    public void ShowingTheGamePlayerRunsEachResumeHookOnce()
    {
        // The first "ShowingGamePlayer" after the walk sets the wolf-tree stage, adds 100 to the
        // score, marks the player as outside and clears the checkpoint.
        var game = InWorld().Do(Message("StartHerbSearch"), "key Return", "hold w", "wait 6", "release w", Message("ShowingGamePlayer"));
        Assert.Equal(GameState.HerbHuntStage.InWolfTree, State.herbHuntStage);
        Assert.Equal(100, State.score);
        Assert.True(State.outsideOfTipi);
        Assert.Null(State.htmlCheckpoint);

        // A second one leaves the score at 100.
        game.Do(Message("ShowingGamePlayer"));
        Assert.Equal(100, State.score);
    }

    [Fact]
    public void NewGameLoadsTheGameSceneAndKeepsTheWebViewAndGameData()
    {
        // The data and message objects are taken before New Game, so Assert.Same shows that the
        // same instances are still in use after scene 1 loads.
        var game = new Game().Do("wait 0.1");
        var data = Get<JSONGameData>("Game Data");
        var messages = Get<CoherentMessages>("CoherentMessages");

        game.Do("click New Game", "wait 0.1");

        Assert.Equal(1, StandIn.Engine.LoadedScene);
        Assert.Null(Obj("Intro Menu"));
        Assert.Equal(new Vector3(0, 0, -150), Player.transform.position);
        Assert.Same(data, Get<JSONGameData>("Game Data"));
        Assert.Same(messages, GameController.controller.coherentMessages);
        // Calls from the page still reach the game after the scene change.
        game.Do(Call("TestMessage"));
        Assert.Contains("Executed TestMessage", game.Text);
    }

    [Fact]
    public void SavedGameAsksTheNameAndFetchesThePlayerThroughThePage()
    {
        // Saved Game asks for the name, and after OK the page is asked to fetch that player's
        // data.
        var game = new Game().Do("click Saved Game", "type ann");
        Assert.Contains("Please enter your name:  [field: ann]", game.Screen);

        game.Do("click OK", Call("Loaded7GenDocument"));
        Assert.Contains("FetchPlayerdData(\"ann\", \"\", \"\", \"\");", game.Text);
    }

    [Fact]
    public void FetchedPlayerDataRestoresTheSharedDataAndLoadsTheGame()
    {
        // Builds the page's reply, which holds the success flag and the player data as a nested
        // JSON string.
        string fetched(bool success) => JsonSerializer.Serialize(new { success, playerData = "{\"FirstPersonController\":{\"position\":{\"x\":3,\"y\":0,\"z\":-120}}}" });
        // A failed fetch stays in scene 0; a successful one loads scene 1 with the fetched
        // position (3, 0, -120).
        var game = new Game().Do("send \"Intro Menu\" FetchedPlayerData " + fetched(false));
        Assert.Equal(0, StandIn.Engine.LoadedScene);

        game.Do("send \"Intro Menu\" FetchedPlayerData " + fetched(true), "wait 0.1");
        Assert.Equal(1, StandIn.Engine.LoadedScene);
        JSONData data = Get<JSONGameData>("Game Data").GameData;
        Assert.Equal(-120, data["FirstPersonController"]["position"]["z"].GetInt());
        Assert.Equal(new Vector3(3, 0, -120), Player.transform.position);

        // The new player's saver and restorer work on that same data.
        data.Restore("{\"FirstPersonController\":{\"position\":{\"x\":4,\"y\":0,\"z\":-110}}}");
        // Restoring moves the player to (4, 0, -110), and the checkpoint JSON carries the new z.
        Assert.Equal(new Vector3(4, 0, -110), Player.transform.position);
        Assert.Contains("\"z\":-110", data.Checkpoint());
    }
}
