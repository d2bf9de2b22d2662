// Stand-in for the game (its characters, the player, inventory, skills and projectiles), not the
// game: the fields and methods the plug-in names, all public as in a publicized game assembly,
// with plain working bodies. Patch targets are NoInlining so Harmony's patches are never bypassed,
// and keep the parameter and field names the patches bind.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

public interface IDestructible
{
}

public class BaseAI : MonoBehaviour
{
    public bool m_alerted;

    public bool IsAlerted() => m_alerted;
}

public class VisEquipment : MonoBehaviour
{
    public SkinnedMeshRenderer m_bodyModel;
}

public class Character : MonoBehaviour, IDestructible
{
    public string m_name = "";
    public BaseAI m_baseAI;
    public float m_backstabTime = -99999f;
    public float m_staggerDamage;
    public SEMan m_seman = new SEMan();

    public SEMan GetSEMan() => m_seman;

    public virtual bool IsPlayer() => false;

    public virtual void Message(MessageHud.MessageType type, string msg, int amount = 0, Sprite icon = null)
    {
    }

    public virtual float GetSkillFactor(Skills.SkillType skill) => 0f;

    public virtual void RaiseSkill(Skills.SkillType skill, float value = 1f)
    {
    }

    /// <summary>Stagger damage wears off by a third a second.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateStagger(float dt)
    {
        m_staggerDamage = Mathf.Max(0f, m_staggerDamage - m_staggerDamage / 3f * dt);
    }
}

public class Humanoid : Character
{
    public Inventory m_inventory = new Inventory(8, 4);
    public ItemDrop m_unarmedWeapon;
    public ItemDrop.ItemData m_rightItem;
    public ItemDrop.ItemData m_leftItem;
    public ItemDrop.ItemData m_ammoItem;
    public VisEquipment m_visEquipment;

    public Inventory GetInventory() => m_inventory;

    public ItemDrop.ItemData GetAmmoItem() => m_ammoItem;

    /// <summary>The held weapon: right hand, else a bow in the left hand, else the bare hands.</summary>
    public ItemDrop.ItemData GetCurrentWeapon()
    {
        if (m_rightItem != null) return m_rightItem;
        if (m_leftItem != null && m_leftItem.m_shared.m_itemType == ItemDrop.ItemData.ItemType.Bow) return m_leftItem;
        return m_unarmedWeapon ? m_unarmedWeapon.m_itemData : null;
    }

    /// <summary>
    /// Ammo goes to the ammo slot, a bow to the left hand, another weapon to the right hand; the
    /// item's equip status effect goes on the character while it is equipped.
    /// </summary>
    public bool EquipItem(ItemDrop.ItemData item)
    {
        if (item == null) return false;
        switch (item.m_shared.m_itemType)
        {
            case ItemDrop.ItemData.ItemType.Ammo:
            case ItemDrop.ItemData.ItemType.Consumable when item.m_shared.m_ammoType.Length > 0:
                UnequipItem(m_ammoItem);
                m_ammoItem = item;
                break;
            case ItemDrop.ItemData.ItemType.Bow:
                UnequipItem(m_leftItem);
                UnequipItem(m_rightItem);
                m_leftItem = item;
                break;
            case ItemDrop.ItemData.ItemType.OneHandedWeapon:
                UnequipItem(m_rightItem);
                m_rightItem = item;
                break;
            default:
                return false;
        }
        m_seman.AddStatusEffect(item.m_shared.m_equipStatusEffect);
        return true;
    }

    public void UnequipItem(ItemDrop.ItemData item)
    {
        if (item == null) return;
        if (m_ammoItem == item) m_ammoItem = null;
        if (m_leftItem == item) m_leftItem = null;
        if (m_rightItem == item) m_rightItem = null;
        m_seman.RemoveStatusEffect(item.m_shared.m_equipStatusEffect);
    }
}

public class Player : Humanoid
{
    public static Player m_localPlayer;
    public Skills m_skills;
    public Transform m_eye;
    public Transform m_head;
    public Rigidbody m_body;
    public bool m_walk;
    public bool m_running;
    public bool m_inEmote;
    public bool m_weaponLoaded;
    public float m_attackDrawTime;
    public readonly List<MinorActionData> m_actionQueue = new List<MinorActionData>();

    public void Awake()
    {
        m_skills = gameObject.AddComponent<Skills>();
        m_skills.m_player = this;
    }

    public override bool IsPlayer() => true;

    public bool TakeInput() => true;

    public void SetWalk(bool walk) => m_walk = walk;

    public bool GetWalk() => m_walk;

    public bool IsRunning() => m_running;

    public bool InEmote() => m_inEmote;

    public override void Message(MessageHud.MessageType type, string msg, int amount = 0, Sprite icon = null)
    {
        if (this == m_localPlayer && MessageHud.instance) MessageHud.instance.ShowMessage(type, msg, amount, icon);
    }

    public float GetSkillLevel(Skills.SkillType skill) => m_skills.GetSkillLevel(skill);

    public override float GetSkillFactor(Skills.SkillType skill) => m_skills.GetSkillFactor(skill);

    public override void RaiseSkill(Skills.SkillType skill, float value = 1f) => m_skills.RaiseSkill(skill, value);

    /// <summary>Whether the character turns with the camera; in the stand-in it turns only by input.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool AlwaysRotateCamera() => false;

    /// <summary>Holding the attack key (Mouse0) draws a drawn weapon; letting go releases it.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void PlayerAttackInput(float dt)
    {
        var weapon = GetCurrentWeapon();
        if (Input.GetKey(KeyCode.Mouse0) && weapon != null && weapon.m_shared.m_attack.m_bowDraw) m_attackDrawTime += dt;
        else m_attackDrawTime = 0f;
    }

    public float GetAttackDrawPercentage()
    {
        var drawTime = GetCurrentWeapon()?.m_shared.m_attack.m_drawDurationMin ?? 0f;
        return drawTime > 0f ? Mathf.Clamp01(m_attackDrawTime / drawTime) : m_attackDrawTime > 0f ? 1f : 0f;
    }

    /// <summary>Hotbar slot N (from 1) is the inventory's first row; its item is equipped.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UseHotbarItem(int index)
    {
        var item = m_inventory.GetAllItems().FirstOrDefault(i => i.m_gridPos.y == 0 && i.m_gridPos.x == index - 1);
        if (item != null) EquipItem(item);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void QueueReloadAction()
    {
        var weapon = GetCurrentWeapon();
        if (IsReloadActionQueued() || weapon == null || !weapon.m_shared.m_attack.m_requiresReload) return;
        m_actionQueue.Add(new MinorActionData
        {
            m_item = weapon,
            m_type = MinorActionData.ActionType.Reload,
            m_duration = weapon.GetWeaponLoadingTime()
        });
    }

    public bool IsReloadActionQueued() => m_actionQueue.Any(a => a.m_type == MinorActionData.ActionType.Reload);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsWeaponLoaded() => m_weaponLoaded;

    /// <summary>The eye follows the head.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void LateUpdate()
    {
        if (m_head && m_eye) m_eye.position = m_head.position;
    }

    public class MinorActionData
    {
        public ActionType m_type;
        public ItemDrop.ItemData m_item;
        public float m_duration;
        public string m_progressText = "";
        public string m_animation = "";
        public string m_doneAnimation = "";
        public float m_staminaDrain;

        public enum ActionType
        {
            Reload
        }
    }
}

/// <summary>A grid of items; a slot is read left to right, top row first.</summary>
public class Inventory
{
    public readonly List<ItemDrop.ItemData> m_inventory = new List<ItemDrop.ItemData>();
    public int m_width;
    public int m_height;

    public Inventory(int width, int height)
    {
        m_width = width;
        m_height = height;
    }

    public int GetWidth() => m_width;

    public int GetHeight() => m_height;

    public List<ItemDrop.ItemData> GetAllItems() => m_inventory;

    public void GetAllItems(ItemDrop.ItemData.ItemType type, List<ItemDrop.ItemData> items) =>
        items.AddRange(m_inventory.Where(i => i.m_shared.m_itemType == type));

    /// <summary>Puts the item in the first free slot; false when the grid is full.</summary>
    public bool AddItem(ItemDrop.ItemData item)
    {
        for (var slot = 0; slot < m_width * m_height; slot++)
        {
            if (m_inventory.Any(i => i.m_gridPos.y * m_width + i.m_gridPos.x == slot)) continue;
            item.m_gridPos = new Vector2i(slot % m_width, slot / m_width);
            m_inventory.Add(item);
            return true;
        }
        return false;
    }

    /// <summary>The ammo of this kind in the first slot that holds one.</summary>
    public ItemDrop.ItemData GetAmmoItem(string ammoName) =>
        m_inventory.Where(i => i.m_shared.m_itemType is ItemDrop.ItemData.ItemType.Ammo or ItemDrop.ItemData.ItemType.Consumable
                               && i.m_shared.m_ammoType == ammoName)
            .OrderBy(i => i.m_gridPos.y * m_width + i.m_gridPos.x).FirstOrDefault();
}

/// <summary>
/// A skill levels up when its accumulated exp reaches the next level's requirement, (level + 1) × 2,
/// up to level 100.
/// </summary>
public class Skills : MonoBehaviour
{
    public Player m_player;
    public readonly Dictionary<SkillType, Skill> m_skillData = new Dictionary<SkillType, Skill>();

    public Skill GetSkill(SkillType skillType)
    {
        if (!m_skillData.TryGetValue(skillType, out var skill))
            m_skillData[skillType] = skill = new Skill { m_info = new SkillDef { m_skill = skillType } };
        return skill;
    }

    public float GetSkillLevel(SkillType skillType) => GetSkill(skillType).m_level;

    public float GetSkillFactor(SkillType skillType) => GetSkillLevel(skillType) / 100f;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RaiseSkill(SkillType skillType, float factor = 1f)
    {
        var skill = GetSkill(skillType);
        skill.m_accumulator += factor;
        while (skill.m_level < 100f && skill.m_accumulator >= skill.GetNextLevelRequirement())
        {
            skill.m_accumulator -= skill.GetNextLevelRequirement();
            skill.m_level++;
        }
    }

    public class Skill
    {
        public SkillDef m_info;
        public float m_level;
        public float m_accumulator;

        public float GetNextLevelRequirement() => (m_level + 1f) * 2f;
    }

    public class SkillDef
    {
        public SkillType m_skill;
        public Sprite m_icon;
    }

    public enum SkillType
    {
        None = 0,
        Swords = 1,
        Bows = 2,
        Crossbows = 3,
        Sneak = 101
    }
}

public class Projectile : MonoBehaviour
{
    public Character m_owner;
    public float m_aoe;
    public float m_backstabBonus = 1f;
    public GameObject m_spawnOnHit;
    public float m_spawnOnHitChance;

    public static GameObject FindHitObject(Collider collider) => collider.gameObject;

    public bool IsValidTarget(IDestructible destructible) => !(destructible is Character character && character == m_owner);

    /// <summary>Every valid character within the area is hit.</summary>
    public void DoAOE(Vector3 hitPoint, ref bool hitCharacter, ref bool didDamage)
    {
        foreach (var character in Resources.FindObjectsOfTypeAll<Character>())
        {
            if (!IsValidTarget(character) || Vector3.Distance(character.transform.position, hitPoint) > m_aoe) continue;
            hitCharacter = true;
            didDamage = true;
        }
    }

    /// <summary>A hit may leave the spawn-on-hit object (the arrow to pick up) at the hit point.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnHit(Collider collider, Vector3 hitPoint, bool water, Vector3 normal)
    {
        if (m_spawnOnHit && Random.value < m_spawnOnHitChance) Object.Instantiate(m_spawnOnHit, hitPoint, Quaternion.identity);
        Object.Destroy(gameObject);
    }
}
