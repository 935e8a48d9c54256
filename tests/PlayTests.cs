// Walking, the start path and its constraints, the HUD, lives and the background sound.
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;

public class PlayTests
{
    /// <summary>
    /// Goes through Game.Player, which finds "First Person Controller" again on each read, so every
    /// check sees the live scene.
    /// </summary>
    static Vector3 At => Player.transform.position;

    [Fact]
    public void KeysMoveAndTurnThePlayerAndSpaceJumps()
    {
        // A fresh game keeps the player at z = -150, as the next test checks, so the range -144.2
        // to -143.8 expects about 6 units of forward walking in one second.
        var game = InWorld().Do("hold w", "wait 1", "release w");
        Assert.InRange(At.z, -144.2f, -143.8f);

        game.Do("hold d", "wait 1", "release d", "hold UpArrow", "wait 1", "release UpArrow");
        // One second of d turns the player to a yaw of about 90, so the UpArrow walk then goes
        // along +x, and 6 units give the 5.8 to 6.2 range for x.
        Assert.InRange(Player.transform.eulerAngles.y, 89, 93);
        Assert.InRange(At.x, 5.8f, 6.2f);

        // The x value is kept so that the next check measures only the run: with Shift held, one
        // second is expected to cover 9.8 to 10.4 units, against 6 for walking.
        float walked = At.x;
        game.Do("hold LeftShift", "hold UpArrow", "wait 1", "release UpArrow", "release LeftShift");
        Assert.InRange(At.x - walked, 9.8f, 10.4f);

        // The player is above y = 2 at 0.3 s after the jump and exactly 0 two seconds later, so
        // the exact Equal needs the player to land on the ground, not merely near it.
        game.Do("key space", "wait 0.3");
        Assert.True(At.y > 2);
        game.Do("wait 2");
        Assert.Equal(0, At.y);
    }

    [Fact]
    public void TheMotorIsOffWhileHtmlShowsAndWhileAFullScreenTextShows()
    {
        // Before NewUser and ShowingGamePlayer, holding w must leave the player at z = -150.
        var game = new Game().Do("hold w", "wait 1", "release w");
        Assert.Equal(-150, At.z);

        // While the StartHerbSearch text is up, w must not move the player off z = 20, where that
        // stage puts them. After Return closes the text, one second of w must carry z past 25.
        game.Do(Message("NewUser", ("username", "ann")), Message("ShowingGamePlayer"), "key Return", Message("StartHerbSearch"), "hold w", "wait 1", "release w");
        Assert.Equal(20, At.z);
        game.Do("key Return", "hold w", "wait 1", "release w");
        Assert.True(At.z > 25);
    }

    [Fact]
    public void TheStartSetsTheStartPathOnceAndTheInstructionPageStaysOff()
    {
        // The path-setting line must appear exactly once, even though StartHere is stayed in
        // twice. The instruction page stays unseen and the score stays 0.
        var game = InWorld().Do("enter \"Starting Collider\"", "stay StartHere", "stay StartHere");
        Assert.False(State.seenInstructionPage);
        Assert.DoesNotContain("ShowInstructionPages", game.Text);
        Assert.Equal(0, State.score);
        Assert.Equal(1, game.Log.Count(l => l == "ConstrainToPath: Set path to Start Path To Tipi"));
    }

    [Fact]
    public void WanderingTooFarFromThePathPutsThePlayerBackOnIt()
    {
        // A right turn followed by ten seconds of walking leaves the path. The player is expected
        // back at (0, 2, -150), facing yaw 0, with the stop text.
        var game = InWorld().Do("stay StartHere", "hold d", "wait 1", "release d", "hold w", "wait 10", "release w");
        Assert.Contains("Stop! You have wandered too far off the path!", game.Screen);
        Assert.Equal(new Vector3(0, 2, -150), At);
        Assert.Equal(0, Player.transform.eulerAngles.y);
    }

    [Fact]
    public void FallingInTheLakeCostsALifeShowsTheFirstLossMovieAndReturnsToThePath()
    {
        // The return point z of about -138 matches -150 plus the two seconds of walking at 6 units
        // a second, taken before the turn. Lives drop from 10 to 9.
        var game = InWorld().Do("stay StartHere", "hold w", "wait 2", "release w", "hold d", "wait 1", "release d", "hold w", "wait 1", "release w", "enter Lake");
        Assert.Equal(9, State.lives);
        Assert.True(State.firstLifeLost);
        Assert.Equal(0, At.x);
        Assert.InRange(At.z, -138.2f, -137.8f);

        // The loss movie call is looked for after the page reports Loaded7GenDocument, and the
        // lake text after ShowingGamePlayer brings the world back.
        game.Do(Call("Loaded7GenDocument"));
        Assert.Contains("ShowAfterlifeMovie(", game.Text);
        game.Do(Message("ShowingGamePlayer"));
        Assert.Contains("Whoops! You fell into the lake!", game.Screen);
    }

    /// <summary>
    /// Reads activeSelf of the child named Sign rather than activeInHierarchy, so a sign counts as
    /// shown by its own flag, whatever its post's state.
    /// </summary>
    static bool SignShows(string group) => Obj(group + " Sign Post").transform.Find("Sign").gameObject.activeSelf;
    static bool SignPointsHome(string group) => Get<SignManager>(group + " Sign Post").pointsToTipi;

    [Fact]
    public void EachStageShowsItsSignsAndPointsThem()
    {
        var game = InWorld();
        Assert.True(SignShows("Level 1") && SignPointsHome("Level 1"));
        Assert.False(SignShows("Level 2") || SignShows("Level 5"));

        game.Do(Message("StartSecondGameStage"));
        Assert.True(SignShows("Level 2"));
        Assert.False(SignShows("Main Path") || SignShows("Level 1"));

        game.Do(Message("StartThirdGameStage"));
        Assert.True(SignShows("Main Path") && SignShows("Level 3"));
        Assert.False(SignPointsHome("Main Path") || SignPointsHome("Level 3"));
        // In stage three both signs checked point away from the tipi. The main path sign is also
        // mirrored by a local z scale of -1.
        Assert.Equal(-1, Get<SignManager>("Main Path Sign Post").transform.localScale.z);
    }

    [Fact]
    public void HelpInventoryAndTheLevelMenuOpenFromTheKeyboard()
    {
        var game = AtStage("StartSecondGameStage");
        // After StartSecondGameStage, the HUD is expected to read level Four, score 0 and the full
        // 10 lives.
        Assert.Contains("Level:   Four\nScore:   0\nLives:   10", game.Screen);

        // Slash with Shift is the '?' key that the help text names.
        game.Do("key Slash+Shift");
        Assert.Contains("Press the 'b' key to see the items you are carrying", game.Screen);
        game.Do("click OK", "key b");
        Assert.Contains("knife  [image knife]  [Use This]", game.Screen);
        game.Do("click Use This", "key b");
        Assert.True(Get<WeaponHandler>("First Person Controller").IsArmedWithItem("knife"));
        Assert.Contains("[Stop Using]", game.Screen);
        game.Do("click Stop Using");
        Assert.False(Get<WeaponHandler>("First Person Controller").IsArmedWithItem("knife"));

        // Escape with Shift and Control opens the level menu. Choosing Level 4 and OK sets stage
        // Four and shows its berry patch text.
        game.Do("key Escape+Shift+Control");
        Assert.Contains("Pick a level. Any level.", game.Screen);
        game.Do("click \"Level 4\"", "click OK");
        Assert.Equal(GameState.GameStage.Four, State.currentGameStage);
        Assert.Contains("Follow this path to the berry patch.", game.Screen);
    }

    [Fact]
    public void MessageSequencesCloseWithOkOrEnterInTurn()
    {
        // Each close of the level zero messages, whether by the OK button, keypad Enter or Return,
        // brings up the next message in order.
        var game = new Game().Do(Message("NewUser", ("username", "ann")), Message("StartLevelZero"));
        Assert.Contains("Move toward the exits", game.Screen);
        game.Do("click OK");
        Assert.Contains("Use the arrow keys to move.", game.Screen);
        game.Do("key KeypadEnter");
        Assert.Contains("Avoid obstacles and animals.", game.Screen);
        game.Do("key Return");
        Assert.Contains("Press the '?' key for help.", game.Screen);
    }

    [Fact]
    public void RunningOutOfLivesRestartsTheStage()
    {
        // The restored state starts at stage Two with zero lives, so one fall into Pit 2 is enough
        // to bring up the out-of-lives text.
        string saved = "{\"userID\":\"ann\",\"score\":0,\"lives\":0,\"userLevel\":\"Four\",\"gameStage\":\"Two\",\"timeElapsed\":0,\"tasks\":[],\"inventory\":[],\"firstLifeLost\":true}";
        var game = new Game().Do(Message("RestoreGameState", ("username", "ann"), ("gameState", saved)), Message("ShowingGamePlayer"), "enter \"Pit 2\"", "key Return");
        Assert.Contains("You have run out of lives!", game.Screen);

        // Closing that text restarts the stage: lives go back to 10, and the player stands at (30,
        // 0, 0) with the lake text.
        game.Do("key Return");
        Assert.Equal(10, State.lives);
        Assert.Equal(new Vector3(30, 0, 0), At);
        Assert.Contains("Follow this path to the lake to fetch some water.", game.Screen);
    }

    /// <summary>
    /// Lists the volume of every AudioSource on the trigger in order, while ForestClip reads only
    /// the first source, so the first is the forest sound and the second the camp sound.
    /// </summary>
    static float[] Volumes => Obj("Entrance Trigger").GetComponents<AudioSource>().Select(s => s.volume).ToArray();
    static string ForestClip => Obj("Entrance Trigger").GetComponent<AudioSource>().clip.name;

    [Fact]
    public void BackgroundSoundStopsForPagesAndPlaysEachStagesClipInTheWorld()
    {
        // Before any user arrives, both volumes must be 0 once a frame has run.
        var game = new Game().Do("wait 0.1");
        Assert.Equal(new[] { 0f, 0f }, Volumes);

        // The NewUser fields backgroundForestVolume 0.5 and backgroundCampVolume 0.3 become the
        // two source volumes.
        game.Do(Message("NewUser", ("username", "ann"), ("backgroundForestVolume", 0.5), ("backgroundCampVolume", 0.3)), Message("ShowingGamePlayer"));
        Assert.Equal(new[] { 0.5f, 0.3f }, Volumes);
        Assert.Equal("forest ambience", ForestClip);

        game.Do(Message("StartFourthGameStage"));
        Assert.Equal("berry patch ambience", ForestClip);
        game.Do(Message("StartFifthGameStage"));
        Assert.Equal("corral ambience", ForestClip);
        // Entering the tree-page collider opens a page, which silences both sources again.
        game.Do("enter Level5TreePageCollider");
        Assert.Equal(new[] { 0f, 0f }, Volumes);
    }
}
