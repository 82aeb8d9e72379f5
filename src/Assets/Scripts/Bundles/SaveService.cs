/*
 * Keeps every saved value as one key of a single JSON object in save.json under the persistent
 * data path. SaveService.Client starts as this LocalSave and can be replaced by another
 * ICloudSave. Each call reads the whole file, Save and Delete rewrite it, and every returned task
 * is already complete. Load converts a stored value to T; for a missing key it converts
 * defaultValue with the invariant culture, or gives default(T) when none is given.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public static class SaveService
{
    public static ICloudSave Client { get; set; } = new LocalSave();
}

public class LocalSave : ICloudSave
{
    private static string FilePath => Path.Combine(Application.persistentDataPath, "save.json");

    private JObject Read()
    {
        return File.Exists(FilePath) ? JObject.Parse(File.ReadAllText(FilePath)) : new JObject();
    }

    private void Write(JObject data)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
        File.WriteAllText(FilePath, data.ToString(Formatting.Indented));
    }

    public Task Save(string key, object value)
    {
        return Save((key, value));
    }

    public Task Save(params (string key, object value)[] values)
    {
        JObject data = Read();
        foreach (var (key, value) in values)
        {
            // A null value is stored as a JSON null rather than removing the key.
            data[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
        }
        Write(data);
        return Task.CompletedTask;
    }

    public Task<T> Load<T>(string key, string defaultValue)
    {
        JToken token = Read()[key];
        if (token != null)
        {
            return Task.FromResult(token.ToObject<T>());
        }
        if (defaultValue == null)
        {
            return Task.FromResult<T>(default);
        }
        // For example, Load<int>("volume", "3") with no "volume" key gives 3. A default that
        // cannot be converted throws here.
        return Task.FromResult((T)Convert.ChangeType(defaultValue, typeof(T), CultureInfo.InvariantCulture));
    }

    public Task<T> Load<T>(string key)
    {
        return Load<T>(key, null);
    }

    public Task<T> LoadPublicData<T>(string key, string id)
    {
        // The id is ignored, so public data is read from the same local file as the player's own.
        return Load<T>(key);
    }

    public Task<IEnumerable<T>> Load<T>(params string[] keys)
    {
        JObject data = Read();
        // Missing keys are skipped, so the result can hold fewer items than keys were asked for.
        return Task.FromResult(keys.Where(k => data[k] != null).Select(k => data[k].ToObject<T>()).ToList().AsEnumerable());
    }

    public Task Delete(string key)
    {
        JObject data = Read();
        data.Remove(key);
        Write(data);
        return Task.CompletedTask;
    }

    public Task DeleteAll()
    {
        Write(new JObject());
        return Task.CompletedTask;
    }
}
