using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A stage's story lines (StageData.DialoguePrev/DialoguePost) queued by Add and told by Show one
/// box after another (a text id, or a text as it is); the callback runs when the last box is closed,
/// at once when nothing is queued.
/// </summary>
public static class DialogueShow
{
    private const string m_cstrBoxPath = "CommonWindows/Alpha_MsgBox";

    private static readonly List<string> m_listLines = new List<string>();

    public static void Add(List<string> lines)
    {
        m_listLines.AddRange(lines);
    }

    public static void Show(MessageBox.MessageBoxCallback cb)
    {
        List<string> lines = new List<string>(m_listLines);
        m_listLines.Clear();
        ShowNext(lines, 0, 1, cb);
    }

    private static void ShowNext(List<string> lines, int index, int ret, MessageBox.MessageBoxCallback cb)
    {
        if (index >= lines.Count)
        {
            if (cb != null)
            {
                cb(ret);
            }
            return;
        }
        UISystem.Instance.CreateMessageBox(m_cstrBoxPath, delegate(GameObject layer)
        {
            Alpha_MsgBox box = layer.GetComponent<Alpha_MsgBox>();
            box.Init(lines[index], "dialog_sclose");
            box.SetCallback(delegate(int boxRet)
            {
                ShowNext(lines, index + 1, boxRet, cb);
            });
        });
    }
}
