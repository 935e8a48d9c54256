// Level zero, the herb hunts with the wolves and the flowers, and stages 2 to 5.
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;

public class StageTests
{
    /// <summary>
    /// Reads the player's position again on each use, so an assertion made after further steps sees
    /// where the player has moved to by then.
    /// </summary>
    static Vector3 At => Player.transform.position;

    /// <summary>
    /// Runs the caller's steps first, then creates user "ann", starts level zero and presses Return
    /// three times. For example, LevelZero("click New Game") clicks New Game before the NewUser
    /// message, which lets a test start from the game scene instead of the start page.
    /// </summary>
    static Game LevelZero(params string[] first) =>
        new Game().Do(first).Do(Message("NewUser", ("username", "ann")), Message("StartLevelZero"), "key Return", "key Return", "key Return");

    [Fact]
    public void LevelZeroSwitchesPlayersAndTheDeerTrotAlongTheirPaths()
    {
        // After the level-zero setup, the main player is inactive and the level-zero player, with
        // its audio listener, takes over.
        LevelZero();
        Assert.False(Player.activeSelf);
        Assert.True(Level0Player.activeSelf);
        Assert.True(Level0Player.GetComponentInChildren<AudioListener>().enabled);
        Vector3 before = Obj("Deer 2").transform.position;
        // One second of engine time gives Deer 2 time to move; comparing positions before and
        // after shows only that it moved, not which way.
        StandIn.Engine.Run(1);
        Assert.NotEqual(before, Obj("Deer 2").transform.position);
        Assert.Equal("Trot playing", Get<Animation>("Deer 2")["Trot"].ToString());
    }

    [Fact]
    public void AfterANewGameTheBowAimsAtTheNearestDeerAheadAndAnArrowKillsIt()
    {
        // After New Game and a one-second wait, three deer are registered as targets, and the
        // arrow's target is Deer 2 among them.
        var game = LevelZero("click New Game").Do("wait 1");
        Assert.Equal(3, DeerLevelZero.targets.Count);
        Arrow arrow = Level0Player.GetComponentInChildren<Arrow>();
        Assert.Equal("Deer 2", arrow.target.name);

        // Level zero's text says to shoot with the X key.
        game.Do("wait 5.1", "key x", "hit \"Deer 2\" \"Arrow(Clone)\"");
        Assert.False(Get<Collider>("Deer 2").enabled);
        Assert.False(Obj("Deer 2 Body").GetComponent<Renderer>().enabled);
        Assert.Equal(1, Arrow.ArrowsFired());

        // Failing at the boulder and confirming turns Deer 2's collider back on, so a killed deer
        // returns when the level starts over.
        game.Do("enter \"Boulder Trigger\"", "key Return");
        Assert.True(Get<Collider>("Deer 2").enabled);
    }

    [Fact]
    public void CollisionsAndLeavingTheArenaStartOverOnTheDeadScreen()
    {
        // Holding w for one second walks the level-zero player forward before the boulder trigger
        // is entered; the boulder message must then be on screen.
        var game = LevelZero().Do("hold w", "wait 1", "release w", "enter \"Boulder Trigger\"");
        Assert.Contains("You collided with a boulder. Go back and start again.", game.Screen);

        // The first Return brings up the dead screen and puts the level-zero player at (1000, 0,
        // 0); the second Return clears it.
        game.Do("key Return");
        Assert.Contains("[Dead Screen: Dead Image]", game.Screen);
        Assert.Equal(new Vector3(1000, 0, 0), Level0Player.transform.position);
        game.Do("key Return");
        Assert.DoesNotContain("Dead Screen", game.Screen);

        // Leaving the arena is the second failure route; it ends on the same dead screen after one
        // Return.
        game.Do("exit \"Level Zero Arena\"");
        Assert.Contains("You can't leave the arena without finding the correct answer!", game.Screen);
        game.Do("key Return");
        Assert.Contains("[Dead Screen: Dead Image]", game.Screen);
    }

    [Fact]
    public void TheHintShowsOnceAndTheWrongExitStartsOver()
    {
        var game = LevelZero().Do("enter \"Level Zero Problem\"");
        Assert.Contains("Exit at the place where the sum equals 12.", game.Screen);
        // Entering the problem trigger a second time, after the hint was dismissed, must not show
        // the hint again.
        game.Do("key Return", "enter \"Level Zero Problem\"");
        Assert.DoesNotContain("Exit at the place", game.Screen);

        // 4 + 6 is 10, not 12, so this exit is wrong. Two Returns lead to the dead screen, and the
        // user level stays Zero.
        game.Do("enter \"Exit 4 + 6\"");
        Assert.Contains("Wrong answer! 4 + 6 does not equal 12", game.Screen);
        game.Do("key Return", "key Return");
        Assert.Contains("[Dead Screen: Dead Image]", game.Screen);
        Assert.Equal(GameState.UserLevel.Zero, State.currentUserLevel);
    }

    [Fact]
    public void TheRightExitPassesToLevelOneAndThenTheNextPage()
    {
        // 5 + 7 = 12 is the right exit. It shows the Passed screen, moves the user to level One
        // with stage UserInfoFormDone, and the state stored for "ann" on the server already
        // carries userLevel One.
        var game = LevelZero().Do("enter \"Exit 5 + 7\"");
        Assert.Contains("[Dead Screen: Passed]", game.Screen);
        Assert.Equal(GameState.UserLevel.One, State.currentUserLevel);
        Assert.Equal(GameState.LevelZeroStage.UserInfoFormDone, State.levelZeroStage);
        Assert.Contains("\"userLevel\":\"One\"", Server.StateOf("ann"));

        // Five seconds later the Passed screen is gone, the next page is loaded, and the main
        // player is active again in place of the level-zero player.
        game.Do("wait 5");
        Assert.Contains("[browser] load localGame://html/spirit_intro4.html", game.Text);
        Assert.DoesNotContain("Passed", game.Screen);
        Assert.True(Player.activeSelf);
        Assert.False(Level0Player.activeSelf);
    }

    /// <summary>
    /// Starts a herb search with the given number of wolves and arrows per wolf, confirms it, and
    /// walks forward for six seconds. It then reports the page as loaded and the game player as
    /// shown. Callers end up in the wolf tree; the arrow count defaults to three per wolf.
    /// </summary>
    static Game InWolfScene(int wolves, int arrowsPerWolf = 3) =>
        InWorld().Do(Message("StartHerbSearch", ("numberOfWolves", wolves), ("numberOfArrowsPerWolf", arrowsPerWolf)), "key Return", "hold w", "wait 6", "release w",
            Call("Loaded7GenDocument"), Message("ShowingGamePlayer"));

    [Fact]
    public void WalkingAwayFromTheTipiRaisesTheWolfMovieAndThenTheWolves()
    {
        // With two wolves, the wolf movie is called with "2" and the player is placed up the tree
        // at (0, 4, 100).
        var game = InWolfScene(2);
        Assert.Contains("PlayWolfMovie(\"2\"", game.Text);
        Assert.Contains("The rabid wolves have chased you up a tree!", game.Screen);
        Assert.Equal(new Vector3(0, 4, 100), At);
        // Maps wolves 1 to 3 to whether each one's Hips renderer is on. The expected {true, true,
        // false} means wolves 1 and 2 are shown and wolf 3 stays hidden.
        Assert.Equal(new[] { true, true, false }, new[] { 1, 2, 3 }.Select(i => Obj("Wolf " + i).transform.Find("Hips").GetComponent<Renderer>().enabled));
        Vector3 before = Obj("Wolf 1").transform.position;
        game.Do("wait 1");
        Assert.NotEqual(before, Obj("Wolf 1").transform.position);

        // A wolf hidden in the first wolf scene walks when a later one shows it.
        game.Do("key Return", Message("StartSecondHerbHunt", ("numberOfWolves", 3)), "key Return", "hold w", "wait 6", "release w",
            Call("Loaded7GenDocument"), Message("ShowingGamePlayer"));
        before = Obj("Wolf 3").transform.position;
        game.Do("wait 1");
        Assert.NotEqual(before, Obj("Wolf 3").transform.position);
    }

    [Fact]
    public void AllWolvesDeadScoresTheArrowBonusAndOpensTheHerbPath()
    {
        // Return dismisses the tree message, and entering the hunting station brings the bow out.
        var game = InWolfScene(2).Do("key Return", "enter \"Wolf Tree Hunting Station\"");
        Transform bow = Player.transform.Find("Bow and Arrow");
        Assert.True(bow.gameObject.activeSelf);
        // Holding l, then i, for half a second each turns the bow. Unity reports euler angles in
        // the 0 to 360 range, so an x of 325 to 335 is a turn of about -30 degrees.
        game.Do("hold l", "wait 0.5", "release l", "hold i", "wait 0.5", "release i");
        Assert.InRange(bow.localRotation.eulerAngles.y, 25, 35);
        Assert.InRange(bow.localRotation.eulerAngles.x, 325, 335);

        // Wolf 1 takes two shots to die and Wolf 2 takes one, so the hunt uses three arrows in
        // all.
        game.Do(Shoot("Wolf 1")).Do(Shoot("Wolf 1"));
        Assert.Equal(1, WolfKill.deadWolfCount);
        game.Do(Shoot("Wolf 2")).Do("wait 3");
        // Two wolves at three arrows each give six arrows, and only three were used, which earns
        // the 15-point bonus. The score of 215 is the 100 already held on reaching the tree, plus
        // 100 for the wolves, plus 15.
        Assert.Contains("You have received 100 points plus 15 points for only using 3 arrows.", game.Screen);
        Assert.Equal(215, State.score);

        // Confirming moves the player to (0, 0, 105), sets the stage to GoingToHerbPatch, and
        // constrains the player to the path toward the flowers.
        game.Do("key Return");
        Assert.Equal(new Vector3(0, 0, 105), At);
        Assert.Equal(GameState.HerbHuntStage.GoingToHerbPatch, State.herbHuntStage);
        Assert.Contains("ConstrainToPath: Set path to Wolves To Flowers Path", game.Text);
    }

    [Fact]
    public void WolvesKilledWithNoArrowToSpareStillScore100()
    {
        // One wolf with a single arrow leaves no arrow to spare. The message then ends right after
        // "100 points." with no bonus clause, and the score is 100 + 100 = 200.
        var game = InWolfScene(1, 1).Do("key Return", "enter \"Wolf Tree Hunting Station\"").Do(Shoot("Wolf 1")).Do("wait 3");
        Assert.Contains("You have received 100 points.\n", game.Screen);
        Assert.Equal(200, State.score);
    }

    [Fact]
    public void HerbHuntsTakePeopleAndHerbsOnlyAsAPairAndTheSecondAndRestartHaveTheirOwnDefaults()
    {
        // Only numberOfPeople is given (5), yet the message still says 8 people and 3 herbs, so a
        // lone count is not applied. The wolf and arrow counts come out as 7 and 5.
        var game = InWorld().Do(Message("StartHerbSearch", ("numberOfPeople", 5)));
        Assert.Contains("Remember, there are 8 sick people. You need 3 herbs for each person.", game.Screen);
        Assert.Equal(7, State.currentNumberOfWolves);
        Assert.Equal(5, State.currentNumberOfArrowsPerWolf);

        // The second hunt receives both counts (12 people, 2 herbs) and applies them. It also
        // moves the user to level Three, sets 8 wolves and 6 arrows per wolf, and marks the first
        // scenario completed.
        game.Do("key Return", Message("StartSecondHerbHunt", ("numberOfPeople", 12), ("numberOfHerbs", 2)));
        Assert.Contains("Remember, there are 12 sick people. You need 2 herbs for each person.", game.Screen);
        Assert.Equal(GameState.UserLevel.Three, State.currentUserLevel);
        Assert.Equal((8, 6), (State.currentNumberOfWolves, State.currentNumberOfArrowsPerWolf));
        Assert.True(State.GetTaskCompleted("herb-picking-scenario-1"));

        // Restarting the current hunt after the second one gives 24 people and 4 herbs, and the
        // current task is the second scenario.
        game.Do("key Return", Message("RestartCurrentHerbHunt"));
        Assert.Contains("Remember, there are 24 sick people. You need 4 herbs for each person.", game.Screen);
        Assert.Equal("herb-picking-scenario-2", State.currentTask);
    }

    /// <summary>
    /// Clears the one-wolf tree, enters the flower station, and dismisses its message, which leaves
    /// the player at the flower-picking choice.
    /// </summary>
    static Game AtFlowers() =>
        InWolfScene(1).Do("key Return", "enter \"Flower Pick Station\"", "key Return");

    [Fact]
    public void TheWrongBunchIsRefusedAndTheRightOneAsksHowMany()
    {
        // At the flowers the basket is shown, the player stands at (60, 0, 175), and player
        // control is off until the picking ends.
        var game = AtFlowers();
        Assert.True(Shown("Basket"));
        Assert.Equal(new Vector3(60, 0, 175), At);
        Assert.False(Get<CharacterMotor>("First Person Controller").canControl);

        // Releasing the mouse on the Yarrow bunch is refused. The Coneflower bunch is accepted and
        // opens an empty count field.
        game.Do("mouse \"Yarrow Bunch\" up");
        Assert.Contains("Incorrect Please try again.", game.Screen);
        game.Do("mouse \"Coneflower Bunch\" up");
        Assert.Contains("Correct. How many herbs do you want to pick?  [field: Type Here]", game.Screen);
    }

    [Theory]
    [InlineData("twenty", "Correct. How many herbs do you want to pick?")]
    [InlineData("400", "Unacceptable Amount!")]
    [InlineData("-1", "Unacceptable Amount!")]
    public void CountsThatAreNotNumbersOrOutOfRangeAreRefused(string reply, string prompt)
    {
        // A reply that is not a number keeps the same prompt. The replies 400 and -1 are out of
        // range and bring up "Unacceptable Amount!". In each case the typed reply is still in the
        // field afterwards.
        var game = AtFlowers().Do("mouse \"Coneflower Bunch\" up", "type " + reply, "key Return");
        Assert.Contains(prompt + "  [field*: " + reply + "]", game.Screen);
    }

    [Fact]
    public void PickedHerbsFlyIntoTheBasketWithTheCounterAndTheTipiTalliesThem()
    {
        // Asking for 3 herbs starts the picking. After 2.1 seconds the counter reads 1 and slot
        // 1's herb is visible.
        var game = AtFlowers().Do("mouse \"Coneflower Bunch\" up", "type 3", "key Return");
        Assert.Contains("OK! Let's pick some herbs!", game.Screen);
        game.Do("wait 2.1");
        Assert.Contains("Press the '?' key for help.\n1\n", game.Screen);
        Assert.True(Obj("Slot 1").transform.Find("Herb").GetComponent<Renderer>().enabled);

        // Six seconds later all three herbs are picked: the stage is FinishedPickingHerbs, the
        // basket is hidden and control is back.
        game.Do("wait 6");
        Assert.Contains("Excellent! You have picked the herbs that the family needs.", game.Screen);
        Assert.Equal(GameState.HerbHuntStage.FinishedPickingHerbs, State.herbHuntStage);
        Assert.Equal(3, State.NumberOfHerbsPicked());
        Assert.False(Shown("Basket"));
        Assert.True(Get<CharacterMotor>("First Person Controller").canControl);

        // At the tipi the returned-with-herbs movie gets "3" picked and "24" as its second value,
        // and the first scenario is recorded with one try.
        game.Do("key Return", "enter \"Entrance Trigger\"", Call("Loaded7GenDocument"));
        Assert.Contains("PlayReturnedWithHerbsMovie(\"3\", \"24\", \"\", \"\");", game.Text);
        Assert.Equal(1, State.tasks.Single(t => t.task == "herb-picking-scenario-1").tries);
    }

    // A throw whose last frame passes its duration, with a wide arc, still lands.
    [Theory]
    [InlineData(0.5f, 1f)]
    [InlineData(0.51f, 6f)]
    public void TheWolfAttackIsWonWithTheKnife(float duration, float arc)
    {
        // Enters the wolf-attack collider in stage two, then sets the knife throw's duration and
        // arc from the test data.
        var game = AtStage("StartSecondGameStage").Do("enter wolf-attack-collider");
        var hand = Get<WeaponHandler>("First Person Controller");
        (hand.duration, hand.yBias) = (duration, arc);
        Assert.Contains("You hear a rabid wolf approaching.", game.Screen);
        // Two Returns place the player at (90, 0, 0), disable the motor, and make the paralyze box
        // solid, so the player is held in place for the fight.
        game.Do("key Return", "key Return");
        Assert.Equal(new Vector3(90, 0, 0), At);
        Assert.False(Get<CharacterMotor>("First Person Controller").enabled);
        Assert.False(Get<Collider>("WolfParalyzeBox").isTrigger);

        // b opens the weapons, "Use This" picks the knife, and LeftControl throws it. After one
        // second the wolf is dead, the player can move again, the box is a trigger again and the
        // kill weapon is cleared.
        game.Do("key b", "click Use This", "key LeftControl", "wait 1");
        Assert.Equal(GameState.PitJumpingStage.PastWolf, State.pitJumpingStage);
        Assert.Equal("death playing", Get<Animation>("Attack Wolf")["death"].ToString());
        Assert.True(Get<CharacterMotor>("First Person Controller").enabled);
        Assert.True(Get<Collider>("WolfParalyzeBox").isTrigger);
        Assert.Null(hand.killWeapon);
        // The kill message comes only after a further two seconds.
        game.Do("wait 2");
        Assert.Contains("You killed the rabid wolf!", game.Screen);
    }

    [Fact]
    public void AJumpOverAPitMakesItSolidAndAFallCostsALife()
    {
        // Reaches stage two straight from New Game and enters the pit gate. The gate raises the
        // jump heights to 4 and 4 and the sliding speed to 20, and the gate barrier is solid.
        var game = new Game().Do("click New Game", Message("NewUser", ("username", "ann")), Message("StartSecondGameStage"), Message("ShowingGamePlayer"), "key Return", "enter PitGateCollider");
        var motor = Get<CharacterMotor>("First Person Controller");
        Assert.Equal((4f, 4f, 20f), (motor.jumping.baseHeight, motor.jumping.extraHeight, motor.sliding.slidingSpeed));
        Assert.False(Get<Collider>("Pit Gate Barrier").isTrigger);

        // Pressing space, then entering Pit 1 Jump and Pit 1, makes the host report no event
        // because neither collider is a trigger. The pit has turned solid, and the stage is
        // PastEntryGate.
        game.Do("key space", "wait 0.2", "enter \"Pit 1 Jump\"", "enter \"Pit 1\"");
        Assert.Contains("[host] no event: neither collider is a trigger", game.Text);
        Assert.Equal(GameState.PitJumpingStage.PastEntryGate, State.pitJumpingStage);

        // Entering Pit 2 three seconds later, after its jump zone but with no new jump, counts as
        // a fall. Confirming costs a life (9 left), puts the player back at (145, 0, 0) and turns
        // Pit 1 back into a trigger.
        game.Do("wait 3", "enter \"Pit 2 Jump\"", "enter \"Pit 2\"");
        Assert.Contains("Whoops! You have fallen in a pit!", game.Screen);
        game.Do("key Return");
        Assert.Equal(9, State.lives);
        Assert.Equal(new Vector3(145, 0, 0), At);
        Assert.True(Get<Collider>("Pit 1").isTrigger);
    }

    [Fact]
    public void TheFirstPitGoesToThePitsPageAndBackToTheStartOfThePits()
    {
        // The first pit shows the pits page and adds 100 to the score. A second later the player
        // is at the start of the pits, (145, 0, 0).
        var game = AtStage("StartSecondGameStage").Do("enter \"First Pit\"", "key Return", Call("Loaded7GenDocument"));
        Assert.Contains("GoToPitsPage(", game.Text);
        Assert.Equal(100, State.score);
        game.Do("wait 1");
        Assert.Equal(new Vector3(145, 0, 0), At);
    }

    [Fact]
    public void TheGateExitScoresThenTheTipiMovesToStageThree()
    {
        // Leaving through the gate exit plays the settlers movie, brings the score to 200, marks
        // all pits passed and sets the jump base height back to 1.
        var game = AtStage("StartSecondGameStage").Do("enter PitGateCollider", "exit PitGateExit", Call("Loaded7GenDocument"));
        Assert.Contains("PlaySettlersMovie(", game.Text);
        Assert.Equal(200, State.score);
        Assert.Equal(GameState.PitJumpingStage.PastAllPits, State.pitJumpingStage);
        Assert.Equal(1, Get<CharacterMotor>("First Person Controller").jumping.baseHeight);

        // A second later the player is at (260, 0, 20), the pit task is completed, and the return
        // path from the pits is set.
        game.Do("wait 1");
        Assert.Equal(new Vector3(260, 0, 20), At);
        Assert.True(State.GetTaskCompleted("pit-jumping-scenario"));
        Assert.Contains("ConstrainToPath: Set path to Return Path From Pits", game.Text);

        // Entering the tipi after that moves the game to stage Three and plays the grandfather
        // settlers page.
        game.Do(Message("ShowingGamePlayer"), "key Return", "enter \"Entrance Trigger\"", Call("Loaded7GenDocument"));
        Assert.Equal(GameState.GameStage.Three, State.currentGameStage);
        Assert.Contains("PlayGrandfatherSettlers(", game.Text);
    }

    /// <summary>
    /// True while the bow object under the player is active.
    /// </summary>
    static bool BowOut => Player.transform.Find("Bow and Arrow").gameObject.activeSelf;

    [Fact]
    public void TheBowIsOutOnlyInTheHuntingZones()
    {
        // Entering either hunting station brings the bow out, and leaving it puts the bow away.
        var game = AtStage("StartThirdGameStage").Do("enter BuffaloHuntingStation");
        Assert.True(BowOut);
        game.Do("exit BuffaloHuntingStation");
        Assert.False(BowOut);
        game.Do("enter HuntingStation");
        Assert.True(BowOut);
        game.Do("exit HuntingStation");
        Assert.False(BowOut);
    }

    [Fact]
    public void FiveBisonEndTheHuntThenTheEagleComesAndTheTipiScoresTheHunt()
    {
        // Before the hunt, the tipi sends the player back and the eagle trigger shows nothing.
        var game = AtStage("StartThirdGameStage").Do("enter \"Entrance Trigger\"");
        Assert.Contains("Go back. You did not complete your buffalo hunt!", game.Screen);
        game.Do("key Return", "enter \"Eagle Trigger Collider\"");
        Assert.DoesNotContain("An eagle is approaching", game.Screen);

        // Bison 1 takes two shots and Bison 2 is hit through its hit box; after four kills no
        // arrow clone is left in the scene.
        game.Do("enter BuffaloHuntingStation")
            .Do(Shoot("Bison 1")).Do(Shoot("Bison 1")).Do(Shoot("Bison 2 Hit Box")).Do(Shoot("Bison 3")).Do(Shoot("Bison 4"));
        Assert.Equal(4, State.numberOfBuffaloKilled);
        Assert.Null(Obj("Arrow(Clone)"));
        // The fifth bison ends the hunt. After 2.5 seconds the player is at (-150, 0, 10) and the
        // stage is KilledAllBuffalo.
        game.Do(Shoot("Bison 5")).Do("wait 2.5");
        Assert.Contains("Congratulations. You have killed all of the buffalo!", game.Screen);
        Assert.Equal(new Vector3(-150, 0, 10), At);
        Assert.Equal(GameState.BuffaloHuntStage.KilledAllBuffalo, State.buffaloHuntStage);

        // Once the hunt is over the eagle trigger warns of the eagle. Confirming moves the player
        // to (-100, 0, 20) and widens the field of view to 120.
        game.Do("key Return", "exit BuffaloHuntingStation", "enter \"Eagle Trigger Collider\"");
        Assert.Contains("Stop and Listen! An eagle is approaching!", game.Screen);
        game.Do("key Return");
        Assert.Equal(new Vector3(-100, 0, 20), At);
        Assert.Equal(120, Get<Camera>("Main Camera").fieldOfView);
        // Entering the trigger again brings the eagle. Nine seconds later its offset changes and
        // it stops gliding, and clicking it loads the easter-egg page.
        game.Do("enter \"Eagle Trigger Collider\"", "key Return");
        Assert.True(Shown("Eagle_Flap"));
        game.Do("wait 9");
        Assert.Contains("Eagle script: position offset changed to (0.00, 0.50, 0.00)", game.Text);
        Assert.False(Get<Eagle>("Eagle").gliding);
        game.Do("mouse \"Eagle Collider\" down");
        Assert.Contains("[browser] load localGame://html/eagle_pits_easteregg.html", game.Text);
        // Back in the game, four seconds later the eagle is hidden, its trigger is off, the player
        // can move and the field of view is back to 60.
        game.Do(Message("ShowingGamePlayer"), "wait 4");
        Assert.False(Shown("Eagle_Flap"));
        Assert.False(Get<Collider>("Eagle Trigger Collider").enabled);
        Assert.True(Get<CharacterMotor>("First Person Controller").enabled);
        Assert.Equal(60, Get<Camera>("Main Camera").fieldOfView);

        // The tipi then adds the hunt's 100 points, moves the game to stage Four and shows the
        // form after the first buffalo hunt.
        game.Do("enter \"Entrance Trigger\"", Call("Loaded7GenDocument"));
        Assert.Equal(100, State.score);
        Assert.Equal(GameState.GameStage.Four, State.currentGameStage);
        Assert.Contains("ShowFormAfterFirstBuffaloHunt(", game.Text);
    }

    /// <summary>
    /// Picks 3 berries at the bush and waits nine seconds, which is long enough for the picking to
    /// end as it does in the next test.
    /// </summary>
    static Game BerriesPicked() =>
        AtStage("StartFourthGameStage").Do("enter \"Berry Bush\"", "key Return", "type 3", "key Return", "wait 9");

    [Fact]
    public void BerriesAskedForFlyIntoTheBasketAndWakeTheBear()
    {
        // The bush asks a question first; after it is dismissed, a non-numeric count is refused
        // and stays in the field.
        var game = AtStage("StartFourthGameStage").Do("enter \"Berry Bush\"");
        Assert.Contains("How many berries are in one basket?", game.Screen);
        game.Do("key Return", "type many", "key Return");
        Assert.Contains("How many berries do you want to pick?  [field*: many]", game.Screen);

        // Three berries: after 2.1 seconds the counter reads 1; seven seconds later the picking is
        // done, the player is at (-110, 0, -105) and the bear collider is on.
        game.Do("type 3", "key Return", "wait 2.1");
        Assert.Contains("Press the '?' key for help.\n1\n", game.Screen);
        game.Do("wait 7");
        Assert.Contains("Excellent! You have picked the berries that the family needs.", game.Screen);
        Assert.Equal((3, GameState.BerryPickingStage.PickedBerries), (State.numberOfBerriesPicked, State.berryPickingStage));
        Assert.Equal(new Vector3(-110, 0, -105), At);
        Assert.True(Get<Collider>("Level4BearCollider").enabled);
    }

    [Fact]
    public void TheBearWalksTauntsRefusesTheKnifeAndRunsFromTheLance()
    {
        var game = BerriesPicked().Do("key Return", "enter Level4BearCollider");
        Assert.Contains("Look out! An angry bear is heading this way!", game.Screen);
        // Seven seconds after the warning the bear is visible at (-128, 0, -128), its collider
        // object is inactive and it plays its taunt.
        game.Do("key Return", "wait 7");
        Assert.True(Obj("Bear Body").GetComponent<Renderer>().enabled);
        Assert.Equal(new Vector3(-128, 0, -128), Obj("Bear").transform.position);
        Assert.False(Obj("Level4BearCollider").activeSelf);
        Assert.Equal("B_Stand_Taunt playing", Get<Animation>("Bear")["B_Stand_Taunt"].ToString());

        // Weapon slot 2 is refused with a hint to use the lance. Slot 1 works: the stage becomes
        // EncouteredBear, the barrier drops, and the bear ends up farther from the player than its
        // taunt spot.
        game.Do("key b", "click Use This 2", "key LeftControl", "wait 1");
        Assert.Contains("That didn't work! You need to use the lance!", game.Screen);
        game.Do("key Return", "key b", "click Use This 1", "key LeftControl", "wait 1");
        Assert.Equal(GameState.BerryPickingStage.EncouteredBear, State.berryPickingStage);
        Assert.False(Get<Collider>("Bear Barrier").enabled);
        Assert.True(Vector3.Distance(Obj("Bear").transform.position, At) > Vector3.Distance(new Vector3(-128, 0, -128), At));

        // The win message comes 3.5 seconds later, and the bear is inactive 16 seconds after it is
        // confirmed.
        game.Do("wait 3.5");
        Assert.Contains("Congratulations! You chased the bear away.", game.Screen);
        game.Do("key Return", "wait 16");
        Assert.False(Obj("Bear").activeSelf);

        // The tipi then moves the game to stage Five and passes the 3 picked berries to the form.
        game.Do("enter \"Entrance Trigger\"", Call("Loaded7GenDocument"));
        Assert.Equal(GameState.GameStage.Five, State.currentGameStage);
        Assert.Contains("ShowFormAfterBerryPicking(\"3\"", game.Text);
    }

    [Fact]
    public void TheTreePageComesBeforeTheHorsePage()
    {
        // Before the tree page, the horse page collider only logs that it could not trigger.
        var game = AtStage("StartFifthGameStage").Do("enter Level5HorsePageCollider");
        Assert.Contains("Couldn't trigger horse collider.", game.Text);

        // After the tree page passes, the horse page collider works, and the two tests together
        // bring the score to 200.
        game.Do("enter Level5TreePageCollider", Call("Loaded7GenDocument"));
        Assert.Contains("ShowInputTreePage(", game.Text);
        Assert.Equal(GameState.HorseStealingStage.PassedTreeTest, State.horseStealingStage);

        game.Do(Message("ShowingGamePlayer"), "enter Level5HorsePageCollider", Call("Loaded7GenDocument"));
        Assert.Contains("ShowInputHorsePage(", game.Text);
        Assert.Equal(GameState.HorseStealingStage.PassedHorseTest, State.horseStealingStage);
        Assert.Equal(200, State.score);
    }

    [Fact]
    public void OnlyTheTomahawkCutsTheRopeAndTheGateOpens()
    {
        // Weapon slot 1 is refused at the rope. Slot 2 is thrown with x and shows the tomahawk
        // warrior, and three seconds later the rope is gone and the gate opens.
        var game = AtStage("StartFifthGameStage").Do("enter \"Rope Cutting Trigger\"", "key b", "click Use This 1", "key LeftControl", "wait 1");
        Assert.Contains("That didn't work! Try using a tomahawk!", game.Screen);

        game.Do("key Return", "key b", "click Use This 2", "key x", "wait 1");
        Assert.True(Shown("Tomahawk Warrior"));
        game.Do("wait 3");
        Assert.True(Get<DissolveRope>("rope_low_poly_truncated").GateIsOpen);
        Assert.Equal("Open_Gate playing", Get<Animation>("Corral Gate")["Open_Gate"].ToString());
    }

    [Fact]
    public void MountingTheHorseSwitchesCamerasAndRidingItHomeEndsTheGame()
    {
        // Mounting switches to the horse camera, turns off the main camera and the player, and
        // sets the stage to OnHorse.
        var game = AtStage("StartFifthGameStage").Do("enter \"Mount Trigger\"");
        Assert.True(Get<Camera>("Horse Camera").enabled);
        Assert.False(Get<Camera>("Main Camera").enabled || Player.activeSelf);
        Assert.Equal(GameState.HorseStealingStage.OnHorse, State.horseStealingStage);
        Assert.Contains("You are on the horse!", game.Screen);

        Vector3 start = Obj("Horse").transform.position;
        // Holding w with LeftShift for four seconds must carry the horse more than 40 units,
        // toward negative x and positive z.
        game.Do("key Return", "hold w", "hold LeftShift", "wait 4", "release LeftShift", "release w");
        Vector3 ridden = Obj("Horse").transform.position - start;
        Assert.True(ridden.magnitude > 40 && ridden.x < 0 && ridden.z > 0);

        // Riding into the tipi ends the game with the feather page and the closing message, and
        // turns off the horse camera object.
        game.Do("enter \"Entrance Trigger\"", Call("Loaded7GenDocument"), Message("ShowingGamePlayer"));
        Assert.Contains("ShowEarnFeather(", game.Text);
        Assert.Contains("Congratulations! You finished the game!", game.Screen);
        Assert.False(Obj("Horse Camera").activeSelf);
    }
}
