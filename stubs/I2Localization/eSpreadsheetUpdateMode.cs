// Stand-in for I2.Loc.eSpreadsheetUpdateMode (I2 Localization): how an imported spreadsheet (CSV)
// updates a LanguageSourceData.
namespace I2.Loc
{
    public enum eSpreadsheetUpdateMode
    {
        Replace,     // all terms and languages of the source are dropped, then the sheet is imported
        AddNewTerms  // only terms the source does not have yet are added
    }
}
