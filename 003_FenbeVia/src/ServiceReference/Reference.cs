namespace FenbeVia.ServiceReference {
    
    
    /// <summary>
    /// LangType
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="LangType", Namespace="http://schemas.datacontract.org/2004/07/EltaRa")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum LangType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ENG = 1033,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        JPN = 1041,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        KOR = 1042,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RUS = 1049,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CHN = 2052,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DEU = 1031,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FRA = 1036,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ESN = 3082,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ARA = 1025,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        POR = 2070,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ITA = 1040,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="ServiceReference.IKoalaService")]
    public interface IKoalaService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKoalaService/UpdateKoala", ReplyAction="http://tempuri.org/IKoalaService/UpdateKoalaResponse")]
        string UpdateKoala();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKoalaService/LanConvertInfo", ReplyAction="http://tempuri.org/IKoalaService/LanConvertInfoResponse")]
        string LanConvertInfo(FenbeVia.ServiceReference.LangType lan);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKoalaService/GetIP", ReplyAction="http://tempuri.org/IKoalaService/GetIPResponse")]
        string GetIP();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKoalaService/SendSuggestions", ReplyAction="http://tempuri.org/IKoalaService/SendSuggestionsResponse")]
        bool SendSuggestions(string content, string appid);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKoalaService/SyncSetTime", ReplyAction="http://tempuri.org/IKoalaService/SyncSetTimeResponse")]
        void SyncSetTime(int minute);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKoalaService/GetDoc", ReplyAction="http://tempuri.org/IKoalaService/GetDocResponse")]
        bool GetDoc(string DocName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKoalaService/GetSelLib", ReplyAction="http://tempuri.org/IKoalaService/GetSelLibResponse")]
        string GetSelLib(int type);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKoalaService/GetSelDefLib", ReplyAction="http://tempuri.org/IKoalaService/GetSelDefLibResponse")]
        int GetSelDefLib(int type);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKoalaService/SetSelLib", ReplyAction="http://tempuri.org/IKoalaService/SetSelLibResponse")]
        void SetSelLib(int type, string ids);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKoalaService/SetSelDefLib", ReplyAction="http://tempuri.org/IKoalaService/SetSelDefLibResponse")]
        void SetSelDefLib(int type, int id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKoalaService/SetLan", ReplyAction="http://tempuri.org/IKoalaService/SetLanResponse")]
        bool SetLan(FenbeVia.ServiceReference.LangType srcLan, FenbeVia.ServiceReference.LangType tarLan);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKoalaService/GetSrcLan", ReplyAction="http://tempuri.org/IKoalaService/GetSrcLanResponse")]
        FenbeVia.ServiceReference.LangType GetSrcLan();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKoalaService/GetTarLan", ReplyAction="http://tempuri.org/IKoalaService/GetTarLanResponse")]
        FenbeVia.ServiceReference.LangType GetTarLan();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKoalaService/SetConfigValue", ReplyAction="http://tempuri.org/IKoalaService/SetConfigValueResponse")]
        bool SetConfigValue(string key, string var);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKoalaService/GetConfigValue", ReplyAction="http://tempuri.org/IKoalaService/GetConfigValueResponse")]
        string GetConfigValue(string key, string defvar);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKoalaService/GetConfigBool", ReplyAction="http://tempuri.org/IKoalaService/GetConfigBoolResponse")]
        bool GetConfigBool(string key, bool defvar);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKoalaService/InsertSelectedWord", ReplyAction="http://tempuri.org/IKoalaService/InsertSelectedWordResponse")]
        int InsertSelectedWord(string src, string tar);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKoalaService/DeleteWebTarWord", ReplyAction="http://tempuri.org/IKoalaService/DeleteWebTarWordResponse")]
        int DeleteWebTarWord(string src, string tar);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKoalaService/SortTrans", ReplyAction="http://tempuri.org/IKoalaService/SortTransResponse")]
        System.Collections.Generic.List<string> SortTrans(System.Collections.Generic.List<string> words);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKoalaService/GetRootWord", ReplyAction="http://tempuri.org/IKoalaService/GetRootWordResponse")]
        string GetRootWord(string src);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKoalaService/StringToEncrypt", ReplyAction="http://tempuri.org/IKoalaService/StringToEncryptResponse")]
        string StringToEncrypt(string text, bool isEncrypt);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKoalaService/StartProxy", ReplyAction="http://tempuri.org/IKoalaService/StartProxyResponse")]
        void StartProxy(string proxyIP, string proxyPort);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKoalaService/CloseProxy", ReplyAction="http://tempuri.org/IKoalaService/CloseProxyResponse")]
        void CloseProxy();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKoalaService/Login", ReplyAction="http://tempuri.org/IKoalaService/LoginResponse")]
        bool Login(string account, string password, string appid, ref string info);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKoalaService/Logout", ReplyAction="http://tempuri.org/IKoalaService/LogoutResponse")]
        void Logout();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKoalaService/IsLogined", ReplyAction="http://tempuri.org/IKoalaService/IsLoginedResponse")]
        bool IsLogined(string account, string appid);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKoalaService/GetDBaseDirectory", ReplyAction="http://tempuri.org/IKoalaService/GetDBaseDirectoryResponse")]
        string GetDBaseDirectory();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKoalaService/GetAppDirectory", ReplyAction="http://tempuri.org/IKoalaService/GetAppDirectoryResponse")]
        string GetAppDirectory();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKoalaService/SetSearchFilter", ReplyAction="http://tempuri.org/IKoalaService/SetSearchFilterResponse")]
        void SetSearchFilter(int filterMatch, int filterCount);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKoalaService/Search", ReplyAction="http://tempuri.org/IKoalaService/SearchResponse")]
        string Search(string sql);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKoalaService/SearchEx", ReplyAction="http://tempuri.org/IKoalaService/SearchExResponse")]
        string SearchEx(string src, int type, bool isFilter, string appid);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKoalaService/Execute", ReplyAction="http://tempuri.org/IKoalaService/ExecuteResponse")]
        int Execute(string sql);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKoalaService/GetCount", ReplyAction="http://tempuri.org/IKoalaService/GetCountResponse")]
        int GetCount(string sql);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKoalaService/GetPreTransData", ReplyAction="http://tempuri.org/IKoalaService/GetPreTransDataResponse")]
        string GetPreTransData(string sen, int libId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKoalaService/AddField", ReplyAction="http://tempuri.org/IKoalaService/AddFieldResponse")]
        int AddField(string name, string note);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKoalaService/ModifyField", ReplyAction="http://tempuri.org/IKoalaService/ModifyFieldResponse")]
        int ModifyField(string id, string name, string note);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKoalaService/DeleteField", ReplyAction="http://tempuri.org/IKoalaService/DeleteFieldResponse")]
        int DeleteField(string id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKoalaService/AddLib", ReplyAction="http://tempuri.org/IKoalaService/AddLibResponse")]
        int AddLib(string name, string note, int type, int fieldID, int srcLanNo, int tarLanNo);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKoalaService/ModifyLib", ReplyAction="http://tempuri.org/IKoalaService/ModifyLibResponse")]
        int ModifyLib(string id, int type, int status, string name, string note, int srcLanNo, int tarLanNo, int fieldID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKoalaService/DeleteLib", ReplyAction="http://tempuri.org/IKoalaService/DeleteLibResponse")]
        int DeleteLib(string ids);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKoalaService/MergeLib", ReplyAction="http://tempuri.org/IKoalaService/MergeLibResponse")]
        void MergeLib(string givenId, string givenName, string givenAccout, string givenSrc, string givenTar);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKoalaService/AddTrans", ReplyAction="http://tempuri.org/IKoalaService/AddTransResponse")]
        string AddTrans(string data);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKoalaService/ModifyTrans", ReplyAction="http://tempuri.org/IKoalaService/ModifyTransResponse")]
        int ModifyTrans(string id, string src, string tar, string libID, int libType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKoalaService/DeleteTrans", ReplyAction="http://tempuri.org/IKoalaService/DeleteTransResponse")]
        bool DeleteTrans(string ids, string libID, int libType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKoalaService/AnalyseTerm", ReplyAction="http://tempuri.org/IKoalaService/AnalyseTermResponse")]
        string AnalyseTerm(string text);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKoalaService/GetUserInfo", ReplyAction="http://tempuri.org/IKoalaService/GetUserInfoResponse")]
        string GetUserInfo();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKoalaService/GetTransParticiple", ReplyAction="http://tempuri.org/IKoalaService/GetTransParticipleResponse")]
        System.Collections.Generic.List<string> GetTransParticiple(string src);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKoalaService/UploadAutoTrans", ReplyAction="http://tempuri.org/IKoalaService/UploadAutoTransResponse")]
        void UploadAutoTrans(string src, string tar, string types);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKoalaService/GetAutoTrans", ReplyAction="http://tempuri.org/IKoalaService/GetAutoTransResponse")]
        string GetAutoTrans(string src, string types);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKoalaService/GetBilingualSen", ReplyAction="http://tempuri.org/IKoalaService/GetBilingualSenResponse")]
        string GetBilingualSen(string src, string lan, int start, int max);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="ServiceReference.ISyncService", CallbackContract=typeof(FenbeVia.ServiceReference.ISyncServiceCallback), SessionMode=System.ServiceModel.SessionMode.Required)]
    public interface ISyncService {

        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ISyncService/Initialize")]
        void Initialize(string AppID);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ISyncService/SyncLogin")]
        void SyncLogin();
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ISyncService/SyncLogout")]
        void SyncLogout();
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ISyncService/SyncLib")]
        void SyncLib(string infoIDs, int sync);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ISyncService/SyncAll52yee")]
        void SyncAll52yee(int termSyncRange, int senSyncRange);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ISyncService/CloseCallBack")]
        void CloseCallBack(string AppID);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ISyncService/RefreshDelLib")]
        void RefreshDelLib(string libId);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ISyncService/RefreshLibDataNum")]
        void RefreshLibDataNum(int libId, int type);
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface ISyncServiceCallback {
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ISyncService/CallBack_Login")]
        void CallBack_Login(string account, string username);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ISyncService/CallBack_Logout")]
        void CallBack_Logout();
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ISyncService/CallBack_RefreshLib")]
        void CallBack_RefreshLib(string libBson);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ISyncService/CallBack_RefreshCleanNum")]
        void CallBack_RefreshCleanNum();
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ISyncService/CallBack_RefreshDelLib")]
        void CallBack_RefreshDelLib(int libId, bool isSelected);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ISyncService/CallBack_RefreshLibDataNum")]
        void CallBack_RefreshLibDataNum(int libId, int type);
    }
}
