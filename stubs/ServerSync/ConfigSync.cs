// Small replacement for the ServerSync library (not served): it records the config entries a
// plug-in registers, whether each is synced with the server, and the entry that locks the
// configuration. There is no server and no network here, so nothing is sent or received.
using System;
using System.Collections.Generic;
using BepInEx.Configuration;

namespace ServerSync
{
    public class ConfigSync
    {
        public readonly string Name;
        public string DisplayName;
        public string CurrentVersion;
        public string MinimumRequiredVersion;
        public readonly List<OwnConfigEntryBase> ConfigEntries = new List<OwnConfigEntryBase>();
        public OwnConfigEntryBase LockingConfigEntry;

        public ConfigSync(string name) => Name = name;

        public SyncedConfigEntry<T> AddConfigEntry<T>(ConfigEntry<T> configEntry)
        {
            var synced = new SyncedConfigEntry<T>(configEntry);
            ConfigEntries.Add(synced);
            return synced;
        }

        public SyncedConfigEntry<T> AddLockingConfigEntry<T>(ConfigEntry<T> lockingConfig) where T : IConvertible
        {
            var synced = ConfigEntries.Find(e => e.BaseConfig == lockingConfig) as SyncedConfigEntry<T> ?? AddConfigEntry(lockingConfig);
            LockingConfigEntry = synced;
            return synced;
        }
    }

    public abstract class OwnConfigEntryBase
    {
        public bool SynchronizedConfig = true;
        public abstract ConfigEntryBase BaseConfig { get; }
    }

    public class SyncedConfigEntry<T> : OwnConfigEntryBase
    {
        public readonly ConfigEntry<T> SourceConfig;

        public SyncedConfigEntry(ConfigEntry<T> sourceConfig) => SourceConfig = sourceConfig;

        public override ConfigEntryBase BaseConfig => SourceConfig;
    }
}
