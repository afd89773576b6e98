/*
 * Fits the view of the object named "Camera" into an aspect ratio between about 1.499 and 1.78 by
 * shrinking its viewport and centering it. It runs once in Awake, and again on the first Update
 * after ReChange is set true, which then clears the flag.
 */
using UnityEngine;
using LitJson;

public class AutoSizeCtrl : MonoBehaviour
{
    public bool ReChange = false;
    public float ChangeRote = 0.9f;

    void Awake(){
        ChangeScreen();
    }

    void Update(){
        if (ReChange)
        {
            ChangeScreen();
            ReChange = false;
        }
    }

    private void ChangeScreen(){
        Camera m_cCamera = GameObject.Find("Camera").camera;

        float Height = Screen.height;
        float Width = Screen.width;
        float tHenghtNum = 1;
        float tWidthNum = 1;
        if (m_cCamera != null)
        {
            float HardAsp = (float)Screen.width / (float)Screen.height;
            // A narrow screen loses height in steps of ChangeRote. For example, 1024x768 (1.333)
            // with 0.9 goes to 691.2 (1.481) and then 622.08 (1.646), giving rect y 0.095 and
            // height 0.81. ChangeRote must lie strictly between 0 and 1, or neither loop ends.
            if (HardAsp < 1.499)
            {
                while (true)
                {
                    if (HardAsp < 1.499f)
                    {
                        Height = Height * ChangeRote;
                        HardAsp = Screen.width / Height;
                        tHenghtNum = tHenghtNum * ChangeRote;
                    }
                    else
                        break;
                }
                m_cCamera.rect = new Rect(0, (1 - tHenghtNum) / 2, 1, tHenghtNum);
            }
            else if (HardAsp > 1.78)
            {
                // A wide screen loses width the same way. For example, 2000x1000 (2.0) goes to
                // 1800 (1.8) and then 1620 (1.62), giving rect x 0.095 and width 0.81.
                while (true)
                {
                    if (HardAsp > 1.78)
                    {
                        Width = Width * ChangeRote;
                        HardAsp = Width / Screen.height;
                        tWidthNum = tWidthNum * ChangeRote;
                    }
                    else
                        break;
                }
                m_cCamera.rect = new Rect((1 - tWidthNum) / 2, 0, tWidthNum, 1);
            }

        }

    }
}
