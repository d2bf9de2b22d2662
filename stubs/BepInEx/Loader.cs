// Stand-in for the BepInEx loader (BepInEx, BepInEx.Bootstrap, BepInEx.Logging), not the loader:
// the plug-in attribute and base class, the config folder, the loaded plug-ins, the main-thread
// helper and log sources that print. The host does the loader's part (PluginInfos, frames).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using BepInEx.Configuration;
using BepInEx.Logging;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
            this.Name = Name;
            this.Version = Version;
        }

        public string GUID { get; }
        public string Name { get; }
        public string Version { get; }
    }

    public static class Paths
    {
        public static string ConfigPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "BepInEx", "config");
    }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        protected BaseUnityPlugin()
        {
            // A plug-in class without BepInPlugin fails with a NullReferenceException at
            // metadata.GUID, whereas BepInEx throws InvalidOperationException saying the attribute
            // is absent.
            var metadata = (BepInPlugin)Attribute.GetCustomAttribute(GetType(), typeof(BepInPlugin));
            Config = new ConfigFile(Path.Combine(Paths.ConfigPath, metadata.GUID + ".cfg"), false, metadata);
        }

        public ConfigFile Config { get; }
    }

    public class PluginInfo
    {
        public BepInPlugin Metadata { get; set; }
        public BaseUnityPlugin Instance { get; set; }
    }

    /// <summary>
    /// Queues calls made from other threads (the config file watcher's) and runs them in the next
    /// frame's Update on the main thread.
    /// </summary>
    public sealed class ThreadingHelper : MonoBehaviour, ISynchronizeInvoke
    {
        private readonly ConcurrentQueue<Action> m_queue = new ConcurrentQueue<Action>();

        public static ThreadingHelper Instance { get; private set; }

        public static ISynchronizeInvoke SynchronizingObject => Instance;

        public bool InvokeRequired => true;

        private void Awake() => Instance = this;

        private void Update()
        {
            while (m_queue.TryDequeue(out var action)) action();
        }

        public IAsyncResult BeginInvoke(Delegate method, object[] args)
        {
            var result = new QueuedCall();
            m_queue.Enqueue(() =>
            {
                result.Result = method.DynamicInvoke(args);
                result.Done.Set();
            });
            return result;
        }

        public object EndInvoke(IAsyncResult result)
        {
            ((QueuedCall)result).Done.WaitOne();
            return ((QueuedCall)result).Result;
        }

        public object Invoke(Delegate method, object[] args) => EndInvoke(BeginInvoke(method, args));

        private sealed class QueuedCall : IAsyncResult
        {
            public readonly ManualResetEvent Done = new ManualResetEvent(false);
            public object Result;
            public bool IsCompleted => Done.WaitOne(0);
            public WaitHandle AsyncWaitHandle => Done;
            public object AsyncState => null;
            public bool CompletedSynchronously => false;
        }
    }
}

namespace BepInEx.Bootstrap
{
    public static class Chainloader
    {
        public static Dictionary<string, PluginInfo> PluginInfos { get; } = new Dictionary<string, PluginInfo>();
    }
}

namespace BepInEx.Logging
{
    /// <summary>
    /// Fatal (1), Message (8) and All are absent from this stub's LogLevel, unlike BepInEx's.
    /// </summary>
    [Flags]
    public enum LogLevel
    {
        None = 0,
        Error = 2,
        Warning = 4,
        Info = 16,
        Debug = 32
    }

    public class LogEventArgs : EventArgs
    {
        public LogEventArgs(object data, LogLevel level)
        {
            Data = data;
            Level = level;
        }

        public object Data { get; }
        public LogLevel Level { get; }
    }

    public class ManualLogSource
    {
        public ManualLogSource(string sourceName) => SourceName = sourceName;

        public string SourceName { get; }

        public event EventHandler<LogEventArgs> LogEvent;

        public void Log(LogLevel level, object data)
        {
            // This stub writes to the console itself, whereas in BepInEx a log source only raises
            // LogEvent and its listeners, such as the console and disk logs, do the writing.
            System.Console.WriteLine($"[{level,-7}:{SourceName,10}] {data}");
            LogEvent?.Invoke(this, new LogEventArgs(data, level));
        }

        public void LogDebug(object data) => Log(LogLevel.Debug, data);
        public void LogInfo(object data) => Log(LogLevel.Info, data);
        public void LogWarning(object data) => Log(LogLevel.Warning, data);
        public void LogError(object data) => Log(LogLevel.Error, data);
    }

    public static class Logger
    {
        public static ManualLogSource CreateLogSource(string sourceName) => new ManualLogSource(sourceName);
    }
}
