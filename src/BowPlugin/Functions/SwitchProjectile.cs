/*
 * Replaces the projectile an arrow or bolt item fires with a prefab fetched by name from the
 * network scene, choosing it by substrings of the item's shared name. The checks are separate ifs
 * rather than a chain, so a name matching none keeps its projectile and a name matching several
 * ends with the prefab of the last match.
 */
using UnityEngine;

namespace BowPlugin.Functions
{
    public static class SwitchProjectile
    {
        public static void Init(ItemDrop component)
        {
            // Contains here is an ordinal, case-sensitive match anywhere in the name, so
            // "x_arrow_flint_y" matches but "Arrow_Flint" does not.
            if (component.m_itemData.m_shared.m_name.Contains("arrow_flint"))
            {
                component.m_itemData.m_shared.m_attack.m_attackProjectile = null;
                // ZNetScene.instance is dereferenced whenever a branch matches, so this needs the
                // scene to exist by then.
                component.m_itemData.m_shared.m_attack.m_attackProjectile = ZNetScene.instance.GetPrefab("bow_projectile_flint");
            }
            if (component.m_itemData.m_shared.m_name.Contains("arrow_bronze"))
            {
                component.m_itemData.m_shared.m_attack.m_attackProjectile = null;
                component.m_itemData.m_shared.m_attack.m_attackProjectile = ZNetScene.instance.GetPrefab("bow_projectile_bronze");
            }
            if (component.m_itemData.m_shared.m_name.Contains("arrow_iron"))
            {
                component.m_itemData.m_shared.m_attack.m_attackProjectile = null;
                component.m_itemData.m_shared.m_attack.m_attackProjectile = ZNetScene.instance.GetPrefab("bow_projectile_iron");
            }
            if (component.m_itemData.m_shared.m_name.Contains("arrow_obsidian"))
            {
                component.m_itemData.m_shared.m_attack.m_attackProjectile = null;
                component.m_itemData.m_shared.m_attack.m_attackProjectile = ZNetScene.instance.GetPrefab("bow_projectile_obsidian");
            }
            if (component.m_itemData.m_shared.m_name.Contains("arrow_silver"))
            {
                component.m_itemData.m_shared.m_attack.m_attackProjectile = null;
                component.m_itemData.m_shared.m_attack.m_attackProjectile = ZNetScene.instance.GetPrefab("bow_projectile_silver");
            }
            //arbalest
            if (component.m_itemData.m_shared.m_name.Contains("bolt_blackmetal"))
            {
                component.m_itemData.m_shared.m_attack.m_attackProjectile = null;
                // Bolt names map to prefabs with an arbalest_projectile prefix instead of the
                // bow_projectile prefix used for arrows.
                component.m_itemData.m_shared.m_attack.m_attackProjectile = ZNetScene.instance.GetPrefab("arbalest_projectile_blackmetal");
            }
            // Checked after the black metal test, so a name containing both substrings ends with
            // the iron prefab.
            if (component.m_itemData.m_shared.m_name.Contains("bolt_iron"))
            {
                component.m_itemData.m_shared.m_attack.m_attackProjectile = null;
                component.m_itemData.m_shared.m_attack.m_attackProjectile = ZNetScene.instance.GetPrefab("arbalest_projectile_iron");
            }
        }
    }
}
