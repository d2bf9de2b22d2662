/*
 * Rewrites Character.UpdateStagger's IL so every float constant 3 loaded with ldc.r4 becomes 4,
 * leaving all other instructions as they are.
 */
using System.Collections.Generic;
using System.Reflection.Emit;
using HarmonyLib;

namespace BowPlugin.BP.Patches;

[HarmonyPatch]
public static class CharacterPatch
{
    [HarmonyPatch(typeof(Character), "UpdateStagger")]
    [HarmonyTranspiler]
    private static IEnumerable<CodeInstruction> UpdateStaggerTranspiler(IEnumerable<CodeInstruction> instructions)
    {
        foreach (CodeInstruction instruction in instructions)
        {
            // The operand is changed on the instruction objects themselves, and the same sequence
            // is returned.
            if (instruction.opcode == OpCodes.Ldc_R4 && (float)instruction.operand == 3f)
            {
                instruction.operand = 4f;
            }
        }

        return instructions;
    }
}
