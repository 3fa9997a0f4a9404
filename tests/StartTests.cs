/*
 * Exercises the start-up flow from intro video through start menu, skin, title menu, new game and
 * continue by running scripted commands through GameHost and checking the printed log and screen
 * dumps. One test instead builds the start menu scene directly and compares Unity component values
 * against the skin data. The save tests create their own prefs store and pass it to several
 * RunWith calls in turn, so each later run sees what the earlier ones wrote.
 */
using StandIns;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Jobs 1 to 6: intro video, start menu, skin, title menu, new game, continue.</summary>
public class StartTests
{
    [Fact]
    public void IntroVideoPlaysOnceThenItsObjectsGo()
    {
        // The first screen comes half a second in, while the video is showing. By three and a half
        // seconds its objects should be gone and the Start button visible.
        string output = GameHost.Run("wait 0.5", "screen", "wait 3", "screen");
        Assert.Contains("[video IntroVideo]", GameHost.Screens(output)[0]);
        Assert.Single(output.Split('\n'), l => l.Contains("Video Player plays"));
        string after = GameHost.LastScreen(output);
        Assert.DoesNotContain("Video", after);
        Assert.Contains("Start: [button]", after);
    }

    [Fact]
    public void StartFadesMenuLoadsGameAndPlaysLevelLoop()
    {
        // The first screen, half a second after Start, catches the fade: the menu panel is still
        // present and the loop plays at a partial volume. One second later the panel is gone.
        string output = GameHost.Run("wait 1.5", "click Start", "wait 0.5", "screen", "wait 1", "screen");
        Assert.Matches(@"\[playing\] Menu UI: MusicLevelLoop at volume 0\.\d", GameHost.Screens(output)[0]);
        Assert.Contains("Menu Panel", GameHost.Screens(output)[0]);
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
        // No screen dump is printed, so the quit ends the host before the following screen command
        // runs.
        Assert.DoesNotContain("== screen ==", output);
    }

    [Fact]
    public void MenuElementsTakeTheSkin()
    {
        // The scene is built without the host, so the values come straight from Unity components
        // and the FlexibleUIData on the Start button.
        Example.Scenes.BuildStartMenu();
        GameObject start = GameObject.Find("Start");
        FlexibleUIData skin = start.GetComponent<FlexibleUIButton>().flexibleUIData;
        Assert.Equal(skin.buttonColorBlock.normalColor, start.GetComponent<Button>().colors.normalColor);
        Text title = GameObject.Find("Title").GetComponent<Text>();
        Assert.Equal(skin.textColor, title.color);
        // Same requires the title to use the skin's own font object, not an equal copy.
        Assert.Same(skin.font, title.font);
        Assert.Equal(skin.imageColor, GameObject.Find("Menu Panel").GetComponent<Image>().color);
    }

    [Fact]
    public void TitleMenuOffersContinueOnlyWithASave()
    {
        // No save is set up for this run, and the title screen is expected to offer New Game
        // without Continue.
        string output = GameHost.Run("click Start", "wait 2", "screen", "click Options", "screen", "click Close Options", "click Credits", "screen", "click Quit");
        string[] screens = GameHost.Screens(output);
        Assert.Contains("New Game: [button]", screens[0]);
        Assert.DoesNotContain("Continue", screens[0]);
        Assert.Contains("[playing] Audio: MusicRoomFrontPorch", screens[0]);
        Assert.Contains("Music Volume: [slider -21]", screens[1]);
        Assert.Contains("Credits Content", screens[2]);
        Assert.Contains("[Application] Quit", output);
    }

    [Fact]
    public void NewGameEntersFirstRoomWithIntroAndStartingItems()
    {
        string prefs = GameHost.NewPrefs();
        string output = GameHost.RunWith(prefs, "click Start", "wait 2", "click New Game", "wait 1", "screen", "click Inventory", "screen");
        Assert.Contains("[Dialogue] conversation SilviaIntro starts", output);
        Assert.Contains("Room Label: \"Front Porch\"", GameHost.Screens(output)[0]);
        string inventory = GameHost.LastScreen(output);
        foreach (string item in new[] { "ItemStartFBIID", "ItemStartSnack", "ItemStartHandSanitizer" })
        {
            Assert.Contains("[image UI/Items/" + item + "]", inventory);
        }
        Assert.Contains("Item Name: \"Hand Sanitizer\"", inventory);
        // The new game saves index 0, the Front Porch.
        Assert.Contains("Variable[\"CurrRoomIndex\"]=0", GameHost.Pref(prefs, "SaveSlot0").GetString());
    }

    [Fact]
    public void ContinueLoadsTheSavedRoomWithoutTheIntros()
    {
        // The same prefs carry across three runs. The first makes a save, and the second continues
        // and enters the Main Hall, whose intro still plays on that first visit. The third finds
        // Continue offered and lands in the Main Hall with no intro.
        string prefs = GameHost.NewPrefs();
        GameHost.RunWith(prefs, GameHost.NewGame);
        string afterNewGame = GameHost.RunWith(prefs, "click Start", "wait 2", "click Continue", "wait 1", "click Arrow RoomMainHall", "wait 1");
        Assert.DoesNotContain("SilviaIntro", afterNewGame);
        Assert.Contains("conversation RoomMainHallIntro starts", afterNewGame);
        string output = GameHost.RunWith(prefs, "click Start", "wait 2", "screen", "click Continue", "wait 1", "screen");
        Assert.Contains("Continue: [button]", GameHost.Screens(output)[0]);
        Assert.Contains("Room Label: \"Main Hall\"", GameHost.LastScreen(output));
        Assert.DoesNotContain("Intro starts", output);
    }
}
