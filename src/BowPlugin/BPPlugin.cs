/*
 * A BepInEx plugin that sets up ranged-combat settings, shares them with the server through
 * ServerSync, applies every Harmony patch in its assembly, loads an embedded asset bundle and
 * reloads settings when the config file changes on disk. Each frame, Update checks the hotkey, and
 * a press cycles the local player's equipped ammo. The path runs SwitchArrows, then
 * CheckIfBowExist, then EquipNextArrow, then EquipItem, then ShowArrowEquipped. SwitchArrows
 * stores the player in mplayer, and every later step reads it, so those steps depend on that call
 * coming first. Every step also reads the static rangeAttackWeapon, which sets the ammo type to
 * match.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using BepInEx;
using BepInEx.Bootstrap;
using BepInEx.Configuration;
using BepInEx.Logging;
using HarmonyLib;
using JetBrains.Annotations;
using ServerSync;
using UnityEngine;
using BowPlugin.BP.Utils;
using UnityEngine.SceneManagement;

namespace BowPlugin
{
    /// <summary>
    /// BepInEx loads this class as the plugin. The soft dependency lets the plugin load without
    /// SNEAKer and, when SNEAKer is present, places its load after it.
    /// </summary>
    [BepInPlugin(modGUID, modName, modVersion)]
    [BepInDependency("seltetor.SNEAKer", BepInDependency.DependencyFlags.SoftDependency)]
    public class BPPlugin : BaseUnityPlugin
    {
        #region Global
        private const string modGUID = "seltetor.BowPlugin";
        private const string modName = "BowPlugin";
        private const string modVersion = "1.3.3";

        /// <summary>
        /// This is only the file name. The watcher filters on it, while configFileFullPath gives
        /// the location that ReadConfigValues checks.
        /// </summary>
        private static string configFileName = modGUID + ".cfg";
        private static string configFileFullPath = Paths.ConfigPath + Path.DirectorySeparatorChar + configFileName;

        public static readonly ManualLogSource BPPluginLogger = Logger.CreateLogSource(modName);
        /// <summary>
        /// Setting MinimumRequiredVersion equal to CurrentVersion means ServerSync asks for this
        /// exact plugin version on both ends.
        /// </summary>
        private static readonly ConfigSync configSync = new ConfigSync(modGUID) { DisplayName = modName, CurrentVersion = modVersion, MinimumRequiredVersion = modVersion };

        /// <summary>
        /// The config entries store this as a two-value switch. Code compares against Toggle.On and
        /// does not treat it as a bool.
        /// </summary>
        public enum Toggle
        {
            On = 1, Off = 0
        }

        private List<ItemDrop.ItemData> arrowFound = new List<ItemDrop.ItemData>();
        private Humanoid mplayer;

        /// <summary>
        /// These stay private because only this class reads them: the hotkey, the bow auto-equip
        /// and the message switches.
        /// </summary>
        private static ConfigEntry<Toggle> serverConfigLocked = null;
        private static ConfigEntry<KeyboardShortcut> keysConfig = null;
        private static ConfigEntry<Toggle> autoEquipBow = null;
        private static ConfigEntry<Toggle> arrowSelection = null;

        /// <summary>
        /// These are public static so other classes can read the live settings through .Value. They
        /// stay null until Awake binds them.
        /// </summary>
        public static ConfigEntry<float> accuracyMultiplier = null;
        public static ConfigEntry<float> velocityMultiplier = null;
        public static ConfigEntry<Toggle> enableExpMultiplier = null;
        public static ConfigEntry<Toggle> scaleByBowLevel = null;
        public static ConfigEntry<float> bowDrawSpeed = null;
        public static ConfigEntry<float> bowExpMultiplier = null;
        public static ConfigEntry<Toggle> scaleByXbowLevel = null;
        public static ConfigEntry<float> xbowReloadSpeed = null;
        public static ConfigEntry<float> xbowRecoil = null;
        public static ConfigEntry<float> xbowExpMultiplier = null;
        public static ConfigEntry<Toggle> displayExpGained = null;
        public static ConfigEntry<float> sneakAttackMultiplier = null;
        public static ConfigEntry<Toggle> enableCharacterRotation = null;
        public static ConfigEntry<float> critChance = null;
        public static ConfigEntry<float> critBonus = null;
        #endregion
        #region Config

        /// <summary>
        /// This binds the entry in the plugin's BepInEx config file and registers it with
        /// configSync. When synchronizedSetting is false, the entry stays local to each client.
        /// Every call in Awake leaves it at true, so all entries are synced.
        /// </summary>
        private ConfigEntry<T> config<T>(string group, string name, T value, ConfigDescription description, bool synchronizedSetting = true)
        {
            ConfigEntry<T> configEntry = Config.Bind(group, name, value, description);

            SyncedConfigEntry<T> syncedConfigEntry = configSync.AddConfigEntry(configEntry);
            syncedConfigEntry.SynchronizedConfig = synchronizedSetting;

            return configEntry;
        }

        /// <summary>
        /// This overload wraps a plain text description in a ConfigDescription and passes it on to
        /// the main overload.
        /// </summary>
        private ConfigEntry<T> config<T>(string group, string name, T value, string description, bool synchronizedSetting = true)
        {
            return config(group, name, value, new ConfigDescription(description), synchronizedSetting);
        }

        /// <summary>
        /// The configuration manager finds this by name. ShowRangeAsPercent = false, as used on
        /// Accuracy Multiplier, shows the 0 to 1 range as raw numbers.
        /// </summary>
        private class ConfigurationManagerAttributes
        {
            [UsedImplicitly]
            public bool? ShowRangeAsPercent;
        }

        void SetupWatcher()
        {
            // The watcher covers only files named like the plugin config inside the BepInEx config
            // folder.
            FileSystemWatcher watcher = new FileSystemWatcher(Paths.ConfigPath, configFileName);
            watcher.Changed += ReadConfigValues;
            watcher.Created += ReadConfigValues;
            watcher.Renamed += ReadConfigValues;
            watcher.IncludeSubdirectories = true;
            // Routing events through ThreadingHelper's synchronizing object raises them on the
            // main Unity thread, so Config.Reload does not run on the watcher's worker thread.
            watcher.SynchronizingObject = ThreadingHelper.SynchronizingObject;
            watcher.EnableRaisingEvents = true;
        }

        private void ReadConfigValues(object sender, FileSystemEventArgs e)
        {
            // A Renamed or Changed event can arrive when the file has gone, so the reload is
            // skipped unless the file exists at the full path.
            if (!File.Exists(configFileFullPath)) return;
            try
            {
                BPPluginLogger.LogDebug("ReadConfigValues called");
                // The catch turns a bad file into two error log lines rather than an exception in
                // the event handler.
                Config.Reload();
            }
            catch
            {
                BPPluginLogger.LogError($"There was an issue loading your {configFileName}");
                BPPluginLogger.LogError("Please check your config entries for spelling and format!");
            }
        }
        #endregion
        #region Config Values
        private void Awake()
        {
            // This entry is added as configSync's locking entry. When it is On, server admins
            // control the synced values.
            serverConfigLocked = config("1 - ServerSync", "Lock Configuration", Toggle.On,
               new ConfigDescription("If On, the configuration is locked and can be changed by server admins only."));
            configSync.AddLockingConfigEntry(serverConfigLocked);

            // 2 - Arrow.Config
            accuracyMultiplier = config("2 - Arrow.Config", "Accuracy Multiplier", 0.3f, new ConfigDescription("Arrow accuracy multiplier, higher value less accuracy.", new AcceptableValueRange<float>(0f, 1f),
                new ConfigurationManagerAttributes { ShowRangeAsPercent = false }));

            velocityMultiplier = config("2 - Arrow.Config", "Velocity Multiplier", 3.5f, new ConfigDescription("Arrow velocity multiplier.", new AcceptableValueRange<float>(1f, 5f)));

            // 3 - Bow.Config
            bowDrawSpeed = config("3 - Bow.Config", "Draw Speed", 0.6f, new ConfigDescription("Bow draw speed, higher value slower draw speed.", new AcceptableValueRange<float>(0f, 5f)));

            scaleByBowLevel = config("3 - Bow.Config", "Scale by Skill Level", Toggle.On, new ConfigDescription("If On, bow draw speed is scaled by bow skill level."));

            // 4 - Crossbow.Config
            xbowRecoil = config("4 - Crossbow.Config", "Recoil", 0f, new ConfigDescription("Crossbow pushback amount.", new AcceptableValueRange<float>(0f, 50f)));

            xbowReloadSpeed = config("4 - Crossbow.Config", "Reload Time", 0.6f, new ConfigDescription("Crossbow reload time.", new AcceptableValueRange<float>(0f, 5f)));

            scaleByXbowLevel = config("4 - Crossbow.Config", "Scale by Skill Level", Toggle.On, new ConfigDescription("If On, crossbow reload time is scaled by crossbow skill level."));

            // 5 - Critical.Config
            critChance = config("5 - Critical.Config", "Critical Chance", 25f, new ConfigDescription("Critical chance for bow and crossbows in percentage.", new AcceptableValueRange<float>(1f, 50f)));

            critBonus = config("5 - Critical.Config", "Critical Damage Multiplier", 3f, new ConfigDescription("Critical damage multiplier for bow and crossbow. (0 to Disable)", new AcceptableValueRange<float>(0f, 10f)));

            // 6 - Exp.Multiplier
            enableExpMultiplier = config("6 - Exp.Multiplier", "Enable Exp Multiplier", Toggle.On, new ConfigDescription("Enable/Disable exp multipliers."));

            bowExpMultiplier = config("6 - Exp.Multiplier", "Bow Exp Multiplier", 1f, new ConfigDescription("Exp multiplier for bow skill.", new AcceptableValueRange<float>(1f, 5f)));

            xbowExpMultiplier = config("6 - Exp.Multiplier", "Crossbow Exp Multiplier", 1f, new ConfigDescription("Exp multiplier for crossbow skill.", new AcceptableValueRange<float>(1f, 5f)));

            displayExpGained = config("6 - Exp.Multiplier", "Display Exp Gain", Toggle.On, new ConfigDescription("Enable/Disable exp gain notification."));

            // 7 - Extra.Features
            keysConfig = config("7 - Extra.Features", "Next Arrow Hotkey", new KeyboardShortcut(KeyCode.G), new ConfigDescription("Key to press to change arrows."));

            autoEquipBow = config("7 - Extra.Features", "Auto Equip Bow", Toggle.On, new ConfigDescription("When NextArrowHotkey is pressed, automatically equips bow from inventory. (Only works if there's only one type of bow in the inventory)"));

            arrowSelection = config("7 - Extra.Features", "Display Equipped Arrow Message", Toggle.On, new ConfigDescription("Whether to show a message when NextArrowHotkey is pressed and an arrow is equipped."));

            sneakAttackMultiplier = config("7 - Extra.Features", "Sneak Attack Damage Multiplier", 1f, new ConfigDescription("Bonus damage multiplier to enemies with a successful sneak attack.", new AcceptableValueRange<float>(0f, 2f)));

            enableCharacterRotation = config("7 - Extra.Features", "Enable Charactor Rotation", Toggle.On, new ConfigDescription("If On, character always faces the direction of your cursor."));
            #endregion

            // The config entries are bound before PatchAll runs, so patched methods that read the
            // public statics find them already assigned.
            Assembly assembly = Assembly.GetExecutingAssembly();
            new Harmony(modGUID).PatchAll(assembly);
            AssetInit();
            SetupWatcher();
            // The check runs once at startup, so SNEAKer being present or absent later is not
            // picked up.
            hasSNEAKer = BPHelper.CheckSneaker();
        }

        private void OnDestroy()
        {
            // Saving here writes any values changed at runtime back to the cfg file before the
            // plugin goes away.
            Config.Save();
            // Unpatching by this GUID removes only the patches this plugin's Harmony instance
            // applied.
            Harmony.UnpatchID(modGUID);
        }

        private void Update()
        {
            Chat textReceiver = Chat.instance;
            // Input is not read until ZInput exists.
            if (ZInput.instance == null)
                return;

            // The hotkey is ignored while chat, the map text field, the console or a text prompt
            // has focus, or the game is paused. This keeps typing the key from switching arrows.
            if (textReceiver != null && textReceiver.IsChatDialogWindowVisible())
            {
                return;
            }
            if (Minimap.InTextInput() || Console.IsVisible() || TextInput.IsVisible() || Game.IsPaused())
            {
                return;
            }

            if (keysConfig != null)
            {
                // IsDown fires once per press, not once per frame the key is held. Without a local
                // player, nothing happens.
                if (keysConfig.Value.IsDown() && Player.m_localPlayer != null)
                {
                    SwitchArrows();
                }
            }

        }

        private void SwitchArrows()
        {
            // mplayer is refreshed on each press, so the later helpers always act on the current
            // local player.
            this.mplayer = Player.m_localPlayer;

            if (this.CheckIfBowExist())
            {
                // EquipNextArrow is only reached after CheckIfBowExist has confirmed at least two
                // arrow names that match the weapon's ammo type.
                this.mplayer.EquipItem(EquipNextArrow(), true);
                ShowArrowEquipped();
            }
        }

        private bool CheckIfBowExist()
        {
            // Outside the scene named main, the hotkey does nothing.
            if (SceneManager.GetActiveScene().name != "main")
            {
                return false;
            }
            // An empty ammo type on rangeAttackWeapon leads to the bow search instead of cycling.
            // This branch always returns false, even after equipping a bow, so a second press is
            // needed to switch arrows.
            if (String.IsNullOrEmpty(rangeAttackWeapon.m_shared.m_ammoType))
            {
                List<ItemDrop.ItemData> itemList = new List<ItemDrop.ItemData>();
                mplayer.GetInventory().GetAllItems(ItemDrop.ItemData.ItemType.Bow, itemList);
                // With no bow items, the message appears. With two or more, nothing is equipped or
                // shown. Only exactly one bow is auto-equipped.
                if (itemList.Count == 0)
                {
                    if (arrowSelection.Value == Toggle.On)
                    {
                        MessageHud.instance.ShowMessage(MessageHud.MessageType.Center, string.Format("<size=30>There's no bow in your inventory!</size>"));
                    }
                }
                else if (itemList.Count == 1)
                {
                    if (autoEquipBow.Value == Toggle.On)
                    {
                        mplayer.EquipItem(itemList[0]);
                    }
                    ShowArrowEquipped();
                }
                return false;
            }

            // Both 0 and 1 distinct names stop the switch, since there is nothing else to cycle
            // to. Any higher count falls through to true.
            switch (CountArrowStacks())
            {
                case 0:
                    if (arrowSelection.Value == Toggle.On)
                    {
                        MessageHud.instance.ShowMessage(MessageHud.MessageType.Center, string.Format("<size=30>There's no arrow in your inventory!</size>"));
                    }
                    return false;
                case 1:
                    if (arrowSelection.Value == Toggle.On)
                    {
                        MessageHud.instance.ShowMessage(MessageHud.MessageType.Center, string.Format("<size=30>You only have one type of arrow.</size>"));
                    }
                    return false;
            }

            return true;
        }

        private void ShowArrowEquipped()
        {
            if (arrowSelection.Value == Toggle.On)
            {
                // When no ammo is equipped, the ?. leaves the name blank instead of throwing, so
                // the message reads only " equipped.".
                MessageHud.instance.ShowMessage(MessageHud.MessageType.Center, string.Format("<size=30>" + mplayer.GetAmmoItem()?.m_shared.m_name + " equipped.</size>"));
            }
        }

        /// <summary>
        /// Stacks are counted by distinct item name, so split stacks of the same arrow count once.
        /// Only Ammo items that fit the ranged weapon count.
        /// </summary>
        private int CountArrowStacks()
        {
            int stackCount = 0;
            List<String> stackNames = new List<string>();

            foreach (ItemDrop.ItemData item in mplayer.GetInventory().GetAllItems())
            {
                // Comparing ammo types limits the count to ammo the current ranged weapon can
                // fire. The name list makes each name count once.
                if (item.m_shared.m_itemType == ItemDrop.ItemData.ItemType.Ammo && item.m_shared.m_ammoType == rangeAttackWeapon.m_shared.m_ammoType &&
                    !stackNames.Contains(item.m_shared.m_name))
                {
                    stackNames.Add(item.m_shared.m_name);
                    stackCount++;
                }
            }

            return stackCount;
        }

        /// <summary>
        /// This picks the matching ammo of another name in the nearest inventory slot after the
        /// equipped one, in row-major order. When no such slot exists, it wraps to the first one.
        /// </summary>
        private ItemDrop.ItemData EquipNextArrow()
        {
            // With no ammo equipped, the inventory's first matching ammo is returned straight away
            // and no slot search runs.
            ItemDrop.ItemData equippedAmmo = this.mplayer.GetAmmoItem();

            if (equippedAmmo == null)
            {
                return mplayer.GetInventory().GetAmmoItem(rangeAttackWeapon.m_shared.m_ammoType);
            }

            // equippedValue is the slot index of the equipped stack. Each candidate is measured
            // against it.
            int equippedValue = CalculateArrows(mplayer.GetAmmoItem());
            int selectedValue = -1;
            ItemDrop.ItemData selectedArrow = null;

            foreach (ItemDrop.ItemData item in mplayer.GetInventory().GetAllItems())
            {
                // Consumables are accepted as well, as long as their ammo type matches the weapon.
                // Every stack of another name is considered.
                if ((item.m_shared.m_itemType == ItemDrop.ItemData.ItemType.Ammo ||
                   item.m_shared.m_itemType == ItemDrop.ItemData.ItemType.Consumable) &&
                   item.m_shared.m_ammoType == rangeAttackWeapon.m_shared.m_ammoType &&
                   item.m_shared.m_name != equippedAmmo.m_shared.m_name)
                {
                    var arrowValue = CalculateArrows(item);
                    // A slot at or before the equipped one counts after the last slot, so the
                    // search wraps around to it.
                    if (arrowValue <= equippedValue) arrowValue += mplayer.GetInventory().GetWidth() * mplayer.GetInventory().GetHeight();

                    // The first candidate sets selectedValue. Any later candidate with a smaller
                    // adjusted index replaces it, which leaves the nearest slot after the equipped
                    // one. Distinct slots give distinct indices, so ties cannot happen.
                    if (arrowValue > equippedValue && selectedValue == -1)
                    {
                        selectedValue = arrowValue;
                        selectedArrow = item;
                    }
                    else if (arrowValue < selectedValue && arrowValue > equippedValue)
                    {
                        selectedValue = arrowValue;
                        selectedArrow = item;
                    }
                }
            }

            // No stack of another name is carried, so the inventory's default ammo comes back.
            if (selectedValue == -1)
            {
                return mplayer.GetInventory().GetAmmoItem(rangeAttackWeapon.m_shared.m_ammoType);
            }

            return selectedArrow;
        }

        private int CalculateArrows(ItemDrop.ItemData arrows)
        {
            // This is a row-major slot index: y times width plus x. With width 8, the slot at x=3,
            // y=2 gives 2×8+3 = 19.
            return (arrows.m_gridPos.y * this.mplayer.GetInventory().GetWidth()) + arrows.m_gridPos.x;
        }

        #region Extras

        /// <summary>
        /// Set once in Awake and public, so other classes can branch on whether SNEAKer was found.
        /// </summary>
        public static bool hasSNEAKer = false;

        /// <summary>
        /// The ranged weapon whose ammo type drives the counting and cycling. It is public static
        /// and is only read in this class, never assigned. The arrow methods read its m_shared
        /// without checking for null.
        /// </summary>
        public static ItemDrop.ItemData rangeAttackWeapon = null;

        public static AssetBundle bowpluginBundle;

        public static GameObject FXBowCrit;

        private static void AssetInit()
        {
            bowpluginBundle = GetAssetBundleFromResources("bowpluginbundle");
            // Unity's LoadAsset returns null when the path is not in the bundle, so FXBowCrit can
            // end up null.
            FXBowCrit = bowpluginBundle.LoadAsset<GameObject>("Assets/CustomAsset2/CustomItems/vfx_bowplugin_crit.prefab");
        }

        private static AssetBundle GetAssetBundleFromResources(string filename)
        {
            var execAssembly = Assembly.GetExecutingAssembly();
            // Manifest resource names carry a namespace prefix, so EndsWith matches the bare file
            // name. Single throws if none, or more than one, resource ends with that name.
            var resourceName = execAssembly.GetManifestResourceNames().Single(str => str.EndsWith(filename));

            // The bundle reads its assets from the stream while it is loaded, so the stream stays
            // open and is not disposed here.
            var stream = execAssembly.GetManifestResourceStream(resourceName);
            return AssetBundle.LoadFromStream(stream);
        }
        #endregion
    }
}
