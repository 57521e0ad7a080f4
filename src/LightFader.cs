/*
 * Fades a Light along curve over duration seconds by scaling the intensity read at Start; a
 * duration of zero or less keeps full intensity. Recommission restarts the fade when the object is
 * reused from the pool.
 */
using UnityEngine;

public class LightFader : MonoBehaviour, IPoolableComponent
{

	public float duration;
	public AnimationCurve curve;
	float normalIntensity;

	float timer;
	Light _light;

	void Start()
	{
		_light = GetComponent<Light>();
		normalIntensity = _light.intensity;
	}

	void Update()
	{
		timer += Time.deltaTime;
		float mod = 1f;
		if (duration > 0)
		{
			mod = curve.Evaluate(timer / duration);
		}
		_light.intensity = mod * normalIntensity;
	}

	public void Recommission()
	{
		timer = 0f;
		if (_light != null)
		{
			_light.intensity = normalIntensity;
		}

	}
}
