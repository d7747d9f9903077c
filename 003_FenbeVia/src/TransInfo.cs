/*
 * Caches translations from a source text to a target text in a Hashtable keyed by the trimmed,
 * lowercased source, so lookups ignore case and surrounding blanks. Example: SaveTarText("  Hello
 * ", " Bonjour ") stores "hello" mapped to "Bonjour", and SearchTarText("HELLO") then returns
 * "Bonjour".
 */
using System;
using System.Collections;

namespace FenbeVia
{
    public class TransInfo
    {
        private Hashtable TransHash = new Hashtable();

        public void Clear()
        {
            TransHash.Clear();
        }

        public string SearchTarText(string srcText)
        {
            if (srcText != null)
            {
                srcText = srcText.Trim().ToLower();
                if (TransHash.ContainsKey(srcText))
                {
                    return TransHash[srcText] as string;
                }
            }
            // A null or unknown source yields an empty string.
            return "";
        }

        public bool SaveTarText(string srcText, string tarText)
        {

            // A blank source or an empty target is refused with false, while a later save of the
            // same normalized source overwrites the earlier target. A target made only of spaces
            // passes this check and is stored as an empty string.
            if (string.IsNullOrWhiteSpace(srcText) == true || string.IsNullOrEmpty(tarText) == true)
            {
                return false;
            }

            srcText = srcText.Trim().ToLower();
            tarText = tarText.Trim();

            TransHash[srcText] = tarText;
            return true;
        }
    }
}
