// Stand-in for NGUI 2.x NGUITools: sound, child creation and activation helpers, plainly.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class NGUITools
{
    static AudioSource sSource;

    public static float soundVolume = 1f;

    // Plays the clip on a shared source at soundVolume (nothing is heard); null when there is nothing to play.
    public static AudioSource PlaySound(AudioClip clip)
    {
        if (clip == null || soundVolume <= 0.01f)
        {
            return null;
        }
        if (sSource == null)
        {
            GameObject go = new GameObject("NGUITools Sound");
            Object.DontDestroyOnLoad(go);
            sSource = go.AddComponent<AudioSource>();
        }
        sSource.clip = clip;
        sSource.volume = soundVolume;
        sSource.Play();
        return sSource;
    }

    public static GameObject AddChild(GameObject parent)
    {
        return Attach(parent, new GameObject());
    }

    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        return Attach(parent, (GameObject)Object.Instantiate(prefab));
    }

    public static void SetActive(GameObject go, bool state)
    {
        if (go != null)
        {
            go.SetActive(state);
        }
    }

    static GameObject Attach(GameObject parent, GameObject go)
    {
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localScale = Vector3.one;
        }
        return go;
    }

    // The direct children that are active themselves, in child order or (stably) ordered by name; used by the grids.
    internal static List<Transform> ActiveChildren(Transform parent, bool byName)
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform t = parent.GetChild(i);
            if (t.gameObject.activeSelf)
            {
                list.Add(t);
            }
        }
        return byName ? list.OrderBy(t => t.name, System.StringComparer.Ordinal).ToList() : list;
    }
}
