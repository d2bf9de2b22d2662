/*
 * BepInEx plugin entry point. Awake binds every setting through a helper that registers it with
 * ServerSync, applies all Harmony patches in the assembly, starts a watcher that reloads the
 * config file when it changes, and looks for the SNEAKer plugin's patches. Each frame, Update
 * watches a hotkey; when no text input or menu is open, it cycles the local player's equipped ammo
 * among distinct ammo names in inventory order, equipping a lone bow or reporting problems through
 * center-screen messages. The hotkey methods share the local player through the mplayer field,
 * which SwitchArrows sets before the others run.
 */
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using HarmonyLib;
using ServerSync;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace BowPlugin
{
    /// <summary>
    /// Soft dependency: BepInEx loads that plugin first when it is installed, but does not require
    /// it.
    /// </summary>
    [BepInDependency("seltetor.SNEAKer", BepInDependency.DependencyFlags.SoftDependency)]
    [BepInPlugin(modGUID, modName, modVersion)]
    [BepInProcess("valheim_server.exe")]
    [BepInProcess("valheim.exe")]
    public class BowPluginPlugin : BaseUnityPlugin
    {
        // Plugin info
        private const string modGUID = "seltetor.BowPlugin";
        private const string modName = "BowPlugin";
        private const string modVersion = "1.2.5";

        // Configuration
        private static string configFileName = $"{modGUID}.cfg";
        /// <summary>
        /// ReadConfigValues checks this path before reloading, so it has to name the same file the
        /// watcher filters on.
        /// </summary>
        private static string configFileFullPath = $"{BepInEx.Paths.ConfigPath}{Path.DirectorySeparatorChar}{configFileName}";

        // Logger
        private static readonly ManualLogSource BowPluginLogger = BepInEx.Logging.Logger.CreateLogSource(modName);

        // ConfigSync syncs the configuration between client and server
        private static readonly ConfigSync configSync = new ConfigSync(modGUID) { DisplayName = modName, CurrentVersion = modVersion, MinimumRequiredVersion = modVersion };

        // Config
        private static ConfigEntry<Toggle> serverConfigLocked = null;

        /// <summary>
        /// The hotkey and the two toggles below are private and serve only the ammo-cycling code in
        /// this class.
        /// </summary>
        private static ConfigEntry<KeyboardShortcut> keysConfig = null;
        private static ConfigEntry<Toggle> autoEquipBow = null;
        private static ConfigEntry<Toggle> arrowSelection = null;

        /// <summary>
        /// AttackPatch multiplies projectile accuracy and velocity by these and re-applies them on
        /// SettingChanged.
        /// </summary>
        public static ConfigEntry<float> accuracyMultiplier = null;
        public static ConfigEntry<float> velocityMultiplier = null;
        public static ConfigEntry<Toggle> enableExpMultiplier = null;

        // Bow Config
        public static ConfigEntry<Toggle> scaleByBowLevel = null;
        public static ConfigEntry<float> bowDrawSpeed = null;
        /// <summary>
        /// Both critical multipliers are copied into BowPluginHelper.WeaponCriticalMultiplier when
        /// that class first initializes.
        /// </summary>
        public static ConfigEntry<float> bowCriticalMultiplier = null;
        public static ConfigEntry<float> bowExpMultiplier = null;

        // Crossbow Config
        public static ConfigEntry<Toggle> scaleByXbowLevel = null;
        public static ConfigEntry<float> xbowReloadSpeed = null;
        public static ConfigEntry<float> xbowCriticalMultiplier = null;
        public static ConfigEntry<float> xbowRecoil = null;
        public static ConfigEntry<float> xbowExpMultiplier = null;
        public static ConfigEntry<Toggle> displayExpGained = null;
        /// <summary>
        /// Used by BackstabBonusMultiplier, whose result never drops below 1: a bonus of 2.25
        /// multiplied by 0 still yields 1.
        /// </summary>
        public static ConfigEntry<float> sneakAttackMultiplier = null;
        public static ConfigEntry<Toggle> enableCharacterRotation = null;

        // SNEAKer
        private static bool hasSNEAKer = false;

        private List<ItemDrop.ItemData> arrowFound;

        // Local player
        private Humanoid mplayer;

        /// <summary>
        /// Settings store On or Off; code compares against Toggle.On, so any value other than On
        /// behaves as off.
        /// </summary>
        public enum Toggle
        {
            On = 1,
            Off = 0,
        }

        /// <summary>
        /// Binds the entry in the plugin's config file, then registers it with ConfigSync; with
        /// synchronizedSetting false the entry stays local to each machine. Every entry in Awake
        /// keeps the default of true.
        /// </summary>
        private ConfigEntry<T> config<T>(string group, string name, T value, ConfigDescription description, bool synchronizedSetting = true)
        {
            ConfigEntry<T> configEntry = Config.Bind(group, name, value, description);

            SyncedConfigEntry<T> syncedConfigEntry = configSync.AddConfigEntry(configEntry);
            syncedConfigEntry.SynchronizedConfig = synchronizedSetting;

            return configEntry;
        }

        private ConfigEntry<T> config<T>(string group, string name, T value, string description, bool synchronizedSetting = true)
        {
            return config(group, name, value, new ConfigDescription(description), synchronizedSetting);
        }

        private void SetupWatcher()
        {
            // Watches the config folder for this file name; IncludeSubdirectories also lets
            // same-named files in subfolders raise events, but the reload always reads the main
            // file.
            FileSystemWatcher watcher = new FileSystemWatcher(BepInEx.Paths.ConfigPath, configFileName);
            watcher.Changed += ReadConfigValues;
            watcher.Created += ReadConfigValues;
            watcher.Renamed += ReadConfigValues;
            watcher.IncludeSubdirectories = true;
            // Routes watcher events through BepInEx's ThreadingHelper so Config.Reload runs on the
            // Unity main thread and not on a watcher thread.
            watcher.SynchronizingObject = ThreadingHelper.SynchronizingObject;
            watcher.EnableRaisingEvents = true;
        }

        private void ReadConfigValues(object sender, FileSystemEventArgs e)
        {
            // A rename away from the file also raises an event here; without the file there is
            // nothing to reload.
            if (!File.Exists(configFileFullPath)) return;
            try
            {
                BowPluginLogger.LogDebug("ReadConfigValues called");
                // Any exception during reload is caught and logged without being rethrown.
                Config.Reload();
            }
            catch
            {
                BowPluginLogger.LogError($"There was an issue loading your {configFileName}");
                BowPluginLogger.LogError("Please check your config entries for spelling and format!");
            }
        }

        private void Awake()
        {

            // Registered as ConfigSync's locking entry, the switch that decides whether synced
            // values can be changed locally.
            serverConfigLocked = config("1 - ServerSync", "Lock Configuration", Toggle.On, new ConfigDescription("If On, the configuration is locked and can be changed by server admins only."));
            configSync.AddLockingConfigEntry(serverConfigLocked);

            // With the default of 0, AttackStart_Patch sets both projectile accuracy values to 0.
            accuracyMultiplier = config("2 - Arrow.Config", "Accuracy Multiplier", 0.0f,
                new ConfigDescription("Arrow accuracy multiplier, higher value less accuracy.", new AcceptableValueRange<float>(0.0f, 0.1f)));

            // The default 5 is the top of the range; a base velocity of 60 becomes 300 at attack
            // start.
            velocityMultiplier = config("2 - Arrow.Config", "Velocity Multiplier", 5.0f,
                new ConfigDescription("Arrow velocity multiplier.", new AcceptableValueRange<float>(1.0f, 5.0f)));

            bowDrawSpeed = config("3 - Bow.Config", "Draw Speed", 0.6f,
                new ConfigDescription("Bow draw speed, higher value slower draw speed.", new AcceptableValueRange<float>(0.0f, 5.0f)));

            scaleByBowLevel = config("3 - Bow.Config", "Scale by Skill Level", Toggle.On,
                new ConfigDescription("If On, bow draw speed is scaled by bow skill level."));

            // RPC_Damage_Patch applies half this value to staggering targets: the default 2 leaves
            // damage unchanged, and 3 multiplies it by 1.5.
            bowCriticalMultiplier = config("3 - Bow.Config", "Critical Multiplier", 2.0f,
                new ConfigDescription("Bonus damage multiplier on staggered enemies", new AcceptableValueRange<float>(1.0f, 3.0f)));


            xbowRecoil = config("4 - Crossbow.Config", "Recoil", 0.0f,
                new ConfigDescription("Crossbow pushback amount.", new AcceptableValueRange<float>(0.0f, 50.0f)));

            xbowReloadSpeed = config("4 - Crossbow.Config", "Reload Time", 0.6f,
                new ConfigDescription("Crossbow reload time.", new AcceptableValueRange<float>(0.0f, 5.0f)));

            scaleByXbowLevel = config("4 - Crossbow.Config", "Scale by Skill Level", Toggle.On,
                new ConfigDescription("If On, crossbow reload time is scaled by crossbow skill level."));

            xbowCriticalMultiplier = config("4 - Crossbow.Config", "Critical Multiplier", 2.0f,
                new ConfigDescription("Bonus damage multiplier on staggered enemies.", new AcceptableValueRange<float>(1.0f, 3.0f)));


            enableExpMultiplier = config("5 - Exp.Multiplier", "Enable Exp Multiplier", Toggle.On,
                new ConfigDescription("Enable/Disable exp multipliers."));

            bowExpMultiplier = config("5 - Exp.Multiplier", "Bow Exp Multiplier", 1.0f,
                new ConfigDescription("Exp multiplier for bow skill.", new AcceptableValueRange<float>(1.0f, 5.0f)));

            xbowExpMultiplier = config("5 - Exp.Multiplier", "Crossbow Exp Multiplier", 1.0f,
                new ConfigDescription("Exp multiplier for crossbow skill.", new AcceptableValueRange<float>(1.0f, 5.0f)));

            displayExpGained = config("5 - Exp.Multiplier", "Display Exp Gain", Toggle.On,
                new ConfigDescription("Enable/Disable exp gain notification."));


            keysConfig = config("6 - Extra.Features", "Next Arrow Hotkey", new KeyboardShortcut(KeyCode.G),
                new ConfigDescription("Key to press to change arrows."));

            autoEquipBow = config("6 - Extra.Features", "Auto Equip Bow", Toggle.On,
                new ConfigDescription("When NextArrowHotkey is pressed, automatically equips bow from inventory. (Only works if there's only one type of bow in the inventory)"));

            arrowSelection = config("6 - Extra.Features", "Display Equipped Arrow Message",
                Toggle.On,
                new ConfigDescription("Whether to show a message when NextArrowHotkey is pressed and an arrow is equipped."));

            // BackstabBonusMultiplier multiplies by this and raises results below 1 to 1, so a
            // value of 0 leaves a bonus of exactly 1.
            sneakAttackMultiplier = config("6 - Extra.Features", "Sneak Attack Damage Multiplier", 1.0f,
                new ConfigDescription("Bonus damage multiplier to enemies with a successful sneak attack.", new AcceptableValueRange<float>(0.0f, 2.0f)));

            enableCharacterRotation = config("6 - Extra.Features", "Enable Charactor Rotation",
                Toggle.On,
                new ConfigDescription("If On, character always faces the direction of your cursor."));

            arrowFound = new List<ItemDrop.ItemData>();

            // Patches are applied after every config entry is bound, so patch code and
            // BowPluginHelper's static initializer read entries that are no longer null.
            Assembly assembly = Assembly.GetExecutingAssembly();
            Harmony harmony = new Harmony(modGUID);
            harmony.PatchAll(assembly);
            SetupWatcher();
            // Runs after PatchAll and relies on SNEAKer having already patched when present, which
            // the soft dependency's load order allows.
            SNEAKerCheck();
        }

        private void OnDestroy()
        {
            // Writes the current settings back to the config file when the plugin object is
            // destroyed.
            Config.Save();
        }

        /// <summary>
        /// Runs every frame; the early returns keep the hotkey from firing while the player types
        /// in chat, the console, the map or a text box, or while a menu is open.
        /// </summary>
        private void Update()
        {
            Chat instance = Chat.instance;
            if (ZInput.instance == null)
            {
                return;
            }
            if (instance != null && instance.IsChatDialogWindowVisible())
            {
                return;
            }
            if (Minimap.InTextInput() || Console.IsVisible() || TextInput.IsVisible() || Menu.IsVisible())
            {
                return;
            }
            if (keysConfig != null)
            {
                // Player.m_localPlayer must exist, since the ammo methods read the local player's
                // inventory and weapon.
                if (keysConfig.Value.IsDown() && Player.m_localPlayer != null)
                {
                    SwitchArrows();
                }
            }
        }

        private void SwitchArrows()
        {
            // Sets the shared mplayer field that the methods below read; they assume it holds the
            // non-null local player.
            mplayer = Player.m_localPlayer;
            if (CheckIfBowExist()) 
            {
                // Ammo is equipped only when at least two distinct Ammo-type names fit the current
                // weapon.
                mplayer.EquipItem(EquipNextArrow());
                ShowArrowEquipped();
            }
        }

        private bool CheckIfBowExist()
        {
            // An empty ammo type means the held item uses no ammo, so the press only deals with
            // bows. With no bow, a message is shown; with exactly one, that bow is equipped when
            // Auto Equip Bow is on; with two or more, nothing happens. This branch always returns
            // false, so ammo is not switched on the same press.
            if (string.IsNullOrEmpty(mplayer.GetCurrentWeapon().m_shared.m_ammoType))
            {
                List<ItemDrop.ItemData> bowFound = new List<ItemDrop.ItemData>();
                Player.m_localPlayer.GetInventory().GetAllItems(ItemDrop.ItemData.ItemType.Bow, bowFound);
                if (bowFound.Count == 0)
                {
                    if (arrowSelection.Value == Toggle.On)
                    {
                        MessageHud.instance.ShowMessage(MessageHud.MessageType.Center, $"<size=26>There's no bow in your inventory!</size>", 0, null);
                    }
                }
                else if (bowFound.Count == 1)
                {
                    if (autoEquipBow.Value == Toggle.On)
                    {
                        Player.m_localPlayer.EquipItem(bowFound[0]);
                    }
                    // The message is shown even when auto-equip is off and names the player's
                    // current ammo.
                    ShowArrowEquipped();
                }
                return false;
            }

            // Zero or one distinct name leaves nothing to cycle to, so both cases stop here with a
            // message.
            int numberOfArrowsFound = CountArrowStacks();
            if (numberOfArrowsFound == 0) 
            {
                if (arrowSelection.Value == Toggle.On)
                {
                    MessageHud.instance.ShowMessage(MessageHud.MessageType.Center, $"<size=26>There's no arrow in your inventory!</size>", 0, null);
                }
                return false;
            }
            else if (numberOfArrowsFound == 1) 
            {
                if (arrowSelection.Value == Toggle.On)
                {
                    MessageHud.instance.ShowMessage(MessageHud.MessageType.Center, $"<size=26>You only have one type of arrow.</size>", 0, null);
                }
                return false;
            }
            return true;
        }

        private void ShowArrowEquipped()
        {
            if (arrowSelection.Value == Toggle.On)
            {
                // The null-conditional leaves the name empty when no ammo is equipped.
                MessageHud.instance.ShowMessage(MessageHud.MessageType.Center, $"<size=26>{mplayer.GetAmmoItem()?.m_shared.m_name} equipped.</size>", 0, null);
            }
        }

        /// <summary>
        /// Counts the Ammo items that fit the current weapon, so arrows for a different weapon are
        /// left out of the count.
        /// </summary>
        private int CountArrowStacks()
        {
            int arrowStacksFound = 0;
            // Names already counted are skipped, so two stacks of one ammo plus one stack of
            // another count as 2.
            List<string> added = new List<string>();
            foreach (ItemDrop.ItemData itemData in mplayer.GetInventory().GetAllItems())
            {
                if (itemData.m_shared.m_itemType == ItemDrop.ItemData.ItemType.Ammo &&
                    itemData.m_shared.m_ammoType == mplayer.GetCurrentWeapon().m_shared.m_ammoType)
                {
                    if (!added.Contains(itemData.m_shared.m_name))
                    {
                        added.Add(itemData.m_shared.m_name);
                        arrowStacksFound++;
                    }
                }
            }
            return arrowStacksFound;
        }

        /// <summary>
        /// Cycles in inventory order. It picks the ammo of another name with the smallest grid
        /// index greater than the equipped one and wraps to the lowest such index when none is
        /// higher.
        /// </summary>
        private ItemDrop.ItemData EquipNextArrow()
        {

            ItemDrop.ItemData weapon = mplayer.GetCurrentWeapon();
            ItemDrop.ItemData arrow = mplayer.GetAmmoItem();

            if (arrow == null)
            {
                // With no ammo equipped, the inventory's own pick of ammo for the weapon's ammo
                // type is returned.
                return mplayer.GetInventory().GetAmmoItem(weapon.m_shared.m_ammoType);
            }

            int arrowPosition = CalculateArrows(mplayer.GetAmmoItem());
            int lowestPositionSoFar = -1;
            ItemDrop.ItemData nextArrow = null;

            foreach (ItemDrop.ItemData itemData in mplayer.GetInventory().GetAllItems())
            {
                // Consumables are accepted as well, so items with a matching ammo type take part
                // in the cycle. Every stack of another name is considered; one at or before the
                // equipped slot counts after the last slot, so the cycle wraps to it.
                if ((itemData.m_shared.m_itemType == ItemDrop.ItemData.ItemType.Ammo || itemData.m_shared.m_itemType == ItemDrop.ItemData.ItemType.Consumable) &&
                    itemData.m_shared.m_ammoType == weapon.m_shared.m_ammoType &&
                    itemData.m_shared.m_name != arrow.m_shared.m_name)
                {
                    int currentPosition = CalculateArrows(itemData);
                    // Example in an 8 × 4 grid (32 cells) with the equipped stack at index 10: a
                    // stack at 20 stays 20 and one at 5 becomes 37, so 20 is picked. With only the
                    // stack at 5, 37 is the lowest and the cycle wraps to it.
                    if (currentPosition <= arrowPosition) currentPosition += mplayer.GetInventory().GetWidth() * mplayer.GetInventory().GetHeight();
                    if (currentPosition > arrowPosition)
                    {
                        // -1 marks that no candidate has been seen yet.
                        if (lowestPositionSoFar == -1)
                        {
                            lowestPositionSoFar = currentPosition;
                            nextArrow = itemData;
                        }
                        else if (currentPosition < lowestPositionSoFar)
                        {
                            lowestPositionSoFar = currentPosition;
                            nextArrow = itemData;
                        }
                    }
                }
            }

            // No stack of another name fits the weapon, so the inventory's default ammo pick is
            // returned.
            if (lowestPositionSoFar == -1)
            {
                return mplayer.GetInventory().GetAmmoItem(weapon.m_shared.m_ammoType);
            }

            return nextArrow;
        }

        private int CalculateArrows(ItemDrop.ItemData arrows)
        {
            // Row-major index: gridPos (2, 1) in an inventory 8 wide gives 1 × 8 + 2 = 10. Both
            // this and the wrap in EquipNextArrow use the local player's inventory size.
            return arrows.m_gridPos.y * Player.m_localPlayer.GetInventory().GetWidth() + arrows.m_gridPos.x;
        }

        private void SNEAKerCheck()
        {
            // Detects SNEAKer by looking for Harmony patches registered under its id, not by
            // checking loaded plugins.
            if (HarmonyLib.Harmony.HasAnyPatches("seltetor.SNEAKer"))
            {
                hasSNEAKer = true;
                BowPluginLogger.LogInfo("SNEAKer module found!");
            }
        }
    }
}
