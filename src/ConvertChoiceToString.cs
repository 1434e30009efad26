namespace Colposcopy
{
    /// <summary>
    /// Text for the tinyint choices of View_ExcelPatientLogDetail (PartnerSmoker, UnknowMenDate, Menopause,
    /// CesareanSection), which are yes/no flags; any other value is returned as it is.
    /// </summary>
    public static class ConvertChoiceToString
    {
        public static string ChoiceString(string choice)
        {
            switch (choice)
            {
                case "0": return "No";
                case "1": return "Yes";
                default: return choice;
            }
        }
    }
}
