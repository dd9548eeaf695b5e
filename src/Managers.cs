/*
 * Single persistent entry point that creates every game manager as a component on its own
 * GameObject and initializes them all in one pass. Each accessor runs Init if its field is still
 * null, so the first access from anywhere, or Unity's Start, builds everything. The _initiated
 * flag stops this from running twice. Settings are loaded from Resources and supply the hosts,
 * versions and audio routing passed in the managers' arguments.
 */
using UnityEngine;

public class Managers : Singleton<Managers>
{
    /// <summary>
    /// Settings load through InitSettings rather than the full Init, so reading them does not
    /// create the other managers.
    /// </summary>
    public GameSettings Settings
    {
        get
        {
            if (_settings == null)
                InitSettings();

            return _settings;
        }
        private set { _settings = value; }
    }

    public UserPreferenceManager Preferences
    {
        // Touching any of these getters before Start runs the full Init, including
        // DontDestroyOnLoad and the input and screen changes.
        get
        {
            if (_preferences == null)
                Init();
            return _preferences;
        }
        private set { _preferences = value; }
    }

    public HttpWrapper HttpWrapper
    {
        get
        {
            if (_httpWrapper == null)
                Init();
            return _httpWrapper;
        }
        private set { _httpWrapper = value; }
    }
    
    public WsWrapper WsWrapper
    {
        get
        {
            if (_wsWrapper == null)
                Init();
            return _wsWrapper;
        }
        private set { _wsWrapper = value; }
    }
    
    public LoginManager Login
    {
        get
        {
            if (_login == null)
                Init();
            return _login;
        }
        private set { _login = value; }
    }

    public AudioManager Audio
    {
        get
        {
            if (_audio == null)
                Init();
            return _audio;
        }
        private set { _audio = value; }
    }
    
    public InAppManager InApp
    {
        get
        {
            if (_inapp == null)
                Init();
            return _inapp;
        }
        private set { _inapp = value; }
    }

    public QualityManager Quality
    {
        get
        {
            if (_quality == null)
                Init();
            return _quality;
        }
        private set { _quality = value; }
    }
    
    public ProductListManager ProductList
    {
        get
        {
            if (_productList == null)
                Init();
            return _productList;
        }
        private set { _productList = value; }
    }
    
    public ImagePicker ImagePicker
    {
        get
        {
            if (_imagePicker == null)
                Init();
            return _imagePicker;
        }
        private set { _imagePicker = value; }
    }
        
    private bool _initiated;
    
    private GameSettings _settings;
    private UserPreferenceManager _preferences;
    private HttpWrapper _httpWrapper;
    private WsWrapper _wsWrapper;
    private LoginManager _login;
    private AudioManager _audio;
    private InAppManager _inapp;
    private QualityManager _quality;
    private ProductListManager _productList;
    private ImagePicker _imagePicker;

    private void Start()
    {
        Init();
    }

    private void Init()
    {
        if (_initiated)
            return;

        // The flag is set before anything else, so the Preferences and Settings getters used
        // further down return fields instead of re-entering Init.
        _initiated = true;
        // Keeps this object, and with it every manager component, alive across scene loads.
        DontDestroyOnLoad(gameObject);
        Input.multiTouchEnabled = false;
        Input.gyro.enabled = false;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        _preferences = this.GetOrAddComponent<UserPreferenceManager>();
        _httpWrapper = this.GetOrAddComponent<HttpWrapper>();
        _wsWrapper = this.GetOrAddComponent<WsWrapper>();
        _login = this.GetOrAddComponent<LoginManager>();
        _audio = this.GetOrAddComponent<AudioManager>();
        _inapp = this.GetOrAddComponent<InAppManager>();
        _quality = this.GetOrAddComponent<QualityManager>();
        _productList = this.GetOrAddComponent<ProductListManager>();
        _imagePicker = this.GetOrAddComponent<ImagePicker>();

        InitSettings();
        
        // Order matters. Preferences come first because later steps read from them. The HTTP and
        // WebSocket wrappers come before login, which may start a token check right away.
        // ProductListManager comes after InApp and Login because its Init subscribes to their
        // events.
        _preferences.Init(new UserPreferenceManagerArgs(Settings.ClientVersion,  Settings.DeletePreferences));
        _httpWrapper.Init(new HttpWrapperArgs(Settings.HttpHost));
        _wsWrapper.Init(new WsWrapperArgs(Settings.WsHost, Settings.ServerVersion, Settings.ServerPlatform));
        _login.Init(null);
        _inapp.Init(null);

        // Audio starts with the user's saved toggles and volumes and uses the mixer groups and
        // container prefabs from the settings asset.
        AudioManagerArgs audioArgs = new AudioManagerArgs
        {
            SoundsEnabled = Preferences.SoundsEnabled,
            MusicEnabled = Preferences.MusicEnabled,
            SoundsVolume = Preferences.SoundVolume,
            MusicVolume = Preferences.MusicVolume,
            SoundsGroup = Settings.SoundsGroup,
            MusicGroup = Settings.MusicGroup,
            SoundsAudioContainerPrefab = Settings.SoundsAudioContainerPrefab,
            MusicAudioContainerPrefab = Settings.MusicAudioContainerPrefab,
        };
        
        _audio.Init(audioArgs);
        _quality.Init(new QualityManagerArgs(Preferences.QualityIndex));
        _productList.Init(null);
        _imagePicker.Init(null);
    }
    
    /// <summary>
    /// Can also be run from the component's context menu in the editor. Resources.Load returns null
    /// for a missing asset; if loading throws, the error is only logged and _settings keeps its
    /// previous value.
    /// </summary>
    [ContextMenu("Init Settings")]
    private void InitSettings()
    {
        try
        {
            _settings = (GameSettings)Resources.Load("Joker/Settings", typeof(GameSettings));
        }
        catch (System.Exception e)
        {
            Debug.Log("Error getting GameSettings in InitAPI: " + e.Message);
        }
        
    }
}
