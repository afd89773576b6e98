using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opens and closes the UI layers and message boxes under "UI Root (2D)/Camera", keeps the loading
/// overlay record and relays broadcasts to everything open there.
/// </summary>
public class UISystem : MonoBehaviour
{
    private const string m_cstrUIParent = "UI Root (2D)/Camera";
    private const string m_cstrAlphaMsgBox = "CommonWindows/Alpha_MsgBox";

    // Handed to a layer's OnLoad and OnRefresh; a layer that sets bInLoading keeps the loading
    // overlay until it calls OnLoadOK.
    public class LoadOperation
    {
        public bool bInLoading;
    }

    public delegate void OnLayerCreate(GameObject layer);

    // Message box tiers: a box of a higher tier stays above the boxes of lower tiers.
    public enum Layer
    {
        Layer_MessageBox = 0,
        Layer_MessageBox_High = 1,
        Layer_MessageBox_Top = 2,
    }

    private class Box
    {
        public GameObject obj;
        public Layer layer;
    }

    private GameObject m_objUIParent;
    // Bottom to top; the scene's own root under the camera is at the bottom.
    private readonly List<GameObject> m_listLayers = new List<GameObject>();
    // Ordered by tier, then by opening order; the last one is on top.
    private readonly List<Box> m_listBoxes = new List<Box>();
    // Objects that hold the loading overlay.
    private readonly List<GameObject> m_listLoading = new List<GameObject>();
    // Closed this frame but not destroyed yet (Destroy waits for the end of the frame).
    private readonly List<GameObject> m_listClosed = new List<GameObject>();
    // The loading overlay under the camera (see UpdateOverlay).
    private GameObject m_objLoading;
    private bool m_bInChanging;

    private static UISystem _instance = null;

    public static UISystem Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(UISystem)) as UISystem;
                if (_instance == null)
                {
                    GameObject objTmp = new GameObject();
                    _instance = objTmp.AddComponent<UISystem>();
                }
                _instance.gameObject.name = "UISystem";
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    void Awake()
    {
        if (Instance != this)
        {
            DestroyImmediate(gameObject);
        }
    }

    // True from OnPreChangeScene until the new scene has loaded.
    public bool InChanging
    {
        get { return m_bInChanging; }
    }

    #region Layers

    public void CreateLayer(string path)
    {
        CreateLayer(path, null);
    }

    public void CreateLayer(string path, OnLayerCreate cb)
    {
        GameObject layer = Open(path);
        if (layer == null)
        {
            return;
        }
        m_listLayers.Add(layer);
        Restack();
        UpdateOverlay();
        SendLoad(layer, "OnLoad");
        if (cb != null)
        {
            cb(layer);
        }
    }

    /// <summary>
    /// Closes the layer and returns the layer on top afterwards; when the closed layer was the top
    /// one, the layer it uncovers gets OnRefresh. An object that is no layer is closed as it is.
    /// </summary>
    public GameObject Backward(GameObject layer)
    {
        if (layer == null)
        {
            return TopLayer();
        }
        if (IndexOfBox(layer) >= 0)
        {
            DestroyMessageBox(layer);
            return TopLayer();
        }
        int index = IndexOf(m_listLayers, layer);
        if (index < 0)
        {
            Close(layer);
            return TopLayer();
        }
        bool bTop = index == m_listLayers.Count - 1;
        m_listLayers.RemoveAt(index);
        Close(layer);
        GameObject top = TopLayer();
        if (bTop && top != null)
        {
            SendLoad(top, "OnRefresh");
        }
        return top;
    }

    #endregion

    #region Message boxes

    public void CreateMessageBox(string path, OnLayerCreate cb)
    {
        CreateMessageBox(path, Layer.Layer_MessageBox, cb);
    }

    public void CreateMessageBox(string path, Layer layer, OnLayerCreate cb)
    {
        GameObject box = Open(path);
        if (box == null)
        {
            return;
        }
        int index = m_listBoxes.Count;
        while (index > 0 && m_listBoxes[index - 1].layer > layer)
        {
            index--;
        }
        m_listBoxes.Insert(index, new Box { obj = box, layer = layer });
        Restack();
        SendLoad(box, "OnLoad");
        if (cb != null)
        {
            cb(box);
        }
    }

    public void DestroyMessageBox(GameObject box)
    {
        if (box == null)
        {
            return;
        }
        int index = IndexOfBox(box);
        if (index >= 0)
        {
            m_listBoxes.RemoveAt(index);
        }
        Close(box);
    }

    // An Alpha_MsgBox showing that text id, with the close button.
    public static void ShowAlphaMsgBox(string textId)
    {
        Instance.CreateMessageBox(m_cstrAlphaMsgBox, delegate(GameObject layer)
        {
            layer.GetComponent<Alpha_MsgBox>().Init(textId, "dialog_sclose");
        });
    }

    #endregion

    #region Loading overlay

    // Several owners may hold the overlay at once; a second ShowLoading of one owner changes nothing.
    public void ShowLoading(GameObject owner)
    {
        if (owner == null || IndexOf(m_listLoading, owner) >= 0)
        {
            return;
        }
        m_listLoading.Add(owner);
        UpdateOverlay();
    }

    // Releases the owner's hold; an owner that holds nothing is ignored.
    public void OnLoadOK(GameObject owner)
    {
        int index = IndexOf(m_listLoading, owner);
        if (index >= 0)
        {
            m_listLoading.RemoveAt(index);
        }
        UpdateOverlay();
    }

    // The overlay shows while an owner that is not a covered layer holds it.
    private void UpdateOverlay()
    {
        bool show = false;
        GameObject top = TopLayer();
        foreach (GameObject owner in m_listLoading)
        {
            show |= ReferenceEquals(owner, top) || IndexOf(m_listLayers, owner) < 0;
        }
        if (m_objLoading == null && show)
        {
            m_objLoading = new GameObject("Loading");
            m_objLoading.transform.parent = UIParent().transform;
        }
        if (m_objLoading != null)
        {
            m_objLoading.SetActive(show);
        }
    }

    #endregion

    #region Broadcast

    public void BroadcastMessage(string message)
    {
        BroadcastMessage(message, null);
    }

    /// <summary>
    /// Sends the message through the whole hierarchy of every open layer and box (receivers sit on
    /// layer roots and on their children).
    /// </summary>
    public void BroadcastMessage(string message, object arg)
    {
        GameObject parent = FindUIParent();
        if (parent == null)
        {
            return;
        }
        List<GameObject> targets = new List<GameObject>();
        for (int i = 0; i < parent.transform.childCount; i++)
        {
            GameObject child = parent.transform.GetChild(i).gameObject;
            if (child != null && IndexOf(m_listClosed, child) < 0)
            {
                targets.Add(child);
            }
        }
        foreach (GameObject target in targets)
        {
            if (target != null && target.activeInHierarchy)
            {
                target.BroadcastMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    #endregion

    #region Frame and scene hooks

    // Called by GameClient every frame: forgets the layers, boxes and overlay owners that were
    // destroyed by other means than Backward and DestroyMessageBox.
    public void OnUpdate()
    {
        m_listLayers.RemoveAll(go => go == null);
        m_listBoxes.RemoveAll(box => box.obj == null);
        m_listLoading.RemoveAll(go => go == null);
        m_listClosed.RemoveAll(go => go == null);
        UpdateOverlay();
    }

    // The scene's objects go with it, so the layers, boxes and the overlay are dropped.
    public void OnPreChangeScene()
    {
        m_bInChanging = true;
        Forget();
    }

    /// <summary>
    /// The new scene's root objects under the camera become the bottom layers and get OnLoad as a
    /// layer does (the login scene's root waits there for the saved-passport login).
    /// </summary>
    public void OnPostChangeScene()
    {
        m_bInChanging = false;
        Forget();
        GameObject parent = FindUIParent();
        if (parent == null)
        {
            return;
        }
        List<GameObject> roots = new List<GameObject>();
        for (int i = 0; i < parent.transform.childCount; i++)
        {
            roots.Add(parent.transform.GetChild(i).gameObject);
        }
        foreach (GameObject root in roots)
        {
            m_listLayers.Add(root);
        }
        foreach (GameObject root in roots)
        {
            if (root != null)
            {
                SendLoad(root, "OnLoad");
            }
        }
    }

    #endregion

    #region Internal

    // The object the layers hang under; the host's scenes make it, otherwise it is made here.
    internal GameObject UIParent()
    {
        GameObject parent = FindUIParent();
        if (parent == null)
        {
            GameObject root = new GameObject("UI Root (2D)");
            parent = new GameObject("Camera");
            parent.transform.parent = root.transform;
            m_objUIParent = parent;
        }
        return parent;
    }

    private GameObject FindUIParent()
    {
        if (m_objUIParent == null || !m_objUIParent.activeInHierarchy)
        {
            m_objUIParent = GameObject.Find(m_cstrUIParent);
        }
        return m_objUIParent;
    }

    // Instantiates "GUI/<path>" under the UI parent, named after the path's last part.
    private GameObject Open(string path)
    {
        GameObject prefab = Resources.Load("GUI/" + path) as GameObject;
        if (prefab == null)
        {
            DebugLog.LogError("UISystem: no prefab GUI/" + path);
            return null;
        }
        GameObject obj = Instantiate(prefab) as GameObject;
        obj.name = path.Substring(path.LastIndexOf('/') + 1);
        obj.transform.parent = UIParent().transform;
        return obj;
    }

    // Keeps the boxes after the layers, in tier order, among the UI parent's children.
    private void Restack()
    {
        foreach (Box box in m_listBoxes)
        {
            if (box.obj != null && box.obj.transform.parent != null)
            {
                Transform parent = box.obj.transform.parent;
                box.obj.transform.parent = null;
                box.obj.transform.parent = parent;
            }
        }
    }

    // OnLoad or OnRefresh; the overlay stays while the receiver leaves bInLoading set.
    private void SendLoad(GameObject target, string message)
    {
        LoadOperation op = new LoadOperation();
        target.SendMessage(message, op, SendMessageOptions.DontRequireReceiver);
        if (op.bInLoading)
        {
            ShowLoading(target);
        }
    }

    private void Close(GameObject obj)
    {
        OnLoadOK(obj);
        m_listClosed.RemoveAll(go => go == null);
        if (IndexOf(m_listClosed, obj) < 0)
        {
            m_listClosed.Add(obj);
        }
        Destroy(obj);
    }

    private void Forget()
    {
        m_listLayers.Clear();
        m_listBoxes.Clear();
        m_listLoading.Clear();
        m_listClosed.Clear();
        UpdateOverlay();
    }

    private GameObject TopLayer()
    {
        for (int i = m_listLayers.Count - 1; i >= 0; i--)
        {
            if (m_listLayers[i] != null)
            {
                return m_listLayers[i];
            }
        }
        return null;
    }

    private int IndexOfBox(GameObject box)
    {
        for (int i = 0; i < m_listBoxes.Count; i++)
        {
            if (ReferenceEquals(m_listBoxes[i].obj, box))
            {
                return i;
            }
        }
        return -1;
    }

    // By reference: two destroyed objects compare equal under the engine's null rule.
    private static int IndexOf(List<GameObject> list, GameObject obj)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (ReferenceEquals(list[i], obj))
            {
                return i;
            }
        }
        return -1;
    }

    #endregion
}
