/*
 * Drives a scan's shader pan and audio volume from Progress, which is meant to run from 0 to 1.
 */
using UnityEngine;

public class ScanEffect : MonoBehaviour
{

    float _progress = 0f;
    public float Progress
    {
        set
        {
            // Components are looked up here, not in Start, so Progress works even when it is set
            // before Start.
            if (_renderer == null)
            {
                _renderer = GetComponent<Renderer>();
            }
            if (_scanAudio == null)
            {
                _scanAudio = GetComponent<AudioSource>();
            }

            _progress = value;

            var posValue = Mathf.Clamp(value * 2f - 1f, -1f, 1f);

            // Volume is 0 at progress 0, 1 at 0.5 and 0 again at 1, while pan runs from -1 to 1.
            _scanAudio.volume = Mathf.PingPong(_progress * 2f, 1);

            _renderer.material.SetFloat("_Pan", posValue);
        }
    }

    Renderer _renderer;
    AudioSource _scanAudio;

    void Start()
    {
        Progress = 0f;
    }
}
