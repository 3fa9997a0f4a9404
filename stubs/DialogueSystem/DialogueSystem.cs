// Stand-in for the Dialogue System's controller, database and conversations
// (PixelCrushers.DialogueSystem): loads the game's JSON database from data/ and runs conversations
// entry by entry in game time, printing each line. Written from what src/ calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using MoonSharp.Interpreter;
using UnityEngine;
using Object = UnityEngine.Object;
using Coroutine = UnityEngine.Coroutine;

namespace PixelCrushers.DialogueSystem
{
    public class Actor
    {
        public int id;
        public string Name;
        public string LocalizedName;
        internal string m_PortraitPath;
        Sprite m_Portrait;

        /// <summary>The placeholder image that the actor's entry names, loaded on first use.</summary>
        public Sprite spritePortrait
        {
            get
            {
                if (m_Portrait == null && DialogueManager.LoadAsset(m_PortraitPath ?? "") is Texture2D tex)
                {
                    m_Portrait = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
                }
                return m_Portrait;
            }
        }
    }

    public class DialogueEntry
    {
        public int id;
        public string ActorName, Text, Conditions, Script;
    }

    public class Conversation
    {
        public int id;
        public string Title, ActorName, ConversantName;
        public List<DialogueEntry> dialogueEntries = new List<DialogueEntry>();
    }

    public class DialogueDatabase
    {
        public List<Actor> actors = new List<Actor>();
        public List<Conversation> conversations = new List<Conversation>();
        internal List<string> items = new List<string>();
        internal string m_Language;
        internal Dictionary<string, Dictionary<string, string>> m_Texts;
        internal JsonElement m_Json;

        public Conversation GetConversation(string conversationTitle) => conversations.FirstOrDefault(c => c.Title == conversationTitle);
    }

    public class DatabaseManager
    {
        public DialogueDatabase masterDatabase;
        public DialogueDatabase MasterDatabase => masterDatabase;
    }

    public static class DialogueManager
    {
        public static DialogueSystemController instance { get; internal set; }
        public static DatabaseManager DatabaseManager => instance.m_DatabaseManager;
        public static DialogueDatabase masterDatabase => instance.m_DatabaseManager.masterDatabase;

        public static void StartConversation(string title) => instance.StartConversation(title);
        public static void StopConversation() => instance.StopConversation();

        /// <summary>The text table's entry in the current language, or the tag itself.</summary>
        public static string GetLocalizedText(string s)
        {
            DialogueDatabase db = masterDatabase;
            string language = string.IsNullOrEmpty(Localization.language) ? db.m_Language : Localization.language;
            return db.m_Texts.TryGetValue(language, out var table) && s != null && table.TryGetValue(s, out string text) ? text : s;
        }

        /// <summary>
        /// The alert is written to the console in this stub, unlike the Dialogue System, which
        /// shows it through the dialogue UI.
        /// </summary>
        public static void ShowAlert(string message) => Console.WriteLine("[Alert] " + GetLocalizedText(message));

        public static void SetPortrait(string actorName, Sprite sprite)
        {
            if (sprite == null) instance.m_Portraits.Remove(actorName);
            else instance.m_Portraits[actorName] = sprite;
        }

        public static Object LoadAsset(string name) => Resources.Load(name);
    }

    public class DialogueSystemController : MonoBehaviour
    {
        /// <summary>The database file, in the game's data folder.</summary>
        public string databaseFile = "dialogue.json";

        public event TransformDelegate conversationEnded;
        public event Action receivedUpdateTracker;

        internal readonly DatabaseManager m_DatabaseManager = new DatabaseManager();
        internal readonly Dictionary<string, Sprite> m_Portraits = new Dictionary<string, Sprite>();
        internal Conversation m_Active;
        Coroutine m_Routine;
        Transform m_Actor, m_Conversant;

        void Awake()
        {
            DialogueManager.instance = this;
            m_DatabaseManager.masterDatabase = Load(Path.Combine(Application.dataPath, databaseFile));
            ResetState();
        }

        static DialogueDatabase Load(string path)
        {
            // The database is read from a JSON file here, unlike the Dialogue System, which takes
            // a DialogueDatabase asset assigned to the controller.
            JsonElement json = JsonDocument.Parse(File.ReadAllText(path)).RootElement;
            var db = new DialogueDatabase
            {
                m_Json = json,
                m_Language = json.GetProperty("language").GetString(),
                m_Texts = JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(json.GetProperty("texts").GetRawText()),
            };
            foreach (JsonElement a in json.GetProperty("actors").EnumerateArray())
            {
                string name = a.GetProperty("Name").GetString();
                db.actors.Add(new Actor
                {
                    id = db.actors.Count,
                    Name = name,
                    LocalizedName = a.TryGetProperty("Display Name", out JsonElement display) ? display.GetString() : name,
                    m_PortraitPath = a.TryGetProperty("Portrait", out JsonElement portrait) ? portrait.GetString() : null,
                });
            }
            db.items.AddRange(json.GetProperty("items").EnumerateArray().Select(i => i.GetProperty("Name").GetString()));
            foreach (JsonElement c in json.GetProperty("conversations").EnumerateArray())
            {
                var conv = new Conversation
                {
                    id = c.GetProperty("id").GetInt32(),
                    Title = c.GetProperty("Title").GetString(),
                    ActorName = c.GetProperty("Actor").GetString(),
                    ConversantName = c.GetProperty("Conversant").GetString(),
                };
                foreach (JsonElement e in c.GetProperty("entries").EnumerateArray())
                {
                    conv.dialogueEntries.Add(new DialogueEntry
                    {
                        id = e.GetProperty("id").GetInt32(),
                        ActorName = e.TryGetProperty("Actor", out JsonElement speaker) ? speaker.GetString() : conv.ActorName,
                        Text = e.TryGetProperty("Text", out JsonElement text) ? text.GetString() : "",
                        Conditions = e.TryGetProperty("Conditions", out JsonElement cond) ? cond.GetString() : "",
                        Script = e.TryGetProperty("Script", out JsonElement script) ? script.GetString() : "",
                    });
                }
                db.conversations.Add(conv);
            }
            return db;
        }

        static DynValue FromJson(JsonElement e) => e.ValueKind switch
        {
            JsonValueKind.Number => DynValue.NewNumber(e.GetDouble()),
            JsonValueKind.True => DynValue.True,
            JsonValueKind.False => DynValue.False,
            JsonValueKind.String => DynValue.NewString(e.GetString()),
            _ => DynValue.Nil,
        };

        static Table TableOf(JsonElement obj)
        {
            var table = new Table(Lua.s_Script);
            foreach (JsonProperty p in obj.EnumerateObject()) table[p.Name] = FromJson(p.Value);
            return table;
        }

        /// <summary>Fills Variable, Item (also Quest), Actor and Conversation with the database defaults.</summary>
        internal void ResetState()
        {
            DialogueDatabase db = m_DatabaseManager.masterDatabase;
            Table globals = Lua.s_Script.Globals;
            globals["Variable"] = TableOf(db.m_Json.GetProperty("variables"));
            var items = new Table(Lua.s_Script);
            foreach (JsonElement i in db.m_Json.GetProperty("items").EnumerateArray()) items[i.GetProperty("Name").GetString()] = TableOf(i);
            globals["Item"] = items;
            globals["Quest"] = items;
            var actors = new Table(Lua.s_Script);
            foreach (JsonElement a in db.m_Json.GetProperty("actors").EnumerateArray()) actors[a.GetProperty("Name").GetString()] = TableOf(a);
            globals["Actor"] = actors;
            var conversations = new Table(Lua.s_Script);
            foreach (Conversation c in db.conversations)
            {
                var dialog = new Table(Lua.s_Script);
                foreach (DialogueEntry e in c.dialogueEntries)
                {
                    var entry = new Table(Lua.s_Script);
                    entry["SimStatus"] = "Untouched";
                    dialog[e.id] = entry;
                }
                var conv = new Table(Lua.s_Script);
                conv["Title"] = c.Title;
                conv["Dialog"] = dialog;
                conversations[c.id] = conv;
            }
            globals["Conversation"] = conversations;
        }

        /// <summary>The game state as Lua that puts it back: variables, quests, actors and SimStatus.</summary>
        internal string SaveState()
        {
            var sb = new StringBuilder();
            foreach (TablePair p in Lua.Table("Variable").Pairs)
            {
                string value = Lua.Literal(p.Value);
                if (value != null) sb.Append("Variable[" + Lua.Literal(p.Key) + "]=" + value + "\n");
            }
            foreach (string table in new[] { "Item", "Actor" })
            {
                foreach (TablePair p in Lua.Table(table).Pairs)
                {
                    if (p.Value.Type == DataType.Table) sb.Append(table + "[" + Lua.Literal(p.Key) + "]=" + Lua.TableLiteral(p.Value.Table) + "\n");
                }
            }
            foreach (Conversation c in m_DatabaseManager.masterDatabase.conversations)
            {
                foreach (DialogueEntry e in c.dialogueEntries)
                {
                    string status = DialogEntry(c.id, e.id).Get("SimStatus").String;
                    if (status != "Untouched") sb.Append($"Conversation[{c.id}].Dialog[{e.id}].SimStatus=\"{status}\"\n");
                }
            }
            return sb.ToString();
        }

        /// <summary>The Lua table Conversation[conversationId].Dialog[entryId].</summary>
        static Table DialogEntry(int conversationId, int entryId) =>
            Lua.Table("Conversation").Get(conversationId).Table.Get("Dialog").Table.Get(entryId).Table;

        internal void RaiseUpdateTracker() => receivedUpdateTracker?.Invoke();

        /// <summary>A participant's scene object, found by the actor's name; both are told of the actor's transform.</summary>
        Transform Participant(string actorName) => GameObject.Find(actorName)?.transform;

        internal void StartConversation(string title)
        {
            Conversation conv = m_DatabaseManager.masterDatabase.GetConversation(title);
            if (conv == null)
            {
                Debug.LogWarning("Dialogue System: no conversation titled '" + title + "'");
                return;
            }
            if (m_Active != null)
            {
                Debug.LogWarning("Dialogue System: '" + title + "' not started; '" + m_Active.Title + "' is running");
                return;
            }
            m_Active = conv;
            m_Actor = Participant(conv.ActorName);
            m_Conversant = Participant(conv.ConversantName);
            Console.WriteLine("[Dialogue] conversation " + title + " starts");
            m_Actor?.SendMessage("OnConversationStart", m_Actor);
            m_Conversant?.SendMessage("OnConversationStart", m_Actor ?? transform);
            m_Routine = StartCoroutine(Run(conv));
        }

        IEnumerator Run(Conversation conv)
        {
            // Entries run in list order, each one whose condition holds, with no choices for the
            // player, unlike the Dialogue System, which follows links from the start entry and
            // offers responses for the player to pick.
            foreach (DialogueEntry entry in conv.dialogueEntries)
            {
                if (!string.IsNullOrEmpty(entry.Conditions) && !Lua.Run("return " + entry.Conditions).asBool) continue;
                string text = DialogueManager.GetLocalizedText(entry.Text);
                if (!string.IsNullOrEmpty(text))
                {
                    Actor speaker = m_DatabaseManager.masterDatabase.actors.FirstOrDefault(a => a.Name == entry.ActorName);
                    // Each line is printed to the console instead of being shown as a subtitle in
                    // a dialogue UI.
                    Console.WriteLine("[Dialogue] " + (speaker?.LocalizedName ?? entry.ActorName) + ": " + text);
                }
                DialogEntry(conv.id, entry.id)["SimStatus"] = "WasDisplayed";
                Lua.Run(entry.Script);
                if (m_Active != conv) yield break;
                if (!string.IsNullOrEmpty(text)) yield return new WaitForSeconds(Math.Max(2f, text.Length / 30f));
            }
            m_Routine = null;
            EndConversation();
        }

        internal void StopConversation()
        {
            if (m_Active == null) return;
            StopCoroutine(m_Routine);
            EndConversation();
        }

        void EndConversation()
        {
            Console.WriteLine("[Dialogue] conversation " + m_Active.Title + " ends");
            m_Active = null;
            Transform actor = m_Actor ?? transform;
            m_Actor?.SendMessage("OnConversationEnd", actor);
            m_Conversant?.SendMessage("OnConversationEnd", actor);
            conversationEnded?.Invoke(actor);
        }
    }
}
