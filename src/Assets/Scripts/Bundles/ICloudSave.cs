/*
 * Async cloud key-value storage contract: save, typed load, and delete.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

public interface ICloudSave
{
    public Task Save(string key, object value);

    public Task Save(params (string key, object value)[] values);

    /// <summary>
    /// With two string arguments, Load&lt;T&gt;("a", "b") binds here as key plus defaultValue, not
    /// to the params overload; pass a string[] to load several keys.
    /// </summary>
    public Task<T> Load<T>(string key, string defaultValue);

    public Task<T> Load<T>(string key);

    public Task<T> LoadPublicData<T>(string key, string id);

    public Task<IEnumerable<T>> Load<T>(params string[] keys);

    public Task Delete(string key);

    public Task DeleteAll();
}
