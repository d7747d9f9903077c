/*
 * Keeps one XML settings file in the application directory, creating it with defaults when it is
 * absent, and copies chosen values from it into CommonUtils at start. Keys are slash paths under
 * the root Info element, resolved with SelectSingleNode. GetValue and GetValueBool read them and
 * can create missing nodes, and SetValue saves the whole document after each change. The document
 * lives in a static field that Init fills once, and KeyValidity calls Init on demand, so the file
 * is loaded before any read or write. Because CommonUtils setters call SetValue, copying values in
 * Init can itself write back to the file.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;

namespace EltaRa
{
	class ConfigManage
	{
		/// <summary>
		/// Null until Init loads or creates the file. A failed Init sets it back to null so that
		/// the next call starts over.
		/// </summary>
		private static XmlDocument xml = null;              //配置文件对象
        private static string ConfigPath = string.Empty;    //配置文件路径
        public static string ConfigName = "FenbeVia.config";//配置文件名
		public static bool Init()
		{
            try
            {
                // A second call returns at once without rereading the file, so later changes to
                // the file on disk are not picked up.
                if (xml != null) 
                    return true;
                ConfigPath = CommonUtils.AppDirectory + ConfigName;         //考拉统一的配置文件名
                // xml is assigned before the GetValue calls below. Their KeyValidity checks
                // therefore see a document and do not call back into Init.
                xml = new XmlDocument();
                // With no resolver, loading follows no external references such as DTDs.
                xml.XmlResolver = null;
                if (!File.Exists(ConfigPath))
                {
                    // CreateConfig builds the defaults into this same document and saves it, so
                    // the reads below see those defaults.
                    if (!CreateConfig())
                    {
                        xml = null;
                        return false;
                    }
                }
                else
                {
                    xml.Load(ConfigPath);
                }

                //获取考拉地址
                CommonUtils.KoalaURL = GetValue("URL", "http://www.transportal.example", true);
                // A key with a non-empty default is added to the file when it is missing, because
                // isCreateVar is true.
                CommonUtils.UserModel = GetValue("UM", "http://10.2.21.51", true);
                // Assigning through the CommonUtils properties calls SetValue whenever the value
                // differs from the in-memory default. These reads can therefore save the file.
                CommonUtils.KoalaVer = GetValue("Ver", "" , true);
                CommonUtils.ProxyIP = GetValue("Proxy/IP", "", true);
                CommonUtils.EnMaxMatchURL = GetValue("TransKernel/ENMatch", "", true);
                CommonUtils.ChMaxMatchURL = GetValue("TransKernel/CHMatch", "", true);
                CommonUtils.RcMaxMatchURL = GetValue("TransKernel/RCMatch", "", true);
                CommonUtils.CrMaxMatchURL = GetValue("TransKernel/CRMatch", "", true);
                CommonUtils.CjMaxMatchURL = GetValue("TransKernel/CJMatch", "", true);
                CommonUtils.JcMaxMatchURL = GetValue("TransKernel/JCMatch", "", true);
                CommonUtils.CkMaxMatchURL = GetValue("TransKernel/CKMatch", "", true);
                CommonUtils.KcMaxMatchURL = GetValue("TransKernel/KCMatch", "", true);
                CommonUtils.ChSegmentURL = GetValue("TransKernel/Segment", "", true);
                string proxyPort = GetValue("Proxy/Port", "", true);
                // The all-digit check keeps int.Parse away from text such as "8080a" or an empty
                // value. A digit string past the int range, such as 99999999999, still throws and
                // fails the whole Init through the catch below.
                if (System.Text.RegularExpressions.Regex.IsMatch(proxyPort, @"^\d+$"))
                {
                    CommonUtils.ProxyPort = int.Parse(proxyPort);
                }

                // A missing Proxy/Start node is created as TRUE, because GetValueBool writes its
                // default; a generated file holds FALSE.
                if (GetValueBool("Proxy/Start", true, true))
                {
                    CommonUtils.IsProxyed = true;
                }
                else
                {
                    CommonUtils.IsProxyed = false;
                }

                string srcLan = GetValue("Trans/SrcLan", "", true);
                if (System.Text.RegularExpressions.Regex.IsMatch(srcLan, @"^\d+$"))
                {
                    // The number is cast to LangType without checking that it names a member.
                    CommonUtils.SrcLan = (LangType)(int.Parse(srcLan));
                }

                string tarLan = GetValue("Trans/TarLan", "", true);
                if (System.Text.RegularExpressions.Regex.IsMatch(tarLan, @"^\d+$"))
                {
                    CommonUtils.TarLan = (LangType)(int.Parse(tarLan));
                }

                // The saved memory-match filter, into the fields so that the file keeps its "80%".
                int filter;
                // isCreateVar is false, so a missing node is not created and TryParse fails on the
                // empty result, which leaves the field at 75. "80%" becomes 80.
                if (int.TryParse(GetValue("Trans/MatchingDegree", "", false).TrimEnd('%'), out filter))
                    CommonUtils._FilterMatch = filter;
                if (int.TryParse(GetValue("Trans/SenCount", "", false), out filter))
                    CommonUtils._FilterCount = filter;
                return true;
            }
            catch (Exception ex)
            {
                // Fields already copied into CommonUtils keep their values. Only the document is
                // dropped, so a later call retries.
                FenbeViaLog.KoalaFatal(typeof(ConfigManage), ex);
                xml = null;
                return false;
            }
		}

        /// <summary>
        /// Builds the default tree in xml and saves it to ConfigPath. If building or saving throws,
        /// it logs the exception and returns false.
        /// </summary>
        private static bool CreateConfig()
        {
            if (string.IsNullOrEmpty(ConfigPath)) return false;
            try
            {
                //创建xml声明
				XmlDeclaration xmldecl = xml.CreateXmlDeclaration("1.0", "UTF-8", null);  
				xml.AppendChild(xmldecl);
				XmlElement infoRoot = xml.CreateElement("Info");
				xml.AppendChild(infoRoot);
				XmlElement accountRoot = xml.CreateElement("Account");
				XmlElement userNameRoot = xml.CreateElement("UserName");
                // Ver takes whatever KoalaVer holds at this moment, which is empty unless
                // something set it earlier.
                XmlElement verRoot = xml.CreateElement("Ver"); verRoot.InnerText = CommonUtils.KoalaVer;
                XmlElement urlRoot = xml.CreateElement("URL"); urlRoot.InnerText = "http://www.transportal.example";     //默认考拉地址
                XmlElement proxyRoot = xml.CreateElement("Proxy");
                XmlElement proxyStartRoot = xml.CreateElement("Start"); proxyStartRoot.InnerText = "FALSE";
                XmlElement proxyIPRoot = xml.CreateElement("IP");
                XmlElement portRoot = xml.CreateElement("Port");
                proxyRoot.AppendChild(proxyStartRoot); proxyRoot.AppendChild(proxyIPRoot); proxyRoot.AppendChild(portRoot);
                XmlElement transRoot = xml.CreateElement("Trans");
                // The language defaults are written as digits because Init loads only all-digit
                // text into the language properties.
                XmlElement srcLanRoot = xml.CreateElement("SrcLan"); srcLanRoot.InnerText = "1033";
                XmlElement tarLanRoot = xml.CreateElement("TarLan"); tarLanRoot.InnerText = "2052";
                XmlElement matchingDegreeRoot = xml.CreateElement("MatchingDegree"); matchingDegreeRoot.InnerText = "80%";
                XmlElement senCountRoot = xml.CreateElement("SenCount"); senCountRoot.InnerText = "25";
                XmlElement tarBKColorIndex = xml.CreateElement("TarBKColorIndex"); tarBKColorIndex.InnerText = "4";         //泛红色了
                XmlElement srcBKColorIndex = xml.CreateElement("SrcBKColorIndex"); srcBKColorIndex.InnerText = "2";
                XmlElement selSenLib = xml.CreateElement("SelSenLib"); selSenLib.InnerText = "1";
                XmlElement selTermLib = xml.CreateElement("SelTermLib"); selTermLib.InnerText = "2";
                XmlElement defSenLib = xml.CreateElement("DefSenLib"); defSenLib.InnerText = "1";
                XmlElement defTermLib = xml.CreateElement("DefTermLib"); defTermLib.InnerText = "2";
                transRoot.AppendChild(srcLanRoot); transRoot.AppendChild(tarLanRoot); transRoot.AppendChild(matchingDegreeRoot);
                transRoot.AppendChild(senCountRoot); transRoot.AppendChild(tarBKColorIndex); transRoot.AppendChild(srcBKColorIndex);
                transRoot.AppendChild(selSenLib); transRoot.AppendChild(selTermLib); transRoot.AppendChild(defSenLib);
                transRoot.AppendChild(defTermLib);

                XmlElement transKernel = xml.CreateElement("TransKernel");
                XmlElement segment = xml.CreateElement("Segment");
                XmlElement chmatch = xml.CreateElement("CHMatch");
                XmlElement enmatch = xml.CreateElement("ENMatch"); 
                XmlElement crmatch = xml.CreateElement("CRMatch");      //cr rc cj jc ck kc
                XmlElement rcmatch = xml.CreateElement("RCMatch"); 
                XmlElement cjmatch = xml.CreateElement("CJMatch"); 
                XmlElement jcmatch = xml.CreateElement("JCMatch"); 
                XmlElement ckmatch = xml.CreateElement("CKMatch"); 
                XmlElement kcmatch = xml.CreateElement("KCMatch");
                XmlElement fontSize = xml.CreateElement("FontSize");
                segment.InnerText = "http://www.matchserver.example:2015";
                chmatch.InnerText = "http://www.matchserver.example:2346/rpc/play_script?name=maxmatch&_dbBase=CE_UTF8&_dbstand=standard&_dbTerm=CE_TERM&_src=";
                enmatch.InnerText = "http://www.matchserver.example:2345/rpc/play_script?name=maxmatch&_dbBase=EC_UTF8&_dbRestore=enrestore&wordsplit=true&_dbTerm=EC_TERM&_src=";
                crmatch.InnerText = "http://www.matchserver.example:2347/rpc/play_script?name=maxmatch&_dbBase=CR&_src=";
                rcmatch.InnerText = "http://www.matchserver.example:2348/rpc/play_script?name=maxmatch&_dbBase=RC&_src=";
                cjmatch.InnerText = "http://www.matchserver.example:2349/rpc/play_script?name=maxmatch&_dbBase=CJ&_src=";
                jcmatch.InnerText = "http://www.matchserver.example:2350/rpc/play_script?name=maxmatch&_dbBase=JC&_src=";
                ckmatch.InnerText = "http://www.matchserver.example:2351/rpc/play_script?name=maxmatch&_dbBase=CK&_src=";
                kcmatch.InnerText = "http://www.matchserver.example:2352/rpc/play_script?name=maxmatch&_dbBase=KC&_src=";                
                fontSize.InnerText = "13";
                transKernel.AppendChild(segment);
                transKernel.AppendChild(chmatch);
                transKernel.AppendChild(enmatch);
                transKernel.AppendChild(crmatch); transKernel.AppendChild(rcmatch); transKernel.AppendChild(cjmatch);
                transKernel.AppendChild(jcmatch); transKernel.AppendChild(ckmatch); transKernel.AppendChild(kcmatch);
                transKernel.AppendChild(fontSize);
				XmlElement RefElement = xml.CreateElement("Reference");
				XmlElement UserSenReferElement = xml.CreateElement("UserSen");
				XmlElement UserTermReferElement = xml.CreateElement("UserTerm");
				XmlElement WebTransReferElement = xml.CreateElement("WebTrans");
				XmlElement WebSenReferElement = xml.CreateElement("WebSen");
				UserSenReferElement.InnerText = "TRUE";
				UserTermReferElement.InnerText = "TRUE";
				WebTransReferElement.InnerText = "TRUE";
				WebSenReferElement.InnerText = "TRUE";
				RefElement.AppendChild(UserSenReferElement);
				RefElement.AppendChild(UserTermReferElement);
				RefElement.AppendChild(WebTransReferElement);
				RefElement.AppendChild(WebSenReferElement);

                // This creates a second WebTrans element. The first stays inside Reference with
                // text TRUE, while this one, holding the provider flags, becomes a direct child of
                // Info. Info/WebTrans therefore resolves to this one and Info/Reference/WebTrans
                // to the first.
                WebTransReferElement = xml.CreateElement("WebTrans");
				XmlElement tWebTrans_baidu = xml.CreateElement("Baidu");
				XmlElement tWebTrans_bing = xml.CreateElement("Bing");
				XmlElement tWebTrans_google = xml.CreateElement("Google");
				XmlElement tWebTrans_youdao = xml.CreateElement("Youdao");
				XmlElement tWebTrans_xiaoniu = xml.CreateElement("Xiaoniu");
                XmlElement tWebTrans_sougou = xml.CreateElement("Sougou");
				XmlElement tWebTrans_EdiInsertWT = xml.CreateElement("EdiInsertWT");
                XmlElement tWebTrans_webUrlChoice = xml.CreateElement("IsCheck");
				tWebTrans_baidu.InnerText      = "TRUE";
				tWebTrans_bing.InnerText       = "FALSE";
				tWebTrans_google.InnerText     = "FALSE";
				tWebTrans_youdao.InnerText     = "TRUE";
				tWebTrans_xiaoniu.InnerText    = "FALSE";
                tWebTrans_sougou.InnerText = "FALSE";
				tWebTrans_EdiInsertWT.InnerText= "TRUE";
				tWebTrans_webUrlChoice.InnerText = "youdao";
				WebTransReferElement.AppendChild(tWebTrans_baidu);
				WebTransReferElement.AppendChild(tWebTrans_bing);
				WebTransReferElement.AppendChild(tWebTrans_google);
				WebTransReferElement.AppendChild(tWebTrans_youdao);
				WebTransReferElement.AppendChild(tWebTrans_xiaoniu);
                WebTransReferElement.AppendChild(tWebTrans_sougou);
				WebTransReferElement.AppendChild(tWebTrans_EdiInsertWT);
				WebTransReferElement.AppendChild(tWebTrans_webUrlChoice);

                XmlElement hotKeysRoot = xml.CreateElement("HotKeys");
                XmlElement TWLeftMoveRoot = xml.CreateElement("TWLeftMove");
                XmlElement TWRightMoveRoot = xml.CreateElement("TWRightMove");
                XmlElement TWListUpRoot = xml.CreateElement("TWListUp");
                XmlElement TWListDownRoot = xml.CreateElement("TWListDown");
                TWLeftMoveRoot.InnerText = "Ctrl+J";
                TWRightMoveRoot.InnerText = "Ctrl+L";
                TWListUpRoot.InnerText = "Ctrl+I";
                TWListDownRoot.InnerText = "Ctrl+K";
                hotKeysRoot.AppendChild(TWLeftMoveRoot);
                hotKeysRoot.AppendChild(TWRightMoveRoot);
                hotKeysRoot.AppendChild(TWListUpRoot);
                hotKeysRoot.AppendChild(TWListDownRoot);
                
				// Children appear in the saved file in the order they are attached here.
				infoRoot.AppendChild(accountRoot);
				infoRoot.AppendChild(userNameRoot);
				infoRoot.AppendChild(verRoot);
                infoRoot.AppendChild(urlRoot);
                infoRoot.AppendChild(proxyRoot);
                infoRoot.AppendChild(transRoot);
                infoRoot.AppendChild(transKernel);
				infoRoot.AppendChild(RefElement);
				infoRoot.AppendChild(WebTransReferElement);
                infoRoot.AppendChild(hotKeysRoot);
				// The only disk write in this method; if anything before it throws, no file is
				// created.
				xml.Save(ConfigPath);
				return true;
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaFatal(typeof(ConfigManage), ex);
                return false;
            }
        }


		/// <summary>
		/// Turns key into an XPath under the root and makes sure the document is loaded, calling
		/// Init if needed. Backslashes become slashes, and "Info/" is prefixed unless the key
		/// already contains "INFO/" in any letter case. For example, "Trans\SrcLan" becomes
		/// "Info/Trans/SrcLan", while "Info/Trans" stays as it is. An empty key or a failed Init
		/// returns false, and the callers then fall back without touching the file.
		/// </summary>
		private static bool KeyValidity(ref string key)
		{
			if(string.IsNullOrEmpty(key)) 
				return false;
			if(xml == null)
			{
				if(!Init()) 
                    return false;
			}	
			key = key.Replace('\\','/');
			if (key.ToUpper().IndexOf("INFO/") == -1) 
				key = "Info/" + key;
            return true;
		}

		/// <summary>
		/// Returns the node text, or defVar when the node is missing or empty. A missing node is
		/// created holding defVar only when defVar is non-empty and isCreateVar is true.
		/// </summary>
		public static string GetValue(string key, string defVar = "", bool isCreateVar = true)
		{
            if (!KeyValidity(ref key)) return defVar;
            XmlNode node = xml.SelectSingleNode(key);
            string retVar = defVar;
            if (node == null)
            {
                if (!string.IsNullOrEmpty(defVar) & isCreateVar) 
                    SetValue(key, defVar);
            }
            else
            {
                // An empty node is filled with defVar, even an empty one, whatever isCreateVar
                // says. This path therefore saves the file on every such read.
                if (string.IsNullOrEmpty(node.InnerText))
                {
                    retVar = defVar;
                    SetValue(key, defVar);
                }
                else
                    retVar = node.InnerText;
            }
            return retVar;
		}

        /// <summary>
        /// Only text equal to TRUE in any letter case reads as true; empty or other text is false.
        /// A missing node is created holding the default, which SetValue uppercases to TRUE or
        /// FALSE.
        /// </summary>
        public static bool GetValueBool(string key, bool defVar = true, bool isCreateVar = true)
        {
            if (!KeyValidity(ref key))
                return defVar;
            XmlNode node = xml.SelectSingleNode(key);
            bool retVar = defVar;
            if (node == null)
            {
                SetValue(key, defVar.ToString());
            }
            else if (node.InnerText.ToUpper() == "TRUE")
                retVar = true;
            else
                retVar = false;
            return retVar;
        }

		public static bool SetValue(string key, string value, bool isCreateKey = true)
		{
			if (!KeyValidity(ref key)) 
                return false;
			// True and false in any letter case are stored uppercase, the form that GetValueBool
			// and the generated file use.
			if (value.ToUpper().Equals("TRUE") || value.ToUpper().Equals("FALSE"))
				value = value.ToUpper();
			XmlNode node = xml.SelectSingleNode(key);
			try
			{
				// Each write saves the whole document, so a run of setter calls costs one save per
				// call.
				if (node != null) 
                {                    
					node.InnerText = value;
					xml.Save(ConfigPath);					
				}
				else if (isCreateKey)
				{
					// Creates the missing path one segment at a time. For "Info/Proxy/Port" with
					// Info and Proxy present, the loop finds both and then creates Port, holding
					// value, under Proxy. Intermediate elements are created empty. The first
					// segment must already exist as the root, since curNode is still null when the
					// first AppendChild runs.
					string[] keys = key.Split(new char[1]{'/'});
					XmlNode curNode = null;
					string keyValue = string.Empty;
					int length = keys.Count();
					for (int i = 0; i < length; i++)
					{
						keyValue += keys[i] + "/";
						node = xml.SelectSingleNode(keyValue.TrimEnd('/'));
						if (node != null) 
                        {
							curNode = node;
							continue;
						}
						node = xml.CreateElement(keys[i]);
						if (i == length - 1)
							node.InnerText = value;
						curNode.AppendChild(node);
						curNode = node;
					}
					xml.Save(ConfigPath);
				}
			}
			catch (Exception ex)
			{
				FenbeViaLog.KoalaFatal(typeof(ConfigManage), ex);
                return false;
			}
            // Also returned when the node was missing and isCreateKey is false, although nothing
            // was written.
            return true;
		}

		/// <summary>
		/// Empty until Init has run.
		/// </summary>
		public static string GetConfigPath()
		{ 
			return ConfigManage.ConfigPath;
		}
       
	}

}
