// Stand-in for Word's object model (Microsoft.Office.Interop.Word): the enumerations the add-in
// names, with Word's values.
namespace Microsoft.Office.Interop.Word
{
    public enum WdStatistic
    {
        wdStatisticWords = 0,
        wdStatisticPages = 2,
        wdStatisticFarEastCharacters = 6
    }

    public enum WdWindowState
    {
        wdWindowStateNormal = 0,
        wdWindowStateMaximize = 1,
        wdWindowStateMinimize = 2
    }
}
