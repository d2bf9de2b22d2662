/*
 * Scales skill experience for bows and crossbows and reports progress. The prefix multiplies the
 * by-ref factor by the configured multiplier before Skills.RaiseSkill uses it. When experience
 * display is also enabled, the postfix shows the raised skill's level, its accumulator against the
 * next-level requirement, and the percentage reached.
 */
using BowPlugin.BP.Utils;
using HarmonyLib;
using UnityEngine;

namespace BowPlugin.BP.Patches;

[HarmonyPatch]
public static class SkillsPatch
{
    [HarmonyPatch(typeof(Skills), "RaiseSkill")]
    public static class RaiseSkill_Patch
    {
        public static void Prefix(ref Skills __instance, ref Skills.SkillType skillType, ref float factor)
        {
            if (Plugin.enableExpMultiplier.Value != Plugin.Toggle.On)
            {
                return;
            }

            switch (skillType)
            {
                case Skills.SkillType.Bows:
                    // Because factor is passed by ref, the original method applies the scaled
                    // value; other skill types keep their factor.
                    factor *= Plugin.bowExpMultiplier.Value;
                    break;
                case Skills.SkillType.Crossbows:
                    factor *= Plugin.xbowExpMultiplier.Value;
                    break;
            }
        }

        public static void Postfix(Skills __instance, Skills.SkillType skillType, float factor = 1f)
        {
            if (Plugin.enableExpMultiplier.Value != Plugin.Toggle.On || Plugin.displayExpGained.Value != Plugin.Toggle.On)
            {
                return;
            }

            switch (skillType)
            {
                case Skills.SkillType.Bows:
                case Skills.SkillType.Crossbows:
                    // Any exception while building or showing the message is swallowed, so skill
                    // gain is not affected.
                    try
                    {
                        // The message shows while at least one of the two skills is below level
                        // 100.
                        if (__instance.GetSkillLevel(Skills.SkillType.Bows) < 100f || __instance.GetSkillLevel(Skills.SkillType.Crossbows) < 100f)
                        {
                            Skills.Skill skill = __instance.GetSkill(skillType);
                            // This is the percentage toward the next level: an accumulator of 30
                            // with a requirement of 120 gives 30 / 1.2 = 25.
                            float num = skill.m_accumulator / (skill.GetNextLevelRequirement() / 100f);
                            __instance.m_player.Message(MessageHud.MessageType.TopLeft, $"Level {skill.m_level.tFloat(0)} {skill.m_info.m_skill.ToString()} [{skill.m_accumulator.tFloat(2)} / {skill.GetNextLevelRequirement().tFloat(2)}] ({num.tFloat(0)}%)", 0, skill.m_info.m_icon);
                        }
                    }
                    catch
                    {
                        // ignored
                    }

                    break;
            }
        }
    }
}
