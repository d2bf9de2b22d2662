/*
 * Holds a critical-hit chance and damage multiplier for bow and crossbow attacks and keeps the
 * effect's tooltip text matched to them. Awake names the effect and builds a first tooltip, and
 * each setter stores its value and rebuilds the whole tooltip from both fields, so the text stays
 * right whichever setter runs last.
 */
using UnityEngine;

namespace BowPlugin.Functions
{
    public class SE_Critical : StatusEffect
    {
        public float m_critChance;
        public float m_critBonus;

        public void Awake()
        {
            m_name = "BowPlugin";
            name = m_name;
            // Both numbers are floored for display, so a chance of 12.7 shows as 12% and a bonus
            // of 1.9 shows as 1x.
            m_tooltip = $"<color=orange>{Mathf.FloorToInt(m_critChance)}%</color> chance to get a <color=red>Critical Hit</color> using <color=orange>Bows</color> and <color=orange>Crossbow</color> Weapons." +
                        $"\nIncrease damage by <color=orange>{Mathf.FloorToInt(m_critBonus)}x</color>";
        }

        public void SetCritChance(float bonus)
        {
            this.m_critChance = bonus;
            this.m_tooltip = $"<color=orange>{Mathf.FloorToInt(m_critChance)}%</color> chance to get a <color=red>Critical Hit</color> using <color=orange>Bows</color> and <color=orange>Crossbow</color> Weapons." +
                        $"\nIncrease damage by <color=orange>{Mathf.FloorToInt(m_critBonus)}x</color>";
        }

        public float GetCritChance()
        {
            return this.m_critChance;
        }

        public void SetCritBonus(float bonus)
        {
            this.m_critBonus = bonus;
            this.m_tooltip = $"<color=orange>{Mathf.FloorToInt(m_critChance)}%</color> chance to get a <color=red>Critical Hit</color> using <color=orange>Bows</color> and <color=orange>Crossbow</color> Weapons." +
                        $"\nIncrease damage by <color=orange>{Mathf.FloorToInt(m_critBonus)}x</color>";
        }

        public float GetCritBonus()
        {
            return this.m_critBonus;
        }
    }
}
