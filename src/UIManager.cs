using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the game's interface: the HUD, the station, prompts, alerts, the crew message and the
/// commodity icons. Every field is bound by the root prefab.
/// </summary>
public class UIManager : Manager<UIManager>
{
    public StationHub stationScreen;
    public InteractionPrompt interactionPrompt;
    public MaskCanvas maskCanvas;
    public MenuPanel menuPanel;
    public Alert alert;
    public Edgedar edgedar;
    public LogPanel log;

    [Tooltip("The HUD shown while flying; ShowHUD turns it on and off")]
    public GameObject hud;
    [Tooltip("Shows crew messages")]
    public StationHelp crewMessagePanel;

    public Dictionary<Commodity, Sprite> commoditySprites = new Dictionary<Commodity, Sprite>();

    private bool _showHUD = true;
    private CrewMessage _crewMessage;
    private float _crewMessageTime;

    public static bool ShowHUD
    {
        get
        {
            return Instance._showHUD;
        }
        set
        {
            Instance._showHUD = value;
            if (Instance.hud != null)
            {
                Instance.hud.SetActive(value);
            }
        }
    }

    /// <summary>
    /// Setting a message shows it at once; null hides it. A message without a continueAction
    /// clears itself after its duration, one with a continueAction stays until continue is pressed.
    /// </summary>
    public static CrewMessage CrewMessage
    {
        get
        {
            return Instance._crewMessage;
        }
        set
        {
            Instance._crewMessage = value;
            Instance._crewMessageTime = 0;
            Instance.ShowCrewMessage(value);
        }
    }

    /// <summary>
    /// Null when no icon is set for the commodity.
    /// </summary>
    public static Sprite GetCommoditySprite(Commodity commodity)
    {
        Sprite sprite = null;
        if (Instance.commoditySprites != null)
        {
            Instance.commoditySprites.TryGetValue(commodity, out sprite);
        }
        return sprite;
    }

    /// <summary>
    /// The display name, e.g. COBALT_60 reads "Cobalt 60".
    /// </summary>
    public static string GetCommodityName(Commodity commodity)
    {
        return DisplayName(commodity.ToString());
    }

    public override void Init()
    {
        base.Init();
        ShowHUD = _showHUD;
        ShowCrewMessage(_crewMessage);
        if (interactionPrompt != null)
        {
            interactionPrompt.Focus = null;
        }
    }

    void Update()
    {
        // Unscaled, so messages also time out in the station, where the game is paused.
        if (_crewMessage != null && _crewMessage.continueAction == null && _crewMessage.duration > 0)
        {
            _crewMessageTime += Time.unscaledDeltaTime;
            if (_crewMessageTime >= _crewMessage.duration)
            {
                CrewMessage = null;
            }
        }
    }

    void ShowCrewMessage(CrewMessage message)
    {
        if (crewMessagePanel == null)
        {
            return;
        }
        if (message == null)
        {
            crewMessagePanel.Hide();
            return;
        }
        string content = message.text;
        if (!string.IsNullOrEmpty(message.title))
        {
            content = message.title + "\n" + content;
        }
        if (!string.IsNullOrEmpty(message.subtext))
        {
            content += "\n" + message.subtext;
        }
        if (message.continueAction != null)
        {
            crewMessagePanel.ShowHelp(content, message.portrait, DisplayName(message.crew.ToString()), () => Continue(message));
        }
        else
        {
            crewMessagePanel.ShowHelp(content, message.portrait, DisplayName(message.crew.ToString()));
        }
    }

    void Continue(CrewMessage message)
    {
        // The message is cleared before its action runs, so the action may show the next one.
        if (_crewMessage == message)
        {
            _crewMessage = null;
        }
        if (message.continueAction != null)
        {
            message.continueAction();
        }
    }

    static string DisplayName(string enumName)
    {
        string[] words = enumName.ToLowerInvariant().Split('_');
        for (int i = 0; i < words.Length; i++)
        {
            if (words[i].Length > 0)
            {
                words[i] = char.ToUpperInvariant(words[i][0]) + words[i].Substring(1);
            }
        }
        return string.Join(" ", words);
    }
}
