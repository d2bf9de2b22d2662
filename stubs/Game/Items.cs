// Stand-in for the game (its items, attacks, status effects and recipes), not the game: the
// fields and methods the plug-in names, all public as in a publicized game assembly, with plain
// working bodies. Patch targets are NoInlining so Harmony's patches are never bypassed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

public static class StringExtensionMethods
{
    /// <summary>A hash that is the same in every run (FNV-1a over the characters).</summary>
    public static int GetStableHashCode(this string str)
    {
        // The game's own string hash is not FNV-1a, so a name hashes to a different number here
        // than in the game; only hashes computed by this method match each other.
        unchecked
        {
            var hash = (int)2166136261;
            foreach (var c in str) hash = (hash ^ c) * 16777619;
            return hash;
        }
    }
}

[Serializable]
public struct Vector2i
{
    public int x, y;

    public Vector2i(int x, int y)
    {
        this.x = x;
        this.y = y;
    }
}

public class ItemDrop : MonoBehaviour
{
    public ItemData m_itemData = new ItemData();

    /// <summary>A dropped item wakes; the stand-in has nothing more to set up.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
    }

    [Serializable]
    public class ItemData
    {
        public SharedData m_shared = new SharedData();
        public Vector2i m_gridPos;
        public GameObject m_lastProjectile;

        public ItemData Clone() => (ItemData)MemberwiseClone();

        public float GetWeaponLoadingTime() => m_shared.m_attack.m_requiresReload ? m_shared.m_attack.m_reloadTime : 1f;

        /// <summary>The item's tooltip: description, then one line a stat.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetTooltip(ItemData item, int qualityLevel, bool crafting, float worldLevel)
        {
            var text = new StringBuilder(item.m_shared.m_description);
            var damages = item.m_shared.m_damages;
            if (damages.m_pierce > 0f) text.Append($"\n$inventory_pierce: <color=orange>{damages.m_pierce}</color>");
            if (damages.m_fire > 0f) text.Append($"\n$inventory_fire: <color=orange>{damages.m_fire}</color>");
            if (damages.m_lightning > 0f) text.Append($"\n$inventory_lightning: <color=orange>{damages.m_lightning}</color>");
            if (item.m_shared.m_itemType is ItemType.Bow or ItemType.OneHandedWeapon)
            {
                text.Append($"\n$item_knockback: <color=orange>{item.m_shared.m_attackForce}</color>");
                text.Append($"\n$item_backstab: <color=orange>{item.m_shared.m_backstabBonus}x</color>");
            }
            text.Append($"\n$item_quality: <color=orange>{qualityLevel}</color>");
            return text.ToString();
        }

        public enum ItemType
        {
            Material,
            Consumable,
            OneHandedWeapon,
            Bow,
            Ammo
        }

        [Serializable]
        public class SharedData
        {
            public string m_name = "";
            public string m_description = "";
            public ItemType m_itemType = ItemType.Material;
            public Skills.SkillType m_skillType;
            public string m_ammoType = "";
            public Attack m_attack = new Attack();
            public HitData.DamageTypes m_damages;
            public float m_attackForce;
            public float m_backstabBonus = 1f;
            public StatusEffect m_equipStatusEffect;
            public EffectList m_hitEffect = new EffectList();
        }
    }
}

public class HitData
{
    public float m_backstabBonus = 1f;

    [Serializable]
    public struct DamageTypes
    {
        public float m_pierce, m_fire, m_lightning;
    }
}

[Serializable]
public class EffectList
{
    public GameObject[] m_effectPrefabs = new GameObject[0];

    public GameObject[] Create(Vector3 basePos, Quaternion baseRot, Transform baseParent = null, float scale = 1f) =>
        m_effectPrefabs.Where(p => p).Select(p => Object.Instantiate(p, basePos, baseRot)).ToArray();
}

[Serializable]
public class Attack
{
    public Humanoid m_character;
    public ItemDrop.ItemData m_weapon;
    public bool m_bowDraw;
    public float m_drawDurationMin;
    public bool m_requiresReload;
    public float m_reloadTime = 2f;
    public string m_reloadAnimation = "";
    public float m_reloadStaminaDrain;
    public float m_recoilPushback;
    public float m_damageMultiplier = 1f;
    public float m_staggerMultiplier = 1f;
    public HitPointType m_hitPointtype;
    public EffectList m_hitEffect = new EffectList();
    public GameObject m_attackProjectile;
    public int m_projectiles = 1;
    public float m_projectileVel = 10f;
    public float m_projectileVelMin = 2f;
    public float m_projectileAccuracy = 10f;
    public float m_projectileAccuracyMin = 20f;
    public float m_launchAngle;
    public bool m_destroyPreviousProjectile;

    /// <summary>Starts the attack with this character's weapon; false when there is no weapon.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool Start(Humanoid character, ItemDrop.ItemData weapon)
    {
        if (weapon == null) return false;
        m_character = character;
        m_weapon = weapon;
        return true;
    }

    /// <summary>Spawns the attack's projectiles, each owned by the attacker.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void FireProjectileBurst()
    {
        // Each projectile spawns at the attacker's position with no rotation or velocity. The
        // velocity, accuracy, launch angle and m_destroyPreviousProjectile fields are never read
        // here, unlike the game, whose burst uses them to aim and launch every projectile.
        for (var i = 0; i < m_projectiles && m_attackProjectile; i++)
        {
            var go = Object.Instantiate(m_attackProjectile, m_character.transform.position, Quaternion.identity);
            var projectile = go.GetComponent<Projectile>();
            if (projectile) projectile.m_owner = m_character;
            m_weapon.m_lastProjectile = go;
        }
    }

    public class HitPoint
    {
        public GameObject go;
        public Vector3 avgPoint;
        public int count;
        public Vector3 firstPoint;
        public Vector3 closestPoint;
    }

    public enum HitPointType
    {
        Closest,
        Average,
        First
    }
}

public class StatusEffect : ScriptableObject
{
    public string m_name = "";
    public string m_tooltip = "";
}

/// <summary>The status effects a character carries, found by name or by the name's hash.</summary>
public class SEMan
{
    public readonly List<StatusEffect> m_statusEffects = new List<StatusEffect>();

    public void AddStatusEffect(StatusEffect statusEffect)
    {
        if (statusEffect && !m_statusEffects.Contains(statusEffect)) m_statusEffects.Add(statusEffect);
    }

    public void RemoveStatusEffect(StatusEffect statusEffect) => m_statusEffects.Remove(statusEffect);

    public bool HaveStatusEffect(string name) => m_statusEffects.Any(s => s.m_name == name);

    public StatusEffect GetStatusEffect(int nameHash) => m_statusEffects.FirstOrDefault(s => s.m_name.GetStableHashCode() == nameHash);
}

public class Recipe : ScriptableObject
{
    public ItemDrop m_item;
    public int m_amount = 1;
    public bool m_enabled = true;
    public float m_qualityResultAmountMultiplier = 1f;
    public CraftingStation m_craftingStation;
    public CraftingStation m_repairStation;
    public int m_minStationLevel = 1;
    public bool m_requireOnlyOneIngredient;
    public Piece.Requirement[] m_resources = new Piece.Requirement[0];
}

public class Piece : MonoBehaviour
{
    [Serializable]
    public class Requirement
    {
        public ItemDrop m_resItem;
        public int m_amount = 1;
        public int m_extraAmountOnlyOneIngredient;
        public int m_amountPerLevel = 1;
        public bool m_recover = true;
    }
}

public class CraftingStation : MonoBehaviour
{
    public string m_name = "";
}
