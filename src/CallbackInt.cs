/// <summary>
/// A callback with one int value (GameClient.NextTick, the ARC SDK's logout, user change and payment).
/// </summary>
public delegate void CallbackInt(int value);
