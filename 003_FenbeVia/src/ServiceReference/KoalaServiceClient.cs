#pragma warning disable 1591

namespace FenbeVia.ServiceReference {
    
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class KoalaServiceClient : System.ServiceModel.ClientBase<FenbeVia.ServiceReference.IKoalaService>, FenbeVia.ServiceReference.IKoalaService {
        
        /// <remarks/>
        public KoalaServiceClient() {
        }
        
        /// <remarks/>
        public KoalaServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        /// <remarks/>
        public KoalaServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        /// <remarks/>
        public KoalaServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        /// <remarks/>
        public KoalaServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        /// <remarks/>
        public string UpdateKoala() {
            return base.Channel.UpdateKoala();
        }
        
        /// <remarks/>
        public string LanConvertInfo(FenbeVia.ServiceReference.LangType lan) {
            return base.Channel.LanConvertInfo(lan);
        }
        
        /// <remarks/>
        public string GetIP() {
            return base.Channel.GetIP();
        }
        
        /// <remarks/>
        public bool SendSuggestions(string content, string appid) {
            return base.Channel.SendSuggestions(content, appid);
        }
        
        /// <remarks/>
        public void SyncSetTime(int minute) {
            base.Channel.SyncSetTime(minute);
        }
        
        /// <remarks/>
        public bool GetDoc(string DocName) {
            return base.Channel.GetDoc(DocName);
        }
        
        /// <remarks/>
        public string GetSelLib(int type) {
            return base.Channel.GetSelLib(type);
        }
        
        /// <remarks/>
        public int GetSelDefLib(int type) {
            return base.Channel.GetSelDefLib(type);
        }
        
        /// <remarks/>
        public void SetSelLib(int type, string ids) {
            base.Channel.SetSelLib(type, ids);
        }
        
        /// <remarks/>
        public void SetSelDefLib(int type, int id) {
            base.Channel.SetSelDefLib(type, id);
        }
        
        /// <remarks/>
        public bool SetLan(FenbeVia.ServiceReference.LangType srcLan, FenbeVia.ServiceReference.LangType tarLan) {
            return base.Channel.SetLan(srcLan, tarLan);
        }
        
        /// <remarks/>
        public FenbeVia.ServiceReference.LangType GetSrcLan() {
            return base.Channel.GetSrcLan();
        }
        
        /// <remarks/>
        public FenbeVia.ServiceReference.LangType GetTarLan() {
            return base.Channel.GetTarLan();
        }
        
        /// <remarks/>
        public bool SetConfigValue(string key, string var) {
            return base.Channel.SetConfigValue(key, var);
        }
        
        /// <remarks/>
        public string GetConfigValue(string key, string defvar) {
            return base.Channel.GetConfigValue(key, defvar);
        }
        
        /// <remarks/>
        public bool GetConfigBool(string key, bool defvar) {
            return base.Channel.GetConfigBool(key, defvar);
        }
        
        /// <remarks/>
        public int InsertSelectedWord(string src, string tar) {
            return base.Channel.InsertSelectedWord(src, tar);
        }
        
        /// <remarks/>
        public int DeleteWebTarWord(string src, string tar) {
            return base.Channel.DeleteWebTarWord(src, tar);
        }
        
        /// <remarks/>
        public System.Collections.Generic.List<string> SortTrans(System.Collections.Generic.List<string> words) {
            return base.Channel.SortTrans(words);
        }
        
        /// <remarks/>
        public string GetRootWord(string src) {
            return base.Channel.GetRootWord(src);
        }
        
        /// <remarks/>
        public string StringToEncrypt(string text, bool isEncrypt) {
            return base.Channel.StringToEncrypt(text, isEncrypt);
        }
        
        /// <remarks/>
        public void StartProxy(string proxyIP, string proxyPort) {
            base.Channel.StartProxy(proxyIP, proxyPort);
        }
        
        /// <remarks/>
        public void CloseProxy() {
            base.Channel.CloseProxy();
        }
        
        /// <remarks/>
        public bool Login(string account, string password, string appid, ref string info) {
            return base.Channel.Login(account, password, appid, ref info);
        }
        
        /// <remarks/>
        public void Logout() {
            base.Channel.Logout();
        }
        
        /// <remarks/>
        public bool IsLogined(string account, string appid) {
            return base.Channel.IsLogined(account, appid);
        }
        
        /// <remarks/>
        public string GetDBaseDirectory() {
            return base.Channel.GetDBaseDirectory();
        }
        
        /// <remarks/>
        public string GetAppDirectory() {
            return base.Channel.GetAppDirectory();
        }
        
        /// <remarks/>
        public void SetSearchFilter(int filterMatch, int filterCount) {
            base.Channel.SetSearchFilter(filterMatch, filterCount);
        }
        
        /// <remarks/>
        public string Search(string sql) {
            return base.Channel.Search(sql);
        }
        
        /// <remarks/>
        public string SearchEx(string src, int type, bool isFilter, string appid) {
            return base.Channel.SearchEx(src, type, isFilter, appid);
        }
        
        /// <remarks/>
        public int Execute(string sql) {
            return base.Channel.Execute(sql);
        }
        
        /// <remarks/>
        public int GetCount(string sql) {
            return base.Channel.GetCount(sql);
        }
        
        /// <remarks/>
        public string GetPreTransData(string sen, int libId) {
            return base.Channel.GetPreTransData(sen, libId);
        }
        
        /// <remarks/>
        public int AddField(string name, string note) {
            return base.Channel.AddField(name, note);
        }
        
        /// <remarks/>
        public int ModifyField(string id, string name, string note) {
            return base.Channel.ModifyField(id, name, note);
        }
        
        /// <remarks/>
        public int DeleteField(string id) {
            return base.Channel.DeleteField(id);
        }
        
        /// <remarks/>
        public int AddLib(string name, string note, int type, int fieldID, int srcLanNo, int tarLanNo) {
            return base.Channel.AddLib(name, note, type, fieldID, srcLanNo, tarLanNo);
        }
        
        /// <remarks/>
        public int ModifyLib(string id, int type, int status, string name, string note, int srcLanNo, int tarLanNo, int fieldID) {
            return base.Channel.ModifyLib(id, type, status, name, note, srcLanNo, tarLanNo, fieldID);
        }
        
        /// <remarks/>
        public int DeleteLib(string ids) {
            return base.Channel.DeleteLib(ids);
        }
        
        /// <remarks/>
        public void MergeLib(string givenId, string givenName, string givenAccout, string givenSrc, string givenTar) {
            base.Channel.MergeLib(givenId, givenName, givenAccout, givenSrc, givenTar);
        }
        
        /// <remarks/>
        public string AddTrans(string data) {
            return base.Channel.AddTrans(data);
        }
        
        /// <remarks/>
        public int ModifyTrans(string id, string src, string tar, string libID, int libType) {
            return base.Channel.ModifyTrans(id, src, tar, libID, libType);
        }
        
        /// <remarks/>
        public bool DeleteTrans(string ids, string libID, int libType) {
            return base.Channel.DeleteTrans(ids, libID, libType);
        }
        
        /// <remarks/>
        public string AnalyseTerm(string text) {
            return base.Channel.AnalyseTerm(text);
        }
        
        /// <remarks/>
        public string GetUserInfo() {
            return base.Channel.GetUserInfo();
        }
        
        /// <remarks/>
        public System.Collections.Generic.List<string> GetTransParticiple(string src) {
            return base.Channel.GetTransParticiple(src);
        }
        
        /// <remarks/>
        public void UploadAutoTrans(string src, string tar, string types) {
            base.Channel.UploadAutoTrans(src, tar, types);
        }
        
        /// <remarks/>
        public string GetAutoTrans(string src, string types) {
            return base.Channel.GetAutoTrans(src, types);
        }
        
        /// <remarks/>
        public string GetBilingualSen(string src, string lan, int start, int max) {
            return base.Channel.GetBilingualSen(src, lan, start, max);
        }
    }
}
#pragma warning restore 1591
