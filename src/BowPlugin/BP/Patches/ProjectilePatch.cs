using HarmonyLib;
using UnityEngine;

namespace BowPlugin.BP.Patches;

[HarmonyPatch]
public static class ProjectilePatch
{
    [HarmonyPatch(typeof(Projectile), nameof(Projectile.OnHit))]
    [HarmonyPrefix]
    public static void OnHit_Prefix(Projectile __instance, Collider collider, Vector3 hitPoint, bool water)
    {
        // Uses the last weapon the local player held, not the projectile's own weapon.
        if (Plugin.rangeAttackWeapon == null) return;
        if (!Plugin.rangeAttackWeapon.m_shared.m_attack.m_bowDraw &&
            !Plugin.rangeAttackWeapon.m_shared.m_attack.m_requiresReload) return;
        var gameObject = collider ? Projectile.FindHitObject(collider) : null;
        var destructible = gameObject ? gameObject.GetComponent<IDestructible>() : null;
        var hitAnything = false;
        // Mirrors the game's hit detection, so the sneak award applies only when the projectile
        // would really register a hit. A hit on an invalid target returns early. The game's own
        // OnHit deals the area damage after this prefix, so an area hit only checks the target.
        if (__instance.m_aoe > 0f)
        {
            hitAnything = destructible != null && __instance.IsValidTarget(destructible);
        }
        else if (destructible != null)
        {
            if (!__instance.IsValidTarget(destructible))
                return;
            hitAnything = true;
        }

        var character = destructible as Character;
        // Awards 3 Sneak when a player's projectile with a backstab bonus above 1 hits an
        // unalerted AI character that has not been backstabbed in the last 300 s.
        if ((bool)character && (bool)__instance.m_owner && hitAnything && __instance.m_owner.IsPlayer() &&
            !(__instance.m_backstabBonus <= 1f) && (bool)character.m_baseAI && !character.m_baseAI.IsAlerted() &&
            Time.time - character.m_backstabTime > 300f)
            __instance.m_owner.RaiseSkill(Skills.SkillType.Sneak, 3f);
    }
}
