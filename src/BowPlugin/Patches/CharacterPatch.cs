/*
 * Rewrites the IL of Character.UpdateStagger so that each float constant 3 it loads becomes 4; all
 * other instructions pass through unchanged.
 */
using System.Collections.Generic;
using UnityEngine;
using HarmonyLib;
using System.Reflection.Emit;

namespace BowPlugin.Patches;

[HarmonyPatch]
public static class CharacterPatch
{
    [HarmonyPatch(typeof(Character), nameof(Character.UpdateStagger))]
    [HarmonyTranspiler]
    static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions)
    {
        foreach (CodeInstruction instruction in instructions)
        {
            if (instruction.Is(OpCodes.Ldc_R4, 3f))
            {
                instruction.operand = 4f;
            }
        }
        return instructions;
    }
}
