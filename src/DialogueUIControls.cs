/*
 * Groups the NPC and player subtitle controls and the response menu so the Dialogue System can
 * reach them through the base-class properties.
 */
using System;
using PixelCrushers.DialogueSystem;

[Serializable]
public class DialogueUIControls : AbstractDialogueUIControls
{
    public DialogueSubtitle npcSubtitles;
    public DialogueSubtitle pcSubtitles;

    public DialogueResponseMenu responseMenu;
    public override AbstractUISubtitleControls NPCSubtitle
    {
        get
        {
            return npcSubtitles;
        }
    }

    public override AbstractUISubtitleControls PCSubtitle
    {
        get
        {
            return pcSubtitles;
        }
    }

    public override AbstractUIResponseMenuControls ResponseMenu
    {
        get
        {
            return responseMenu;
        }
    }

    /// <summary>
    /// Panel visibility is left to DialoguePanel's Open and ClosePanel, so showing the controls
    /// never reopens or animates the panel.
    /// </summary>
    public override void ShowPanel()
    {
        // Do nothing!
    }
}
