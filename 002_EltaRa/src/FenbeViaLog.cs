/*
 * Thin wrappers over log4net: each call fetches the logger for the given type and writes one entry
 * at the level the method name shows. The Exception overloads log a tag such as "[Error]_"
 * followed by CommonUtils.KoalaVer, with the exception attached; that version text is empty until
 * ConfigManage.Init reads it.
 */
using System;
using log4net;

namespace EltaRa
{
	public class FenbeViaLog
	{
		public static void KoalaFatal(Type t, Exception ex)
		{
			ILog log = log4net.LogManager.GetLogger(t);
			log.Fatal("[Fatal]_" + CommonUtils.KoalaVer, ex);
		}
        public static void KoalaError(Type t, Exception ex)
        {
            ILog iLog = log4net.LogManager.GetLogger(t);
            iLog.Error("[Error]_" + CommonUtils.KoalaVer, ex);
        }
        public static void KoalaInfo(Type t, Exception ex)
        {
            ILog iLog = log4net.LogManager.GetLogger(t);
            iLog.Info("[Info]_" + CommonUtils.KoalaVer, ex);
        }
        public static void KoalaWarn(Type t, Exception ex)
        {
            ILog iLog = log4net.LogManager.GetLogger(t);
            iLog.Warn("[Warn]_" + CommonUtils.KoalaVer, ex);
        }

		/// <summary>
		/// The string overloads log the message as given, with no tag or version.
		/// </summary>
		public static void KoalaError(Type t, string msg)
		{
			ILog iLog = log4net.LogManager.GetLogger(t);
			iLog.Error(msg);
		}
		public static void KoalaFatal(Type t, string msg)
		{
			ILog iLog = log4net.LogManager.GetLogger(t);
			iLog.Fatal(msg);
		}
		public static void KoalaInfo(Type t, string msg)
		{
			ILog iLog = log4net.LogManager.GetLogger(t);
			iLog.Info(msg);
		}
		public static void KoalaWarn(Type t, string msg)
		{
			ILog iLog = log4net.LogManager.GetLogger(t);
			iLog.Warn(msg);
		}
	}
}
