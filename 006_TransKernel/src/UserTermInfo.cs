namespace TransKernel
{
    /// <summary>
    /// One saved translation of a term, shown as a row in the floating term window; Tar is the text
    /// handed to the host when clicked.
    /// </summary>
    public class UserTermInfo
    {
        public string Src { get; set; }
        public string Tar { get; set; }
        public string LibName { get; set; }
        public string Time { get; set; }
        public string Author { get; set; }
        // The service's keys of this translation, which Fix and Delete hand back to it.
        public string TransID { get; set; }
        public string InfoID { get; set; }
        public int InfoType { get; set; }
        public UserTermInfo(string src, string tar, string libName, string time, string author)
        {
            this.Src = src;
            this.Tar = tar;
            this.LibName = libName;
            this.Time = time;
            this.Author = author;
        }
    }
}
