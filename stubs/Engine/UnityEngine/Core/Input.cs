// Stand-in for Unity's Input: no touch device; the pointer rests at the screen's centre unless a test moves it.
namespace UnityEngine
{
    public static class Input
    {
        private static readonly Gyroscope _gyro = new Gyroscope();

        public static Gyroscope gyro => _gyro;

        public static Vector3 mousePosition { get; set; } = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);

        public static bool multiTouchEnabled { get; set; } = true;
    }
}
