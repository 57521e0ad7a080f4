/*
 * Central manager that owns the current GameData snapshot, the game clock and the global pause,
 * and drives save and load across the other managers. Awake sets up the registered instance and
 * calls Init, which initializes the other managers in a fixed order. Update eases Time.timeScale
 * toward 0 or the unpaused scale and advances game time, and LateUpdate then runs the ordered
 * updates. GetSaveData gathers each manager's state into one GameData object, GetSaveJson and
 * GameDataFromJson convert it to and from JSON after checking every embedded type name, and
 * LoadFromData tears down the live world before handing each part back to its manager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class GameManager : Manager<GameManager>, ISaveable<GameData>
{
    public const float SECONDS_PER_DAY = 300; //5 min
    /// <summary>
    /// While the active transition is a WarpTransition, game time runs this many times faster than
    /// scaled real time: 3 seconds of warp add 300 game seconds, one game day.
    /// </summary>
    public const float WARP_TIME_SCALE = 100;
    public struct Date
    {
        public int year;
        public int month;
        public int day;
    }

    public enum GameContext {IN_GAME,STATION,MODAL_DIALOG,START_MENU};

    /// <summary>
    /// Must form a valid calendar date, since GetGameDate passes it to the DateTime constructor,
    /// which throws otherwise.
    /// </summary>
    public Date gameStartDate;

    public Transform transients;

    public string startSector;

    /// <summary>
    /// Holds the latest snapshot: written by GetSaveData and QuickSave, replaced by LoadFromData.
    /// </summary>
    [SerializeField]
    private GameData _gameData;

    public static GameData GameData
    {
        get
        {
            return Instance._gameData;
        }
    }

    private static GameContext _context = GameContext.IN_GAME;
    public static GameContext Context
    {
        get
        {
            return _context;
        }
        set {
            // Only a running, unpaused context whose scale has eased back to its target stores
            // it, so neither the eased-down nor the partly recovered scale is saved as the target.
            if(_context == GameContext.IN_GAME || _context == GameContext.START_MENU) {
                if(!IsPaused && Time.timeScale == unpausedTimeScale)
                    unpausedTimeScale = Time.timeScale;
            }
            // IN_GAME and START_MENU let time run; STATION and MODAL_DIALOG request the eased
            // pause that Update carries out.
            if(value == GameContext.IN_GAME || value == GameContext.START_MENU)
            {
                IsPaused = false;
            } 
            else
            {
                IsPaused = true;
            }
            _context = value;
        }
    }


    private GameTransition _transition = null;
    private float _gameTime = 0;

    public static float GameTime
    {
        get
        {
            return Instance._gameTime;
        }
    }

    /// <summary>
    /// Game time recorded in the snapshot at the last save or load, or 0 when there is no snapshot
    /// yet.
    /// </summary>
    public static float LastSaveTime
    {
        get {
            if(Instance._gameData != null) {
                return Instance._gameData.gameTime;
            } else {
                return 0f;
            }
        }
    }

    public static bool IsPaused
    {
        get
        {
            return _paused;
        }
        set
        {
            if(_paused != value)
            {
                _paused = value;
            }
        }
    }

    static public GameTransition Transition
    {
        get { return Instance._transition; }
    }

    static public DateTime GetGameDate()
    {
        DateTime date = new DateTime(Instance.gameStartDate.year, Instance.gameStartDate.month, Instance.gameStartDate.day);
        // Fractional days count: a GameTime of 450 at 300 seconds per day adds 1.5 days, giving
        // noon of the day after the start date.
        date = date.AddDays(GameTime / SECONDS_PER_DAY);
        return date;
    }

    static public DateTime GetGameDate(int offset = 0)
    {
        DateTime date = new DateTime(Instance.gameStartDate.year, Instance.gameStartDate.month, Instance.gameStartDate.day);
        date = date.AddSeconds(offset);
        return date;
    }


    /// <summary>
    /// The snapshot stays in memory on this object and is not written out; QuickLoad restores that
    /// same object.
    /// </summary>
    static public GameData QuickSave()
    {
        Instance._gameData = Instance.GetSaveData();
        return GameData;
    }

    static public void QuickLoad()   
    {
        // Needs a snapshot from QuickSave or an earlier load, because LoadFromData calls into the
        // data it is given.
        Instance.LoadFromData(Instance._gameData);
    }


    //Only one transition can occur at a time. 
    //Other systems may Create a transition object
    //Upon returning it, they know it is the only copy
    static public GameTransition StartTransition(GameTransition transitionPrefab)
    {
        // Callers must check for null, which means another transition is running and nothing was
        // created.
        if (Instance._transition != null)
        {
            Debug.LogError("Transition already in progress");
            return null;
        }
        Instance._transition = Instantiate(transitionPrefab);

        return Instance._transition;
    }

    //Force clear current transition
    //uses when new scene loaded to avoid pathological cases
    static public void ClearTransition()
    {
        Instance._transition = null;
    }
    
    void Awake()
    {
        if (this != Instance)
        {
            // A second GameManager deactivates itself, so only the registered instance runs the
            // setup below and receives per-frame updates.
            gameObject.SetActive(false);
        }
        else
        {
            //Set default start to current sector if there is one
            //this allows the prefab to be selected in the sector
            //when state is lost
            GameSector sector = FindObjectOfType<GameSector>();
            if(sector!=null)
            {
                startSector = sector.name;
            }

            Init();

            //unless we hear otherwise, timeScale is the default
            unpausedTimeScale=Time.timeScale;
        }
    }
    // Start is called before the first frame update
    void Start()
    {

    }

    //paused and timeScale work together to address two forms of pause: engine pause and 
    //lazy pause for modal dialogs. paused should be true when we want the Time.timeScale to fall to 0
    //this slows the passing of time in the game, reducing Time.deltaTime calls to 0
    //IsPaused is not a game state, just a global desire for time detention
    public static float unpausedTimeScale = 1;
    private static bool _paused = false;

    // Update is called once per frame
    void Update()
    {
        if(IsPaused)
        {
            // Eases down by 2 per unscaled second and snaps to 0 below 0.1. From 1 at 60 fps, each
            // frame removes about 0.033, so the 28th frame reaches about 0.067 and becomes 0,
            // roughly 0.47 s. Unscaled time keeps the easing from slowing as the scale drops.
            Time.timeScale = Mathf.MoveTowards(Time.timeScale, 0, Time.unscaledDeltaTime * 2);
            if (Time.timeScale < .1f)
            {
                Time.timeScale = 0; // end it
                
            }
        }
        else
        {
            // Recovers at the same rate. Game time advances only in this branch and uses the
            // scaled Time.deltaTime, so it also runs slower while the scale is still easing back
            // up.
            Time.timeScale = Mathf.MoveTowards(Time.timeScale, unpausedTimeScale, Time.unscaledDeltaTime * 2);
            if (_transition is WarpTransition)
            {
                _gameTime += Time.deltaTime * WARP_TIME_SCALE;
            }
            else
            {
                _gameTime += Time.deltaTime;
            }
        }
    }

    void LateUpdate()
    {
        // Runs after every Update of the frame, in a fixed order: world first, then the player's
        // camera, then the environment.
        Manager<GameWorld>.Instance.OrderedUpdate();
        Manager<Player>.Instance.cameraController.OrderedUpdate();
        Manager<EnvironmentManager>.Instance.OrderedUpdate();
    }

    override public void Init()
    {
        // Initializes the other managers in this fixed order, from GameWorld to SoundManager.
        Manager<GameWorld>.Instance.Init();

        Manager<UIManager>.Instance.Init();

        Manager<TechnologyManager>.Instance.Init();
        Manager<TeamManager>.Instance.Init();

        Manager<MissionManager>.Instance.Init();
        Manager<ConversationManager>.Instance.Init();
        Manager<DiscoveryManager>.Instance.Init();
        Manager<AnomalyManager>.Instance.Init();
        Manager<ProceduralManager>.Instance.Init();
        Manager<PoolingManager>.Instance.Init();
        Manager<Shipbuilder>.Instance.Init();
        Manager<MapManager>.Instance.Init();
        Manager<SoundManager>.Instance.Init();
    }

    public GameData GetSaveData()
    {
        if (_gameData == null)
        {
            // The existing GameData object is reused rather than replaced, so fields not assigned
            // below, such as saveName and gameVersion, keep their earlier values.
            _gameData = new GameData();
        }
        //update timestamp
        _gameData.SetTimestamp();
        _gameData.saved = true;
        _gameData.gameTime = _gameTime;
        _gameData.playerData = Manager<Player>.Instance.GetSaveData();
        _gameData.technologyData = Manager<TechnologyManager>.Instance.GetSaveData();
        _gameData.loreData = Manager<LoreManager>.Instance.GetSaveData();
        _gameData.anomalyManagerData = Manager<AnomalyManager>.Instance.GetSaveData();
        _gameData.missionManagerData = Manager<MissionManager>.Instance.GetSaveData();
        // Sectors are written last, by passing the same object to GameWorld.
        GameWorld.SaveSectors(_gameData);
        return _gameData;
    }

    public string GetSaveJson(GameData gameData)
    {
        // TypeNameHandling.Auto adds a $type property wherever a value's runtime type differs from
        // its declared type; these are the properties GameDataFromJson checks on the way back in.
        return JsonConvert.SerializeObject(gameData,Formatting.Indented,new JsonSerializerSettings{TypeNameHandling = TypeNameHandling.Auto});
    }

    public void LoadFromData(GameData data)
    {
        _gameData = data;
        // The permanent lookup is built before the world is cleared or any manager loads, so
        // GetPermanent already answers for this snapshot during the later steps.
        _gameData.RegisterPermanents();

        GameWorld.ClearWorld();

        _gameTime = data.gameTime;
        if (Player.PlayerShip != null)
        {
            Destroy(Player.PlayerShip.gameObject);
            Player.PlayerShip = null;
        }

        PoolingManager.Reset();
        foreach (Transform transient in Manager<GameManager>.Instance.transients)
        {
            // Destroy takes effect at the end of the frame, so destroying children while iterating
            // the transform does not skip any of them.
            Destroy(transient.gameObject);
        }

        MapManager.LoadFromGameData(data);
        Manager<Player>.Instance.LoadFromData(data.playerData);
        Manager<TechnologyManager>.Instance.LoadFromData(data.technologyData);
        // Runs only after the technology data has loaded, so each TeamId value's team updates its
        // technologies against that data.
        foreach (TeamId teamId in Enum.GetValues(typeof(TeamId)))
        {
            TeamManager.GetTeam(teamId).UpdateTechnologies();
        }
        Manager<LoreManager>.Instance.LoadFromData(data.loreData);
        Manager<AnomalyManager>.Instance.LoadFromData(data.anomalyManagerData);
        Manager<MissionManager>.Instance.LoadFromData(data.missionManagerData);
    }

    public GameData GameDataFromJson(string json)
    {
        // Every $type in the raw JSON is checked before deserialization creates any object. A
        // rejected type throws JsonSerializationException and nothing is returned.
        CheckSaveTypes(JToken.Parse(json));
        return JsonConvert.DeserializeObject<GameData>(json,new JsonSerializerSettings{TypeNameHandling = TypeNameHandling.Auto});
    }

    private static void CheckSaveTypes(JToken root)
    {
        // A root that is not an object or array holds no properties, so it passes through
        // unchecked.
        JContainer container = root as JContainer;
        if (container == null)
        {
            return;
        }
        Assembly gameAssembly = typeof(GameData).Assembly;
        Assembly coreAssembly = typeof(object).Assembly;
        // Descendants walks the whole tree, so $type properties at any depth are checked.
        foreach (JProperty property in container.Descendants().OfType<JProperty>())
        {
            if (property.Name != "$type")
            {
                continue;
            }
            Type type = null;
            if (property.Value.Type == JTokenType.String)
            {
                // Assembly names resolve only to the game assembly or the core library. Any other
                // assembly, an unknown type name or a non-string value leaves type null, and the
                // save is rejected.
                type = Type.GetType((string)property.Value,
                    name => name.Name == gameAssembly.GetName().Name ? gameAssembly : (name.Name == coreAssembly.GetName().Name ? coreAssembly : null),
                    null, false);
            }
            if (type == null || !IsSaveType(type, gameAssembly))
            {
                throw new JsonSerializationException("Unexpected type in save data: " + property.Value);
            }
        }
    }

    /// <summary>
    /// A type is accepted only when everything it is built from is accepted. Arrays are judged by
    /// their element type. Generics pass when every argument passes and the generic comes from the
    /// game assembly or System.Collections.Generic. Other types pass when they come from the game
    /// assembly or are primitive or string. List&lt;int&gt; passes, but List&lt;DateTime&gt; fails
    /// because DateTime is neither primitive nor from the game assembly.
    /// </summary>
    private static bool IsSaveType(Type type, Assembly gameAssembly)
    {
        if (type.IsArray)
        {
            return IsSaveType(type.GetElementType(), gameAssembly);
        }
        if (type.IsGenericType)
        {
            foreach (Type arg in type.GetGenericArguments())
            {
                if (!IsSaveType(arg, gameAssembly))
                {
                    return false;
                }
            }
            return type.Assembly == gameAssembly || type.Namespace == "System.Collections.Generic";
        }
        return type.Assembly == gameAssembly || type.IsPrimitive || type == typeof(string);
    }
}
