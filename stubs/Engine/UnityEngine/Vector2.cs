// Stand-in for UnityEngine.Vector2 (plain maths, no rendering).
namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// Unity also converts Vector2 to Vector3; this stub does not.
        /// </summary>
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

        public override string ToString() => string.Format("({0:F1}, {1:F1})", x, y);
    }
}
