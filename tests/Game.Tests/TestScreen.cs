/*
 * A bare layer for tests: each handler that the UI system or user data calls on open layers
 * appends its name to got, with the reply's Success flag where there is one, so tests can check
 * which messages arrived and in what order.
 */
using System.Collections.Generic;
using UnityEngine;

// A layer for the tests (Resources/GUI/Test/TestScreen.prefab): records the messages the game sends to open layers.
public class TestScreen : MonoBehaviour
{
    /// <summary>
    /// Copied into bInLoading on every OnLoad, so a layer opened while it is set keeps the loading
    /// overlay up until OnLoadOK is called for it.
    /// </summary>
    public static bool holdLoading;
    public readonly List<string> got = new List<string>();

    void OnLoad(UISystem.LoadOperation op)
    {
        got.Add("OnLoad");
        op.bInLoading = holdLoading;
    }

    void OnRefresh(UISystem.LoadOperation op)
    {
        got.Add("OnRefresh");
    }

    void OnGetUserInfo(Response ret)
    {
        got.Add("OnGetUserInfo " + ret.Success);
    }

    void OnGetThieves(Response ret)
    {
        got.Add("OnGetThieves " + ret.Success);
    }

    void OnCountryInfoUpdataByChat(string content)
    {
        got.Add("OnCountryInfoUpdataByChat " + content);
    }

    public static TestScreen Open()
    {
        TestScreen screen = null;
        // Relies on CreateLayer calling back before it returns; otherwise Open returns null.
        UISystem.Instance.CreateLayer("Test/TestScreen", delegate(GameObject layer) { screen = layer.GetComponent<TestScreen>(); });
        return screen;
    }
}
