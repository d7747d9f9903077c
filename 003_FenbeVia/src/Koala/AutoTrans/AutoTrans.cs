using System;
using FenbeVia;

namespace Koala.AutoTrans
{
    /// <summary>
    /// The product's machine-translation client. It hands the text on to the local service's
    /// GetAutoTrans, which asks the chosen engines (types, as the reference pane's setting names
    /// them) between the languages the ribbon has set in the service (srcLanNo and tarLanNo name
    /// the same pair). The result is the JSON array of {"from": engine, "tar": translation} that
    /// TransReferForm.GetWebTrans reads; empty ("[]") when the service can't be reached, as the
    /// service answers its own failures.
    /// </summary>
    public class AutoTrans
    {
        public string GetTransResult(string src, string types, string srcLanNo, string tarLanNo)
        {
            try
            {
                return Globals.ThisAddIn.client.GetAutoTrans(src, types);
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(AutoTrans), ex);
                return "[]";
            }
        }
    }
}
