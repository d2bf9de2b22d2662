/*
 * A status effect named "BowPlugin" that stores a critical-hit chance and a damage bonus. The
 * attack-start patch looks it up by that name, rolls against GetCritChance and multiplies damage
 * by GetCritBonus. Each setter rebuilds the tooltip from both current values.
 */
using UnityEngine;

namespace BowPlugin.BP.Utils;

internal class SE_Critical : StatusEffect
{
    public float m_critChance;

    public float m_critBonus;

    public void Awake()
    {
        m_name = "BowPlugin";
        name = "BowPlugin";
        // Values are floored for display, so a chance of 12.7 shows as 12% and a bonus of 1.5
        // shows as 1x.
        m_tooltip = $"<color=orange>{Mathf.FloorToInt(m_critChance)}%</color> chance to get a <color=magenta>Critical Hit</color> using <color=orange>Bows</color> and <color=orange>Crossbow</color> Weapons." + $"\nIncrease damage by <color=orange>{Mathf.FloorToInt(m_critBonus)}x</color>.";
    }

    public void SetCritChance(float bonus)
    {
        m_critChance = bonus;
        m_tooltip = $"<color=orange>{Mathf.FloorToInt(m_critChance)}%</color> chance to get a <color=magenta>Critical Hit</color> using <color=orange>Bows</color> and <color=orange>Crossbow</color> Weapons." + $"\nIncrease damage by <color=orange>{Mathf.FloorToInt(m_critBonus)}x</color>.";
    }

    public float GetCritChance()
    {
        return m_critChance;
    }

    public void SetCritBonus(float bonus)
    {
        m_critBonus = bonus;
        m_tooltip = $"<color=orange>{Mathf.FloorToInt(m_critChance)}%</color> chance to get a <color=magenta>Critical Hit</color> using <color=orange>Bows</color> and <color=orange>Crossbow</color> Weapons." + $"\nIncrease damage by <color=orange>{Mathf.FloorToInt(m_critBonus)}x</color>.";
    }

    public float GetCritBonus()
    {
        return m_critBonus;
    }
}
