namespace KnowledgeBase
{
    /// <summary>
    /// The category of the older ClassUserControl, FieldData under its earlier names.
    /// </summary>
    public class TermClass
    {
        public long id;
        public int cnum;
        public string cname;
        public string prename;
        public string no;
        public bool isCreateNewClass;
    }
}
