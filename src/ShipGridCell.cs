/*
 * Drives a ship-grid cell's outline, glow and fill colours, fading each from its shown colour to a
 * newly set target. The setters restart a fade only when the target changes, and Update advances
 * every unfinished fade each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShipGridCell : MonoBehaviour, IHexCell
{
	/// <summary>
	/// Fade duration in seconds for each of the outline, glow and fill colours.
	/// </summary>
	private const float TRANSITION = 0.3f; 

	// Properties
	public HexCoordinates Coordinates { get; set; }
	public Renderer outline;
	public Renderer glow;
	public Renderer fill;
	public Canvas debugCanvas;
	public Text debugText;

	// Properties
	private bool _visible;
	public bool Visible {
		get {
			return _visible;
		}
		set {
			_visible = value;
		}
	}

	// Members
	public Color outlineTarget = Color.clear;
	public Color outlineCurrent = Color.clear;
	public float outlineTimer = 0;
	private Color glowTarget = Color.clear;
	private Color glowCurrent = Color.clear;
	private float glowTimer = 0;
	private Color fillTarget = Color.clear;
	private Color fillCurrent = Color.clear;
	private float fillTimer = 0;

	// Setters
	public Color Glow {
		set {
			// Setting the same target again does nothing, so an ongoing fade is not restarted.
			if (!glowTarget.Equals (value)) {
				glowTimer = 0;
				// Starting from the colour the material currently shows lets a new fade begin
				// mid-transition without a jump.
				glowCurrent = glow.material.GetColor("_TintColor");
				glowTarget = value;
			}
		}
	}
	public Color Outline {
		set {
			if (!outlineTarget.Equals (value)) {
				outlineTimer = 0;
				outlineCurrent = outline.material.GetColor("_TintColor");
				outlineTarget = value;
			}
		}
	}
	public Color Fill {
		set {
			if (!fillTarget.Equals (value)) {
				fillTimer = 0;
				fillCurrent = fill.material.GetColor("_TintColor");
				fillTarget = value;
			}
		}
	}

	// Core functions
	private void Awake() {
		if (debugCanvas == null) {
			debugCanvas = GetComponentInChildren<Canvas> ();
		}
		if (debugText == null) {
			debugText = GetComponentInChildren<Text> ();
		}
		// Applies the starting colours at once so the cell shows them before its first fade.
		outline.material.SetColor("_TintColor", outlineCurrent);
		glow.material.SetColor ("_TintColor", glowCurrent);
		fill.material.SetColor("_TintColor", fillCurrent);
	}
	private void Update()
	{
		// The timer runs from 0 to 1 over TRANSITION seconds of unscaled time, so fades continue
		// while time scale is zero; a 0.1 s frame adds about 0.33.
		if (outlineTimer < 1) {
			outlineTimer += Time.unscaledDeltaTime / TRANSITION;
			if (outlineTimer > 1) {
				outlineTimer = 1;
				// Snapping current to target at the end means the finished fade stops updating
				// until a setter resets the timer.
				outlineCurrent = outlineTarget;
			}
			outline.material.SetColor ("_TintColor", Color.Lerp (outlineCurrent, outlineTarget, outlineTimer));
		}
		if (glowTimer < 1) {
			glowTimer += Time.unscaledDeltaTime / TRANSITION;
			if (glowTimer > 1) {
				glowTimer = 1;
				glowCurrent = glowTarget;
			}
			glow.material.SetColor ("_TintColor", Color.Lerp (glowCurrent, glowTarget, glowTimer));
		}
		if (fillTimer < 1)
		{
			fillTimer += Time.unscaledDeltaTime / TRANSITION;
			if (fillTimer > 1)
			{
				fillTimer = 1;
				fillCurrent = fillTarget;
			}
			fill.material.SetColor ("_TintColor", Color.Lerp (fillCurrent, fillTarget, fillTimer));
		}
	}
}
