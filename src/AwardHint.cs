/*
 * After a click opens the award layer, waits a physics step, finds the hint and count labels by
 * name and moves the count label to sit after the hint, using the static _weight as the horizontal
 * offset; when the client language is JP the label is pinned at a fixed x instead.
 */
using UnityEngine;
using System.Collections;

public class AwardHint : MonoBehaviour {
    private GameObject label_Count;
    private GameObject label_hints;
    public static float _weight=0.0f;

    void OnClick()
    {
        UISystem.Instance.CreateLayer("MainInterface/Award/AwardInterface");
        StartCoroutine(UpdatePos());
       
    }

    IEnumerator UpdatePos()
    {
        // Gives the newly created award layer a chance to exist before GameObject.Find looks up
        // its labels.
        yield return new WaitForFixedUpdate();
        if (label_hints == null)
        {
            label_hints = GameObject.Find("label_hints");
        }
        if (label_Count == null)
        {
            label_Count = GameObject.Find("label_Count");
        }
        if (label_hints != null)
        {
            StringIDLabel stringIDlabel = label_hints.GetComponent<StringIDLabel>();
            float posX = label_hints.transform.localPosition.x;
            UILabel uiLabel = label_Count.GetComponent<UILabel>();
            float posXh = label_Count.transform.localPosition.x;
            float textLength = stringIDlabel.text.Length * stringIDlabel.FontSize.x;
            float weight = 0.0f;
            label_Count.transform.localPosition = new Vector3(_weight / 31 * 31 + posX, label_Count.transform.localPosition.y, label_Count.transform.localPosition.z);
            // For JP the computed x is replaced with a fixed 664.
            if (GameClient.Instance.m_strLanguage == "JP")
            {
                label_Count.transform.localPosition = new Vector3(664, label_Count.transform.localPosition.y, label_Count.transform.localPosition.z);
            }
        }
    }
}
