/*
 * Stand-in for the VoxelBusters cloud key-value store: the values live in memory and in a JSON
 * file (cloud.json under Application.persistentDataPath) that Initialise reads and Synchronise
 * writes before raising KeyValueStoreDidSynchroniseEvent with true.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
    public class CloudServices
    {
        private Dictionary<string, string> _values = new Dictionary<string, string>();

        public static event Action<bool> KeyValueStoreDidSynchroniseEvent;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "cloud.json");

        public void Initialise()
        {
            _values = File.Exists(FilePath)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath))
                : new Dictionary<string, string>();
        }

        public void SetString(string key, string value)
        {
            _values[key] = value;
        }

        public string GetString(string key)
        {
            return _values.TryGetValue(key, out var value) ? value : null;
        }

        public void Synchronise()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(_values));
            KeyValueStoreDidSynchroniseEvent?.Invoke(true);
        }
    }
}
