/*
 * Wraps log4net so callers can log at fatal, error, info or warn level with one static call that
 * names the logging type. Each call asks LogManager for that type's logger, so output follows
 * log4net's configuration for the type. The Exception overloads write a level tag joined with
 * CommonUtils.KoalaVer as the message and pass the exception on for its stack trace; the string
 * overloads write the message unchanged.
 */
using System;
using log4net;

namespace FenbeVia
{
    public class FenbeViaLog
    {
        public static void KoalaFatal(Type t, Exception ex)
        {
            ILog log = LogManager.GetLogger(t);
            log.Fatal("[Fatal]_" + CommonUtils.KoalaVer, ex);
        }

        public static void KoalaError(Type t, Exception ex)
        {
            ILog log = LogManager.GetLogger(t);
            log.Error("[Error]_" + CommonUtils.KoalaVer, ex);
        }

        public static void KoalaInfo(Type t, Exception ex)
        {
            ILog log = LogManager.GetLogger(t);
            log.Info("[Info]_" + CommonUtils.KoalaVer, ex);
        }

        public static void KoalaWarn(Type t, Exception ex)
        {
            ILog log = LogManager.GetLogger(t);
            log.Warn("[Warn]_" + CommonUtils.KoalaVer, ex);
        }

        public static void KoalaError(Type t, string msg)
        {
            ILog log = LogManager.GetLogger(t);
            log.Error(msg);
        }

        public static void KoalaFatal(Type t, string msg)
        {
            ILog log = LogManager.GetLogger(t);
            log.Fatal(msg);
        }

        public static void KoalaInfo(Type t, string msg)
        {
            ILog log = LogManager.GetLogger(t);
            log.Info(msg);
        }

        public static void KoalaWarn(Type t, string msg)
        {
            ILog log = LogManager.GetLogger(t);
            log.Warn(msg);
        }
    }
}
