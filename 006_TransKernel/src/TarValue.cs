/*
 * Holds a number, target text and note, all as plain strings.
 */
namespace TransKernel
{
    public class TarValue
    {
        public string num { get; set; }

        public string tar { get; set; }

        public string note { get; set; }
    }
}
