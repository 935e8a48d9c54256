// The easter eggs and the other behaviours in the scene.
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;

public class SceneBehaviourTests
{
    [Fact]
    public void TheHorseEasterEggPlaysItsMovieOnce()
    {
        // Two clicks, each followed by a page load, must run PlayHorseEasterEgg in the browser
        // only once and record Horse as the single found egg.
        var game = InWorld().Do("mouse \"Painted Horse\" down", Call("Loaded7GenDocument"), "mouse \"Painted Horse\" down", Call("Loaded7GenDocument"));
        Assert.Equal(1, game.Log.Count(l => l.StartsWith("[browser] run") && l.Contains("PlayHorseEasterEgg(")));
        Assert.Equal(new[] { "Horse" }, State.easterEggs);
    }

    [Fact]
    public void TheWinterTimeEggWaitsForThePitsToBeDoneAndThenAClick()
    {
        // Clicking before the pits are passed must not load the winter page.
        var game = AtStage("StartSecondGameStage").Do("enter \"Winter Time Easter Egg\"", "mouse \"Winter Time Click\" down");
        Assert.DoesNotContain("wintertime_easteregg.html", game.Text);

        // Entering PitGateCollider and leaving by PitGateExit passes the pits. After
        // ShowingGamePlayer, entering the egg zone again shows the hint, and a click after Return
        // loads the page.
        game.Do("enter PitGateCollider", "exit PitGateExit", Message("ShowingGamePlayer"), "enter \"Winter Time Easter Egg\"");
        Assert.Contains("Something is hidden here. Click on it!", game.Screen);
        game.Do("key Return", "mouse \"Winter Time Click\" down");
        Assert.Contains("[browser] load localGame://html/wintertime_easteregg.html", game.Text);
    }

    [Fact]
    public void TheTrackingAbilityEggTriggersForTheRiderOfTheHorse()
    {
        // On foot, entering the tracking egg shows no hint.
        var game = AtStage("StartFifthGameStage").Do("enter \"Tracking Ability Easter Egg\"");
        Assert.DoesNotContain("Something is hidden here", game.Screen);

        // Entering Mount Trigger and pressing Return mounts the horse. From then on, the egg gives
        // its hint, and a click loads the tracking page.
        game.Do("enter \"Mount Trigger\"", "key Return", "enter \"Tracking Ability Easter Egg\"", "key Return", "mouse \"Tracking Ability Click\" down");
        Assert.Contains("[browser] load localGame://html/tracking_easteregg.html", game.Text);
    }

    [Fact]
    public void TheRootMotionHorseWalksAndGallopsFromItsClipsAndTheWolfSitsAndTurns()
    {
        // The 300 subtracted is the horse's starting z in these checks. Two seconds of w walk it 1
        // to 4 units.
        var game = InWorld().Do("hold w", "wait 2", "release w");
        float walked = Obj("Mixamo Horse").transform.position.z - 300;
        Assert.InRange(walked, 1, 4);

        game.Do("hold w", "hold LeftShift", "wait 2", "release LeftShift", "release w");
        // With Shift held, the two-second gallop must add more than 6 units beyond the walk.
        Assert.True(Obj("Mixamo Horse").transform.position.z - 300 - walked > 6);

        game.Do("hold a", "wait 1", "release a");
        // While a is held, the wolf must stay within 0.1 of (310, 0, 300), face a yaw of 267 to
        // 271 and play sitidle.
        Assert.True(Vector3.Distance(new Vector3(310, 0, 300), Obj("Custom Wolf").transform.position) < 0.1f);
        Assert.InRange(Obj("Custom Wolf").transform.eulerAngles.y, 267, 271);
        Assert.Equal("sitidle playing", Get<Animation>("Custom Wolf")["sitidle"].ToString());
    }

    [Fact]
    public void OnScreenButtonsAndTheKeyHandlerKeepWhatIsPressed()
    {
        // The panel gets a forward press and a key press for i as messages. After one second,
        // forward still counts as pressed, and its time since down falls in 1 to 1.05 s.
        var game = InWorld().Do("send \"Button Panel\" ForwardDown", "send \"Button Panel\" KeyDown i", "wait 1");
        var buttons = Get<ButtonControls>("Button Panel");
        Assert.True(buttons.IsButtonPressed(ButtonControls.Buttons.Forward));
        Assert.InRange(buttons.TimeSinceForwardDown(), 1, 1.05f);
        Assert.Equal("Buttons pressed: Forward", buttons.ButtonsPressed());
        // The first read of the one-shot key gives true and the second false, so reading it uses
        // it up.
        Assert.True(buttons.IsButtonKeyOneShot("i"));
        Assert.False(buttons.IsButtonKeyOneShot("i"));
        // Disabling the Fire button must turn off the Image on the Fire Button object.
        buttons.ButtonDisable(ButtonControls.Buttons.Fire);
        Assert.False(Get<UnityEngine.UI.Image>("Fire Button").enabled);

        game.Do("hold j");
        Assert.True(Get<KeyHandler>("Key Handler").GetKey("j"));
        game.Do("release j");
        Assert.False(Get<KeyHandler>("Key Handler").GetKey("j"));
    }

    [Fact]
    public void AMouseReleaseShootsACopyOfTheProjectileForward()
    {
        // The Mouse0 key press must leave a Projectile clone moving at 40 along z, equal to three
        // decimal places, near (5, 1, -140).
        InWorld().Do("key Mouse0");
        Rigidbody shot = Get<Rigidbody>("Projectile(Clone)");
        Assert.Equal(40, shot.velocity.z, 3);
        Assert.Equal(new Vector3(5, 1, -140), Obj("Projectile(Clone)").transform.position, new VectorNear());
    }

    /// <summary>
    /// Treats vectors less than 2 units apart as equal. GetHashCode gives 0 for every vector so
    /// that hashing never separates two vectors that Equals calls equal.
    /// </summary>
    class VectorNear : System.Collections.Generic.IEqualityComparer<Vector3>
    {
        public bool Equals(Vector3 a, Vector3 b) => Vector3.Distance(a, b) < 2;
        public int GetHashCode(Vector3 v) => 0;
    }

    [Fact]
    public void TheFireFlickersAndTheBarrelDissolves()
    {
        var game = InWorld();
        // At the start, the dissolve texture offset x lies in 1 to 10 and the fire light intensity
        // in 0 to 0.525.
        Material barrel = Obj("Dissolving Barrel").GetComponent<Renderer>().material;
        Vector2 offset = barrel.GetTextureOffset("_DissolveTex");
        Assert.InRange(offset.x, 1, 10);
        float power = barrel.GetFloat("_DissolvePower");
        float light = Get<Light>("Camp Fire").intensity;
        Assert.InRange(light, 0, 0.525f);

        game.Do("wait 1");
        // After one second the dissolve power must have fallen and the light must have changed.
        Assert.True(barrel.GetFloat("_DissolvePower") < power);
        Assert.NotEqual(light, Get<Light>("Camp Fire").intensity);
        game.Do("wait 16");
        // Seventeen seconds in, the power is below -0.5. The exact equality one second later shows
        // the dissolve has stopped, not just slowed.
        float stopped = barrel.GetFloat("_DissolvePower");
        Assert.True(stopped < -0.5f);
        game.Do("wait 1");
        Assert.Equal(stopped, barrel.GetFloat("_DissolvePower"));
    }

    [Fact]
    public void SplineAnimatorsFollowTheirSpline()
    {
        // After 2.5 s the spline rider must be within 2 units of the spline's point at 0.25. The
        // colour rider's blue must be above 0.2 and below its red.
        var game = InWorld().Do("wait 2.5");
        Spline spline = Get<Spline>("Demo Spline");
        Assert.Equal(spline.GetPositionOnSpline(0.25f), Obj("Spline Rider").transform.position, new VectorNear());
        Color colour = Obj("Colour Rider").GetComponent<Renderer>().material.color;
        Assert.True(colour.b > 0.2f && colour.r > colour.b);

        // The player is moved directly, and one tenth of a second later the follower must be
        // within 2 units of (-25.5, 0, 45.5).
        Player.transform.position = new Vector3(-25, 0, 46);
        game.Do("wait 0.1");
        Assert.Equal(new Vector3(-25.5f, 0, 45.5f), Obj("Closest Point Follower").transform.position, new VectorNear());
    }

    [Fact]
    public void TheGrazingDeerRunsFromAPlayerWhoComesTooClose()
    {
        // From z = -150 at 6 units a second, 8.3 s bring the player to about z = -100.2, beside
        // the deer's spot at (2, 0, -100). The deer must then run and be more than 0.5 units from
        // that spot.
        var game = InWorld().Do("hold w", "wait 8.3", "release w");
        Assert.StartsWith("deer run playing", Get<Animation>("Grazing Deer")["deer run"].ToString());
        Assert.True(Vector3.Distance(Obj("Grazing Deer").transform.position, new Vector3(2, 0, -100)) > 0.5f);
    }

    [Fact]
    public void WolfEventsSitResumeAndHowlButADeadWolfStays()
    {
        // Both wolves get the idle event and wolf 1 also gets the howl. Wolf 1 must sit and keep
        // its exact position for a second.
        var game = InWolfSceneOf(2).Do("send \"Wolf 1\" DelegatePlayIdle", "send \"Wolf 2\" DelegatePlayIdle", "send \"Wolf 1\" DelegatePlayHowl");
        Assert.StartsWith("sitidle playing", Get<Animation>("Wolf 1")["sitidle"].ToString());
        Vector3 sitting = Obj("Wolf 1").transform.position;
        game.Do("wait 1");
        Assert.Equal(sitting, Obj("Wolf 1").transform.position);

        // After Return, the player enters the hunting station and shoots wolf 2. Five seconds on,
        // wolf 1 has moved again, and the dead wolf 2 keeps its exact position for the next
        // second.
        game.Do("key Return", "enter \"Wolf Tree Hunting Station\"").Do(Shoot("Wolf 2")).Do("wait 5");
        Assert.NotEqual(sitting, Obj("Wolf 1").transform.position);
        Vector3 dead = Obj("Wolf 2").transform.position;
        game.Do("wait 1");
        Assert.Equal(dead, Obj("Wolf 2").transform.position);
    }

    /// <summary>
    /// The wolf count goes to the stage as numberOfWolves. After six seconds of walking, the page
    /// load and ShowingGamePlayer bring the world back for the wolf checks.
    /// </summary>
    static Game InWolfSceneOf(int wolves) =>
        InWorld().Do(Message("StartHerbSearch", ("numberOfWolves", wolves)), "key Return", "hold w", "wait 6", "release w",
            Call("Loaded7GenDocument"), Message("ShowingGamePlayer"));

    /// <summary>
    /// The two cases set the knife's flight to 0.5 s with an arc of 1 and to 0.51 s with an arc of
    /// 6. Both must end with the wolf passed, the knife object gone and the player unarmed.
    /// </summary>
    [Theory]
    [InlineData(0.5f, 1f)]
    [InlineData(0.51f, 6f)]
    public void TheThrownKnifeKillsTheWolfAndTheKnifeWarriorCutsTheRope(float duration, float arc)
    {
        var game = AtStage("StartSecondGameStage");
        var thrown = Get<ThrowKnifeAtWolf>("Thrown Knife");
        (thrown.duration, thrown.yBias) = (duration, arc);
        // b opens the inventory, Use This arms the knife, LeftControl throws it, and one second is
        // left for the flight.
        game.Do("key b", "click Use This", "key LeftControl", "wait 1");
        Assert.Equal(GameState.PitJumpingStage.PastWolf, State.pitJumpingStage);
        Assert.Null(Obj("Thrown Knife"));
        Assert.False(Get<WeaponHandler>("First Person Controller").IsArmedWithItem("knife"));

        // The cut is started by a direct message to the Knife Warrior, and after four seconds the
        // rope's gate must be open.
        game.Do("send \"Knife Warrior\" ExecuteCutRopeSequence", "wait 4");
        Assert.True(Get<DissolveRope>("rope_low_poly_truncated").GateIsOpen);
    }

    [Fact]
    public void TheOlderFlowerDialogAsksWhileItsBasketIsInView()
    {
        // At first the help hint shows. Two seconds of turning left bring the old basket into
        // view, and its dialog asks.
        var game = InWorld().Do("wait 0.1");
        Assert.Contains("Press the '?' key for help.", game.Screen);

        game.Do("hold a", "wait 2", "release a");
        Assert.Contains("Welcome. Click on the flower bunch you are looking for.", game.Screen);
        // Choosing purple coneflower, typing 2 and pressing Return must show the answer with the
        // typed 2 on the next line, and must turn on the herb in slot 2.
        game.Do("send \"Old Flower Basket\" ClickedOnBunch purple_coneflower", "type 2", "key Return", "wait 5");
        Assert.Contains("Correct. How many flowers do you want to pick?\n2", game.Screen);
        Assert.True(Obj("Old Slot 2").transform.Find("Herb").GetComponent<Renderer>().enabled);
    }
}
