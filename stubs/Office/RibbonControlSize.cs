// Stand-in for the Office core library (office.dll, Microsoft.Office.Core): the one type the
// add-in names, the size of a ribbon control.
namespace Microsoft.Office.Core
{
    public enum RibbonControlSize
    {
        RibbonControlSizeRegular = 0,
        RibbonControlSizeLarge = 1
    }
}
