namespace KnowledgeBase
{
    /// <summary>
    /// The library card of the older BaseUserControl, LibData under its earlier names.
    /// </summary>
    public class TermBase
    {
        public int id;
        public int type;
        public int pretype;
        public int winIndex;
        public int btermcount;
        public string bname;
        public string bnote;
        public string blanguage;
        public string bsource;
        public string prebname;
        public string prebnote;
        public string preblanguage;
        public string status;

        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }

    /// <summary>
    /// BaseUserControl's views, one grid column each: the card, the "+ 新建库" button, the form
    /// and the recycle-bin card.
    /// </summary>
    public enum WinIndex
    {
        WinManager = 1,
        WinEdit = 2,
        WinAdd = 3,
        WinClean = 4
    }

    /// <summary>
    /// BaseUserControl's library types, in the order of its cmbBaseChoose items.
    /// </summary>
    public enum Constant_CommonTermBase
    {
        typeS = 0,
        typeT = 1
    }
}
