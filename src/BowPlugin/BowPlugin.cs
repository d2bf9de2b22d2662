using BepInEx;
using BepInEx.Configuration;
using HarmonyLib;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BowPlugin
{
    /// <summary>
    /// Main plugin class for the BowPlugin for Valheim.
    /// Uses BepInEx for dynamic modding framework integration.
    /// Makes bows more interesting by adding a cycling option.
    /// Every time the cycling hotkey is pressed, your player will
    /// prioritize equipping the next highest stack arrow of your arrows.
    /// Also scales accuracy and velocity by configurable multipliers.
    /// </summary>
    [BepInPlugin(modGUID, modName, modVersion)]
    [BepInProcess("valheim.exe")]
    public class BowPlugin : BaseUnityPlugin
    {
        private const string modGUID = "seltetor.BowPlugin";
        private const string modName = "BowPlugin";
        private const string modVersion = "1.0.3.0";
        private ConfigEntry<KeyboardShortcut> keysConfig;
        private ConfigEntry<bool> ArrowSelection;
        public static ConfigEntry<float> ArrowAccuracyMultiplier;
        public static ConfigEntry<float> ArrowVelocityMultiplier;
        private List<ItemDrop.ItemData> arrowFound;
        private Humanoid vPlayer;
        private readonly Harmony harmony = new Harmony(modGUID);

        /// <summary>
        /// On initialize Plugin instance.
        /// </summary>
        private void Awake()
        {
            // Applies both nested patch classes in this assembly.
            harmony.PatchAll();
            CreateConfigValue();
            arrowFound = new List<ItemDrop.ItemData>();
        }

        /// <summary>
        /// On destroy Plugin instance.
        /// </summary>
        private void OnDestroy()
        {
            // Removes only the patches made under this plugin's id.
            harmony.UnpatchSelf();
        }

        /// <summary>
        /// Change configuration settings and save them.
        /// </summary>
#pragma warning disable CS0618 // Type or member is obsolete
        private void CreateConfigValue()
        {
            // Config option to change settings in BepInEx.cfg
            Config.SaveOnConfigSet = true;
            keysConfig = Config.Bind(
                "Arrow.Config",
                "Next Arrow Hotkey",
                new KeyboardShortcut(KeyCode.G),
                "Hotkey to change arrows."
            );

            ArrowSelection = Config.Bind(
                "Arrow.Config",
                "Show Message",
                true,
                "Whether to show a notification or not."
            );

            // The default of 0 removes arrow spread.
            ArrowAccuracyMultiplier = Config.Bind(
                "Bow.Config",
                "Accuracy Multiplier",
                0f,
                "Arrow accuracy multiplier, higher value less accuracy."
            );

            // The default speeds arrows up by 85 percent.
            ArrowVelocityMultiplier = Config.Bind(
                "Bow.Config",
                "Velocity Multiplier",
                1.85f,
                "Arrow velocity multiplier."
            );
        }

        /// <summary>
        /// On update overwrite, waits for the player to press the hotkey to change arrows.
        /// </summary>
        private void Update()
        {
            // Ensure defaults
            if (ZInput.instance == null)
                return;

            // The hotkey is ignored while the map, console, text input or menu has focus, so
            // typing the key does not switch arrows.
            if (!Minimap.InTextInput() && !Console.IsVisible() && !TextInput.IsVisible() && (!Menu.IsVisible()))
            {
                // if hotkey is pressed start switching arrows process
                if (keysConfig != null && keysConfig.Value.IsDown() && Player.m_localPlayer != null)
                {
                    SwitchArrows();
                }
            }
        }

        /// <summary>
        /// Main function that is responsible for equipping the next arrow stack.
        /// </summary>
        private void SwitchArrows()
        {
            // Cached so that the helper methods called below all read the same player.
            vPlayer = Player.m_localPlayer;

            // exit if player has not got a valid bow
            if (CheckIfBowExist())
            {
                // equip new arrow stack to current bow
                vPlayer.EquipItem(EquipNextArrow(), true);
                ShowArrowEquipped();
            }
        }

        /// <summary>
        /// Checks if the player has a bow (weapon from BowType) to cycles with.
        /// Throws a notification if bool value "ArrowSelection" is true.
        /// </summary>
        private bool CheckIfBowExist()
        {
            // no ammotype means no bow
            if (string.IsNullOrEmpty(vPlayer.GetCurrentWeapon().m_shared.m_ammoType))
            {
                // search inventory for bows
                List<ItemDrop.ItemData> bowList = new List<ItemDrop.ItemData>();
                // This path is reached only when the current weapon has no ammo type.
                Player.m_localPlayer.GetInventory().GetAllItems(ItemDrop.ItemData.ItemType.Bow, bowList);

                if (bowList.Count == 0)
                {
                    if (ArrowSelection.Value)
                    {
                        MessageHud.instance.ShowMessage(MessageHud.MessageType.Center, "There's no bow in your inventory!");
                    }
                }
                else if (bowList.Count == 1)
                {
                    Player.m_localPlayer.EquipItem(bowList[0]);
                    ShowArrowEquipped();
                }

                // Always false, even after equipping a lone bow, so no arrow switch happens on the
                // same key press. With two or more bows, none is equipped.
                return false;
            }

            // count the different arrow stacks to see if player has enough
            switch (CountArrowStacks())
            {
                case 0:
                    if (ArrowSelection.Value)
                    {
                        MessageHud.instance.ShowMessage(MessageHud.MessageType.Center, "There's no arrow in your inventory!");
                    }

                    return false;
                
                case 1:
                    if (ArrowSelection.Value)
                    {
                        MessageHud.instance.ShowMessage(MessageHud.MessageType.Center, "You only have one type of arrow in your inventory!");
                    }

                    return false;
            }
            
            return true;
        }

        /// <summary>
        /// Shows the name of the equipped arrow in middle of screen.
        /// </summary>
        private void ShowArrowEquipped()
        {
            if (ArrowSelection.Value)
            {
                MessageHud.instance.ShowMessage(MessageHud.MessageType.Center, vPlayer.GetAmmoItem()?.m_shared.m_name + " equipped!");
            }
        }

        /// <summary>
        /// Counts the different arrow stacks the player has in inventory.
        /// </summary>
        private int CountArrowStacks()
        {
            int index = 0;

            List<string> ammoNames = new List<string>();

            // count how many arrow stacks player has
            foreach (ItemDrop.ItemData item in vPlayer.GetInventory().GetAllItems())
            {
                // Counts distinct names of the Ammo items that fit the current weapon.
                // Consumable items are not counted here, although they can be cycled to.
                if (item.m_shared.m_itemType == ItemDrop.ItemData.ItemType.Ammo &&
                    item.m_shared.m_ammoType == vPlayer.GetCurrentWeapon().m_shared.m_ammoType)
                {
                    if (!ammoNames.Contains(item.m_shared.m_name))
                    {
                        ammoNames.Add(item.m_shared.m_name);
                        // Always equal to ammoNames.Count.
                        index += 1;
                    }
                }
            }

            return index;
        }

        /// <summary>
        /// Calculates the next arrow to be equipped and returns it.
        /// </summary>
        public ItemDrop.ItemData EquipNextArrow()
        {
            // Current arrow bow and index in startIndex
            ItemDrop.ItemData currentWeapon = vPlayer.GetCurrentWeapon();
            ItemDrop.ItemData currentAmmoItem = vPlayer.GetAmmoItem();

            // no arrow equipped so we use first one
            if (currentAmmoItem == null)
            {
                // this is how ammo is handled by game
                return vPlayer.GetInventory().GetAmmoItem(currentWeapon.m_shared.m_ammoType);
            }
            else
            {
                // The current ammo's slot is the reference point. Stacks in the same slot or
                // earlier count after the last slot, so the cycle wraps to them.
                int currentArrowIndex = CalculateArrows(vPlayer.GetAmmoItem());
                int indexer = -1; // distance between arrow stacks
                ItemDrop.ItemData returnValue = null;

                // parse all items in inventory to see all arrow stacks available
                foreach (ItemDrop.ItemData item in vPlayer.GetInventory().GetAllItems().Where(
                    p => (p.m_shared.m_itemType == ItemDrop.ItemData.ItemType.Ammo ||
                    p.m_shared.m_itemType == ItemDrop.ItemData.ItemType.Consumable) &&
                    p.m_shared.m_ammoType == currentWeapon.m_shared.m_ammoType))
                {
                    // every stack of another arrow type is a candidate
                    if (item.m_shared.m_name != currentAmmoItem.m_shared.m_name)
                    {
                        int index = CalculateArrows(item);
                        if (index <= currentArrowIndex) index += vPlayer.GetInventory().GetWidth() * vPlayer.GetInventory().GetHeight();

                        // Keeps the smallest slot index that is still after the current ammo's
                        // slot. An indexer of -1 means nothing has been found yet, and it is never
                        // -1 again once a stack has been chosen.
                        if (index > currentArrowIndex && indexer == -1)
                        {
                            indexer = index;
                            returnValue = item;
                        }
                        else if (index < indexer && index > currentArrowIndex)
                        {
                            indexer = index;
                            returnValue = item;
                        }
                    }
                }

                // no other arrow type found so use lowest
                if (indexer == -1)
                {
                    // With no stack of another type, cycling goes to the stack the game's own
                    // ammo lookup picks for this ammo type.
                    return vPlayer.GetInventory().GetAmmoItem(currentWeapon.m_shared.m_ammoType);
                }

                return returnValue;
            }
        }

        /// <summary>
        /// Simple helper for getting an index to what stack of arrows 
        /// an arrow stack would be bowType GridPos.
        /// </summary>
        /// <param name="arrows">What stack of arrows we are calculating for.</param>
        public int CalculateArrows(ItemDrop.ItemData arrows)
        {
            // Row-major slot index, so stacks are ordered left to right and then top to bottom.
            // For example, with a width of 8, grid position (3, 2) gives 2 * 8 + 3 = 19.
            return arrows.m_gridPos.y * Player.m_localPlayer.GetInventory().GetWidth() + arrows.m_gridPos.x;
        }

        /// <summary>
        /// Harmony patch for applying velocity and accuracy increases.
        /// </summary>
        [HarmonyPatch(typeof(Attack), "Start")]
        public static class ArrowPatches
        {
            /// <summary>
            /// On player attack performed we check if has bow and if we should apply arrow buffs.
            /// </summary>
            /// <param name="__instance">Reference to Attack.</param>
            /// <param name="character">The player in this context.</param>
            private static void Postfix(ref Attack __instance, ref Humanoid character)
            {
                if (character.IsPlayer())
                {
                    // Runs for every attack a player character starts, with no weapon check here.
                    // Both the normal and the minimum values are scaled so that the range keeps
                    // its proportions.
                    __instance.m_projectileVel *= ArrowVelocityMultiplier.Value;
                    __instance.m_projectileVelMin *= ArrowVelocityMultiplier.Value;

                    // With the default multiplier of 0, both accuracy values become 0.
                    __instance.m_projectileAccuracy *= ArrowAccuracyMultiplier.Value;
                    __instance.m_projectileAccuracyMin *= ArrowAccuracyMultiplier.Value;
                }
            }
        }

        /// <summary>
        /// Harmony patch for manipulating bow draw time.
        /// </summary>
        [HarmonyPatch]
        public static class BowSpeedPatch
        {
            /// <summary>
            /// Runs player attack update to rewrite bow charge time to be faster based on skill.
            /// </summary>
            /// <param name="__instance">Player instance.</param>
            /// <param name="dt">Delta Time param of PlayerAttackInput.</param>
            [HarmonyPrefix]
            [HarmonyPatch(typeof(Player), "PlayerAttackInput")]
            public static bool CharAnimEvent_FixedUpdater(Player __instance, float dt)
            {
                // Only apply change to local player
                if (Player.m_localPlayer == __instance)
                {
                    ItemDrop.ItemData currentWeapon = __instance.GetCurrentWeapon();

                    // attack data
                    if (currentWeapon != null && currentWeapon.m_shared.m_attack.m_bowDraw)
                    {
                        // Standard speed is 2.3, so GetSkillLevel 100 gives us speed of 0.3f which is very fast!
                        currentWeapon.m_shared.m_attack.m_drawDurationMin = 2.3f;
                        float currentSkillLevel = __instance.GetSkillLevel(Skills.SkillType.Bows);
                        // Two hundredths of a second per skill level. For example, skill 50 gives
                        // 1.0, so the draw minimum becomes 1.3; skill 100 gives 2.0, so it becomes
                        // 0.3.
                        float skillLevelMultiplier = (currentSkillLevel * 2) / 100;

                        // The minimum was reset to 2.3 just above, so this subtraction starts from
                        // the same base every frame instead of shrinking the draw time further on
                        // each call.
                        float result = currentWeapon.m_shared.m_attack.m_drawDurationMin - skillLevelMultiplier;
                        currentWeapon.m_shared.m_attack.m_drawDurationMin = result;
                    }
                }

                // allow original function to execute this patches changed values.
                return true;
            }
        }
    }
}
