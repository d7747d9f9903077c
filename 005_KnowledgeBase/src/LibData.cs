namespace KnowledgeBase
{
    /// <summary>
    /// One library card of LibUserControl: a term base (type 0) or a translation memory (type 1),
    /// as the Info table holds it. The control pushes a changed clone with status set ("add",
    /// "edit", "delete", "restore", "realdelete"), and MainWindow acts on it.
    /// </summary>
    public class LibData
    {
        public long id;
        public long fieldID;
        public int type;
        public int pretype;
        /// <summary>1 card, 2 add button, 3 form, 4 recycle-bin card.</summary>
        public int winIndex;
        public int sync;
        public int isLogin;
        public int count;
        public string name;
        public string note;
        /// <summary>Source and target language names joined by "—".</summary>
        public string lan;
        public string source;
        public string status;
        public string prebname;
        public string prebnote;
        public string preblanguage;

        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
