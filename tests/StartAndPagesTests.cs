// Jobs 1 to 9: the start, the page bridge, the game state and its posts, and the intro menu.
using System.Linq;
using Xunit;
using static Game;

public class StartAndPagesTests
{
    [Fact]
    public void NewUserSetsTheUserAndPostsTheState()
    {
        var game = new Game().Do(Message("NewUser", ("username", "ann"), ("backgroundForestVolume", 0.2), ("backgroundCampVolume", 0.1)));

        Assert.Equal("ann", State.userID);
        Assert.Contains("action=save-db-state userid=ann jsondata={", ServerText);
        Assert.Contains("\"userID\":\"ann\"", Server.StateOf("ann"));
        Assert.Contains("Follow the path to the Tipis.", game.Do(Message("ShowingGamePlayer")).Screen);
    }
}
