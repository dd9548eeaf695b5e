// Stand-in for Unity's Camera: maps screen and world points one to one; Render draws nothing.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public static Camera main => Object.FindObjectOfType<Camera>();

        public RenderTexture targetTexture { get; set; }

        public float orthographicSize { get; set; } = 5f;

        public void Render()
        {
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) => position;

        public Vector3 WorldToScreenPoint(Vector3 position) => position;
    }
}
