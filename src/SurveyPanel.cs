using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The dialogue UI of a planet survey: the anomaly's picture, its dialogue and the resources it
/// gives. It opens and hides as the dialogue panel does; closing it runs OnSurveyClose.
/// </summary>
public class SurveyPanel : DialoguePanel
{
    public Image anomalyImage;

    /// <summary>
    /// Run once when the survey dialogue ends; set by the planet being surveyed.
    /// </summary>
    [NonSerialized]
    public Action OnSurveyClose;

    public override void Close()
    {
        ClosePanel();

        // Cleared before it runs, so a callback from an earlier survey never runs twice.
        Action onClose = OnSurveyClose;
        OnSurveyClose = null;
        if (onClose != null)
        {
            onClose();
        }
    }
}
