using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.ServiceModel;
using EltaRa;
using MongoDB.Bson;
using Xunit;

namespace EltaRa.Tests
{
    /// <summary>
    /// Hosts KoalaService once for every test class of the "EltaRa" collection: a ServiceHost with
    /// both contracts on one free loopback port, its AppDirectory (FenbeVia.config) and database in a
    /// temporary folder. Tests call it through WCF channels, as the clients do.
    /// </summary>
    public class ServiceFixture : IDisposable
    {
        public readonly string Folder;
        public readonly string Address;
        public readonly IKoalaService Client;
        public readonly KoalaWebProcess Web;
        private readonly ServiceHost Host;

        public ServiceFixture()
        {
            Folder = Path.Combine(Path.GetTempPath(), "EltaRa.Tests." + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(Folder);
            // Set before KoalaService's type initialiser creates SQLiteManage, which keeps them.
            CommonUtils.AppDirectory = Folder;
            CommonUtils.DBaseDirectory = Folder + "db" + Path.DirectorySeparatorChar;
            Address = string.Format("net.tcp://localhost:{0}/KoalaService", KoalaWebProcess.FreePort());
            Web = new KoalaWebProcess(Folder);      // writes FenbeVia.config, pointing at it
            Host = new ServiceHost(typeof(KoalaService));
            NetTcpBinding binding = Binding();
            Host.AddServiceEndpoint(typeof(IKoalaService), binding, Address);
            Host.AddServiceEndpoint(typeof(ISyncService), binding, Address);
            Host.Open();
            Client = new ChannelFactory<IKoalaService>(Binding(), Address).CreateChannel();
        }

        public static NetTcpBinding Binding()
        {
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
            binding.MaxReceivedMessageSize = int.MaxValue;
            binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
            return binding;
        }

        /// <summary>A session of the duplex contract whose callbacks land in the recorder.</summary>
        public ISyncService Sync(CallBackRecorder callBack)
        {
            return new DuplexChannelFactory<ISyncService>(new InstanceContext(callBack), Binding(), Address).CreateChannel();
        }

        /// <summary>The rows of a JSON array that the service returns.</summary>
        public static BsonArray Rows(string json)
        {
            return BsonDocument.Parse("{\"\" : " + json + "}")[""].AsBsonArray;
        }

        /// <summary>
        /// The rows of a query whose column holds one of the values. Search takes SQL alone, so the
        /// values are matched here rather than written into the SQL.
        /// </summary>
        public BsonDocument[] Where(string sql, string column, params object[] values)
        {
            return Rows(Client.Search(sql)).Select(x => x.AsBsonDocument).Where(x => values.Any(v => v.ToString() == x[column].ToString())).ToArray();
        }

        /// <summary>A new library with a unique name; its ID.</summary>
        public int NewLib(int type, string name = null)
        {
            return Client.AddLib(name ?? "lib" + Guid.NewGuid().ToString("N"), "", type, 0, 1033, 2052);
        }

        public string AddEntry(int libID, string src, string tar, int type)
        {
            return Client.AddTrans(new BsonDocument { { "Src", src }, { "Tar", tar }, { "LibID", libID.ToString() }, { "Type", type.ToString() } }.ToJson());
        }

        public void Dispose()
        {
            try
            {
                Web.Dispose();
                Host.Close();
                Directory.Delete(Folder, true);
            }
            catch (Exception)
            {
            }
        }
    }

    [CollectionDefinition("EltaRa")]
    public class ServiceCollection : ICollectionFixture<ServiceFixture>
    {
    }

    [CallbackBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
    public class CallBackRecorder : IKoalaCallBack
    {
        private readonly BlockingCollection<string> Calls = new BlockingCollection<string>();

        /// <summary>The next callback, as "Name args", or null when none comes within the wait.</summary>
        public string Next(int milliseconds = 10000)
        {
            string call;
            return Calls.TryTake(out call, milliseconds) ? call : null;
        }

        public void CallBack_Login(string account, string username) { Calls.Add("Login " + account + " " + username); }
        public void CallBack_Logout() { Calls.Add("Logout"); }
        public void CallBack_RefreshLib(string libBson) { Calls.Add("RefreshLib " + libBson); }
        public void CallBack_RefreshCleanNum() { Calls.Add("RefreshCleanNum"); }
        public void CallBack_RefreshDelLib(int libId, bool isSelected) { Calls.Add("RefreshDelLib " + libId + " " + isSelected); }
        public void CallBack_RefreshLibDataNum(int libId, int type) { Calls.Add("RefreshLibDataNum " + libId + " " + type); }
    }
}
