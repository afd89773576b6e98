/*
 * Reward entries are gathered in a static list and later shown as a chain of Alpha_MsgBox boxes.
 * Show turns every entry into display text, empties the list, and then opens one box at a time.
 * Each box's close callback opens the next. After the last box, the caller's callback gets that
 * box's result, or 1 when nothing was queued. Text comes from the language table with its $
 * placeholders filled, and card names come from the card catalogue.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Rewards queued by AddBonus ("Kind_value" entries) and shown by Show one box after another;
/// the callback runs when the last box is closed (at once when nothing is queued).
/// </summary>
public static class BonusShow
{
    private const string m_cstrBoxPath = "CommonWindows/Alpha_MsgBox";

    /// <summary>
    /// Shared across scenes. Entries accumulate until the next Show, and duplicates are kept.
    /// </summary>
    private static readonly List<string> m_listBonus = new List<string>();

    public static void AddBonus(string entry)
    {
        if (!string.IsNullOrEmpty(entry))
        {
            m_listBonus.Add(entry);
        }
    }

    public static void Show(MessageBox.MessageBoxCallback cb)
    {
        List<string> texts = new List<string>();
        foreach (string entry in m_listBonus)
        {
            texts.Add(GetBonusText(entry));
        }
        // The list is cleared before any box opens, so an AddBonus made while boxes are showing
        // waits for the next Show.
        m_listBonus.Clear();
        // The result starts at 1, so an empty queue calls back at once with 1.
        ShowNext(texts, 0, 1, cb);
    }

    private static void ShowNext(List<string> texts, int index, int ret, MessageBox.MessageBoxCallback cb)
    {
        if (index >= texts.Count)
        {
            if (cb != null)
            {
                cb(ret);
            }
            return;
        }
        // Each call captures its own index, so the close callback continues from the box after
        // this one.
        UISystem.Instance.CreateMessageBox(m_cstrBoxPath, delegate(GameObject layer)
        {
            Alpha_MsgBox box = layer.GetComponent<Alpha_MsgBox>();
            // An empty text id clears the label, and the entry's text is then set directly.
            box.Init(string.Empty, "dialog_sclose");
            box.setInfoText(texts[index]);
            box.SetCallback(delegate(int boxRet)
            {
                // The box's result is passed on, so the final callback sees the result of the last
                // box closed.
                ShowNext(texts, index + 1, boxRet, cb);
            });
        });
    }

    /// <summary>
    /// The display text of one entry: Coins_n, Exp_n, Cash_n, Ticket_n, Card_id, CardChip_id_n,
    /// Chip_id, CoinsExp_c_e, CoinsExpEmery_c_e_energy, MostCards_id*id..., MostCardChips_id*n_id*n...,
    /// CreateCardExchange_type_n. An unknown kind shows the entry as it is.
    /// </summary>
    private static string GetBonusText(string entry)
    {
        // The kind ends at the first underscore. For example, "CardChip_5_3" gives kind "CardChip"
        // with values ["5","3"], and "Coins" alone has no values.
        int split = entry.IndexOf('_');
        string kind = split < 0 ? entry : entry.Substring(0, split);
        string[] values = split < 0 ? new string[0] : entry.Substring(split + 1).Split('_');
        switch (kind)
        {
            case "Coins":
            case "Exp":
            case "Cash":
            case "Ticket":
                if (values.Length >= 1)
                {
                    return Text("bonus_" + kind, values[0]);
                }
                // An entry with too few values falls through to the warning and is shown as it is.
                break;
            case "Card":
                if (values.Length >= 1)
                {
                    return Text("bonus_Card", CardName(values[0]));
                }
                break;
            case "CardChip":
                if (values.Length >= 2)
                {
                    return ChipLine(values[0], values[1]);
                }
                break;
            case "Chip":
                if (values.Length >= 1)
                {
                    return ChipLine(values[0], "1");
                }
                break;
            case "CoinsExp":
                if (values.Length >= 2)
                {
                    return Text("bonus_Coins", values[0]) + "\n" + Text("bonus_Exp", values[1]);
                }
                break;
            case "CoinsExpEmery":
                if (values.Length >= 3)
                {
                    return Text("bonus_Coins", values[0]) + "\n" + Text("bonus_Exp", values[1]) + "\n" + Text("CostEmery", values[2]);
                }
                break;
            case "MostCards":
                if (values.Length >= 1)
                {
                    string cards = Text("congratulations1");
                    // The ids are joined by '*' inside the first value, so "MostCards_5*7" lists
                    // two card names below the heading.
                    foreach (string id in values[0].Split('*'))
                    {
                        cards += "\n" + CardName(id);
                    }
                    return cards;
                }
                break;
            case "MostCardChips":
                if (values.Length >= 1)
                {
                    string chips = Text("congratulations1");
                    // Each underscore value is id*count, and the count defaults to 1. For example,
                    // "MostCardChips_5*2_7" gives 2 chips of card 5 and 1 chip of card 7.
                    foreach (string chip in values)
                    {
                        string[] idNum = chip.Split('*');
                        chips += "\n" + ChipLine(idNum[0], idNum.Length > 1 ? idNum[1] : "1");
                    }
                    return chips;
                }
                break;
            case "CreateCardExchange":
                if (values.Length >= 2)
                {
                    return Text("bonus_CreateCardExchange", values[0], values[1]);
                }
                break;
        }
        DebugLog.LogWarning("BonusShow: unknown entry " + entry);
        return entry;
    }

    private static string ChipLine(string cardId, string num)
    {
        return CardName(cardId) + Text("cardChip") + num;
    }

    private static string CardName(string cardId)
    {
        CardInfo info = Singleton<CardDataBase>.Instance.GetCardForID(cardId);
        // An id the catalogue does not know is shown as the id itself.
        return info != null ? info.CardName : cardId;
    }

    private static string Text(string id, params string[] args)
    {
        // A text id with no table entry is shown as the id. Arguments are filled in only when at
        // least one is given.
        string text = Singleton<LanguageSystem>.Instance.IDTable.GetUIString(id) ?? id;
        return args.Length > 0 ? Common.FillString(text, args) : text;
    }
}
