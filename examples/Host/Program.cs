/*
 * Runs the plug-in outside the game by doing the loader's part and the game's part in code. For
 * the loader's part, it points the config folder under the working directory, puts ThreadingHelper
 * and the plug-in on one manager object, and registers the plug-in in Chainloader.PluginInfos. For
 * the game's part, it builds the HUD, camera, prefabs, object database and a local player holding
 * a bow and two kinds of arrow, filling each inactive object before activating it. The session
 * presses G for one frame, holds Mouse0 over five half-second steps, starts the bow's attack and
 * raises the Bows skill. Time moves, and Update is sent, only in Frame.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using BepInEx;
using BepInEx.Bootstrap;
using BowPlugin;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Loads the plug-in as the loader does, builds a little of the game in code, and plays one
    /// short session, printing what the plug-in's code gave back.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Frame sends Update to this object, and Unity's SendMessage reaches every component on it
        /// that has an Update, so ThreadingHelper runs its queued calls once per frame.
        /// </summary>
        private static GameObject _manager;
        private static readonly Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();

        public static void Main()
        {
            // The loader's part.
            Paths.ConfigPath = Path.Combine(Directory.GetCurrentDirectory(), "BepInEx", "config");
            SceneManager.LoadScene("main");
            _manager = new GameObject("BepInEx_Manager");
            // Added ahead of the plug-in because Unity runs Awake inside AddComponent on an active
            // object, so ThreadingHelper.Instance is already set when the plug-in's own Awake
            // runs.
            _manager.AddComponent<ThreadingHelper>();
            // Paths.ConfigPath must be set before this line: the BaseUnityPlugin constructor
            // builds Config from it and the BepInPlugin GUID, as ConfigPath/GUID.cfg.
            var plugin = _manager.AddComponent<Plugin>();
            var metadata = plugin.GetType().GetCustomAttribute<BepInPlugin>();
            Chainloader.PluginInfos[metadata.GUID] = new PluginInfo { Metadata = metadata, Instance = plugin };
            System.Console.WriteLine($"Config file: {plugin.Config.ConfigFilePath}");

            // The game's part: its scene, its content, its HUD and camera, and the local player.
            Localization.instance.AddWord("item_arrow_wood", "Wood arrow");
            Localization.instance.AddWord("item_arrow_flint", "Flint arrow");
            new Sprite { name = "crosshair_bow" };
            new GameObject("MessageHud").AddComponent<MessageHud>();
            var hudObject = new GameObject("Hud");
            // The Hud stays inactive until both crosshair images are assigned, because Unity
            // defers its Awake until activation and Awake then finds them set.
            hudObject.SetActive(false);
            var hud = hudObject.AddComponent<Hud>();
            hud.m_crosshair = new GameObject("crosshair").AddComponent<Image>();
            hud.m_crosshairBow = new GameObject("crosshair_bow").AddComponent<Image>();
            hudObject.SetActive(true);
            var camera = new GameObject("GameCamera").AddComponent<GameCamera>();
            ZInput.instance = new ZInput();
            ZNet.instance = new ZNet();

            var sceneObject = new GameObject("_NetScene");
            sceneObject.SetActive(false);
            var zNetScene = sceneObject.AddComponent<ZNetScene>();
            var workbench = Prefab("piece_workbench");
            workbench.AddComponent<CraftingStation>().m_name = "$piece_workbench";
            Prefab("forge").AddComponent<CraftingStation>().m_name = "$piece_forge";
            Prefab("bow_projectile").AddComponent<Projectile>();
            Prefab("arbalest_projectile_carapace").AddComponent<Projectile>();
            zNetScene.m_prefabs.AddRange(_prefabs.Values);

            var dbObject = new GameObject("_GameMain");
            dbObject.SetActive(false);
            var objectDB = dbObject.AddComponent<ObjectDB>();
            foreach (var material in new[] { "BlackMetal", "BoneFragments", "Bronze", "Chain", "DeerHide", "Eitr", "ElderBark", "Feathers", "FineWood", "Flint", "FreezeGland", "Guck", "Iron", "LeatherScraps", "LinenThread", "Mandible", "Resin", "RoundLog", "Silver", "Stone", "Thunderstone", "Tin", "TrophySeeker", "WolfFang", "Wood", "YggdrasilWood" })
                objectDB.m_items.Add(Item(material, "$item_" + material.ToLower(), ItemDrop.ItemData.ItemType.Material));
            var bowPrefab = Item("Bow", "$item_bow", ItemDrop.ItemData.ItemType.Bow);
            // The bow is the only item given m_bowDraw, and PlayerAttackInput counts draw time
            // only for a current weapon that has it.
            bowPrefab.GetComponent<ItemDrop>().m_itemData.m_shared.m_attack.m_bowDraw = true;
            bowPrefab.GetComponent<ItemDrop>().m_itemData.m_shared.m_attack.m_projectileVel = 60f;
            var arrowWood = Item("ArrowWood", "$item_arrow_wood", ItemDrop.ItemData.ItemType.Ammo);
            var arrowFlint = Item("ArrowFlint", "$item_arrow_flint", ItemDrop.ItemData.ItemType.Ammo);
            objectDB.m_items.AddRange(new[] { bowPrefab, arrowWood, arrowFlint });
            var recipe = ScriptableObject.CreateInstance<Recipe>();
            recipe.name = "Recipe_ArrowWood";
            recipe.m_item = arrowWood.GetComponent<ItemDrop>();
            recipe.m_craftingStation = workbench.GetComponent<CraftingStation>();
            objectDB.m_recipes.Add(recipe);
            // The counts are taken before activation. If the lists started empty, 26 materials
            // plus the bow and two arrows make 29 items and one recipe, so the printed line shows
            // what activating the two objects changed.
            var (items, recipes) = (objectDB.m_items.Count, objectDB.m_recipes.Count);
            sceneObject.SetActive(true);
            dbObject.SetActive(true);
            System.Console.WriteLine($"ObjectDB: {items} -> {objectDB.m_items.Count} items, {recipes} -> {objectDB.m_recipes.Count} recipes");

            var playerObject = new GameObject("Player");
            // The player stays inactive until m_eye and the unarmed weapon are set, and its Awake,
            // which adds the Skills component, runs on activation.
            playerObject.SetActive(false);
            var player = playerObject.AddComponent<Player>();
            player.m_name = "Human";
            player.m_eye = new GameObject("eye").transform;
            player.m_unarmedWeapon = Item("Unarmed", "$item_unarmed", ItemDrop.ItemData.ItemType.OneHandedWeapon).GetComponent<ItemDrop>();
            playerObject.SetActive(true);
            Player.m_localPlayer = player;
            var bow = bowPrefab.GetComponent<ItemDrop>().m_itemData.Clone();
            player.GetInventory().AddItem(bow);
            player.GetInventory().AddItem(arrowWood.GetComponent<ItemDrop>().m_itemData.Clone());
            player.GetInventory().AddItem(arrowFlint.GetComponent<ItemDrop>().m_itemData.Clone());
            player.EquipItem(bow);
            // AddItem fills the top row left to right, so the bow, wood arrow and flint arrow sit
            // at x 0, 1 and 2. Index 1 of the add-ordered list is therefore the wood arrow,
            // equipped as ammo.
            player.EquipItem(player.GetInventory().GetAllItems()[1]);

            // The session.
            System.Console.WriteLine($"Next arrow hotkey ({KeyCode.G}):");
            // G is pressed before Frame and released after it, so the one Update that Frame sends
            // runs with G down.
            Input.SetKey(KeyCode.G, true);
            Frame(0.02f);
            Input.SetKey(KeyCode.G, false);

            // Mouse0 stays held for all five steps. Each step hands the player, HUD and camera the
            // same 0.5 s before Frame advances time by it, so every printed line reflects one
            // consistent frame.
            Input.SetKey(KeyCode.Mouse0, true);
            for (var i = 0; i < 5; i++)
            {
                player.PlayerAttackInput(0.5f);
                hud.UpdateCrosshair(player, player.GetAttackDrawPercentage());
                camera.UpdateCamera(0.5f);
                Frame(0.5f);
                System.Console.WriteLine($"Drawing: {player.GetAttackDrawPercentage():P0} drawn, field of view {camera.m_fov:F1}, crosshair scale {hud.m_crosshairBow.transform.localScale.x:F2}");
            }

            var attack = bow.m_shared.m_attack;
            System.Console.WriteLine($"Attack before: velocity {attack.m_projectileVel}, accuracy {attack.m_projectileAccuracy}, launch angle {attack.m_launchAngle}");
            attack.Start(player, bow);
            System.Console.WriteLine($"Attack after: velocity {attack.m_projectileVel}, accuracy {attack.m_projectileAccuracy}, launch angle {attack.m_launchAngle}");

            player.RaiseSkill(Skills.SkillType.Bows, 1f);
        }

        /// <summary>One frame: time moves on, the loader's object gets Update, pressed keys settle.</summary>
        private static void Frame(float dt)
        {
            // Time is set before Update is sent, so code reached from that Update reads this
            // frame's delta and clock. For example, if Time.time starts at 0, the 0.02 s frame and
            // five 0.5 s frames leave it at 2.52.
            Time.deltaTime = dt;
            Time.time += dt;
            _manager.SendMessage("Update");
            Input.NextFrame();
        }

        /// <summary>
        /// The first call for a name creates and caches the object, and later calls return the same
        /// one, so the ammo gets the bow_projectile already added to ZNetScene.m_prefabs.
        /// </summary>
        private static GameObject Prefab(string name) =>
            _prefabs.TryGetValue(name, out var prefab) ? prefab : _prefabs[name] = new GameObject(name);

        /// <summary>
        /// Creates an active item object that it registers nowhere; callers add it to
        /// ObjectDB.m_items or use its ItemDrop directly. Every item gets the Bows skill type, bows
        /// and ammo get the $ammo_arrows ammo type, and ammo gets the bow_projectile prefab.
        /// </summary>
        private static GameObject Item(string name, string token, ItemDrop.ItemData.ItemType type)
        {
            var item = new GameObject(name);
            var shared = item.AddComponent<ItemDrop>().m_itemData.m_shared;
            shared.m_name = token;
            shared.m_itemType = type;
            shared.m_skillType = Skills.SkillType.Bows;
            if (type is ItemDrop.ItemData.ItemType.Bow or ItemDrop.ItemData.ItemType.Ammo) shared.m_ammoType = "$ammo_arrows";
            if (type == ItemDrop.ItemData.ItemType.Ammo) shared.m_attack.m_attackProjectile = Prefab("bow_projectile");
            return item;
        }
    }
}
