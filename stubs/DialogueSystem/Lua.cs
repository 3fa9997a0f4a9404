// Stand-in for the Dialogue System's Lua layer (PixelCrushers, PixelCrushers.DialogueSystem):
// Lua, DialogueLua, QuestLog and SaveSystem over one MoonSharp environment, written from what src/ calls.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using MoonSharp.Interpreter;
using PixelCrushers.DialogueSystem;
using UnityEngine;

namespace PixelCrushers
{
    public delegate void TransformDelegate(Transform t);

    /// <summary>Game state saved as Lua text in PlayerPrefs, one key a slot.</summary>
    public static class SaveSystem
    {
        /// <summary>Whether a load also goes back to the saved scene; this game's one scene stays loaded.</summary>
        public static bool saveCurrentScene { get; set; } = true;

        static string Key(int slot) => "SaveSlot" + slot;

        public static bool HasSavedGameInSlot(int slotNumber) => PlayerPrefs.HasKey(Key(slotNumber));
        public static void DeleteSavedGameInSlot(int slotNumber) => PlayerPrefs.DeleteKey(Key(slotNumber));

        /// <summary>Records the game one frame after the call, as the library does, on the dialogue manager.</summary>
        public static void SaveToSlot(int slotNumber) => DialogueManager.instance.StartCoroutine(SaveNextFrame(slotNumber));

        static IEnumerator SaveNextFrame(int slotNumber)
        {
            yield return null;
            PlayerPrefs.SetString(Key(slotNumber), DialogueManager.instance.SaveState());
        }

        public static void LoadFromSlot(int slotNumber)
        {
            ClearSavedGameData();
            Lua.Run(PlayerPrefs.GetString(Key(slotNumber)));
        }

        /// <summary>Puts the game state back to the database defaults; registered functions stay.</summary>
        public static void ClearSavedGameData() => DialogueManager.instance.ResetState();
    }
}

namespace PixelCrushers.DialogueSystem
{
    public static class Localization
    {
        public static string language { get; set; } = "";
    }

    public static class SymbolExtensions
    {
        /// <summary>The method that the lambda's body calls; the lambda is never run.</summary>
        public static MethodInfo GetMethodInfo(Expression<Action> expression) => ((MethodCallExpression)expression.Body).Method;
    }

    public static class Lua
    {
        internal static Script s_Script = NewScript();

        /// <summary>
        /// MoonSharp takes the engine stand-in's UnityEngine types for Unity and prints a warning
        /// while it sets up a Unity file loader; scripts never come from files here, so it is muted.
        /// </summary>
        static Script NewScript()
        {
            System.IO.TextWriter output = Console.Out, error = Console.Error;
            Console.SetOut(System.IO.TextWriter.Null);
            Console.SetError(System.IO.TextWriter.Null);
            try
            {
                return new Script();
            }
            finally
            {
                Console.SetOut(output);
                Console.SetError(error);
            }
        }

        public struct Result
        {
            readonly DynValue m_Value;
            public Result(DynValue value) { m_Value = value ?? DynValue.Nil; }

            public bool isNull => m_Value == null || m_Value.IsNil();
            public string asString => isNull ? "" : m_Value.Type == DataType.String ? m_Value.String : m_Value.ToPrintString();
            public int asInt => (int)asFloat;
            public float asFloat => isNull ? 0 : m_Value.Type == DataType.Number ? (float)m_Value.Number
                : m_Value.Type == DataType.Boolean ? (m_Value.Boolean ? 1 : 0)
                : float.TryParse(asString, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : 0;
            public bool asBool => isNull ? false : m_Value.Type == DataType.Boolean ? m_Value.Boolean
                : m_Value.Type == DataType.Number ? m_Value.Number != 0 : string.Equals(asString, "true", StringComparison.OrdinalIgnoreCase);
            public int AsInt => asInt;
            public bool AsBool => asBool;
        }

        /// <summary>Runs Lua code; an error is logged and gives an empty result.</summary>
        public static Result Run(string luaCode, bool debug = false, bool allowExceptions = false)
        {
            // The debug argument is ignored, unlike the Dialogue System, which logs each piece of
            // code it runs when debug is true.
            if (string.IsNullOrWhiteSpace(luaCode)) return new Result(DynValue.Nil);
            try
            {
                return new Result(s_Script.DoString(luaCode));
            }
            catch (Exception ex) when (!allowExceptions)
            {
                Debug.LogError("Lua code '" + luaCode + "' threw: " + (ex is InterpreterException ie ? ie.DecoratedMessage : ex.InnerException?.Message ?? ex.Message));
                return new Result(DynValue.Nil);
            }
        }

        /// <summary>Makes a C# method callable from Lua; omitted optional parameters take their defaults.</summary>
        public static void RegisterFunction(string functionName, object target, MethodInfo method)
        {
            ParameterInfo[] parameters = method.GetParameters();
            s_Script.Globals[functionName] = DynValue.NewCallback((context, args) =>
            {
                var values = new object[parameters.Length];
                for (int i = 0; i < parameters.Length; ++i)
                {
                    DynValue arg = i < args.Count ? args[i] : DynValue.Nil;
                    Type type = parameters[i].ParameterType;
                    values[i] = !arg.IsNil() ? FromLua(arg, type)
                        : parameters[i].HasDefaultValue ? parameters[i].DefaultValue
                        : type.IsValueType ? Activator.CreateInstance(type) : null;
                }
                object result;
                try
                {
                    result = method.Invoke(target, values);
                }
                catch (TargetInvocationException ex)
                {
                    throw new ScriptRuntimeException(functionName + ": " + ex.InnerException?.Message);
                }
                return result == null ? DynValue.Nil : DynValue.FromObject(s_Script, result);
            });
        }

        static object FromLua(DynValue value, Type type)
        {
            if (type == typeof(string)) return value.Type == DataType.String ? value.String : value.ToPrintString();
            if (type == typeof(bool)) return new Result(value).asBool;
            if (type.IsPrimitive) return Convert.ChangeType(new Result(value).asFloat, type, CultureInfo.InvariantCulture);
            return value.ToObject();
        }

        internal static Table Table(string name) => s_Script.Globals.Get(name).Table;

        internal static Table Entry(string tableName, string key)
        {
            // Table keys are the names exactly as given, unlike the Dialogue System, which first
            // turns characters such as spaces and hyphens into underscores.
            DynValue entry = Table(tableName).Get(key);
            return entry.Type == DataType.Table ? entry.Table : null;
        }

        internal static DynValue ToLua(object value) => value == null ? DynValue.Nil : DynValue.FromObject(s_Script, value);

        /// <summary>A Lua literal for a saved value.</summary>
        internal static string Literal(DynValue v)
        {
            switch (v.Type)
            {
                case DataType.Number: return v.Number.ToString("R", CultureInfo.InvariantCulture);
                case DataType.Boolean: return v.Boolean ? "true" : "false";
                case DataType.String:
                    var sb = new StringBuilder("\"");
                    foreach (char c in v.String)
                    {
                        sb.Append(c == '"' ? "\\\"" : c == '\\' ? "\\\\" : c == '\n' ? "\\n" : c == '\r' ? "\\r" : c.ToString());
                    }
                    return sb.Append('"').ToString();
                default: return null;
            }
        }

        internal static string TableLiteral(Table table) =>
            "{" + string.Join(",", table.Pairs.Where(p => p.Key.Type == DataType.String && Literal(p.Value) != null)
                .Select(p => "[" + Literal(p.Key) + "]=" + Literal(p.Value))) + "}";
    }

    public static class DialogueLua
    {
        public static Lua.Result GetVariable(string variable) => new Lua.Result(Lua.Table("Variable").Get(variable));
        public static void SetVariable(string variable, object value) => Lua.Table("Variable")[variable] = Lua.ToLua(value);
        public static bool DoesVariableExist(string variable) => !Lua.Table("Variable").Get(variable).IsNil();

        public static Lua.Result GetQuestField(string questName, string fieldName) =>
            new Lua.Result(Lua.Entry("Item", questName)?.Get(fieldName));

        public static void SetQuestField(string questName, string fieldName, object value)
        {
            Table quest = Lua.Entry("Item", questName);
            if (quest == null)
            {
                quest = new Table(Lua.s_Script);
                Lua.Table("Item")[questName] = quest;
            }
            quest[fieldName] = Lua.ToLua(value);
        }

        public static Lua.Result GetActorField(string actorName, string fieldName) =>
            new Lua.Result(Lua.Entry("Actor", actorName)?.Get(fieldName));
    }

    [Flags]
    public enum QuestState
    {
        /// <summary>
        /// Only four of the Dialogue System's quest states are here. It also has Abandoned,
        /// Grantable and ReturnToNPC, so a stored state such as abandoned reads as Unassigned in
        /// this stub.
        /// </summary>
        Unassigned = 1,
        Active = 2,
        Success = 4,
        Failure = 8,
    }

    public static class QuestLog
    {
        /// <summary>A quest with no state is Unassigned.</summary>
        public static QuestState GetQuestState(string questName) =>
            Enum.TryParse(DialogueLua.GetQuestField(questName, "State").asString, true, out QuestState state) ? state : QuestState.Unassigned;

        public static void SetQuestState(string questName, QuestState state)
        {
            DialogueLua.SetQuestField(questName, "State", state.ToString().ToLowerInvariant());
            DialogueManager.instance.RaiseUpdateTracker();
        }

        /// <summary>Names of the quests whose state is in the flags, in database order.</summary>
        public static string[] GetAllQuests(QuestState flags) =>
            DialogueManager.masterDatabase.items.Where(q => (GetQuestState(q) & flags) != 0).ToArray();

        public static bool IsQuestActive(string questName) => GetQuestState(questName) == QuestState.Active;
        public static bool IsQuestDone(string questName) => (GetQuestState(questName) & (QuestState.Success | QuestState.Failure)) != 0;
        /// <summary>
        /// Reads only the Description field, unlike the Dialogue System, which uses the Success
        /// Description or Failure Description field when the quest is in that state.
        /// </summary>
        public static string GetQuestDescription(string questName) => DialogueLua.GetQuestField(questName, "Description").asString;
    }
}
