/*
 * Response menu that builds one button per response under a fading container. Old buttons are
 * destroyed; new ones are instantiated from the prefab, given their response and target, and the
 * first one is selected. Showing or hiding the menu fades the container.
 */
using System;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class DialogueResponseMenu : AbstractUIResponseMenuControls
{
    public DialogueSubtitle subtitleReminder;

    public DialogueResponseButton responseButtonPrefab;

    public CanvasFader responseContainer;

    public override AbstractUISubtitleControls SubtitleReminder
    {
        get
        {
            return subtitleReminder;
        }
    }

    void Awake()
    {
        ClearResponseButtons();
    }

    public override void SetActive(bool value)
    {
        responseContainer.Visible = value;
    }

    /// <summary>
    /// Timeouts are ignored, so the responses stay until one is chosen.
    /// </summary>
    public override void StartTimer(float timeout)
    {
    }

    protected override void ClearResponseButtons()
    {
        foreach (Transform child in responseContainer.transform)
        {
            // Destroy is deferred to the end of the frame, so destroying children while iterating
            // over them skips none.
            GameObject.Destroy(child.gameObject);
        }
    }
    
    protected override void SetResponseButtons(Response[] responses, Transform target)
    {
        bool first = true;

        foreach (Response response in responses)
        {
            DialogueResponseButton respButton = GameObject.Instantiate(responseButtonPrefab);
            respButton.gameObject.SetActive(true);
            respButton.Response = response;
            respButton.target = target;
            respButton.transform.SetParent(responseContainer.transform, false);

            if (first)
            {
                respButton.GetComponent<Button>().Select();
                first = false;
            }
        }
    }
}
