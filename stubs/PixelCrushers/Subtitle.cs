// Stand-in for PixelCrushers.DialogueSystem.Subtitle: one line of a conversation, as shown on the dialogue UI.
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    public class Subtitle
    {
        public CharacterInfo speakerInfo;
        public FormattedText formattedText;
        public DialogueEntry dialogueEntry;

        public Subtitle(CharacterInfo speakerInfo, FormattedText formattedText, DialogueEntry dialogueEntry)
        {
            this.speakerInfo = speakerInfo;
            this.formattedText = formattedText;
            this.dialogueEntry = dialogueEntry;
        }

        public Texture2D GetSpeakerPortrait()
        {
            return speakerInfo == null ? null : speakerInfo.portrait;
        }
    }

    // Who speaks a line.
    public class CharacterInfo
    {
        public string Name;
        public bool isPlayer;
        // Art is a blank placeholder: null unless something sets it.
        public Texture2D portrait;

        public CharacterInfo(string name, bool isPlayer)
        {
            Name = name;
            this.isPlayer = isPlayer;
        }
    }

    // A line's text after its [var=..] and [lua(..)] tags are replaced.
    public class FormattedText
    {
        public string text;

        public FormattedText(string text)
        {
            this.text = text;
        }
    }
}
