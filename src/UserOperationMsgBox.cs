using UnityEngine;

/// <summary>
/// The box a player's name in a chat line opens: its buttons report what ChatMessage does with that player
/// (1 close, 2 add as a friend, 3 whisper, 4 challenge to a free battle).
/// </summary>
public class UserOperationMsgBox : MessageBox
{
    public void OnClickClose()
    {
        CloseWithResult(1);
    }

    public void OnClickAddFriend()
    {
        CloseWithResult(2);
    }

    public void OnClickWisper()
    {
        CloseWithResult(3);
    }

    public void OnClickFight()
    {
        CloseWithResult(4);
    }
}
