/// <summary>Jobs 18 to 23: quest tracking and achievements, Lua functions, ending, credits, options, audio.</summary>
public class GameFlowTests
{
    /// <summary>
    /// Builds one "lua" command per name by putting the name where the format has {0}; for names 1
    /// and 2 and the format X{0}, it gives "lua X1" and "lua X2". Braces meant for Lua itself would
    /// have to be doubled, because string.Format reads them.
    /// </summary>
    static string[] Lua(string format, IEnumerable<string> names) => names.Select(n => "lua " + string.Format(format, n)).ToArray();

    [Fact]
    public void QuestsAndAchievementsReachAnalyticsAndSteam()
    {
        // Eleven alibi names; the run below sets the QuestAlibi quest of each to success.
        string[] alibis = { "Silvia", "Scott", "Kaeldra", "Jaeden", "Jane", "Al", "Liu", "Vera", "Wiley", "Virus", "Mainframe" };
        // Eight reptile quests go active, and after 0.1 seconds the started count is read back.
        // Then every alibi succeeds, the player walks into the main hall and clicks five cats,
        // which should give the three achievements checked below.
        string output = GameHost.Play(Lua("Quest[\"ItemReptile{0}\"].State = \"active\"", Enumerable.Range(1, 8).Select(i => i.ToString()))
            .Concat(new[] { "wait 0.1", "lua return Variable[\"NumQuestStarted\"]" })
            .Concat(Lua("Quest[\"QuestAlibi{0}\"].State = \"success\"", alibis))
            .Concat(new[] { "wait 4", "click Arrow RoomMainHall", "wait 3" })
            .Concat(Enumerable.Range(1, 5).Select(i => "click Cat " + i)).ToArray());
        // The eight activations before the wait must show up as a started count of 8.
        Assert.Contains("[Lua] 8\n", output);
        foreach (string achievement in new[] { "FoundAllReptiles", "FoundAllAlibis", "ClickedAllCats" })
        {
            Assert.Contains("[Analytics] " + achievement + "\n", output);
            // Exactly one log line per achievement, so an unlock reached again, for example by
            // each of the later alibis, must not be logged twice.
            Assert.Single(output.Split('\n'), l => l == "[Log] Achievement unlocked: " + achievement);
        }
    }

    [Fact]
    public void QuestStartsAreCountedOnceAndCompletedAlibisMarkedUnread()
    {
        // Quests are driven through different paths here: active then success, straight to
        // success, active then back to unassigned, and success for an alibi and for the workout.
        string output = GameHost.Play("lua Quest[\"QuestWarmUp\"].State = \"active\"", "lua Quest[\"QuestWarmUp\"].State = \"success\"",
            "lua Quest[\"QuestUnlockBath\"].State = \"success\"; Quest[\"QuestWorkoutDoor\"].State = \"active\"; Quest[\"QuestWorkoutDoor\"].State = \"unassigned\"",
            "lua Quest[\"QuestAlibiJane\"].State = \"success\"", "lua Quest[\"QuestWorkout\"].State = \"success\"", "wait 0.1",
            "lua return Variable[\"NumQuestStarted\"] .. Item[\"QuestUnlockBath\"].TimesCompleted",
            "lua return Item[\"QuestAlibiJane\"].NotificationState", "lua return Item[\"QuestWorkout\"].NotificationState");
        // Lua's .. joins the started count and the bath quest's completion count with no
        // separator, so both figures are checked in one reply.
        Assert.Contains("[Lua] 42\n", output);
        // The prompt line between the two replies is part of the expected text, which ties 1 to
        // the alibi's notification state and nil to the workout quest's.
        Assert.Contains("[Lua] 1\n> lua return Item[\"QuestWorkout\"].NotificationState\n[Lua] nil\n", output);
    }

    [Fact]
    public void RegisteredLuaFunctionsWork()
    {
        string output = GameHost.Play("wait 4", "lua return GetNumQuestsInState(\"ItemStartSnack,ItemStartFBIID,QuestWarmUp\", \"Active\")",
            "lua ChangeRoom(\"RoomBath\")", "lua SetRoomArrowVisibility(false)", "lua PlaySoundByName(\"Explode1\")",
            "lua FloatItemIconToHUD(\"ItemStartSnack\")", "screen", "lua ForceStartConversation(\"KaeldraChat\", 2)", "wait 1",
            "lua LogAchievementEvent(\"CompletedGame\")", "wait 1.1", "wait 5",
            "lua SetGossipState(\"Kaeldra\")", "lua return Conversation[3].Dialog[49].SimStatus .. Variable[\"KaeldraGossipState\"]",
            "lua SetGossipState(\"Kaeldra\", 0.5)", "lua return Variable[\"KaeldraGossipState\"]", "lua ShowEndingScreen()", "screen");
        // GetNumQuestsInState takes the quest names as one comma-separated string and answers 2
        // for the three names given.
        Assert.Contains("[Lua] 2\n", output);
        // The first screen comes after the room change, the hidden arrows and the floated icon, so
        // all three are checked on it.
        string screen = GameHost.Screens(output)[0];
        Assert.Contains("Room Label: \"Bathroom\"", screen);
        Assert.DoesNotContain("Arrow", screen);
        Assert.Contains("Item Floaty: [image UI/Items/ItemStartSnack]", screen);
        Assert.Contains("[Audio] Audio plays Explode1", output);
        Assert.Contains("[Log] Achievement unlocked: CompletedGame", output);
        // The conversation is forced with a delay of 2; it must not start during the first wait of
        // 1 second, but must start once the following wait of 1.1 brings the total to 2.1 seconds.
        Assert.Contains("> wait 1.1\n[Dialogue] conversation KaeldraChat starts", output);
        Assert.Contains("[Lua] Untouched1\n", output);
        // Cutting the output at the ShowEndingScreen prompt makes the last reply before it, which
        // follows the second SetGossipState call, the one that must be 1.
        Assert.EndsWith("[Lua] 1\n", output.Substring(0, output.IndexOf("> lua ShowEndingScreen")));
        Assert.Contains("Ending Screen: [image EndingArt]", GameHost.LastScreen(output));
    }

    [Fact]
    public void AnalyticsEventsTakeTheirParameterForms()
    {
        string output = GameHost.Play("lua LogAnalyticsEvent(\"Plain\")", "lua LogAnalyticsEvent(\"Timed\", \"time_elapsed\")",
            "lua LogAnalyticsEvent(\"Pair\", \"room,Bath,extra\")", "lua LogAnalyticsEvent(\"Single\", \"solo\")");
        // With no parameter only the event name is logged.
        Assert.Contains("[Analytics] Plain\n", output);
        // The name time_elapsed is given a number as its value, not taken as a literal value.
        Assert.Matches(@"\[Analytics\] Timed time_elapsed=\d", output);
        // A comma list gives its first two items as name=value and drops the rest.
        Assert.Contains("[Analytics] Pair room=Bath\n", output);
        // A single word with no comma is logged under the name Param.
        Assert.Contains("[Analytics] Single Param=solo\n", output);
    }

    [Fact]
    public void EndingShakesThenReturnsToTitleWithCredits()
    {
        string output = GameHost.Play("wait 4", "lua ForceStartConversation(\"Ending\")", "wait 0.5", "screen", "wait 2.5", "screen",
            "click Ending Screen", "wait 0.1", "screen");
        Assert.Contains("Boom: [image Boom]", GameHost.Screens(output)[0]);
        // Explode2 must be the first line printed during the 0.5 second wait that follows the
        // ending conversation's start.
        Assert.Contains("ReloadSound at volume 1\n> wait 0.5\n[Audio] Audio plays Explode2", output);
        Assert.Contains("[Audio] Audio plays Explode1", output);
        string ending = GameHost.Screens(output)[1];
        Assert.Contains("Ending Screen: [image EndingArt]", ending);
        Assert.DoesNotContain("End Scene", ending);
        string title = GameHost.LastScreen(output);
        Assert.Contains("New Game: [button]", title);
        Assert.Contains("Credits Content", title);
        Assert.DoesNotContain("Room Label", title);
        // The front porch music line is cut out first, so any other mention of a room on the title
        // screen fails the test.
        Assert.DoesNotContain("Room", title.Replace("RoomFrontPorch at volume", ""));
        Assert.Contains("[selected] New Game", title);

        // With no click, the ending screen must give way to the title on its own within 8 seconds.
        string timedOut = GameHost.Play("wait 4", "lua ShowEndingScreen()", "wait 8", "screen");
        Assert.Contains("New Game: [button]", GameHost.LastScreen(timedOut));
    }

    [Fact]
    public void CreditsScrollAndCloseAtTheEnd()
    {
        // Run starts at the title without a new game; the credits are still shown 29 seconds after
        // opening and gone 2 seconds later.
        string output = GameHost.Run("click Start", "wait 2", "click Credits", "wait 29", "screen", "wait 2", "screen");
        Assert.Contains("Credits Content", GameHost.Screens(output)[0]);
        Assert.DoesNotContain("Credits Content", GameHost.LastScreen(output));
    }

    [Fact]
    public void OptionsSetTheMixerSaveAndComeBackNextStart()
    {
        string prefs = GameHost.NewPrefs();
        // RunWith reuses one prefs folder, so the second run below starts from the values this run
        // saves.
        string output = GameHost.RunWith(prefs, "click Start", "wait 2", "click Options", "slide SFX Volume -30", "slide Music Volume -80",
            "click New Game", "wait 3", "screen");
        Assert.Contains("[playing] Audio: MusicRoomFrontPorch at volume 0\n", GameHost.LastScreen(output));
        // The sliders' values must reach the PlayerPrefs file under sfxVol and musicVol.
        Assert.Equal(-30, GameHost.Pref(prefs, "sfxVol").GetSingle());
        Assert.Equal(-80, GameHost.Pref(prefs, "musicVol").GetSingle());

        // The second run continues the saved game, so its first screen shows the sliders loaded
        // from the saved prefs.
        output = GameHost.RunWith(prefs, "click Start", "wait 2", "click Continue", "wait 1", "click Options", "wait 0.1", "screen",
            "click Resume", "wait 0.1", "screen", "click Options", "click Quit", "screen");
        Assert.Contains("Music Volume: [slider -80]", GameHost.Screens(output)[0]);
        Assert.Contains("SFX Volume: [slider -30]", GameHost.Screens(output)[0]);
        Assert.DoesNotContain("Resume", GameHost.Screens(output)[1]);
        Assert.Contains("[Application] Quit", output);
        // Quit ends the host's loop, so the screen command after it prints nothing and only two
        // screens appear.
        Assert.Equal(2, GameHost.Screens(output).Length);
    }

    [Fact]
    public void AudioPlaysNamedSoundsClicksAndCrossFadesMusic()
    {
        // The click on OK must play the default click sound, and an error sound must play during
        // the walk through the arrows.
        string output = GameHost.Play("wait 4", "click Arrow RoomBath", "click OK", "click Arrow RoomMainHall", "wait 1", "screen", "wait 2", "screen");
        Assert.Contains("[Audio] Audio plays one shot DefaultClick", output);
        Assert.Contains("[Audio] Audio plays error", output);
        string fading = GameHost.Screens(output)[0];
        // One second after the room change both tracks are mid-fade, each at a volume from 0.1 to
        // 0.69.
        Assert.Matches(@"Audio: MusicRoomFrontPorch at volume 0\.[1-6]", fading);
        Assert.Matches(@"Audio: MusicMainHall at volume 0\.[1-6]", fading);
        string faded = GameHost.LastScreen(output);
        Assert.DoesNotContain("MusicRoomFrontPorch", faded);
        // Three seconds after the change the old track is gone and the new one has reached 0.74.
        Assert.Contains("Audio: MusicMainHall at volume 0.74", faded);
    }

    [Fact]
    public void RoomMusicFollowsConfigOrQuest()
    {
        // The cheat variable lets the arrow enter the bathroom; ReEvaluateItemsInActiveRoom is
        // called after each quest change so the room picks its music again.
        string output = GameHost.Play("wait 4", "lua Variable[\"CheatIgnoreLockedRooms\"] = true", "lua ReEvaluateItemsInActiveRoom()",
            "click Arrow RoomBath", "wait 3", "screen", "lua Quest[\"QuestBathMusic\"].State = \"active\"", "lua ReEvaluateItemsInActiveRoom()",
            "wait 3", "screen", "lua ChangeRoom(\"RoomWorkout\")", "wait 3", "screen", "lua Quest[\"QuestWorkout\"].State = \"failure\"",
            "lua ReEvaluateItemsInActiveRoom()", "wait 3", "screen", "lua ChangeRoom(\"RoomFrontPorch\")", "wait 3", "screen");
        // Each of the five screens is taken three seconds after a change, and they must show five
        // different tracks in order.
        string[] screens = GameHost.Screens(output);
        Assert.Contains("Audio: MusicBath at", screens[0]);
        Assert.Contains("Audio: MusicBathQuest at", screens[1]);
        Assert.Contains("Audio: MusicWorkout at", screens[2]);
        Assert.Contains("Audio: MusicWorkoutDone at", screens[3]);
        Assert.Contains("Audio: MusicRoomFrontPorch at", screens[4]);
    }
}
