/*
 * Stub alert controls: they always report not visible and ignore activation and messages, so
 * dialogue-system alerts show nothing.
 */
using System;
using PixelCrushers.DialogueSystem;
using UnityEngine;

[Serializable]
public class AlertControls : AbstractUIAlertControls
{
    public override bool IsVisible
    {
        get
        {
            return false;
        }
    }

    public override void SetActive(bool value)
    {
    }

    public override void SetMessage(string message, float duration)
    {
    }
}
