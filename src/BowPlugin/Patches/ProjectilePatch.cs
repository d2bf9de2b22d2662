using BowPlugin.Utils;
using HarmonyLib;
using UnityEngine;

namespace BowPlugin.Patches;

[HarmonyPatch]
public static class ProjectilePatch
{
    [HarmonyPrefix]
    [HarmonyPatch(typeof(Projectile), nameof(Projectile.OnHit))]
    public static void ProjectileOnHit_Prefix(Projectile __instance, Collider collider, Vector3 hitPoint, bool water)
    {
        if (!Player.m_localPlayer) return;

        var currentWeapon = Player.m_localPlayer.GetCurrentWeapon();

        if (currentWeapon == null)
            return;
        if (!Player.m_localPlayer)
            return;
        // Only a local weapon that draws or needs a reload (a bow or a crossbow) gets past here.
        if (!currentWeapon.m_shared.m_attack.m_bowDraw && !currentWeapon.m_shared.m_attack.m_requiresReload)
            return;


        var hitObject = collider ? Projectile.FindHitObject(collider) : null;
        var destructible = hitObject ? hitObject.GetComponent<IDestructible>() : null;
        var didDamage = false;
        // The game's own OnHit deals the area damage after this prefix, so an area hit only
        // checks the target here; dealing it here as well would hit every target twice.
        if (__instance.m_aoe > 0f)
            didDamage = destructible != null && __instance.IsValidTarget(destructible);
        else if (destructible != null)
        {
            // Invalid targets return before any Sneak gain.
            if (!__instance.IsValidTarget(destructible))
            {
                return;
            }

            didDamage = true;
        }

        var character = destructible as Character;
        // Grants 3 Sneak when a player-owned projectile with a backstab bonus above 1 damages an
        // unalerted character whose last backstab was over 300 seconds ago.
        if (character && __instance.m_owner && didDamage && __instance.m_owner.IsPlayer() &&
            __instance.m_backstabBonus > 1f && character.m_baseAI != null && !character.m_baseAI.IsAlerted() &&
            Time.time - character.m_backstabTime > 300f)
        {
            __instance.m_owner.RaiseSkill(Skills.SkillType.Sneak, 3f);
        }
    }
}
