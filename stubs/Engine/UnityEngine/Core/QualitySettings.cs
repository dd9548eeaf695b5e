// Stand-in for Unity's QualitySettings: keeps the chosen quality level.
namespace UnityEngine
{
    public static class QualitySettings
    {
        private static int _level = 2;

        public static int GetQualityLevel() => _level;

        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            _level = index;
        }
    }
}
