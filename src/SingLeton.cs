/// <summary>
/// Creates one shared T through its parameterless constructor on the first Instance read, then
/// returns it.
/// </summary>
public class Singleton<T> where T : new()
{
    public Singleton() { }

    private static T s_Instance = default(T);
    public static T Instance
    {
        get
        {
            if (object.ReferenceEquals(s_Instance, null))
                s_Instance = new T();

            return s_Instance;
        }
    }
}
