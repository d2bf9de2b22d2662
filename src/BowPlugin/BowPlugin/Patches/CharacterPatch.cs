/*
 * Harmony patches on Character that read the weapon tag carried in an incoming hit and boost
 * damage on targets that are staggering or mid-attack, and that raise one constant in stagger
 * updates.
 */
using BepInEx.Logging;
using HarmonyLib;
using System.Collections.Generic;
using System.Reflection.Emit;
using UnityEngine;
using BowPlugin.BowPlugin.Utils;
using static BowPlugin.BowPlugin.Utils.BowPluginHelper;

namespace BowPlugin.BowPlugin.Patches
{
    [HarmonyPatch(typeof(Character))]
    public static class CharacterPatch
    {
        [HarmonyPrefix]
        [HarmonyPatch(nameof(Character.RPC_Damage))]
        public static void RPC_Damage_Patch(Character __instance, ref HitData hit)
        {
            string[] attackCode = BowPluginHelper.GetAttackCode(hit);

            // A hit with no tag, or with non-numeric parts, passes through unmodified.
            if (attackCode == null || !int.TryParse(attackCode[0], out int weaponType) || !int.TryParse(attackCode[1], out int attackType)) return;

            // The tag is stripped unless the target is blocking a blockable hit, in which case it
            // stays in m_statusEffect.
            if (!(__instance.IsBlocking() && hit.m_blockable))
            {
                BowPluginHelper.RemoveAttackCode(ref hit, attackCode[0], attackCode[1]);
            }

            if (__instance.IsStaggering())
            {
                // Example: a bow (110) with Critical Multiplier 3 applies 1.5; the default 2
                // applies 1.
                hit.ApplyModifier(BowPluginHelper.GetCriticalMultiplier(weaponType));
            }
            else if (__instance.InAttack() && hit.m_damage.m_pierce > 0)
            {
                // Reached only for targets that are not staggering.
                hit.m_damage.m_pierce *= 1.4f;
                __instance.m_backstabHitEffects.Create(hit.m_point, Quaternion.identity, __instance.transform);
            }
        }

        [HarmonyTranspiler]
        [HarmonyPatch(nameof(Character.UpdateStagger))]
        private static IEnumerable<CodeInstruction> UpdateStaggerTranspiler(IEnumerable<CodeInstruction> instructions)
        {
            foreach (CodeInstruction instruction in instructions)
            {
                // Every float constant 3 loaded in UpdateStagger becomes 4; other instructions
                // pass through unchanged.
                if (instruction.Is(OpCodes.Ldc_R4, 3f))
                {
                    instruction.operand = 4f;
                }
            }
            return instructions;
        }
    }
}
