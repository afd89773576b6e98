// Stand-in for UnityEngine.Camera: a viewport rectangle, no rendering.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        // The first camera in the scene (Unity's is the one tagged MainCamera).
        public static Camera main => FindObjectOfType(typeof(Camera)) as Camera;
    }
}
