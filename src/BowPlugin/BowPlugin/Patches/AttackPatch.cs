/*
 * Harmony patches on Attack that store the local player's weapon when an attack triggers, do
 * per-projectile work before the game fires a burst, and scale projectile velocity and accuracy by
 * config multipliers when a player's attack starts. The scaling keeps the attack's starting values
 * in closures hooked to each setting's SettingChanged event. The two handler fields are shared, so
 * only one attack at a time stays hooked.
 */
using BepInEx.Logging;
using HarmonyLib;
using UnityEngine;
using BowPlugin.BowPlugin.Utils;

using static BowPlugin.BowPlugin.Utils.BowPluginHelper;

namespace BowPlugin.BowPlugin.Patches
{
    [HarmonyPatch(typeof(Attack))]
    public static class AttackPatch
    {
        /// <summary>
        /// The handlers the last scaled attack added; each is removed before the next attack adds
        /// its own, so only the latest attack follows a setting change.
        /// </summary>
        private static System.EventHandler _velocityChanged, _accuracyChanged;

        /// <summary>
        /// Prefix, so the weapon is stored before the game's own trigger logic runs; attacks by any
        /// other character leave the shared field unchanged.
        /// </summary>
        [HarmonyPrefix]
        [HarmonyPatch("OnAttackTrigger")]
        public static void OnAttackTrigger_Patch(Attack __instance)
        {
            if (__instance.m_character == Player.m_localPlayer)
            {
                _playerAttackWeapon = __instance.m_weapon;
            }
        }

        [HarmonyPatch("FireProjectileBurst")]
        [HarmonyPrefix]
        public static bool FireProjectileBurst_Patch(Attack __instance)
        {
            for (int i = 0; i < __instance.m_projectiles; i++)
            {
                // When the attack replaces its previous projectile, the weapon's last projectile
                // is destroyed through the network scene and the reference cleared, so later
                // passes of the loop find nothing to destroy.
                if (__instance.m_destroyPreviousProjectile && __instance.m_weapon.m_lastProjectile)
                {
                    ZNetScene.instance.Destroy(__instance.m_weapon.m_lastProjectile);
                    __instance.m_weapon.m_lastProjectile = null;
                }

                HitData hitData = new HitData();
                hitData.m_backstabBonus = BowPluginHelper.BackstabBonusMultiplier(__instance.m_weapon.m_shared.m_backstabBonus, __instance.m_character.GetSkillFactor(Skills.SkillType.Sneak));
                hitData.m_statusEffect += AttackToCode(__instance);

            }
            // Returning true lets the game's own FireProjectileBurst run after this prefix.
            return true;
        }

        [HarmonyPatch("Start")]
        [HarmonyPostfix]
        public static void AttackStart_Patch(Attack __instance, ref Humanoid character)
        {
            // Ammo is read from the character; with no ammo item the name check is skipped and
            // scaling goes ahead.
            ItemDrop.ItemData ammoItem = character.GetAmmoItem();
            if (ammoItem != null && ammoItem.m_shared.m_name.Contains("bait"))
            {
                // Prevent bait attack from being effected
            }
            else if (__instance != null && character.IsPlayer())
            {
                // Each Start replaces the previous attack's handler, and the handler scales the
                // values this attack started with, so a changed setting applies once.
                var (velocity, velocityMin) = (__instance.m_projectileVel, __instance.m_projectileVelMin);
                // Removing first keeps a single velocity handler; removing the still-null field
                // before the first attack does nothing.
                BowPluginPlugin.velocityMultiplier.SettingChanged -= _velocityChanged;
                BowPluginPlugin.velocityMultiplier.SettingChanged += _velocityChanged = delegate (object a, System.EventArgs c)
                {
                    __instance.m_projectileVel = velocity * BowPluginPlugin.velocityMultiplier.Value;
                    __instance.m_projectileVelMin = velocityMin * BowPluginPlugin.velocityMultiplier.Value;
                };
                // Example: a base velocity of 60 with multiplier 5 becomes 300 here; if the
                // setting later changes to 2, the handler sets 60 × 2 = 120, not 300 × 2.
                __instance.m_projectileVel *= BowPluginPlugin.velocityMultiplier.Value;
                __instance.m_projectileVelMin *= BowPluginPlugin.velocityMultiplier.Value;

                var (accuracy, accuracyMin) = (__instance.m_projectileAccuracy, __instance.m_projectileAccuracyMin);
                BowPluginPlugin.accuracyMultiplier.SettingChanged -= _accuracyChanged;
                BowPluginPlugin.accuracyMultiplier.SettingChanged += _accuracyChanged = delegate (object a, System.EventArgs c)
                {
                    __instance.m_projectileAccuracy = accuracy * BowPluginPlugin.accuracyMultiplier.Value;
                    __instance.m_projectileAccuracyMin = accuracyMin * BowPluginPlugin.accuracyMultiplier.Value;
                };
                // With the default accuracy multiplier of 0, both accuracy values become 0.
                __instance.m_projectileAccuracy *= BowPluginPlugin.accuracyMultiplier.Value;
                __instance.m_projectileAccuracyMin *= BowPluginPlugin.accuracyMultiplier.Value;
            }
        }
    }
}
