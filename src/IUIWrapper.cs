/// <summary>
/// What a screen hands to the tutorial so a guide step can hold it and steer it (MapUI's map, the
/// battle's record player, the card loop).
/// </summary>
public interface IUIWrapper
{
    void Pause();
    void Resume();
    bool IsPaused();
    void Control(string msg);
}
