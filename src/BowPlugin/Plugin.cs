/*
 * Loads the plugin: binds each bow, crossbow, skill-exp and display setting into the BepInEx
 * config file and registers all of them except the zoom key with ServerSync, so a server can push
 * and lock them. It then runs the feature initialisers and applies every Harmony patch in this
 * assembly. The settings and the zoom state live in static fields that other code reads. A file
 * watcher reloads the config when the file changes on disk. Each frame, Update handles the
 * arrow-switch hotkey, and R while zoomed in puts the shared zoom state back to the default field
 * of view.
 */
using System.IO;
using System.Reflection;
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using BowPlugin.Functions;
using BowPlugin.Utils;
using HarmonyLib;
using ServerSync;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace BowPlugin
{
    /// <summary>
    /// BepInEx creates one instance of this component and calls Awake once; Unity then calls Update
    /// every frame and OnDestroy on teardown.
    /// </summary>
    [BepInPlugin(modGUID, modName, modVersion)]
    public class Plugin : BaseUnityPlugin
    {
        /// <summary>
        /// One id serves as the BepInEx plugin id, the Harmony id, the ServerSync id and the stem
        /// of the config file name.
        /// </summary>
        private const string modGUID = "seltetor.BowPlugin";
        public const string modName = "BowPlugin";
        public const string modAuthor = "seltetor";
        public const string modVersion = "1.7.3";
        public const string tsLink = "https://valheim.thunderstore.io/package/seltetor/BowPlugin/";

        private static string configFileName = modGUID + ".cfg";
        /// <summary>
        /// The full path is used only to test whether the file still exists before a reload.
        /// </summary>
        private static string configFileFullPath = Paths.ConfigPath + Path.DirectorySeparatorChar + configFileName;

        public static readonly ManualLogSource BPLogger = BepInEx.Logging.Logger.CreateLogSource(modName);
        private static readonly Harmony _harmony = new Harmony(modGUID);
        /// <summary>
        /// Current and minimum version are both modVersion, so ServerSync checks connecting peers
        /// against this exact version.
        /// </summary>
        private static readonly ConfigSync _configSync = new ConfigSync(modGUID)
        {
            DisplayName = modName,
            CurrentVersion = modVersion,
            MinimumRequiredVersion = modVersion
        };

        /// <summary>
        /// Kept private because only Awake uses it, to hand it to ServerSync as the lock switch.
        /// </summary>
        private static ConfigEntry<Toggle> _serverConfigLocked;
        private static ConfigEntry<KeyCode> _nextArrowKey;
        public static ConfigEntry<Toggle> _autoEquipbow;
        public static ConfigEntry<Toggle> _arrowSelection;
        public static ConfigEntry<float> _accuracyMultiplier;
        public static ConfigEntry<float> _velocityMultiplier;
        public static ConfigEntry<Toggle> _enableExpMultiplier;
        public static ConfigEntry<Toggle> _scaleByBowLevel;
        public static ConfigEntry<float> _bowDrawSpeed;
        public static ConfigEntry<float> _bowDrawSpeedFactor;
        public static ConfigEntry<float> _bowZoomSpeedFactor;
        public static ConfigEntry<float> _bowExpMultiplier;
        public static ConfigEntry<Toggle> _scaleByXbowLevel;
        public static ConfigEntry<float> _xbowReloadSpeed;
        public static ConfigEntry<float> _xbowReloadSpeedFactor;
        public static ConfigEntry<float> _xbowRecoil;
        public static ConfigEntry<float> _xbowExpMultiplier;
        public static ConfigEntry<Toggle> _displayExpGained;
        public static ConfigEntry<float> _sneakAttackMultiplier;
        public static ConfigEntry<Toggle> _enableRotation;
        public static ConfigEntry<float> _critChance;
        public static ConfigEntry<float> _critBonus;
        public static ConfigEntry<CrosshairSelection> _crosshairSelection;
        public static ConfigEntry<Toggle> _enableBowZoom;
        public static ConfigEntry<Toggle> _enableAutoZoom;
        public static ConfigEntry<Color> _crosshairColor;
        public static ConfigEntry<KeyCode> _zoomKey;
        public static ConfigEntry<Toggle> _enableXbowZoom;
        public static ConfigEntry<Toggle> _enableXbowSpeedRdction;
        public static ConfigEntry<float> _bowLaunchAngle;
        public static ConfigEntry<float> _xbowLaunchAngle;
        public static ConfigEntry<float> _spawnChance;
        public static ConfigEntry<Toggle> _bowSpeedReduction;

        /// <summary>
        /// Zoom and aim state shared with other code; Update writes the camera fov from
        /// _defaultZoom, sets _zoomLevel, and zeroes the three timers when zoom is cancelled.
        /// </summary>
        public static float _zoomIntimer;
        public static float _zoomOutTimer;
        public static float _zoomOutDelayTimer;
        public static float _defaultZoom;
        public static float _previousZoom;
        public static float _currentZoom = 0f;
        public static float _bowZoomFactor = 2f;
        public static float _stayInZoomTime = 2f;
        public static float _spineTimer = 0.5f;
        public static Transform _spine;
        public static bool _onBowDrawing;
        public static ZoomLevel _zoomLevel;
        /// <summary>
        /// Inactive holder for cloned prefabs; it stays null when PrefabContainerInit skips
        /// creation.
        /// </summary>
        public static GameObject _PrefabContainer;
        public static Plugin _Instance;

        /// <summary>
        /// The number prefixes make the sections sort by name into this order in the config file.
        /// </summary>
        private const string GeneralSection = "2- General";
        private const string BowSection = "3- Bows";
        private const string CrossbowSection = "4- Crossbows";
        private const string SkillExpSection = "5- Skill Exp";
        private const string OtherFeatures = "6- Other Features";

        /// <summary>
        /// Set in Awake before PrefabContainerInit, which reads it to decide whether to build the
        /// container.
        /// </summary>
        public static bool _IsBBHInstalled;

        /// <summary>
        /// Wraps Config.Bind so the description gains a sync suffix and the entry is registered
        /// with ServerSync. For example, "Enable/Disables bow draw zooming." becomes
        /// "Enable/Disables bow draw zooming. [Synced with Server]"; with synchronizedConfig false
        /// the suffix reads "[Not Synced with Server]". The range and tags are copied over
        /// unchanged.
        /// </summary>
        public ConfigEntry<T> config<T>(string group, string name, T value, ConfigDescription description, bool synchronizedConfig = true)
        {
            var extendedDescription = new ConfigDescription(
                description.Description + (synchronizedConfig ? " [Synced with Server]" : " [Not Synced with Server]"),
                description.AcceptableValues, description.Tags);
            var configEntry = Config.Bind(group, name, value, extendedDescription);
            // Clearing SynchronizedConfig keeps the entry registered but lets each client hold its
            // own value.
            _configSync.AddConfigEntry(configEntry).SynchronizedConfig = synchronizedConfig;
            return configEntry;
        }

        private void ConfigWatcher()
        {
            // The filter is the config file name, so edits to other files in the config folder
            // raise no events.
            var watcher = new FileSystemWatcher(Paths.ConfigPath, configFileName);
            watcher.Changed += OnConfigChanged;
            watcher.Created += OnConfigChanged;
            watcher.Renamed += OnConfigChanged;
            watcher.IncludeSubdirectories = true;
            // Routes the watcher's events through BepInEx's synchronizing object, so the reload
            // runs on the main thread rather than the watcher's thread.
            watcher.SynchronizingObject = ThreadingHelper.SynchronizingObject;
            watcher.EnableRaisingEvents = true;
        }

        private void OnConfigChanged(object sender, FileSystemEventArgs e)
        {
            // A rename can move the file away; with no file on disk there is nothing to reload.
            if (!File.Exists(configFileFullPath)) return;
            try
            {
                Logging.LogDebug("OnConfigChanged called..");
                // Values that differ from the file raise SettingChanged on their entries, so
                // subscribers see edits without a restart.
                Config.Reload();
            }
            catch
            {
                Logging.LogError("There was an issue loading your " + configFileName);
                Logging.LogError("Please check your config entries for spelling and format!");
            }
        }

        /// <summary>
        /// The order matters: _Instance and localisation come first, the settings are bound before
        /// any initialiser that may read them, the other-plugin check runs before
        /// PrefabContainerInit, and the watcher starts last.
        /// </summary>
        public void Awake()
        {
            _Instance = this;
            LocalizationManager.Localizer.Load();
            _serverConfigLocked = config("1- ServerSync", "Lock Configuration", Toggle.On,
                new ConfigDescription("If On, the configuration is locked and can be changed by server admins only."));
            // While this toggle is On, ServerSync keeps the server's values for synced entries and
            // stops non-admin clients from changing them.
            _configSync.AddLockingConfigEntry(_serverConfigLocked);
            _accuracyMultiplier = config(GeneralSection, "Accuracy Multiplier", 0f,
                new ConfigDescription("Projectiles accuracy multiplier.\nRecommended: 0",
                    new AcceptableValueRange<float>(0f, 1f),
                    new ConfigurationManagerAttributes { ShowRangeAsPercent = false }));
            _velocityMultiplier = config(GeneralSection, "Velocity Multiplier", 4f,
                new ConfigDescription("Projectiles velocity multiplier.\nRecommended: 3",
                    new AcceptableValueRange<float>(1f, 5f)));
            _spawnChance = config(GeneralSection, "Retrieve Chance", 0.25f,
                new ConfigDescription("Arrow and bolt retrieve chance.", new AcceptableValueRange<float>(0f, 1f)));
            _bowLaunchAngle = config(BowSection, "Launch Angle", -1f,
                new ConfigDescription("The vertical angle at which the projectile leaves the bow after being fired.\nVanilla: 0",
                    new AcceptableValueRange<float>(-5f, 0f)));
            _bowDrawSpeed = config(BowSection, "Draw Speed", 1f,
                new ConfigDescription("Bows draw speed value if ScaleBySkillLevel is set to Off.\nVanilla: 2.5",
                    new AcceptableValueRange<float>(0f, 5f)));
            _bowDrawSpeedFactor = config(BowSection, "Bow Draw Speed Factor", 0.6f,
                new ConfigDescription("Bow draw speed factor at bow skill level 100\nIf Scale By Skill Level is On\nRecommended: 0.6",
                    new AcceptableValueRange<float>(0f, 2f)));
            _bowZoomSpeedFactor = config(BowSection, "Bow Zoom Speed Factor", 1.4f,
                new ConfigDescription("Bow zoom speed factor at bow skill level 100.\nRecommended: 1.4",
                    new AcceptableValueRange<float>(1.2f, 2f)));
            _scaleByBowLevel = config(BowSection, "Scale By Skill Level", Toggle.On,
                new ConfigDescription("If On, bow draw speed is scaled by bows skill level."));
            _bowSpeedReduction = config(BowSection, "BowDraw MovementSpeed Reduction", Toggle.On,
                new ConfigDescription("If On, speed will be reduced while aiming/drawing a bow"));
            _xbowRecoil = config(CrossbowSection, "Recoil", 0f,
                new ConfigDescription("Crossbows pushback amount.\nVanilla: 40", new AcceptableValueRange<float>(0f, 50f)));
            _xbowReloadSpeed = config(CrossbowSection, "Reload Speed", 0.6f,
                new ConfigDescription("Crossbows reload time value if ScaleBySkillLevel is set to Off.\nVanilla: 3.5",
                    new AcceptableValueRange<float>(0f, 5f)));
            _xbowReloadSpeedFactor = config(CrossbowSection, "Reload Speed Factor", 2f,
                new ConfigDescription("Crossbow reload speed factor at crossbow skill level 100\nIf Scale By Skill Level is On",
                    new AcceptableValueRange<float>(0f, 3.5f)));
            _scaleByXbowLevel = config(CrossbowSection, "Scale By Skill Level", Toggle.On,
                new ConfigDescription("If On, crossbows reload time is scaled by crossbows skill level."));
            _xbowLaunchAngle = config(CrossbowSection, "Launch Angle", -1f,
                new ConfigDescription("The vertical angle at which the projectile leaves the crossbow after being fired.\nVanilla: -1",
                    new AcceptableValueRange<float>(-5f, 0f)));
            _enableExpMultiplier = config(SkillExpSection, "Enable Exp Multiplier", Toggle.On,
                new ConfigDescription("Enable/Disables exp multiplier for both bows and crossbows."));
            _bowExpMultiplier = config(SkillExpSection, "Bows Exp Multiplier", 1f,
                new ConfigDescription("Exp multiplier for bow skill.", new AcceptableValueRange<float>(0.1f, 5f)));
            _xbowExpMultiplier = config(SkillExpSection, "Crossbows Exp Multiplier", 1f,
                new ConfigDescription("Exp multiplier for crossbow skill.", new AcceptableValueRange<float>(0.1f, 5f)));
            _displayExpGained = config(SkillExpSection, "Display Exp Gained", Toggle.On,
                new ConfigDescription("Enable/Disables exp gained notification for both bows and crossbows."));
            _nextArrowKey = config(OtherFeatures, "Next Arrow Hotkey", KeyCode.G,
                new ConfigDescription("Key to press to change arrows."));
            _autoEquipbow = config(OtherFeatures, "Auto Equip Bow", Toggle.On,
                new ConfigDescription("When NextArrowHotkey is pressed, bow is auto equip.\n(Only works if there's only one type of bow in the inventory."));
            _arrowSelection = config(OtherFeatures, "Display Equipped Arrow Message", Toggle.On,
                new ConfigDescription("Enable/Disables notification when NextArrowHotkey is pressed."));
            _sneakAttackMultiplier = config(OtherFeatures, "Sneak Attack Multiplier", 1f,
                new ConfigDescription("Bonus damage multiplier to creatures with a successful sneak attack.\nRecommended: 1",
                    new AcceptableValueRange<float>(0f, 2f)));
            _enableRotation = config(OtherFeatures, "Enable Character Rotation", Toggle.On,
                new ConfigDescription("If On, character always faces the direction of your crosshair."));
            _critChance = config(GeneralSection, "Critical Chance", 25f,
                new ConfigDescription("Percentage chance to make a custom critical hit using bows or crossbows.\nSet to 0 to disable\nNeeds logout to take effect",
                    new AcceptableValueRange<float>(0f, 50f)));
            _critBonus = config(GeneralSection, "Critical Damage Multiplier", 3f,
                new ConfigDescription("Damage multiplier for a successful custom critical hit.",
                    new AcceptableValueRange<float>(0f, 10f)));
            _crosshairSelection = config(GeneralSection, "Crosshair Options", CrosshairSelection.Default,
                new ConfigDescription("Custom crosshair selection for bows crosshair."));
            _enableBowZoom = config(BowSection, "Enable Zooming", Toggle.On,
                new ConfigDescription("Enable/Disables bow draw zooming."));
            _enableAutoZoom = config(BowSection, "Auto Zoom In", Toggle.On,
                new ConfigDescription("Enable/Disables auto zooming in when drawing a bow."));
            _crosshairColor = config(GeneralSection, "Crosshair Color", new Color(255f, 0f, 0f),
                new ConfigDescription("Crosshair color selection."));
            // With this on, each assignment to an entry's Value writes the file, which the watcher
            // then sees as a change.
            Config.SaveOnConfigSet = true;
            // Bound directly instead of through config, so it gets no sync suffix, is not
            // registered with ServerSync, and each client keeps its own key.
            _zoomKey = Config.Bind(GeneralSection, "Zoom Key", KeyCode.X,
                new ConfigDescription("Key to press to zoom-in while drawing a bow when auto zoom is disabled."));
            _enableXbowZoom = config(CrossbowSection, "Enable Zooming", Toggle.On,
                new ConfigDescription("Enable/Disables crossbow zooming."));
            _enableXbowSpeedRdction = config(CrossbowSection, "Speed Reduction", Toggle.On,
                new ConfigDescription("If On, reduce walking speed when reloading a crossbow."));
            _IsBBHInstalled = Helper.CheckBBHMod();
            PrefabSetup.Init();
            ConfigSetup.Init();
            CustomCrosshairs.Init();
            PrefabContainerInit();
            var assembly = Assembly.GetExecutingAssembly();
            // Applies every Harmony patch class found in this assembly.
            _harmony.PatchAll(assembly);
            ConfigWatcher();
        }

        private void OnDestroy()
        {
            // Writes the current values back to the config file when the plugin object is torn
            // down.
            Config.Save();
        }

        private void Update()
        {
            // Hotkeys act only in the game world scene, which is named "main".
            if (SceneManager.GetActiveScene().name != "main") return;
            var chat = Chat.instance;
            if (ZInput.instance == null) return;
            if (chat != null && chat.IsChatDialogWindowVisible()) return;
            // Skips while the player is typing in the map, console or a text box, while the game
            // is paused, or while a password prompt is open, so keystrokes there don't switch
            // arrows or cancel zoom.
            if (Minimap.InTextInput() || global::Console.IsVisible() || TextInput.IsVisible() || Game.IsPaused() ||
                ZNet.instance.InPasswordDialog()) return;
            if (_nextArrowKey == null) return;
            var player = Player.m_localPlayer;
            // While loading, or dead before a respawn, there is no local player to take the keys.
            if (player == null) return;
            // TakeInput also has to pass, so the key does nothing while the player is not
            // accepting input.
            if (Input.GetKeyDown(_nextArrowKey.Value) && player.TakeInput())
            {
                BowFeature.SwitchArrow();
            }

            // R cancels an active zoom: the camera goes back to _defaultZoom, the level becomes
            // FixedZoom, the zoom-in, zoom-out and delay timers are zeroed, and walk mode is
            // turned off.
            if (_zoomLevel == ZoomLevel.ZoomedIn && Input.GetKeyDown(KeyCode.R) && player.TakeInput())
            {
                GameCamera.instance.m_fov = _defaultZoom;
                _zoomLevel = ZoomLevel.FixedZoom;
                _zoomOutDelayTimer = 0f;
                _zoomIntimer = 0f;
                _zoomOutTimer = 0f;
                player.SetWalk(false);
            }
        }

        /// <summary>
        /// Builds an inactive root so clones parented to it stay inactive in the scene, and
        /// DontDestroyOnLoad keeps it alive across scene loads. When the other plugin is detected
        /// it returns at once and _PrefabContainer stays null.
        /// </summary>
        public static void PrefabContainerInit()
        {
            if (_IsBBHInstalled) return;
            _PrefabContainer = new GameObject("ArrowContainer");
            _PrefabContainer.SetActive(false);
            Object.DontDestroyOnLoad(_PrefabContainer);
        }
    }
}
