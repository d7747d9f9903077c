/*
 * Carries one record of a line number and three strings (Src, Tar, Bk) through plain get/set
 * properties backed by private fields, with no validation or change notification, so every value,
 * null included, is stored as given.
 */
namespace FenbeVia
{
    public class ErrorData
    {
        private int lineNum;
        private string src;
        private string tar;
        private string bk;

        public int LineNum
        {
            set
            {
                lineNum = value;
            }
            get
            {
                return lineNum;
            }
        }

        public string Src
        {
            set
            {
                src = value;
            }
            get
            {
                return src;
            }
        }
        public string Tar
        {
            set
            {
                tar = value;
            }
            get
            {
                return tar;
            }
        }
        public string Bk
        {
            set
            {
                bk = value;
            }
            get
            {
                return bk;
            }
        }
    }
}
