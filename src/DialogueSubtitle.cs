/*
 * Subtitle controls that write a line's text to a Teletype and put the speaker's portrait into the
 * portrait material. Every member tolerates a missing teletype, portrait or continue button.
 */
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class DialogueSubtitle : AbstractUISubtitleControls
{
    public Image portrait;
    public Teletype teletype;

    public DialogueContinueButton continueButton;

    public bool alwaysVisible = true;

    public override bool HasText
    {
        get
        {
            if (teletype == null) return false;

            return !string.IsNullOrEmpty(teletype.Text);
        }
    }

    public override void ClearSubtitle()
    {
        if (teletype != null)
        {
            teletype.Text = "";
        }
    }

    public override void SetActive(bool value)
    {
        // With alwaysVisible set, the dialogue system cannot hide the teletype.
        if (!alwaysVisible)
        {
            if (teletype != null)
            {
                teletype.gameObject.SetActive(value);
            }
        }
    }

    public override void SetSubtitle(Subtitle subtitle)
    {
        if (portrait != null)
        {
            Texture2D speakerPortrait = subtitle.GetSpeakerPortrait();
            // Passes the texture through the material's _SourceImage property rather than the
            // Image sprite.
            portrait.material.SetTexture("_SourceImage", speakerPortrait);
        }
        if (teletype != null)
        {
            teletype.Text = subtitle.formattedText.text;
        }
    }

    public override void ShowContinueButton()
    {
        if (continueButton != null)
        {
            // The continue button fades in and takes selection focus.
            continueButton.Visible = true;
        }
    }

    public override void HideContinueButton()
    {
        if (continueButton != null)
        {
            continueButton.Visible = false;
        }
    }
}
