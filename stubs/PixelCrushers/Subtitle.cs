// Stand-in for PixelCrushers.DialogueSystem.Subtitle: one line of a conversation, as shown on the dialogue UI.
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    public class Subtitle
    {
        public CharacterInfo speakerInfo;
        public FormattedText formattedText;

        public Subtitle(CharacterInfo speakerInfo, FormattedText formattedText)
        {
            this.speakerInfo = speakerInfo;
            this.formattedText = formattedText;
        }

        public Texture2D GetSpeakerPortrait()
        {
            return speakerInfo == null ? null : speakerInfo.portrait;
        }
    }

    // Who speaks a line.
    public class CharacterInfo
    {
        public bool isPlayer;
        // Art is a blank placeholder: null unless something sets it.
        public Texture2D portrait;

        public CharacterInfo(bool isPlayer)
        {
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
