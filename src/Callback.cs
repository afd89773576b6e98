/// <summary>
/// A parameterless callback (GameClient.NextTick, battle animations, UserPassportData's save event).
/// </summary>
public delegate void Callback();
