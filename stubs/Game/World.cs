// Stand-in for the game (its databases, HUD, camera, words and input screens), not the game: the
// fields and methods the plug-in names, all public as in a publicized game assembly, with plain
// working bodies. Patch targets are NoInlining so Harmony's patches are never bypassed, and keep
// the parameter names the patches bind.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The item and recipe database; items are found by the hash of their prefab name.</summary>
public class ObjectDB : MonoBehaviour
{
    public static ObjectDB instance;
    public List<GameObject> m_items = new List<GameObject>();
    public List<Recipe> m_recipes = new List<Recipe>();
    public Dictionary<int, GameObject> m_itemByHash = new Dictionary<int, GameObject>();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        instance = this;
        UpdateItemHashes();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CopyOtherDB(ObjectDB other)
    {
        m_items = new List<GameObject>(other.m_items);
        m_recipes = new List<Recipe>(other.m_recipes);
        UpdateItemHashes();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateItemHashes()
    {
        m_itemByHash.Clear();
        foreach (var item in m_items) m_itemByHash[item.name.GetStableHashCode()] = item;
    }

    public GameObject GetItemPrefab(string name) => m_itemByHash.TryGetValue(name.GetStableHashCode(), out var item) ? item : null;
}

/// <summary>The networked prefabs, found by the hash of their name.</summary>
public class ZNetScene : MonoBehaviour
{
    public static ZNetScene instance;
    public List<GameObject> m_prefabs = new List<GameObject>();
    public Dictionary<int, GameObject> m_namedPrefabs = new Dictionary<int, GameObject>();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        instance = this;
        foreach (var prefab in m_prefabs) m_namedPrefabs[prefab.name.GetStableHashCode()] = prefab;
    }

    public GameObject GetPrefab(string name) => m_namedPrefabs.TryGetValue(name.GetStableHashCode(), out var prefab) ? prefab : null;

    public void Destroy(GameObject go) => Object.Destroy(go);
}

public class Hud : MonoBehaviour
{
    public static Hud instance;
    public Image m_crosshair;
    public Image m_crosshairBow;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake() => instance = this;

    /// <summary>The bow crosshair shows while a bow is drawn.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateCrosshair(Player player, float bowDrawPercentage)
    {
        m_crosshairBow.gameObject.SetActive(bowDrawPercentage > 0f);
    }
}

/// <summary>The camera sits at the local player's eye with the field of view m_fov.</summary>
public class GameCamera : MonoBehaviour
{
    public static GameCamera instance;
    public float m_fov = 65f;

    public void Awake() => instance = this;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void GetCameraPosition(float dt, out Vector3 pos, out Quaternion rot)
    {
        var eye = Player.m_localPlayer ? Player.m_localPlayer.m_eye : null;
        pos = eye ? eye.position : transform.position;
        rot = eye ? eye.rotation : transform.rotation;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateCamera(float dt)
    {
        GetCameraPosition(dt, out var pos, out var rot);
        transform.position = pos;
        transform.rotation = rot;
    }
}

/// <summary>Words by key; Localize replaces each $key it knows with its word.</summary>
public class Localization
{
    private static Localization s_instance;
    public readonly Dictionary<string, string> m_translations = new Dictionary<string, string>();

    public static Localization instance => s_instance ??= new Localization();

    public void AddWord(string key, string value) => m_translations[key] = value;

    public string Localize(string text) =>
        Regex.Replace(text, @"\$([A-Za-z0-9_]+)", m => m_translations.TryGetValue(m.Groups[1].Value, out var word) ? word : m.Value);
}

/// <summary>Messages to the player, localized, printed and kept in order.</summary>
public class MessageHud : MonoBehaviour
{
    public static MessageHud instance;
    public readonly List<string> m_messages = new List<string>();

    public void Awake() => instance = this;

    public void ShowMessage(MessageType type, string text, int amount = 0, Sprite icon = null)
    {
        text = Localization.instance.Localize(text);
        m_messages.Add(text);
        System.Console.WriteLine($"[{type}] {text}");
    }

    public enum MessageType
    {
        TopLeft = 1,
        Center = 2
    }
}

public class Chat : MonoBehaviour
{
    public static Chat instance;
    public bool m_chatWindowVisible;

    public void Awake() => instance = this;

    public bool IsChatDialogWindowVisible() => m_chatWindowVisible;
}

public static class Console
{
    public static bool m_visible;

    public static bool IsVisible() => m_visible;
}

public static class Minimap
{
    public static bool m_inTextInput;

    public static bool InTextInput() => m_inTextInput;
}

public static class TextInput
{
    public static bool m_visible;

    public static bool IsVisible() => m_visible;
}

public static class Game
{
    public static bool m_paused;

    public static bool IsPaused() => m_paused;
}

public class ZNet
{
    public static ZNet instance;
    public bool m_passwordDialog;

    public bool InPasswordDialog() => m_passwordDialog;
}

public class ZInput
{
    public static ZInput instance;
}
