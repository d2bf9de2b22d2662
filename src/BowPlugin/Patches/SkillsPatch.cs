/*
 * Scales Bows and Crossbows experience by the configured multipliers before Skills.RaiseSkill
 * runs. Afterwards it can post a top-left message with the raised skill's level, progress and
 * percentage. Neither part does anything unless the experience multiplier toggle is on, and the
 * message also needs its own display toggle.
 */
using BowPlugin.Utils;
using HarmonyLib;
using UnityEngine;


namespace BowPlugin.Patches;

[HarmonyPatch]
public static class SkillsPatch
{
    [HarmonyPatch(typeof(Skills), nameof(Skills.RaiseSkill))]
    public static class RaiseSkillPatch
    {
        public static void Prefix(ref Skills.SkillType skillType, ref float factor)
        {
            if (Plugin._enableExpMultiplier.Value != Toggle.On)
                return;

            switch (skillType)
            {
                case Skills.SkillType.Bows:
                    // factor is passed by ref, so the raise uses the scaled value; a factor of 1
                    // with a multiplier of 2 raises by 2.
                    factor *= Plugin._bowExpMultiplier.Value;
                    break;
                case Skills.SkillType.Crossbows:
                    factor *= Plugin._xbowExpMultiplier.Value;
                    break;
            }
        }

        public static void Postfix(Skills __instance, Skills.SkillType skillType)
        {
            if (Plugin._enableExpMultiplier.Value != Toggle.On || Plugin._displayExpGained.Value != Toggle.On)
                return;

            switch (skillType)
            {
                case Skills.SkillType.Bows:
                case Skills.SkillType.Crossbows:
                    try
                    {
                        // Once both skills are at level 100 or more, no message is shown for
                        // either of them.
                        if (__instance.GetSkillLevel(Skills.SkillType.Bows) >= 100f &&
                            __instance.GetSkillLevel(Skills.SkillType.Crossbows) >= 100f)
                            return;

                        var skill = __instance.GetSkill(skillType);

                        // The percentage is the accumulator divided by a hundredth of the next
                        // requirement, so 15 of 60 gives 25.
                        var expDisplayFloat = skill.m_accumulator / (skill.GetNextLevelRequirement() / 100f);

                        __instance.m_player.Message(MessageHud.MessageType.TopLeft, string.Format(
                            "Level {0} {1} [{2}/{3}] ({4}%)",
                            Helper.tFloat(skill.m_level, 0), skill.m_info.m_skill.ToString(),
                            Helper.tFloat(skill.m_accumulator, 2), Helper.tFloat(skill.GetNextLevelRequirement(), 2),
                            Helper.tFloat(expDisplayFloat, 0)), 0, skill.m_info.m_icon);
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
