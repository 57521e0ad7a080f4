using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A full-screen colour over the game, faded for scene changes: black hides the world, clear
/// shows it.
/// </summary>
public class MaskCanvas : MonoBehaviour
{
    public Image mask;

    private Color _from;
    private Color _to;
    private float _duration;
    private float _time;

    /// <summary>
    /// Fades from the present colour to the given one over duration seconds of real time; 0 or less
    /// sets it at once.
    /// </summary>
    public void SetColor(Color color, float duration)
    {
        _from = mask.color;
        _to = color;
        _duration = duration;
        _time = 0;
        if (duration <= 0)
        {
            _time = _duration;
            mask.color = color;
        }
        gameObject.SetActive(true);
    }

    void Update()
    {
        if (_time < _duration)
        {
            // Unscaled, so a fade also runs while the game is paused.
            _time += Time.unscaledDeltaTime;
            mask.color = Color.Lerp(_from, _to, Mathf.Clamp01(_time / _duration));
        }
    }
}
