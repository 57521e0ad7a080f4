// Stand-in for PixelCrushers.DialogueSystem.DialogueManager: the dialogue runner that walks a conversation on a dialogue UI.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using MoonSharp.Interpreter;
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    public static class DialogueManager
    {
        static readonly DatabaseManager databaseManager = new DatabaseManager();
        static GameObject dialogueUIObject;
        static ActiveConversation active;

        // Passthrough entries followed in one step before the runner gives up on a loop.
        const int MaxSteps = 1000;

        public static DatabaseManager DatabaseManager
        {
            get { return databaseManager; }
        }

        // The dialogue UI of the next conversations: the AbstractDialogueUI on this object.
        public static void UseDialogueUI(GameObject gameObject)
        {
            dialogueUIObject = gameObject;
        }

        // Runs the conversation of that title from the added databases on the current dialogue UI.
        public static void StartConversation(string title)
        {
            Conversation conversation = databaseManager.GetConversation(title);
            if (conversation == null)
            {
                Debug.LogWarning("Dialogue System: Conversation '" + title + "' not found in database.");
                return;
            }
            AbstractDialogueUI ui = dialogueUIObject == null ? null : dialogueUIObject.GetComponent<AbstractDialogueUI>();
            if (ui == null)
            {
                Debug.LogWarning("Dialogue System: No dialogue UI to run conversation '" + title + "'.");
                return;
            }
            DialogueEntry start = conversation.StartEntry;
            ActiveConversation state = new ActiveConversation(conversation, ui);
            active = state;
            ui.Open();
            if (start == null)
                End(state);
            else
                Enter(state, start, 0);
        }

        // From AbstractDialogueUI.OnContinue: goes on past the shown line.
        internal static void OnContinue(AbstractDialogueUI ui)
        {
            ActiveConversation state = active;
            if (state == null || state.ui != ui || state.responses != null || state.current == null)
                return;
            FollowLinks(state, state.current, 0);
        }

        // From AbstractDialogueUI.OnClick: the player chose a response.
        internal static void OnResponse(AbstractDialogueUI ui, Response response)
        {
            ActiveConversation state = active;
            if (state == null || state.ui != ui || state.responses == null || !state.responses.Contains(response))
                return;
            state.responses = null;
            Enter(state, response.destinationEntry, 0);
        }

        // Runs the entry's script, then shows it (an NPC line with text) or follows its links.
        static void Enter(ActiveConversation state, DialogueEntry entry, int steps)
        {
            state.current = entry;
            Lua.Run(entry.userScript);
            if (active != state)
                return;
            if (!entry.isPlayer && !string.IsNullOrEmpty(entry.text))
            {
                // Each line gets a non-player CharacterInfo with no actor, so
                // AbstractDialogueUI.ShowSubtitle sends it to the NPC subtitle controls; in the
                // Dialogue System a subtitle carries the info of the entry's own actor.
                state.subtitle = new Subtitle(new CharacterInfo(false), Format(entry.text));
                state.ui.ShowSubtitle(state.subtitle);
                return;
            }
            FollowLinks(state, entry, steps + 1);
        }

        // The next NPC entry whose conditions hold, else the player entries whose conditions hold as responses, else the end.
        static void FollowLinks(ActiveConversation state, DialogueEntry entry, int steps)
        {
            if (steps > MaxSteps)
            {
                Debug.LogError("Dialogue System: Conversation '" + state.conversation.title + "' loops without a line to show.");
                End(state);
                return;
            }
            List<DialogueEntry> next = new List<DialogueEntry>();
            if (entry.links != null)
            {
                foreach (int id in entry.links)
                {
                    DialogueEntry linked = state.conversation.GetDialogueEntry(id);
                    if (linked == null)
                        Debug.LogWarning("Dialogue System: Conversation '" + state.conversation.title + "' has no entry " + id + ".");
                    else if (Lua.IsTrue(linked.conditionsString))
                        next.Add(linked);
                }
            }
            if (active != state)
                return;
            DialogueEntry npc = next.FirstOrDefault(e => !e.isPlayer);
            if (npc != null)
            {
                Enter(state, npc, steps);
                return;
            }
            if (next.Count > 0)
            {
                state.responses = next.Select(e => new Response(Format(e.text), e, true)).ToArray();
                state.ui.ShowResponses(state.subtitle, state.responses, 0f);
                return;
            }
            End(state);
        }

        static void End(ActiveConversation state)
        {
            if (active == state)
                active = null;
            state.ui.Close();
        }

        // Replaces [var=name] with Variable[name] and [lua(expression)] with its value.
        static FormattedText Format(string text)
        {
            if (string.IsNullOrEmpty(text))
                return new FormattedText(text ?? "");
            // Only [var=] and [lua()] tags are replaced here; the Dialogue System's formatting
            // also handles other tags, such as [em1] emphasis and [pic=] portraits.
            text = Regex.Replace(text, @"\[var=([^\]]+)\]", m =>
            {
                DynValue value = Lua.Variables.Get(m.Groups[1].Value.Trim());
                return value.IsNil() ? "" : value.CastToString() ?? value.ToPrintString();
            });
            text = Regex.Replace(text, @"\[lua\((.*?)\)\]", m =>
            {
                DynValue value = Lua.Value(m.Groups[1].Value);
                return value == null || value.IsNil() ? "" : value.CastToString() ?? value.ToPrintString();
            });
            return new FormattedText(text);
        }

        class ActiveConversation
        {
            public readonly Conversation conversation;
            public readonly AbstractDialogueUI ui;
            public DialogueEntry current;
            public Subtitle subtitle;
            // The responses on offer, while waiting for the player's choice.
            public Response[] responses;

            public ActiveConversation(Conversation conversation, AbstractDialogueUI ui)
            {
                this.conversation = conversation;
                this.ui = ui;
            }
        }
    }

    // The databases conversations are looked up in.
    public class DatabaseManager
    {
        readonly List<DialogueDatabase> databases = new List<DialogueDatabase>();

        public void Add(DialogueDatabase database)
        {
            if (database != null && !databases.Contains(database))
                databases.Add(database);
        }

        public void Clear()
        {
            databases.Clear();
        }

        internal Conversation GetConversation(string title)
        {
            foreach (DialogueDatabase database in databases)
            {
                Conversation conversation = database == null ? null : database.GetConversation(title);
                if (conversation != null)
                    return conversation;
            }
            return null;
        }
    }
}
