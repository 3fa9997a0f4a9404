/// <summary>Jobs 14 to 17: contacts, messages, notes and the HUD badge.</summary>
public class PhoneTests
{
    /// <summary>
    /// Opens the phone and then the contacts app, waiting 0.1 seconds after each click.
    /// </summary>
    static readonly string[] OpenContacts = { "click Phone", "wait 0.1", "click Contacts", "wait 0.1" };

    [Fact]
    public void ContactsListDividersPipsBiosAndAlibis()
    {
        string output = GameHost.Play(new[] { "wait 4", "lua Quest[\"QuestAlibiSilvia\"].State = \"success\"", "wait 0.1" }
            .Concat(OpenContacts).Concat(new[] { "screen", "click Silvia", "screen", "click Back", "screen" }).ToArray());
        string[] screens = GameHost.Screens(output);
        // The indents tie Al's button to the letter A divider and show another divider coming
        // straight after it.
        Assert.Contains("Letter: \"A\"\n        Contact Button: [button]\n          Contact Label: \"Al\"\n          Letter", screens[0]);
        // Only Silvia has succeeded, so a pip follows her label on the list, while screens[2]
        // shows it gone once her entry has been opened.
        Assert.Contains("Contact Label: \"Silvia\"\n          Contact Pip", screens[0]);
        // The player's own contact is not on the list.
        Assert.DoesNotContain("Gabriel", screens[0]);
        Assert.Contains("Portrait: [image Portraits/Silvia]", screens[1]);
        Assert.Contains("Bio: \"The host. Knows everyone's secrets.\"", screens[1]);
        Assert.Contains("Alibi: \"Alibi: |  | Silvia was in the kitchen all night.\"", screens[1]);
        Assert.Contains("Contact Label: \"Silvia\"\n          Letter", screens[2]);
    }

    [Fact]
    public void UnfoundAlibiShowsQuestionMarks()
    {
        string output = GameHost.Play(OpenContacts.Concat(new[] { "click Contact Button", "screen" }).ToArray());
        // Before the alibi quest succeeds, the first contact's alibi shows question marks.
        Assert.Contains("Alibi: \"Alibi: |  | ?????\"", GameHost.LastScreen(output));
    }

    [Fact]
    public void MessageThreadsStartWithGroupAndShowBubbles()
    {
        // Range(3, 18) covers 3 to 20, so Silvia gets eighteen more texts and the thread must show
        // the last one, Message 20.
        string data = GameHost.DataWithTexts(Enumerable.Range(3, 18).Select(i => KeyValuePair.Create("TextMsg_Silvia_" + i, "9:" + i + "/Silvia/Message " + i)));
        string output = GameHost.RunIn(data, GameHost.NewPrefs(), GameHost.NewGame.Concat(new[] { "click Phone", "wait 0.1", "click Messages", "wait 0.1", "screen", "click Silvia", "screen" }).ToArray());
        string list = GameHost.Screens(output)[0];
        // The group chat comes first, then Kaeldra before Silvia, and Scott, with no thread, is
        // left out.
        Assert.True(list.IndexOf("\"Group Chat\"") < list.IndexOf("\"Kaeldra\""));
        Assert.True(list.IndexOf("\"Kaeldra\"") < list.IndexOf("\"Silvia\""));
        Assert.DoesNotContain("\"Scott\"", list);
        Assert.DoesNotContain("Contact Pip", list);
        string thread = GameHost.LastScreen(output);
        Assert.Contains("Text To Gabriel: [image TextToGabriel]\n          Sender Picture: [image Portraits/Silvia]\n          Sender: \"Silvia\"\n          Time: \"9:00\"\n          Message: \"Did you get my invite?\"", thread);
        Assert.Contains("Text From Gabriel: [image TextFromGabriel]\n          Sender Picture: [image Portraits/Gabriel]\n          Sender: \"Gabriel\"", thread);
        Assert.Contains("Message: \"Message 20\"", thread);
    }

    [Fact]
    public void NotesListDescriptionsInStartOrderAndMarkThemRead()
    {
        // The alibi quest is made active before the opening wait, so its note is listed first,
        // ahead of the notes the game starts by itself.
        string output = GameHost.Play("lua Quest[\"QuestAlibiAl\"].State = \"active\"", "wait 4", "click Phone", "wait 0.1", "screen",
            "click Notes", "screen", "click Home Button", "screen");
        string[] screens = GameHost.Screens(output);
        // Three active described quests give a count of 3, and opening the notes clears the pips.
        Assert.Contains("Notes Count: \"3\"", screens[0]);
        Assert.Contains("Notes Text: \"Ask Al where he was. |  | Find all eight reptiles hiding in the house. |  | Ask Silvia where she was. |  | \"", screens[1]);
        Assert.DoesNotContain("Notification Pip", screens[1]);
        Assert.DoesNotContain("Notes Pip", screens[2]);
    }

    [Fact]
    public void HudBadgeCountsNewDescribedQuestsAndCompletedAlibis()
    {
        // Right after a new game there is no badge; once the warm-up quest is active and Kaeldra
        // has been clicked the badge shows 2, and 6 seconds later it shows 3.
        string output = GameHost.Play("screen", "wait 4", "lua Quest[\"QuestWarmUp\"].State = \"active\"", "click Kaeldra", "wait 0.1", "screen",
            "wait 6", "screen");
        string[] screens = GameHost.Screens(output);
        Assert.DoesNotContain("Notification Pip", screens[0]);
        Assert.Contains("Notification Count: \"2\"", screens[1]);
        Assert.Contains("Notification Count: \"3\"", screens[2]);
    }
}
