using UnityEngine;

/// <summary>
/// Loads an asset from Resources and hands it to the callback at once; a missing asset gives null.
/// </summary>
public static class ResourceSystem
{
    public delegate void OnLoadFinished(Object asset);

    public static void Load(string path, OnLoadFinished cb)
    {
        Object asset = Resources.Load(path);
        if (cb != null)
        {
            cb(asset);
        }
    }
}
