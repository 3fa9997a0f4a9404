/// <summary>Jobs 7 to 13: rooms, modal message, items, scene art, characters, inventory, phone.</summary>
public class RoomTests
{
    [Fact]
    public void ExitArrowChangesRoomWithMapSoundMusicIntroAndSave()
    {
        // The run gets its own prefs store so the SaveSlot0 entry written by the room change can
        // be read back at the end.
        string prefs = GameHost.NewPrefs();
        // The first screen is taken half a second into the move to the Main Hall, while the moving
        // pin is still up. The hall is then left and re-entered so the room intro can be checked
        // across two visits.
        string output = GameHost.RunWith(prefs, GameHost.NewGame.Concat(new[] { "wait 4", "click Arrow RoomMainHall", "wait 0.5", "screen", "wait 3",
            "click Arrow RoomFrontPorch", "click Arrow RoomMainHall", "wait 3", "screen" }).ToArray());
        string moving = GameHost.Screens(output)[0];
        Assert.Contains("Room Label: \"Main Hall\"", moving);
        Assert.Contains("Moving Pin: [image Pin]", moving);
        Assert.Contains("[Audio] Audio plays Footsteps", output);
        Assert.Contains("[Audio] Audio plays MusicMainHall", output);
        // The Main Hall is entered twice in this run, so exactly one matching line shows that its
        // intro plays only on the first visit.
        Assert.Single(output.Split('\n'), l => l.Contains("conversation RoomMainHallIntro starts"));
        Assert.DoesNotContain("Travel Map", GameHost.LastScreen(output));
        // Index 1 goes with the Main Hall here, while the new-game test expects index 0 for the
        // Front Porch.
        Assert.Contains("Variable[\"CurrRoomIndex\"]=1", GameHost.Pref(prefs, "SaveSlot0").GetString());
    }

    [Fact]
    public void LockedArrowShowsMessageAndErrorUntilTheCheat()
    {
        // ReEvaluateItemsInActiveRoom is called after the cheat is set so the arrow's lock is
        // checked again before the second click. OK closes the lock message first.
        string output = GameHost.Play("wait 4", "click Arrow RoomBath", "screen", "click OK",
            "lua Variable[\"CheatIgnoreLockedRooms\"] = true", "lua ReEvaluateItemsInActiveRoom()", "click Arrow RoomBath", "screen");
        Assert.Contains("Message: \"The bathroom door is locked.\"", GameHost.Screens(output)[0]);
        Assert.Contains("[Audio] Audio plays error", output);
        Assert.Contains("Room Label: \"Bathroom\"", GameHost.LastScreen(output));
    }

    [Fact]
    public void LockQuestTakesPrecedenceAndOnlyFailureUnlocks()
    {
        // The lock quest is first set to success, which still leaves the door locked, and then to
        // failure, which opens it. Each change is followed by a re-evaluation so the arrow sees
        // the new state.
        string output = GameHost.Play("wait 4", "lua Quest[\"QuestUnlockBath\"].State = \"success\"", "lua ReEvaluateItemsInActiveRoom()",
            "click Arrow RoomBath", "screen", "click OK",
            "lua Quest[\"QuestUnlockBath\"].State = \"failure\"", "lua ReEvaluateItemsInActiveRoom()", "click Arrow RoomBath", "screen");
        Assert.Contains("The bathroom door is locked.", GameHost.Screens(output)[0]);
        Assert.Contains("Room Label: \"Bathroom\"", GameHost.LastScreen(output));
    }

    [Fact]
    public void LockedLogicShowsTheFirstLockingEntrysMessage()
    {
        // While both quests are unfinished the warm-up message shows. After QuestWarmUp fails the
        // door message shows, and once QuestWorkoutDoor also fails the room opens, so the message
        // comes from the first entry that still locks.
        string output = GameHost.Play("wait 4", "click Arrow RoomMainHall", "wait 3", "click Arrow RoomWorkout", "screen", "click OK",
            "lua Quest[\"QuestWarmUp\"].State = \"failure\"", "lua ReEvaluateItemsInActiveRoom()", "click Arrow RoomWorkout", "screen", "click OK",
            "lua Quest[\"QuestWorkoutDoor\"].State = \"failure\"", "lua ReEvaluateItemsInActiveRoom()", "click Arrow RoomWorkout", "screen");
        string[] screens = GameHost.Screens(output);
        Assert.Contains("Message: \"Better warm up first.\"", screens[0]);
        Assert.Contains("Message: \"The workout room is locked.\"", screens[1]);
        Assert.Contains("Room Label: \"Workout Room\"", screens[2]);
    }

    [Fact]
    public void ModalMessageIsReusedAndClosesOnOk()
    {
        // QuestFindReptiles is forced back to unassigned so the click on Reptile 2 in the bathroom
        // is refused with a message.
        string output = GameHost.Play("wait 5", "lua Quest[\"QuestFindReptiles\"].State = \"unassigned\"", "click Arrow RoomBath", "click Reptile 2", "screen", "click OK", "screen");
        string shown = GameHost.Screens(output)[0];
        // A single OK line means only one modal is on screen when the message shows.
        Assert.Single(shown.Split('\n'), l => l.Contains("OK: [button]"));
        Assert.Contains("Message: \"You can't take that yet.\"", shown);
        Assert.DoesNotContain("OK", GameHost.LastScreen(output));
    }

    [Fact]
    public void PickingUpItemsOwnsThemWithMessageLuaAndConversation()
    {
        // The mirror screen is captured before the wait and OK. The two Lua returns at the end
        // print the variable and the item state checked below.
        string output = GameHost.Play("wait 4", "click Concave Mirror", "screen", "wait 3", "click OK", "click Reptile 1", "wait 4", "screen",
            "lua return Variable[\"MirrorTaken\"]", "lua return Item[\"ItemReptile1\"].State");
        string picked = GameHost.Screens(output)[0];
        Assert.Contains("Message: \"You found a concave mirror!\"", picked);
        Assert.Contains("Item Floaty: [image UI/Items/ItemConcaveMirror]", picked);
        Assert.Contains("[Dialogue] conversation MirrorFound starts", output);
        Assert.Contains("[Audio] Audio plays GetItem", output);
        // By the last screen Reptile 1 has left the room and the floating item image has gone.
        Assert.DoesNotContain("Reptile 1", GameHost.LastScreen(output));
        Assert.DoesNotContain("Item Floaty", GameHost.LastScreen(output));
        // The trailing newline makes the match cover the whole printed Lua result, so a longer
        // value starting the same way would not pass.
        Assert.Contains("[Lua] true\n", output);
        Assert.Contains("[Lua] active\n", output);
    }

    [Fact]
    public void PickupWaitsForItsQuestToBeActive()
    {
        // While the quest is marked success the reptile clicks are refused: TriedReptile ends up
        // true and ItemReptile2 stays unassigned. After the quest is set active, the same click
        // turns the item active.
        string output = GameHost.Play("wait 5", "lua Quest[\"QuestFindReptiles\"].State = \"success\"", "click Reptile 3", "wait 3", "click Reptile 2", "click OK",
            "lua return Variable[\"TriedReptile\"]", "lua return Item[\"ItemReptile2\"].State",
            "lua Quest[\"QuestFindReptiles\"].State = \"active\"", "click Reptile 2", "lua return Item[\"ItemReptile2\"].State");
        Assert.Contains("[Dialogue] conversation ReptileNotYet starts", output);
        Assert.Contains("[Audio] Audio plays click", output);
        Assert.Contains("[Lua] true\n", output);
        Assert.Contains("[Lua] unassigned\n", output);
        // EndsWith ties the active state to the last command, the click made after the quest
        // became active.
        Assert.EndsWith("[Lua] active\n", output);
    }

    [Fact]
    public void SceneArtFollowsItsConditionAndHoverMaterial()
    {
        // Porch Light is absent on the very first screen. It shows with the HoverGlow material
        // while hovered after a re-evaluation, and it is gone again once QuestFindReptiles is
        // success and the room has been re-evaluated.
        string output = GameHost.Play("screen", "wait 4", "lua ReEvaluateItemsInActiveRoom()", "hover Porch Light", "screen",
            "unhover Porch Light", "lua Quest[\"QuestFindReptiles\"].State = \"success\"", "lua ReEvaluateItemsInActiveRoom()", "screen");
        string[] screens = GameHost.Screens(output);
        Assert.DoesNotContain("Porch Light", screens[0]);
        Assert.Contains("Porch Light: [image PorchLight HoverGlow]", screens[1]);
        Assert.DoesNotContain("Porch Light", screens[2]);
    }

    [Fact]
    public void ClickingACharacterStartsItsConversationOnce()
    {
        // The second click comes while the conversation is running, and the single start line
        // shows it does not restart. Six seconds gives it time to log its end.
        string output = GameHost.Play("wait 4", "click Kaeldra", "click Kaeldra", "wait 6");
        Assert.Single(output.Split('\n'), l => l.Contains("conversation KaeldraChat starts"));
        Assert.Contains("[Dialogue] Kaeldra: Cookie?", output);
        Assert.Contains("[Log] Ending conversation with", output);
    }

    [Fact]
    public void InventoryShowsOwnedItemsAndDescriptions()
    {
        // Clicking the inventory entry fills the name and description fields, and Close removes
        // the entries from the screen.
        string output = GameHost.Play("click Inventory", "click Item Button", "screen", "click Close", "screen");
        string shown = GameHost.Screens(output)[0];
        Assert.Contains("Item Name: \"FBI ID\"", shown);
        Assert.Contains("Description: \"Your badge. Flash it with care.\"", shown);
        Assert.DoesNotContain("Item Button", GameHost.LastScreen(output));
    }

    [Fact]
    public void PhoneMovesBetweenHomeAndPanels()
    {
        // The screens are, in order: home, notes, home after Back, the screen after Home Button
        // from notes, and the screen after Close.
        string output = GameHost.Play("click Phone", "wait 0.1", "screen", "click Notes", "screen", "click Back", "screen",
            "click Notes", "click Home Button", "screen", "click Close", "screen");
        string[] screens = GameHost.Screens(output);
        Assert.Contains("Background Photo", screens[0]);
        Assert.DoesNotContain("Back:", screens[0]);
        Assert.Contains("Notes Title: \"Notes\"", screens[1]);
        Assert.Contains("Back: [button]", screens[1]);
        Assert.Contains("Background Photo", screens[2]);
        Assert.DoesNotContain("Notes Title", screens[3]);
        Assert.DoesNotContain("Home Button", screens[4]);
    }
}
