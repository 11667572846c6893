// Stand-in for UnityEngine.Gizmos (Unity editor drawing): nothing is drawn; the colour and matrix set are kept.
namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, draws nothing; keeps colour and matrix, reset to white and identity with
    /// EngineLoop.
    /// </summary>
    public static class Gizmos
    {
        private static Color gizmoColor = Color.white;
        private static Matrix4x4 gizmoMatrix = Matrix4x4.identity;

        static Gizmos()
        {
            EngineLoop.Resetting += () =>
            {
                gizmoColor = Color.white;
                gizmoMatrix = Matrix4x4.identity;
            };
        }

        public static Color color
        {
            get { return gizmoColor; }
            set { gizmoColor = value; }
        }

        public static Matrix4x4 matrix
        {
            get { return gizmoMatrix; }
            set { gizmoMatrix = value; }
        }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }
    }
}
