using TMPro;
using UnityEngine;

/// <summary>
/// Types its text out a few characters at a time, in real time so it also runs while the game is
/// paused for dialogue.
/// </summary>
public class Teletype : MonoBehaviour
{
    public TextMeshProUGUI textMesh;
    public float charactersPerSecond = 60f;

    private string _text = "";
    private float _shown;

    /// <summary>
    /// The whole text; setting it starts typing it from the beginning.
    /// </summary>
    public string Text
    {
        get { return _text; }
        set
        {
            _text = value ?? "";
            _shown = 0;
            Display();
        }
    }

    void Update()
    {
        if (_shown < _text.Length)
        {
            _shown += Time.unscaledDeltaTime * charactersPerSecond;
            Display();
        }
    }

    void Display()
    {
        if (textMesh == null)
        {
            textMesh = GetComponent<TextMeshProUGUI>();
        }
        if (textMesh != null)
        {
            int count = Mathf.Min(_text.Length, (int)_shown);
            textMesh.text = _text.Substring(0, count);
        }
    }
}
