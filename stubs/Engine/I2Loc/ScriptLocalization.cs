// Stand-in for I2 Localization's old ScriptLocalization.Get: a term reads as its own name.
namespace I2.Loc
{
    public static class ScriptLocalization
    {
        public static string Get(string Term)
        {
            return LocalizationManager.GetTermTranslation(Term);
        }
    }
}
