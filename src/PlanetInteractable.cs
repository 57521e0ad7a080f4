/*
 * Drives the player's two-step interaction with a planet: a timed scan, then an optional surface
 * survey. Interact starts the scan, Update advances it, and ScanComplete reports any discovery.
 * Once scanned, a planet whose anomaly has a surface encounter can launch a lander outside combat;
 * on landing, AnomalyManager opens the anomaly dialogue and the panel's close callback runs
 * SurveyComplete, which marks the survey done, counts the visit and recalls the lander.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlanetInteractable : Interactable
{
    public ScanEffect scanEffectPrefab;
    public string displayName;
    public bool surveyable = true;
    /// <summary>
    /// Fixed scan duration in seconds: Update adds deltaTime / 2.4 each frame, so at 60 frames per
    /// second progress grows by about 0.007 per frame and reaches 1 after about 2.4 seconds.
    /// </summary>
    public float ScanTime
    {
        get { return 2.4f; }
    }
    public PlanetAnomaly anomaly;

    public Planet Planet
    {
        get
        {
            if (_planet == null)
            {
                _planet = GetComponent<Planet>();
            }
            return _planet;
        }
    }

    /// <summary>
    /// Setting collapses progress to exactly 1 or 0, which is how a loaded save restores a finished
    /// or unstarted scan.
    /// </summary>
    public bool IsScanned
    {
        get { return _scanProgress >= 1; }
        set
        {
            if (value)
            {
                _scanProgress = 1;
            }
            else
            {
                _scanProgress = 0;
            }
        }
    }

    public bool IsSurveyed
    {
        get { return _surveyed; }
        set { _surveyed = value; }
    }

    /// <summary>
    /// True once nothing is left to do: scanned, and either no anomaly, an anomaly without a
    /// surface encounter, or a completed survey. The surveyable flag is not consulted.
    /// </summary>
    public bool IsExplored
    {
        get
        {
            if (!IsScanned)
            {
                return false;
            }
            else
            {
                if (anomaly == null)
                {
                    return true;
                }
                else
                {
                    if (!anomaly.surfaceEncounter) // no surface stuff to survey
                    {
                        return true;
                    }
                    else
                    {
                        return IsSurveyed;
                    }
                }

            }

        }
    }

    #region Private Fields

    private Planet _planet;

    private ScanEffect _scanInstance;
    private bool _scanning = false;
    private float _scanProgress = 0;

    private SurveyLander lander;

    private bool _surveying = false;
    private bool _surveyed = false;

    private string PlanetName
    {
        get
        {
            // Only an exactly empty displayName falls back to the GameObject name.
            if (displayName == "")
            {
                return name;
            }
            else
            {
                return displayName;
            }
        }
    }

    #endregion

    #region Unity Methods

    protected override void Start()
    {
        base.Start();
        // Example: a visual x scale of 3.5 gives a radius of 2.
        radius = Planet.visual.localScale.x / 1.75f;
    }

    private void Update()
    {
        if (_scanning)
        {
            // update scan progress
            _scanProgress += Time.deltaTime / ScanTime;
            _scanInstance.Progress = _scanProgress;

            // check if scan complete
            if (_scanProgress >= 1.0f)
            {
                // The flag is cleared and the effect destroyed before ScanComplete so its prompt
                // update sees the finished state; progress may overshoot 1, which IsScanned still
                // accepts.
                _scanning = false;
                Destroy(_scanInstance.gameObject);
                _scanInstance = null;
                ScanComplete();
            }
        }

        // Refreshed every frame while focused because the text depends on changing state such as
        // Player.InCombat.
        if (HasFocus)
        {
            UpdatePrompt();
        }
    }

    #endregion

    #region Interactable Methods

    public override void SetAsFocus()
    {
        base.SetAsFocus();
        UpdatePrompt();
    }

    public override void Interact()
    {
        if (!IsScanned)
        {// planet has not been scanned
            if (Player.PlayerShip.Surveyor.CanSurvey)
            {// scanner is available

                if (_scanProgress == 0)
                {
                    // start the scan
                    _scanning = true;
                    // Starting above zero keeps the zero-progress check from restarting the scan
                    // on repeated presses.
                    _scanProgress = 0.01f;

                    // add scan wireframe effect
                    _scanInstance = Instantiate(scanEffectPrefab);
                    _scanInstance.transform.position = Planet.visual.transform.position;
                    _scanInstance.transform.parent = transform;
                    _scanInstance.transform.rotation = Quaternion.Inverse(Planet.visual.rotation);
                    // Scaled 1 percent larger than the planet so the wireframe sits just outside
                    // its surface.
                    _scanInstance.transform.localScale = Planet.visual.localScale * 1.01f;
                }
            }

        }
        else if (surveyable && !IsSurveyed && !_surveying)
        {// planet can be surveyed, has not been, and we're not already surveing
            // A scanned planet without a surface encounter does nothing here.
            if (anomaly != null && anomaly.surfaceEncounter)
            {
                if (!Player.InCombat)
                {
                    // launch survey lander
                    lander = Instantiate(AnomalyManager.Instance.landerPrefab, Player.PlayerPosition, Player.PlayerShip.transform.rotation);
                    lander.Launch(Player.PlayerShip, Planet);
                    lander.landed = () => SurveyLanded();
                    // Set at once so later presses cannot launch a second lander while this one is
                    // out.
                    _surveying = true;
                    UpdatePrompt();
                }
            }
        }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Called when the planet has been scanned
    /// </summary>
    private void ScanComplete()
    {
        if (anomaly != null)
        {
            if (anomaly.scanDiscovery != null)
            {
                DiscoveryManager.PlayerDiscovered(anomaly.scanDiscovery);
            }

            if (anomaly.surfaceEncounter)
            {
                SoundManager.PlayUI(UISound.ANOMALY_DETECTED);
            }
        }
        UpdatePrompt();
    }

    /// <summary>
    /// Called when a survey lander has reached the planet's surface
    /// </summary>
    private void SurveyLanded()
    {
        // OpenAnomaly passes anomaly.visits to the dialogue before SurveyComplete increments it,
        // so the first survey sees 0.
        AnomalyManager.OpenAnomaly(anomaly);

        // Replaces any earlier close handler, so only this planet's SurveyComplete runs when the
        // panel closes.
        AnomalyManager.Instance.surveyPanel.OnSurveyClose = () => SurveyComplete();

        // Without an image the texture is cleared so a previous anomaly's picture is not left
        // showing.
        if (anomaly.image)
            AnomalyManager.Instance.surveyPanel.anomalyImage.material.SetTexture("_SourceImage", anomaly.image.texture);
        else
            AnomalyManager.Instance.surveyPanel.anomalyImage.material.SetTexture("_SourceImage", null);

        GameEventManager.PlanetSurveyed(Planet, anomaly);
    }

    private void SurveyComplete()
    {
        _surveyed = true;
        _surveying = false;
        // Counted when the panel closes, so the saved count through PlanetAnomaly.GetSaveData
        // includes finished surveys.
        anomaly.visits++;
        lander.Return();
        UpdatePrompt();
    }

    /// <summary>
    /// Chooses the prompt from the same states Interact checks: scanner availability before
    /// scanning, then surveyable, surface encounter, survey in progress, combat and completion.
    /// </summary>
    private void UpdatePrompt()
    {
        if (!IsScanned)
        {
            if (Player.PlayerShip.Surveyor.CanSurvey)
            {
                UIManager.Instance.interactionPrompt.SetText($"{PlanetName}: Unsurveyed", "Press 'X' to Scan");
            }
            else
            {
                UIManager.Instance.interactionPrompt.SetText($"{PlanetName}", "");
            }


        }
        else
        {
            if (!surveyable)
            {
                UIManager.Instance.interactionPrompt.SetText($"{PlanetName}: Scan Complete", "Surface Landing Impossible");
            }
            else if (anomaly != null && anomaly.surfaceEncounter)
            {
                if (_surveying)
                {// in the process of surveying
                    UIManager.Instance.interactionPrompt.SetText($"{PlanetName}: Surface anomaly detected", "Survey in progress");
                }
                else if (!IsSurveyed)
                {
                    if (Player.InCombat)
                    {
                        UIManager.Instance.interactionPrompt.SetText($"{PlanetName}: Surface anomaly detected", "Can't start survey with hostiles near");
                    }
                    else
                    {
                        UIManager.Instance.interactionPrompt.SetText($"{PlanetName}: Surface anomaly detected", "Press 'X' to launch survey team");
                    }
                }
                else
                {
                    UIManager.Instance.interactionPrompt.SetText($"{PlanetName}: Survey complete", "");
                }
            }
            else
            {
                UIManager.Instance.interactionPrompt.SetText($"{PlanetName}: No surface anomalies detected", "");
            }
        }
    }

    #endregion
}
