/*
 * Fades a CanvasGroup toward peakAlpha while Visible and toward zero otherwise, using unscaled
 * time so Time.timeScale has no effect. Setting Visible to true reactivates the object so Update
 * can fade it in. With disableOnFade, the object deactivates itself once it has fully faded out.
 * Alpha jumps straight to a value, and Update keeps fading from there.
 */
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class CanvasFader : MonoBehaviour
{
    private CanvasGroup canvasGroup;
    public float transitionTime = 1f;
    public float peakAlpha = 1f;
    public bool startVisible = true;

    public bool disableOnFade = true;
    public bool Visible { get {  return _visible; } set { _visible = value; if(_visible) gameObject.SetActive(true); } }
    private float currentAlpha;
    public float Alpha {get {return currentAlpha;} set { currentAlpha = value; canvasGroup.alpha = value; } }

    private bool _visible = false;

    void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
        if (canvasGroup == null)
        {
            Debug.Log(this + " requires CanvasGroup");
            enabled = false;
        }
        if (transitionTime <= 0)
        {
            // Update divides by transitionTime, so zero would divide by zero and a negative value
            // would fade backwards.
            transitionTime = 0.001f;
        }
        if (startVisible)
        {
            _visible = true;
            gameObject.SetActive(true);
            canvasGroup.alpha = peakAlpha;
            currentAlpha = peakAlpha;
        }
        else if (!_visible)
        {
            canvasGroup.alpha = 0;
            currentAlpha = 0f;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Visible)
        {
            if (currentAlpha < peakAlpha)
            {
                // The rate is 1/transitionTime per second: with transitionTime 0.5, alpha rises by
                // 2 per second, so reaching a peakAlpha of 1 takes 0.5 s.
                currentAlpha = currentAlpha + ((1 / transitionTime) * Time.unscaledDeltaTime);
            }
            else
            {
                currentAlpha = peakAlpha;
            }
        }
        else
        {
            if (currentAlpha > 0)
            {
                currentAlpha = currentAlpha - ((1 / transitionTime) * Time.unscaledDeltaTime);
            }
            else
            {
                currentAlpha = 0;
                if (disableOnFade)
                {
                    // This is reached one frame after the fade ends, since the clamp below first
                    // sets the alpha to exactly 0.
                    gameObject.SetActive(false);
                }
            }
        }

        currentAlpha = Mathf.Clamp(currentAlpha, 0, peakAlpha);
        canvasGroup.alpha = currentAlpha;
    }
}
