// Stand-in for PixelCrushers.DialogueSystem.DialogueDatabase: conversations by title, loaded from a JSON asset.
using System;
using System.Collections.Generic;
using UnityEngine;

// JSON asset form (src/Resources/<Path>.json):
// {"type": "DialogueDatabase", "conversations": [{"title": "STATION", "dialogueEntries": [
//   {"id": 0, "text": "", "links": [1]},
//   {"id": 1, "actor": "Commander", "text": "Hello [var=playerName].", "conditionsString": "Variable[\"visits\"] == 0",
//    "userScript": "Give(\"FUEL\", 5)", "links": [2, 3]},
//   {"id": 2, "isPlayer": true, "text": "Thanks.", "links": []}, ...]}]}
// The entry with id 0 (else the first) is the start; an NPC entry with empty text is not shown and just
// follows its links. Conditions are a Lua expression (empty holds), userScript Lua statements. Text may
// hold [var=name] (Variable[name]) and [lua(expression)].
namespace PixelCrushers.DialogueSystem
{
    public class DialogueDatabase : ScriptableObject
    {
        public List<Conversation> conversations = new List<Conversation>();

        public Conversation GetConversation(string title)
        {
            if (conversations == null)
                return null;
            return conversations.Find(c => c != null && c.title == title);
        }
    }

    [Serializable]
    public class Conversation
    {
        public string title;
        public List<DialogueEntry> dialogueEntries = new List<DialogueEntry>();

        public DialogueEntry GetDialogueEntry(int id)
        {
            return dialogueEntries == null ? null : dialogueEntries.Find(e => e != null && e.id == id);
        }

        // The START entry: id 0, else the first.
        public DialogueEntry StartEntry
        {
            get
            {
                DialogueEntry start = GetDialogueEntry(0);
                if (start == null && dialogueEntries != null && dialogueEntries.Count > 0)
                    start = dialogueEntries[0];
                return start;
            }
        }
    }

    [Serializable]
    public class DialogueEntry
    {
        public int id;
        public bool isPlayer;
        public string actor;
        public string text;
        public string conditionsString;
        public string userScript;
        public List<int> links = new List<int>();
    }
}
