// Stand-in for I2 Localization's ScriptLocalization (I2.Loc): the game scripts' way to read a term.
namespace I2.Loc
{
    public static class ScriptLocalization
    {
        public static string Get(string term)
        {
            return LocalizationManager.GetTranslation(term);
        }
    }
}
