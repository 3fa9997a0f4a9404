/// <summary>Jobs 1 to 6: intro video, start menu, skin, title menu, new game, continue.</summary>
public class StartTests
{
    [Fact]
    public void IntroVideoPlaysOnceThenItsObjectsGo()
    {
        string output = GameHost.Run("wait 0.5", "screen", "wait 3", "screen");
        Assert.Contains("[video IntroVideo]", output.Split("== screen ==")[1]);
        Assert.Single(output.Split('\n'), l => l.Contains("Video Player plays"));
        string after = GameHost.LastScreen(output);
        Assert.DoesNotContain("Video", after);
        Assert.Contains("Start: [button]", after);
    }

    [Fact]
    public void StartFadesMenuLoadsGameAndPlaysLevelLoop()
    {
        string output = GameHost.Run("wait 1.5", "click Start", "wait 0.5", "screen", "wait 1", "screen");
        Assert.Matches(@"\[playing\] Menu UI: MusicLevelLoop at volume 0\.\d", output.Split("== screen ==")[1]);
        Assert.Contains("Menu Panel", output.Split("== screen ==")[1]);
        Assert.Contains("[Scene] loaded scene 1", output);
        string game = GameHost.LastScreen(output);
        Assert.DoesNotContain("Menu Panel", game);
        Assert.Contains("New Game: [button]", game);
        Assert.Contains("[playing] Menu UI: MusicLevelLoop", game);
    }

    [Fact]
    public void QuitOnStartMenuEndsTheHost()
    {
        string output = GameHost.Run("click Quit", "screen");
        Assert.Contains("[Application] Quit", output);
        Assert.DoesNotContain("== screen ==", output);
    }
}
