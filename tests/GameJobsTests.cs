// The jobs of the game as a whole: a new game, buying levels, income, saving.
using Xunit;

public class GameJobsTests
{
    [Fact]
    public void NewGameShowsTheHudAndTheFirstBusinessOnly()
    {
        using var game = new TestGame();
        string screen = game.Screen;
        Assert.Contains("Canvas/HUD/Money: <sprite=2> 2.00", screen);
        Assert.Contains("Canvas/HUD/Diamonds/Count: 0", screen);
        Assert.Contains("Canvas/HUD/Prestige:", screen);
        Assert.Contains("TutorialWindow0(Clone)/Tutorial/Text:", screen);
        Assert.Contains("[Canvas/Businesses/Apartment/Upgrade]", screen);
        Assert.DoesNotContain("Canvas/Businesses/Office", screen);
    }
}
