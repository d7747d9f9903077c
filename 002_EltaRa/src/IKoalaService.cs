/*
 * These are the WCF contracts a client uses to call the service. ISyncService is duplex and needs
 * a session. Each of its operations is one-way, so results reach the client only through the
 * IKoalaCallBack methods the service invokes on that session. IKoalaService is request-reply and
 * covers proxy, login, SQL text queries, field, library and translation records, configuration and
 * language settings. Most of its results come back as strings. LangType is shared as a data
 * contract.
 */
using System;
using MongoDB.Bson;
using System.Data.SQLite;
using System.Net.Sockets;
using System.Net.Mail;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace EltaRa
{
    /// <summary>
    /// SessionMode.Required makes WCF reject a binding that has no sessions. The callback channel
    /// exists per session, which is how the service reaches this specific client.
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Required, CallbackContract = typeof(IKoalaCallBack))]
    public interface ISyncService
    {
        /// <summary>
        /// A one-way call returns as soon as the message is sent. No reply is awaited, and an
        /// exception thrown inside the service is not reported to the caller.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void Initialize(String AppID);

        [OperationContract(IsOneWay = true)]
        void SyncLogin();

        [OperationContract(IsOneWay = true)]
        void SyncLogout();

        [OperationContract(IsOneWay = true)]
        void SyncLib(string infoIDs, int sync);

        [OperationContract(IsOneWay = true)]
        void SyncAll52yee(Int32 termSyncRange, Int32 senSyncRange);

        [OperationContract(IsOneWay = true)]
        void CloseCallBack(String AppID);

        [OperationContract(IsOneWay = true)]
        void RefreshDelLib(String libId);

        [OperationContract(IsOneWay = true)]
        void RefreshLibDataNum(Int32 libId, Int32 type);
    }
    /// <summary>
    /// 语言描述
    /// </summary>
    [DataContractAttribute]
    [Serializable]
    public enum LangType
    {
        /// <summary>
        /// With DataContract and EnumMember, the serializer writes member names rather than
        /// numbers. Renaming a member therefore breaks clients, while the numeric values stay local
        /// to each side. These values match Windows locale identifiers, for example 2052 for CHN. A
        /// member without EnumMember cannot be serialized.
        /// </summary>
        [EnumMember]
        ENG = 1033,
        [EnumMember]
        JPN = 1041,
        [EnumMember]
        KOR = 1042,
        [EnumMember]
        RUS = 1049,
        [EnumMember]
        CHN = 2052,
        [EnumMember]
        DEU = 1031,
        [EnumMember]
        FRA = 1036,
        [EnumMember]
        ESN = 3082,
        [EnumMember]
        ARA = 1025,
        [EnumMember]
        POR = 2070,
        [EnumMember]
        ITA = 1040
    }

    /// <summary>
    /// 定义回调接口
    /// </summary>
    public interface IKoalaCallBack
    {
         /// <summary>
         /// This interface needs no ServiceContract attribute because ISyncService names it as its
         /// CallbackContract. Its calls are one-way, so the service does not wait on the client
         /// when it raises them.
         /// </summary>
         [OperationContract(IsOneWay = true)]
        void CallBack_Login(String account,String username);
        [OperationContract(IsOneWay = true)]
        void CallBack_Logout();
        [OperationContract(IsOneWay = true)]
        void CallBack_RefreshLib(String libBson);
        [OperationContract(IsOneWay = true)]
        void CallBack_RefreshCleanNum();
        [OperationContract(IsOneWay = true)]
        void CallBack_RefreshDelLib(Int32 libId,Boolean isSelected);
        [OperationContract(IsOneWay = true)]
        void CallBack_RefreshLibDataNum(Int32 libId, Int32 type);
    };
    /// <summary>
    /// SessionMode.Allowed lets this contract run over bindings with or without sessions. Its
    /// operations are request-reply, so callers block until the service answers and receive service
    /// faults as exceptions.
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Allowed)]
    public interface IKoalaService
    {
        [OperationContract]
        void StartProxy(String proxyIP, String proxyPort);

        [OperationContract]
        void CloseProxy();

        /// <summary>
        /// A ref parameter is sent to the service and its updated value is returned with the reply.
        /// This lets info carry data back to the caller alongside the Boolean result.
        /// </summary>
        [OperationContract]
        Boolean Login(String account, String password, String appid, ref String info);

        [OperationContract]
        void Logout();

        [OperationContract]
        Boolean IsLogined(String account, String appid);

        [OperationContract]
        string GetDBaseDirectory();

        [OperationContract]
        string GetAppDirectory();

        [OperationContract]
        void SetSearchFilter(int filterMatch,int filterCount);

        [OperationContract]
        String Search(String sql);

        [OperationContract]
        String SearchEx(String src, Int32 type, Boolean isFilter, String appid);

        [OperationContract]
        int Execute(String sql);

        [OperationContract]
        int GetCount(String sql);

        [OperationContract]
        String GetPreTransData(String sen, int libId);

        [OperationContract]
        int AddField(String name, String note);

        [OperationContract]
        int ModifyField(String id, String name, String note);

        [OperationContract]
        int DeleteField(String id);

        [OperationContract]
        int AddLib(String name, String note, int type, int fieldID, int srcLanNo, int tarLanNo);

        [OperationContract]
        int ModifyLib(String id, int type, int status, String name, String note, int srcLanNo, int tarLanNo, int fieldID);
        
        [OperationContract]
        int DeleteLib(String ids);
        
        [OperationContract]
        void MergeLib(String givenId, String givenName, String givenAccout, String givenSrc, String givenTar);
        
        [OperationContract]
        String AddTrans(String data);

        [OperationContract]
        int ModifyTrans(String id, String src, String tar, String libID, int libType);

        [OperationContract]
        bool DeleteTrans(String ids, String libID, int libType);
        
        [OperationContract]
        String AnalyseTerm(String text);

        [OperationContract]
        String GetUserInfo();

        /// <summary>
        /// List&lt;String&gt; travels as an array on the wire. A generated client proxy may expose
        /// it as string[] unless it was built to use lists.
        /// </summary>
        [OperationContract]
        List<String> GetTransParticiple(String src);

        [OperationContract]
        String GetAutoTransBalance();

        [OperationContract]
        void UploadAutoTrans(String src, String tar, String types);

        [OperationContract]
        String GetAutoTrans(String src, String types);

        [OperationContract]
        String GetBilingualSen(String src, String lan, int start, int max);

        [OperationContract]
        String UpdateKoala();

        /// <summary>
        /// LangType arguments and results are serialized by member name, as its EnumMember
        /// attributes require. Both sides must therefore share the same member names.
        /// </summary>
        [OperationContract]
        String LanConvertInfo(LangType lan);

        [OperationContract]
        String GetIP();

        [OperationContract]
        bool SendSuggestions(String content, String appid);

        [OperationContract]
        void SyncSetTime(Int32 minute);

        [OperationContract]
        Boolean GetDoc(String DocName);

        [OperationContract]
        String GetSelLib(Int32 type);

        [OperationContract]
        Int32 GetSelDefLib(Int32 type);

        [OperationContract]
        void SetSelLib(Int32 type, String ids);

        [OperationContract]
        void SetSelDefLib(Int32 type, Int32 id);

        [OperationContract]
        Boolean SetLan(LangType srcLan, LangType tarLan);

        [OperationContract]
        LangType GetSrcLan();

        [OperationContract]
        LangType GetTarLan();

        [OperationContract]
        Boolean SetConfigValue(String key, String var);

        [OperationContract]
        String GetConfigValue(String key, String defvar);

        [OperationContract]
        Boolean GetConfigBool(String key, Boolean defvar);

        [OperationContract]
        int InsertSelectedWord(String src, String tar);

        [OperationContract]
        int DeleteWebTarWord(String src, String tar);

        /// <summary>
        /// The words are sent as a list and a list comes back in the reply. The caller receives the
        /// service's result list rather than its own list reordered in place.
        /// </summary>
        [OperationContract]
        List<String> SortTrans(List<String> words);

        [OperationContract]
        String GetRootWord(String src);

        [OperationContract]
        String StringToEncrypt(String text, Boolean isEncrypt);
    }
}
