/*
 * Harmony prefixes on the game's Attack class. When an attack triggers, the local player's weapon
 * is stored in Plugin.rangeAttackWeapon. Before a projectile burst on attacks flagged both
 * bow-draw and reload, the weapon's previous projectile can be destroyed. When an attack starts
 * for a character carrying the "BowPlugin" status effect, a critical roll may raise the attack's
 * damage multiplier and show a message. Each prefix lets the original method run afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using BowPlugin.BP.Utils;
using HarmonyLib;
using UnityEngine;

namespace BowPlugin.BP.Patches;

[HarmonyPatch]
public static class AttackPatch
{
    [HarmonyPrefix]
    [HarmonyPatch(typeof(Attack), "OnAttackTrigger")]
    public static void OnAttackTrigger_Prefix(Attack __instance)
    {
        // Only the local player's attacks are recorded, so other characters' attacks never
        // overwrite the stored weapon.
        if (__instance.m_character == Player.m_localPlayer)
        {
            Plugin.rangeAttackWeapon = __instance.m_weapon;
        }
    }

    [HarmonyPatch(typeof(Attack), "FireProjectileBurst")]
    [HarmonyPrefix]
    public static bool FireProjectileBurst_Prefix(Attack __instance)
    {
        // Returning true here and at the end lets the game's own burst logic run in every case.
        if (!__instance.m_bowDraw || !__instance.m_requiresReload)
        {
            return true;
        }

        for (int i = 0; i < __instance.m_projectiles; i++)
        {
            if (__instance.m_destroyPreviousProjectile && __instance.m_weapon.m_lastProjectile)
            {
                // The reference is cleared after destroying, so later passes of the loop skip this
                // block.
                ZNetScene.instance.Destroy(__instance.m_weapon.m_lastProjectile);
                __instance.m_weapon.m_lastProjectile = null;
            }

            HitData hitData = new HitData();
            hitData.m_backstabBonus = BPHelper.BackstabBonusMultiplier(__instance.m_weapon.m_shared.m_backstabBonus, __instance.m_character.GetSkillFactor(Skills.SkillType.Sneak));
        }

        return true;
    }

    [HarmonyPrefix]
    [HarmonyPatch(typeof(Attack), "Start")]
    public static void Prefix(Attack __instance, Humanoid character)
    {
        if (__instance == null && !character.IsPlayer() || (!__instance.m_bowDraw && !__instance.m_requiresReload) || !((Character)character).GetSEMan().HaveStatusEffect("BowPlugin"))
        {
            return;
        }

        SE_Critical sE_Critical = ((Character)character).GetSEMan().GetStatusEffect("BowPlugin") as SE_Critical;
        // Next(1, 100) yields 1 to 99, so with a crit chance of 25, rolls of 1 to 25 crit and 26
        // to 99 return early.
        if (!(new System.Random().Next(1, 100) <= sE_Critical.GetCritChance()))
        {
            return;
        }

        // Scales this attack's own multiplier: 1.0 times a bonus of 2 gives 2.0.
        __instance.m_damageMultiplier *= sE_Critical.GetCritBonus();
        var hitPoints = from item in new List<Attack.HitPoint>()
                        let avgPoint = item.avgPoint / (float)item.count
                        select __instance.m_hitPointtype switch
                        {
                            Attack.HitPointType.Average => avgPoint,
                            Attack.HitPointType.First => item.firstPoint,
                            Attack.HitPointType.Closest => item.closestPoint,
                            _ => avgPoint
                        };
        foreach (var avgHitPoint in hitPoints)
        {
            __instance.m_weapon.m_shared.m_hitEffect.Create(avgHitPoint, Quaternion.identity);
            __instance.m_hitEffect.Create(avgHitPoint, Quaternion.identity);
            Object.Instantiate(original: Plugin.FXBowCrit, position: avgHitPoint, rotation: Quaternion.identity);
        }

        character.Message(MessageHud.MessageType.TopLeft, "<color=orange>Critical Hit!</color>");
        Debug.Log("Critical Hit!");
    }
}
