using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using BepInEx;
using BepInEx.Bootstrap;
using BepInEx.Configuration;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// Harmony's patches and the game's singletons are process-wide, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BowPlugin.Tests
{
    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }

    /// <summary>
    /// The host's part, once a run: a temporary config folder, scene main, the plug-in added to the
    /// loader's object and recorded as loaded; then the game's content waking as the game wakes it.
    /// </summary>
    public sealed class GameFixture : IDisposable
    {
        public readonly string ConfigDir = Path.Combine(Path.GetTempPath(), "bowplugin-tests-" + Guid.NewGuid().ToString("N"));
        public readonly GameObject Manager;
        public readonly Plugin Plugin;

        public GameFixture()
        {
            Paths.ConfigPath = ConfigDir;
            SceneManager.LoadScene("main");
            Manager = new GameObject("BepInEx_Manager");
            Manager.AddComponent<ThreadingHelper>();
            Plugin = Manager.AddComponent<Plugin>();
            var metadata = typeof(Plugin).GetCustomAttribute<BepInPlugin>();
            Chainloader.PluginInfos[metadata.GUID] = new PluginInfo { Metadata = metadata, Instance = Plugin };
            ZInput.instance = new ZInput();
            ZNet.instance = new ZNet();
            new GameObject("MessageHud").AddComponent<MessageHud>();
            new GameObject("GameCamera").AddComponent<GameCamera>();
            new Sprite { name = "crosshair_bow" };
            GameWorld.NewZNetScene();
            GameWorld.NewObjectDB();
        }

        public string ConfigFile => Path.Combine(ConfigDir, "seltetor.BowPlugin.cfg");

        /// <summary>How many handlers the setting's SettingChanged event holds.</summary>
        public static int Handlers<T>(ConfigEntry<T> entry) =>
            (typeof(ConfigEntry<T>).GetField(nameof(entry.SettingChanged), BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(entry) as Delegate)?.GetInvocationList().Length ?? 0;

        /// <summary>One frame: time moves on, the loader's object gets Update, pressed keys settle.</summary>
        public void Frame(float dt = 0.02f)
        {
            Time.deltaTime = dt;
            Time.time += dt;
            Manager.SendMessage("Update");
            Input.NextFrame();
        }

        /// <summary>A key pressed in one frame and let go.</summary>
        public void Press(KeyCode key)
        {
            Input.SetKey(key, true);
            Frame();
            Input.SetKey(key, false);
        }

        /// <summary>Runs frames until the condition holds or ten seconds pass.</summary>
        public bool FramesUntil(Func<bool> condition)
        {
            for (var start = DateTime.UtcNow; DateTime.UtcNow - start < TimeSpan.FromSeconds(10); System.Threading.Thread.Sleep(20))
            {
                Frame();
                if (condition()) return true;
            }
            return false;
        }

        public void Dispose()
        {
            Object.Destroy(Manager);
            Directory.Delete(ConfigDir, true);
        }
    }

    /// <summary>The game's own content, built in code and woken as the game wakes it.</summary>
    public static class GameWorld
    {
        public static readonly string[] Materials =
        {
            "BlackMetal", "BoneFragments", "Bronze", "Chain", "DeerHide", "Eitr", "ElderBark", "Feathers", "FineWood", "Flint",
            "FreezeGland", "Guck", "Iron", "LeatherScraps", "LinenThread", "Mandible", "Resin", "RoundLog", "Silver", "Stone",
            "Thunderstone", "Tin", "TrophySeeker", "WolfFang", "Wood", "YggdrasilWood"
        };

        /// <summary>A ZNetScene with the two stations and the two projectiles the plug-in clones.</summary>
        public static ZNetScene NewZNetScene()
        {
            var go = new GameObject("_NetScene");
            go.SetActive(false);
            var scene = go.AddComponent<ZNetScene>();
            foreach (var station in new[] { "piece_workbench", "forge" })
                scene.m_prefabs.Add(Prefab(station, typeof(CraftingStation)));
            foreach (var projectile in new[] { "bow_projectile", "arbalest_projectile_carapace" })
                scene.m_prefabs.Add(Prefab(projectile, typeof(Projectile)));
            go.SetActive(true);
            return scene;
        }

        /// <summary>
        /// An ObjectDB with the given materials (all by default), a bow, wood and flint arrows and
        /// Recipe_ArrowWood at the workbench; it wakes once filled.
        /// </summary>
        public static ObjectDB NewObjectDB(IEnumerable<string> materials = null)
        {
            var go = new GameObject("_GameMain");
            go.SetActive(false);
            var db = go.AddComponent<ObjectDB>();
            foreach (var material in materials ?? Materials)
                db.m_items.Add(Item(material, "$item_" + material.ToLower(), ItemDrop.ItemData.ItemType.Material));
            db.m_items.Add(Item("Bow", "$item_bow", ItemDrop.ItemData.ItemType.Bow));
            db.m_items.Add(Item("ArrowWood", "$item_arrow_wood", ItemDrop.ItemData.ItemType.Ammo));
            db.m_items.Add(Item("ArrowFlint", "$item_arrow_flint", ItemDrop.ItemData.ItemType.Ammo));
            var recipe = ScriptableObject.CreateInstance<Recipe>();
            recipe.name = "Recipe_ArrowWood";
            recipe.m_craftingStation = ZNetScene.instance.GetPrefab("piece_workbench").GetComponent<CraftingStation>();
            db.m_recipes.Add(recipe);
            go.SetActive(true);
            return db;
        }

        public static GameObject Item(string name, string token, ItemDrop.ItemData.ItemType type)
        {
            var item = Prefab(name, typeof(ItemDrop));
            var shared = item.GetComponent<ItemDrop>().m_itemData.m_shared;
            shared.m_name = token;
            shared.m_itemType = type;
            shared.m_skillType = Skills.SkillType.Bows;
            shared.m_attack.m_bowDraw = type == ItemDrop.ItemData.ItemType.Bow;
            if (type is ItemDrop.ItemData.ItemType.Bow or ItemDrop.ItemData.ItemType.Ammo) shared.m_ammoType = "$ammo_arrows";
            if (type == ItemDrop.ItemData.ItemType.Ammo) shared.m_attack.m_attackProjectile = ZNetScene.instance.GetPrefab("bow_projectile");
            return item;
        }

        /// <summary>The local player "Human" with bare hands, an eye, and an empty inventory.</summary>
        public static Player NewPlayer()
        {
            var go = new GameObject("Player");
            go.SetActive(false);
            var player = go.AddComponent<Player>();
            player.m_name = "Human";
            player.m_eye = new GameObject("eye").transform;
            player.m_unarmedWeapon = Item("Unarmed", "$item_unarmed", ItemDrop.ItemData.ItemType.OneHandedWeapon).GetComponent<ItemDrop>();
            go.SetActive(true);
            Player.m_localPlayer = player;
            return player;
        }

        /// <summary>A new local player holding the game's bow, with the given ammo in the next slots.</summary>
        public static Player NewArcher(params string[] ammo)
        {
            var player = NewPlayer();
            player.EquipItem(Give(player, ObjectDB.instance.GetItemPrefab("Bow")));
            foreach (var name in ammo) Give(player, ObjectDB.instance.GetItemPrefab(name));
            return player;
        }

        /// <summary>A weapon of the Bow item type trained by the given skill.</summary>
        public static ItemDrop.ItemData Weapon(string name, Skills.SkillType skill) =>
            new ItemDrop.ItemData { m_shared = { m_name = name, m_itemType = ItemDrop.ItemData.ItemType.Bow, m_skillType = skill, m_ammoType = "$ammo_arrows" } };

        /// <summary>A copy of the prefab's item data (sharing its shared data), put in the player's inventory.</summary>
        public static ItemDrop.ItemData Give(Player player, GameObject prefab)
        {
            var item = prefab.GetComponent<ItemDrop>().m_itemData.Clone();
            player.GetInventory().AddItem(item);
            return item;
        }

        public static Hud NewHud()
        {
            var go = new GameObject("Hud");
            go.SetActive(false);
            var hud = go.AddComponent<Hud>();
            hud.m_crosshair = new GameObject("crosshair").AddComponent<Image>();
            hud.m_crosshairBow = new GameObject("crosshair_bow").AddComponent<Image>();
            go.SetActive(true);
            return hud;
        }

        private static GameObject Prefab(string name, Type component)
        {
            var go = new GameObject(name);
            go.AddComponent(component);
            return go;
        }
    }
}
