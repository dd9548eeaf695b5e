// Stand-in for I2 Localization's LocalizationManager: no language source ships, so a term reads as its own name.
namespace I2.Loc
{
    public static class LocalizationManager
    {
        public static string GetTermTranslation(string Term)
        {
            return Term;
        }
    }
}
