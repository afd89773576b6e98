/*
 * Hub screen of the strengthen room that opens sub-screens for card or rune strengthening,
 * selling, card treating and evolving; each handler pushes a layer or a message box through
 * UISystem, and evolving is gated by a server flag and the player's level.
 */
using UnityEngine;

public class StrengthenMainInterface : MonoBehaviour
{
    public UIButton m_Buttion_CardTreating;
    public UIButton m_Buttom_CreateCard;
    /// <summary>
    /// Card treating is shown and the create-card button hidden on start.
    /// </summary>
    void Start()
    {
        m_Buttion_CardTreating.gameObject.SetActive(true);
        m_Buttom_CreateCard.gameObject.SetActive(false);
    }

    void OnLoad(UISystem.LoadOperation op)
    {
        // Reports entering the room so guide steps tied to GuideCondition.EnterStrengthRoom can
        // fire.
        Singleton<GuideSystem>.Instance.OnEvent(GuideCondition.EnterStrengthRoom);
    }
    void OnClickCardStrengthen()
    {
        UISystem.Instance.CreateLayer("StrengthenRoom/CardRuneMsg", (GameObject layer) =>
        {
            CardRuneMsg cardRuneMsg = layer.GetComponent<CardRuneMsg>();
            // Both strengthen buttons open the same CardRuneMsg layer, differing only in the
            // MsgType passed to Init.
            cardRuneMsg.Init(CardRuneMsg.MsgType.eCard);


        });
    }
     void OnClickRuneStrengthen()
    {
        UISystem.Instance.CreateLayer("StrengthenRoom/CardRuneMsg", (GameObject layer) =>
        {
            CardRuneMsg cardRuneMsg = layer.GetComponent<CardRuneMsg>();
            cardRuneMsg.Init(CardRuneMsg.MsgType.eRune);


        });
    }
    void OnClickSell()
    {
        UISystem.Instance.CreateLayer("StrengthenRoom/SellInterface");

    }

    void OnClickCardTreating()
    {
        UISystem.Instance.CreateLayer("CardTreating/CardTreatingView");
    }
    void OnBackButton()
    {
        UISystem.Instance.Backward(this.gameObject);
    }

    void OnClickEvolve()
    {

        // Evolve opens only when ShowEvolve is 1 and level is at least 45; e.g. level 44 gets the
        // level notice, and ShowEvolve 0 gets the not-open notice at any level.
        if (UserData.Instance.Info.ShowEvolve == 1)
        {
            if (UserData.Instance.Info.Level >= 45)
            {
                UISystem.Instance.CreateLayer("Evolve/EvolveMainView");
            }
            else
            {
                UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (GameObject layer) =>
                {
                    Alpha_MsgBox alpha_MsgBox = layer.GetComponent<Alpha_MsgBox>();

                    alpha_MsgBox.Init("openEvolveByLevel", "dialog_sclose");
                });
            }
        }
        else
        {
            UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (GameObject layer) =>
            {
                Alpha_MsgBox alpha_MsgBox = layer.GetComponent<Alpha_MsgBox>();

                alpha_MsgBox.Init("functionNoOPen", "dialog_sclose");
            });
        }
    }

    void OnCreateButton()
    {
    }





}
