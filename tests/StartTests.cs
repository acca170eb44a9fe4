/*
 * Checks the starting screen of a new game and shows that clicking an unknown name only reports it
 * and changes nothing. The assembly attribute turns off parallel test runs for every test class,
 * because the tests share the static game state in World.player, the singletons and the static
 * events.
 */
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests
{
	[Fact]
	public void ScreenShowsTheSlotAndAnUnknownNameIsReported()
	{
		Host.NewGame();
		string screen = Host.Execute("screen");
		Assert.Contains("slot/reel2/mark2 ", screen);
		Assert.Contains("bet/labelBetTotal \"3\"", screen);
		Assert.Contains("lines/labelLinesCount \"3\"", screen);
		Assert.Contains("win/label_win_coins \"0\"", screen);
		Assert.Contains("coins 1000 level 1 bet 1 lines 3 free spins 0", screen);
		// The reply names the missing object, and the coins stay at 1000 afterwards.
		Assert.Equal("no active object named nowhere\n", Host.Execute("click nowhere"));
		Assert.Contains("coins 1000", Host.Execute("screen"));
	}
}
