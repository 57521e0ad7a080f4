/*
 * One response choice. Assigning Response shows its formatted text, and a click sends an OnClick
 * message carrying that response to the target's components.
 */
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DialogueResponseButton : MonoBehaviour
{
    public Transform target;
    public TextMeshProUGUI buttonLabel;

    private Response _response;
    public Response Response { set {
        _response = value;
        buttonLabel.text = _response.formattedText.text;
    } }

    void Awake()
    {
        // Falls back to a child label, since the Response setter needs one.
        if (buttonLabel == null) buttonLabel = GetComponentInChildren<TextMeshProUGUI>();
    }

    public void OnClick()
    {
        if (target != null)
        {
            target.SendMessage("OnClick", _response);
        }
    }
}
