using System.Collections.Generic;
using System.Linq;
using BowPlugin.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace BowPlugin.Functions
{
    /// <summary>
    /// Cycles the local player's equipped ammo for the current weapon, with optional on-screen
    /// messages controlled by the arrow selection setting.
    /// </summary>
    public static class BowFeature
    {
        public static void SwitchArrow()
        {
            Player player = Player.m_localPlayer;
            // Nothing is equipped unless a bow with ammo is held and at least two distinct ammo
            // names are carried.
            if (!CheckIfBowExist()) return;
            
            player.EquipItem(EquipNextArrow());
            ShowArrowEquipped();
        }

        private static bool CheckIfBowExist()
        {
            // Only runs in the scene named "main"; anywhere else the switch is refused.
            if (SceneManager.GetActiveScene().name != "main") return false;
            Player player = Player.m_localPlayer;
            
            // An empty ammo type means the held weapon takes no ammo, so no bow is in hand.
            if (string.IsNullOrEmpty(player.GetCurrentWeapon().m_shared.m_ammoType))
            {
                List<ItemDrop.ItemData> _items = new();

                player.GetInventory().GetAllItems(ItemDrop.ItemData.ItemType.Bow, _items);

                // With two or more bows nothing is equipped and no message is shown, since picking
                // one would be a guess.
                switch (_items.Count)
                {
                    case 0:
                        if (Plugin._arrowSelection.Value == Toggle.On) 
                            player.Message(MessageHud.MessageType.Center, "<size=28>There's no bow in your inventory.</size>");
                        break;
                    case 1:
                        
                        if (Plugin._autoEquipbow.Value == Toggle.On)
                            player.EquipItem(_items[0]);
                        
                        // Runs even when auto-equip is off, so the message then names whatever
                        // ammo was already equipped.
                        ShowArrowEquipped();
                        break;
                }
                
                // Returns false even after auto-equipping, so equipping a bow and switching arrows
                // always take two presses.
                return false;
            }
            
            // Counts distinct names of the ammo that fits the held weapon; bolts do not count for a
            // bow.
            switch (CountArrowStacks())
            {
                case 0:
                    if (Plugin._arrowSelection.Value == Toggle.On) 
                        player.Message(MessageHud.MessageType.Center, "<size=28>There's no arrow in your inventory.</size>");
                    return false;
                case 1:
                    if (Plugin._arrowSelection.Value == Toggle.On) 
                        player.Message(MessageHud.MessageType.Center, "<size=28>You only have one type of arrow.</size>");
                    return false;
            }

            return true;
        }

        private static void ShowArrowEquipped()
        {
            if (Plugin._arrowSelection.Value != Toggle.On) return;
            
            Player player = Player.m_localPlayer;
            // The null-conditional leaves the name blank rather than throwing when no ammo is
            // equipped.
            player.Message(MessageHud.MessageType.Center, "<size=28><color=red>" + player.GetAmmoItem()?.m_shared.m_name + "</color> equipped.</size>");
        }

        /// <summary>
        /// Stacks that share a name count once, so two stacks of one arrow still give 1.
        /// </summary>
        private static int CountArrowStacks()
        {
            int count = 0;
            List<string> _items = new();

            foreach (ItemDrop.ItemData item in Player.m_localPlayer.GetInventory().GetAllItems().Where(item => item.m_shared.m_itemType is ItemDrop.ItemData.ItemType.Ammo
                                                                                                         && item.m_shared.m_ammoType == Player.m_localPlayer.GetCurrentWeapon().m_shared.m_ammoType
                                                                                                         && !_items.Contains(item.m_shared.m_name)))
            {
                _items.Add(item.m_shared.m_name);
                count++;
            }
            
            return count;
        }

        /// <summary>
        /// Picks the matching ammo of another name whose inventory slot comes next after the
        /// current one, wrapping to the first such stack when none follows.
        /// </summary>
        private static ItemDrop.ItemData? EquipNextArrow()
        {
            Player player = Player.m_localPlayer;
            ItemDrop.ItemData? current = player.GetAmmoItem();

            // With no ammo equipped, hands off to the inventory's own choice for this ammo type.
            if (current == null)
                return player.GetInventory().GetAmmoItem(player.GetCurrentWeapon().m_shared.m_ammoType);
            
            int count = CalculateArrows(player.GetAmmoItem());
            int fallback = -1;
            ItemDrop.ItemData? _fallback = null;

            // Consumables are accepted as well as ammo, provided their ammo type matches the
            // weapon's. Every stack of another name is a candidate, whatever its order in the list.
            foreach (ItemDrop.ItemData item in player.GetInventory().GetAllItems().Where(item => (item.m_shared.m_itemType is ItemDrop.ItemData.ItemType.Consumable or ItemDrop.ItemData.ItemType.Ammo)
                                                                                                 && item.m_shared.m_ammoType == player.GetCurrentWeapon().m_shared.m_ammoType
                                                                                                 && item.m_shared.m_name != current.m_shared.m_name))
            {
                int m_arrows = CalculateArrows(item);
                // A slot at or before the current one counts after the last slot, so the cycle
                // wraps to the first such stack.
                if (m_arrows <= count) m_arrows += player.GetInventory().GetWidth() * player.GetInventory().GetHeight();
                
                // Keeps the lowest slot index above the current one; in an 8-wide grid, slot (2,1)
                // gives 1*8+2 = 10.
                if (m_arrows > count && fallback == -1)
                {
                    fallback = m_arrows;
                    _fallback = item;
                }
                else if (m_arrows < fallback && m_arrows > count)
                {
                    fallback = m_arrows;
                    _fallback = item;
                }
            }
            
            // Only when no other name is carried does the inventory's default ammo for this type
            // come back.
            return fallback == -1 ? player.GetInventory().GetAmmoItem(player.GetCurrentWeapon().m_shared.m_ammoType) : _fallback;
        }

        /// <summary>
        /// Turns a grid position into a row-major slot index; it assumes the item is not null.
        /// </summary>
        private static int CalculateArrows(ItemDrop.ItemData? item)
        {
            return item.m_gridPos.y * Player.m_localPlayer.GetInventory().GetWidth() + item.m_gridPos.x;
        }

    }
}
