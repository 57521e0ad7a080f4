/*
 * Shows a temporary error message with a sound. ShowError sets the countdown, and Update hides the
 * fader once it runs out. Unscaled time keeps the countdown running regardless of the time scale.
 */
using TMPro;
using UnityEngine;

public class BuildErrorMessage : MonoBehaviour
{
    private TextMeshProUGUI text;
    private CanvasFader fader;

    private float timer = 0f;

    private void Awake() {
        text = GetComponentInChildren<TextMeshProUGUI>();
        fader = GetComponent<CanvasFader>();
    }

    private void Update() {
        if (timer > 0) {
            timer -= Time.unscaledDeltaTime;
            return;
        }

        if (fader.Visible) {
            fader.Visible = false;
        }
    }

    public void ShowError (string message, float duration = 2.5f) {
        timer = duration;
        text.text = message;
        fader.Visible = true;
        SoundManager.PlayUI(UISound.ERROR);
    }
}
