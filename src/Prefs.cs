/*
 * Keeps key-value preferences in an in-memory dictionary owned by a lazily created singleton that
 * survives scene loads. Awake loads prefs.dat from the persistent data path. The static Get and
 * Set calls read and change only the dictionary, and SaveNow writes every entry back with a salted
 * FNV-1a hash. On load, entries whose recomputed hash does not match are dropped, so those keys
 * fall back to the getters' defaults.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class Prefs : MonoBehaviour
{
    // public custom data
    const string FILENAME = "prefs.dat";
    const string SALT = "SALT_PLACEHOLDER";
    const string TRUE = "T";
    const string FALSE = "F";

    private Dictionary<string, object> m_Data;
    private string m_FileAndPath;

    private int m_TotalBytes;
    private int m_AvailableBytes;
    private static Prefs instance;
    static Prefs Instance
    {
        get
        {
            if (instance == null)
            {
                // AddComponent runs Awake at once, so the file is loaded before the first value is
                // returned.
                instance = new GameObject("CustomPlayerPrefs").AddComponent<Prefs>();
            }
            return instance;
        }
    }

    //
    // public interface
    void Awake()
    {
        m_FileAndPath = Path.Combine(Application.persistentDataPath, FILENAME);

        m_Data = new Dictionary<string, object>();
        DoLocalLoad();

        DontDestroyOnLoad(gameObject);
    }

    public static void DeleteObject()
    {
        // With no instance, this first creates and loads one. After destruction, Unity's null
        // check treats instance as null, so the next call builds a fresh object and reloads the
        // file, losing unsaved changes.
        DestroyImmediate(Instance.gameObject);
    }

    // GETS

    public enum CloudResolveRule { Larger, Smaller, MultipleDifferences, Positive };
    public static int GetInt(string key, int defaultValue = 0, CloudResolveRule rule = CloudResolveRule.Larger) { return Instance.ResolveInt(key, defaultValue, rule); }
    public static float GetFloat(string key, float defaultValue = 0f, CloudResolveRule rule = CloudResolveRule.Smaller) { return Instance.ResolveFloat(key, defaultValue, rule); }
    public static string GetString(string key, string defaultValue = "", CloudResolveRule rule = CloudResolveRule.Positive) { return Instance.ResolveString(key, defaultValue, rule); }



    // SETS
    /// <summary>
    /// Sets the int value of the preference identified by key.
    /// </summary>
    public static void SetInt(string key, int val) { Instance.SetValue<int>(key, val); }
    public static void SetFloat(string key, float val) { Instance.SetValue<float>(key, val); }
    public static void SetString(string key, string val) { Instance.SetValue<string>(key, val); }

    // DELETE
    /// <summary>
    /// Removes the key and its corresponding value from the preferences.
    /// </summary>
    public static void DeleteKey(string key) { Instance.DeleteValue(key); }

    // boolean
    /// <summary>
    /// Returns true if key exists in the preferences.
    /// </summary>
    public static bool HasKey(string key) { return Instance.HasValue(key); }

    // force save any changes made in editor right away
    public static void SaveNow() { Instance.DoLocalSave(); }
    
    //
    // save all data
    private void DoLocalSave()
    {
        using (FileStream fs = File.Open(m_FileAndPath, FileMode.OpenOrCreate))
        {
            BinaryFormatter bin = new BinaryFormatter();
            SaveData data = ConvertToSaveData(m_Data);
            bin.Serialize(fs, data);
            fs.Close();
        }
    }

    // load all data
    private void DoLocalLoad()
    {
        if (File.Exists(m_FileAndPath))
        {
            using (FileStream fs = File.Open(m_FileAndPath, FileMode.Open))
            {
                BinaryFormatter bin = new BinaryFormatter();
                // Any type name outside the binder's list throws SerializationException, which
                // propagates out of DoLocalLoad and Awake.
                bin.Binder = new SaveDataBinder();
                SaveData data = bin.Deserialize(fs) as SaveData;
                ConvertFromSaveData(data, ref m_Data);
                fs.Close();
            }
        }
    }
    
    // helpers

    // only the types that make up the save data may be read back
    private sealed class SaveDataBinder : SerializationBinder
    {
        public override System.Type BindToType(string assemblyName, string typeName)
        {
            System.Type[] allowed = { typeof(SaveData), typeof(SaveDataEntry), typeof(SaveDataEntry[]), typeof(int), typeof(float), typeof(string) };
            foreach (System.Type t in allowed)
            {
                // Matching is on the full type name only and ignores the assembly; the nested
                // classes match as Prefs+SaveData and Prefs+SaveDataEntry.
                if (t.FullName == typeName)
                    return t;
            }
            throw new SerializationException("Unexpected type in save data: " + typeName);
        }
    }

    [System.Serializable]
    public class SaveDataEntry
    {
        public string Key;
        public uint Hash;
        public object Value;
    }
    
    [System.Serializable]
    public class SaveData
    {
        public SaveDataEntry[] Entries;
    }

    // convert stored dictionary to save data with hashes
    private SaveData ConvertToSaveData(Dictionary<string, object> dict)
    {
        SaveData sd = new SaveData();
        sd.Entries = new SaveDataEntry[dict.Count];
        int i = 0;
        foreach (KeyValuePair<string, object> kvp in dict)
        {
            // The hash covers the key, the value's string form and the salt, so changing the key
            // or the value in the file breaks the match.
            uint hash = ComputeHash(kvp.Key, kvp.Value);
            sd.Entries[i] = new SaveDataEntry();
            sd.Entries[i].Key = kvp.Key;
            sd.Entries[i].Value = kvp.Value;
            sd.Entries[i].Hash = hash;
            ++i;
        }
        return sd;
    }

    // convert save data with hashes to dictionary for fast lookup
    private void ConvertFromSaveData(SaveData data, ref Dictionary<string, object> dict)
    {
        dict.Clear();
        // Entries are replayed in order, so for a duplicate key the last entry whose hash checks
        // out wins.
        for (int i = 0; i < data.Entries.Length; ++i)
        {
            SaveDataEntry entry = data.Entries[i];
            uint hash = ComputeHash(entry.Key, entry.Value);

            // dont import data with invalid hash - implies it has been modified outside of runtime
            if (hash == entry.Hash)
            {
                if (dict.ContainsKey(entry.Key))
                    dict[entry.Key] = entry.Value;
                else
                    dict.Add(entry.Key, entry.Value);
            }
        }
    }

    private static uint ComputeHash(string key, object val)
    {
        // The value is concatenated through its ToString, so an int 5 and a string "5" under the
        // same key hash alike.
        string s = key + val + SALT;
        return FNV1aHash32(s);
    }

    // so simple
    private static uint FNV1aHash32(string s)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(s);

        // 32-bit FNV-1a: each UTF-8 byte is XORed in and the result is multiplied. uint arithmetic
        // wraps on overflow rather than throwing in the default unchecked context.
        uint hash = 2166136261;
        for (int i = 0; i < bytes.Length; ++i)
        {
            hash = hash ^ bytes[i];
            hash *= 16777619;
        }

        return hash;
    }

    private void SetValue<T>(string key, T val)
    {
        if (m_Data.ContainsKey(key))
            m_Data[key] = val;
        else
            m_Data.Add(key, val);
    }

    private T GetValue<T>(string key, T defaultValue)
    {
        T val = defaultValue;
        if (m_Data.ContainsKey(key))
            val = (T)m_Data[key];
        return val;
    }

    private int ResolveInt(string key, int defaultValue, CloudResolveRule rule)
    {
        return GetValue(key, defaultValue);
    }

    private float ResolveFloat(string key, float defaultValue, CloudResolveRule rule)
    {
        return GetValue(key, defaultValue);

    }

    private string ResolveString(string key, string defaultValue, CloudResolveRule rule)
    {
        return GetValue(key, defaultValue);

    }

    private void DeleteValue(string key)
    {
        // Removing a missing key does nothing. A deletion reaches the file only at the next
        // SaveNow.
        m_Data.Remove(key);
    }

    private bool HasValue(string key)
    {
        return m_Data.ContainsKey(key);
    }
}
