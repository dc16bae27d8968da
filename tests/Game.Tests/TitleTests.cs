/*
 * Runs the title flow through text commands to Game, checking the returned output, the intro
 * video's size, saved preferences and the runtime error list. Each test builds its own Game and
 * sends wait, show and click commands in order.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TitleTests
{
    [Fact]
    public void FirstLaunchPlaysBothVideosThenPlayOpensTheGame()
    {
        Game g = new Game();
        string title = g.Run("wait 5", "show");
        Assert.Contains("[video] splash", g.Output);
        Assert.Contains("[video] intro", title);
        // The 1920 x 1080 video fits the 1080 x 1920 screen's width.
        Assert.Equal(new Vector2(1080, 607.5f), Runtime.AllObjects().First(o => o.name == "IntroImage").GetComponent<RectTransform>().sizeDelta);
        Assert.Contains("[sound] title music", title);
        Assert.Contains("[button] Facebook", title);
        Assert.Contains("[button] Play", title);
        g.Run("click Play");
        // The loading bar must already exist right after the click, before the two-second wait
        // reaches the game's star count.
        Assert.NotNull(UnityEngine.GameObject.Find("Canvas/LoadingScreen/LoadingBar"));
        string game = g.Run("wait 2", "show");
        Assert.Contains("[text] Canvas/Stars: 0", game);
        // Playing the intro through stores INTRO_WATCHED as 1, which the next test relies on to
        // skip it.
        Assert.Equal(1, UnityEngine.PlayerPrefs.GetInt("INTRO_WATCHED"));
        Assert.Empty(UnityEngine.Runtime.Errors);
    }

    [Fact]
    public void TheIntroPlaysOnlyUntilWatched()
    {
        Game g = new Game("INTRO_WATCHED", 1);
        Assert.DoesNotContain("[video] intro", g.Run("wait 2", "show"));
        Assert.Contains("[button] Play", g.Output);
    }

    [Fact]
    public void AChangedWipeIndexWipesTheSave()
    {
        Game g = new Game("WIPE_INDEX", 3, "INTRO_WATCHED", 1, "Stars", 7);
        // The intro plays again despite INTRO_WATCHED being 1, so the wipe clears that key along
        // with Stars.
        Assert.Contains("[video] intro", g.Run("wait 1"));
        Assert.False(UnityEngine.PlayerPrefs.HasKey("Stars"));
    }
}
