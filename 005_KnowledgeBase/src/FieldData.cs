namespace KnowledgeBase
{
    /// <summary>
    /// One field (domain) of FieldUserControl. A finished edit pushes a new one with
    /// isCreateNewClass set, the typed name in name and the shown one in prename.
    /// </summary>
    public class FieldData
    {
        public long id;
        public int num;
        public string name;
        public string prename;
        public string no;
        public bool isCreateNewClass;
    }
}
