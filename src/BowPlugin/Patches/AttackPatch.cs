/*
 * Adjusts the player's bow and crossbow attacks through Harmony patches on Attack. The Start
 * prefix looks up an SE_Critical status effect by the name "BowPlugin", rolls a critical hit
 * against it and scales the attack's damage multiplier. The Start postfix scales projectile
 * velocity and accuracy by configured multipliers and sets the launch angle. It also subscribes
 * handlers so that later setting changes reach the most recent tuned attack. The
 * FireProjectileBurst prefix clears a previous projectile when the attack asks for it and returns
 * true on every path, so the original method always runs.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using BowPlugin.Utils;
using BowPlugin.Functions;
using HarmonyLib;
using UnityEngine;

namespace BowPlugin.Patches;

[HarmonyPatch]
public static class AttackPatch
{
    /// <summary>
    /// The handlers the last tuned attack added to each setting. Each is removed before the next
    /// attack adds its own, so only the latest attack follows a setting change.
    /// </summary>
    private static EventHandler _velocityChanged, _accuracyChanged, _bowLaunchAngleChanged, _xbowLaunchAngleChanged;

    [HarmonyPrefix]
    [HarmonyPatch(typeof(Attack))]
    [HarmonyPatch(nameof(Attack.FireProjectileBurst))]
    public static bool FireProjectileBurst_Prefix(Attack __instance)
    {
        // Attacks that are not both drawn and reloaded leave at once. Both exits return true, so
        // the original FireProjectileBurst runs either way.
        if (!__instance.m_bowDraw || !__instance.m_requiresReload)
        {
            return true;
        }
        // One pass per projectile in the burst. When the attack destroys its previous projectile,
        // the weapon's last projectile is removed through ZNetScene and the reference is cleared,
        // so later passes skip it.
        for (int i = 0; i < __instance.m_projectiles; i++)
        {
            if (__instance.m_destroyPreviousProjectile && __instance.m_weapon.m_lastProjectile)
            {
                ZNetScene.instance.Destroy(__instance.m_weapon.m_lastProjectile);
                __instance.m_weapon.m_lastProjectile = null;
            }

            var hitData = new HitData();
            hitData.m_backstabBonus = Helper.BackstabBonusMultiplier(__instance.m_weapon.m_shared.m_backstabBonus, __instance.m_character.GetSkillFactor((Skills.SkillType)101));
        }

        return true; // Continue with the original method.
    }
    
    [HarmonyPrefix]
    [HarmonyPatch(typeof(Attack))]
    [HarmonyPatch(nameof(Attack.Start))]
    public static void AttackStart_Prefix(Attack __instance, Humanoid character)
    {
        if (__instance == null && !character.IsPlayer())
        {
            return;
        }

        // Only the local player, or a character whose name is "Human", goes past this point.
        if (character.m_name != "Human" && character != Player.m_localPlayer)
        {
            return;
        }

        // The crit path needs a bow or crossbow attack, the "BowPlugin" status effect on the
        // character and an SE_Critical behind its hash. Next(1, 100) returns 1 to 99, so a crit
        // chance of 25 lets 25 of those 99 values through.
        if ((__instance.m_bowDraw || __instance.m_requiresReload) && character.GetSEMan().HaveStatusEffect("BowPlugin") && character.GetSEMan().GetStatusEffect("BowPlugin".GetStableHashCode()) is SE_Critical SE_Critical && new System.Random().Next(1, 100) <= SE_Critical.GetCritChance())
        {
            // This multiplies rather than sets: a multiplier of 1 with a crit bonus of 1.5 becomes
            // 1.5. The change is held on this Attack only.
            __instance.m_damageMultiplier *= SE_Critical.GetCritBonus();

            foreach (var vector in
                     new List<Attack.HitPoint>().Select(item => new
                     {
                         item,
                         var = item.go
                     }).Select(a => new
                     {
                         a,
                         vector = a.item.avgPoint / a.item.count
                     }).Select(a =>
                     {
                         return __instance.m_hitPointtype switch
                         {
                             Attack.HitPointType.Average => a.vector,
                             Attack.HitPointType.First => a.a.item.firstPoint,
                             Attack.HitPointType.Closest => a.a.item.closestPoint,
                             _ => a.vector
                         };
                     }))
            {
                __instance.m_weapon.m_shared.m_hitEffect.Create(vector, Quaternion.identity, null);
                __instance.m_hitEffect.Create(vector, Quaternion.identity, null);
                UnityEngine.Object.Instantiate(PrefabSetup._fxBowCrit, vector, Quaternion.identity);
            }

            // Shows the hit text in the top-left message area of the character who rolled it.
            character.Message(MessageHud.MessageType.TopLeft, "<color=orange>Critical Hit!</color>");
            Debug.Log("Critical Hit!");
        }
    }


    [HarmonyPatch(typeof(Attack), nameof(Attack.Start))]
    [HarmonyPostfix]
    public static void AttackStart_Postfix(Attack __instance)
    {
        // Only attacks whose character is a Player go on; the pattern also rejects a null
        // instance.
        if (__instance is not { m_character: Player player })
        {
            return;
        }

        if (player.m_name != "Human" && player != Player.m_localPlayer)
        {
            return;
        }

        var ammoItem = player.GetAmmoItem();
        // Ammo whose name contains "bait", in any letter case, leaves the attack unchanged.
        if (ammoItem != null && ammoItem.m_shared.m_name.ToLower().Contains("bait"))
        {
            return;
        }

        // A missing weapon, or one trained by a skill other than Bows or Crossbows, leaves the
        // attack unchanged.
        var isInvalidWeapon = player.GetCurrentWeapon() == null
                              || player.GetCurrentWeapon().m_shared.m_skillType != Skills.SkillType.Bows
                              && player.GetCurrentWeapon().m_shared.m_skillType != Skills.SkillType.Crossbows;
        if (isInvalidWeapon)
        {
            return;
        }
        
        // The multipliers scale this attack's starting values, so a velocity of 60 with a
        // multiplier of 1.5 becomes 90, and a later change of the setting scales 60 again.
        var (velocity, velocityMin) = (__instance.m_projectileVel, __instance.m_projectileVelMin);
        Plugin._velocityMultiplier.SettingChanged -= _velocityChanged;
        // Assigning inside += stores the exact delegate in the field, so the next attack's -= can
        // remove it. The closure keeps this Attack and its saved base values.
        Plugin._velocityMultiplier.SettingChanged += _velocityChanged = delegate (object _, EventArgs _) { __instance.m_projectileVel = velocity * Plugin._velocityMultiplier.Value; __instance.m_projectileVelMin = velocityMin * Plugin._velocityMultiplier.Value; };;
        __instance.m_projectileVel *= Plugin._velocityMultiplier.Value;
        __instance.m_projectileVelMin *= Plugin._velocityMultiplier.Value;
        
        // Accuracy follows the same steps as velocity: save the base values, swap the old handler
        // for a new one, then apply the current multiplier once.
        var (accuracy, accuracyMin) = (__instance.m_projectileAccuracy, __instance.m_projectileAccuracyMin);
        Plugin._accuracyMultiplier.SettingChanged -= _accuracyChanged;
        Plugin._accuracyMultiplier.SettingChanged += _accuracyChanged = delegate (object _, EventArgs _) { __instance.m_projectileAccuracy = accuracy * Plugin._accuracyMultiplier.Value; __instance.m_projectileAccuracyMin = accuracyMin * Plugin._accuracyMultiplier.Value; } ;
        __instance.m_projectileAccuracy *= Plugin._accuracyMultiplier.Value;
        __instance.m_projectileAccuracyMin *= Plugin._accuracyMultiplier.Value;
        
        // The launch angle is replaced by the configured value rather than scaled. Only the
        // setting for the weapon's own skill is tied to this attack.
        if (player.GetCurrentWeapon().m_shared.m_skillType == Skills.SkillType.Bows)
        {
            Plugin._bowLaunchAngle.SettingChanged -= _bowLaunchAngleChanged;
            Plugin._bowLaunchAngle.SettingChanged += _bowLaunchAngleChanged = delegate (object _, EventArgs _) { __instance.m_launchAngle = Plugin._bowLaunchAngle.Value; };;
            __instance.m_launchAngle = Plugin._bowLaunchAngle.Value;
        }
        else if (player.GetCurrentWeapon().m_shared.m_skillType == Skills.SkillType.Crossbows)
        {
            Plugin._xbowLaunchAngle.SettingChanged -= _xbowLaunchAngleChanged;
            Plugin._xbowLaunchAngle.SettingChanged += _xbowLaunchAngleChanged = delegate (object _, EventArgs _) { __instance.m_launchAngle = Plugin._xbowLaunchAngle.Value; };;
            __instance.m_launchAngle = Plugin._xbowLaunchAngle.Value;
        }
    }
}
