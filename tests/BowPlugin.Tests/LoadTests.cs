/*
 * Checks what plugin load leaves behind and how config file reloads behave. The load test reads
 * the written config file for its sections and values, inspects the ServerSync registry, the
 * loaded prefabs and crosshairs, and counts the Harmony patches owned by the plugin. The reload
 * tests edit the file on disk and use FramesUntil to wait frame by frame until the change or the
 * error log arrives, then restore the value or the file.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx.Logging;
using BowPlugin.Functions;
using HarmonyLib;
using ServerSync;
using Xunit;

namespace BowPlugin.Tests
{
    /// <summary>Job 1 (load) and job 2 (config reload).</summary>
    [Collection("Game")]
    public class LoadTests
    {
        private readonly GameFixture _game;

        public LoadTests(GameFixture game) => _game = game;

        /// <summary>
        /// The sync object is a private static on Plugin, so it is read through reflection; the
        /// lookup yields null if the field is not there.
        /// </summary>
        private static ConfigSync ConfigSync =>
            (ConfigSync)typeof(Plugin).GetField("_configSync", BindingFlags.NonPublic | BindingFlags.Static)!.GetValue(null);

        [Fact]
        public void Load_BindsEverySettingWritesTheFileAndAppliesThePatches()
        {
            Assert.Equal("Black Metal Bow", Localization.instance.Localize("$bbp_blackmetalbow"));

            var cfg = File.ReadAllText(_game.ConfigFile);
            foreach (var section in new[] { "1- ServerSync", "2- General", "3- Bows", "4- Crossbows", "5- Skill Exp", "6- Other Features", "Elven Bow", "Wood Bolt" })
                Assert.Contains($"[{section}]", cfg);
            // The slice runs from the Black Metal Bow header up to the next header, so the pierce
            // value cannot match a line from some other section.
            var blackMetalBow = cfg.Substring(cfg.IndexOf("[Black Metal Bow]"));
            Assert.Contains("Pierce Damage = 66", blackMetalBow.Substring(0, blackMetalBow.IndexOf("\n[")));
            Assert.Contains("## Projectiles velocity multiplier.\n## Recommended: 3 [Synced with Server]\n", cfg);

            var synced = ConfigSync.ConfigEntries.Select(e => e.BaseConfig.Key).ToList();
            Assert.Contains("Velocity Multiplier", synced);
            // Zoom Key is a local setting and is not registered with ServerSync at all; every
            // entry that is registered must be marked synchronized.
            Assert.DoesNotContain("Zoom Key", synced);
            Assert.All(ConfigSync.ConfigEntries, e => Assert.True(e.SynchronizedConfig));
            Assert.Equal("Lock Configuration", ConfigSync.LockingConfigEntry.BaseConfig.Key);

            Assert.NotNull(PrefabSetup._blackmetalBow.GetComponent<ItemDrop>());
            Assert.NotNull(CustomCrosshairs._triangularCrosshair);
            Assert.False(Plugin._PrefabContainer.activeSelf);
            // Only methods whose patch owners include the plugin's Harmony id are counted.
            Assert.Equal(21, Harmony.GetAllPatchedMethods().Count(m => Harmony.GetPatchInfo(m).Owners.Contains("seltetor.BowPlugin")));
        }

        [Fact]
        public void Reload_AnEditOfTheFileReachesTheSetting()
        {
            // Relies on the file still holding the default of 4 written at load.
            File.WriteAllText(_game.ConfigFile, File.ReadAllText(_game.ConfigFile).Replace("Velocity Multiplier = 4", "Velocity Multiplier = 2"));
            try
            {
                Assert.True(_game.FramesUntil(() => Plugin._velocityMultiplier.Value == 2f));
            }
            finally
            {
                // Restored through the entry so later tests see 4 again.
                Plugin._velocityMultiplier.Value = 4f;
            }
        }

        [Fact]
        public void Reload_AnUnreadableFileLogsTwoErrorsAndKeepsTheValues()
        {
            var errors = new List<string>();
            void OnLog(object sender, LogEventArgs e)
            {
                if (e.Level == LogLevel.Error) errors.Add(e.Data.ToString());
            }

            Plugin.BPLogger.LogEvent += OnLog;
            try
            {
                // A line that is not a setting makes the whole file unreadable; the test expects
                // the two errors in order and the earlier value of 4 kept.
                File.WriteAllText(_game.ConfigFile, "[2- General]\nVelocity Multiplier = 2\nthis line is not a setting\n");
                Assert.True(_game.FramesUntil(() => errors.Count >= 2));
                Assert.Equal(new[] { "There was an issue loading your seltetor.BowPlugin.cfg", "Please check your config entries for spelling and format!" }, errors.Take(2));
                Assert.Equal(4f, Plugin._velocityMultiplier.Value);
            }
            finally
            {
                Plugin.BPLogger.LogEvent -= OnLog;
                // Saving writes the current values back, replacing the broken file before other
                // tests read it.
                _game.Plugin.Config.Save();
            }
        }
    }
}
