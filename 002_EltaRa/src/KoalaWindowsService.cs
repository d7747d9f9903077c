using System;
using System.ServiceModel;
using System.ServiceProcess;
using System.Threading;

[assembly: System.Reflection.AssemblyVersion("1.0.1.0")]

namespace EltaRa
{
    /// <summary>
    /// The start of EltaRa: the Windows service KoalaWindowsService, whose start opens the
    /// ServiceHost for KoalaService configured in EltaRa.exe.config. Elsewhere Main opens the same
    /// host in the console and serves until the process is stopped.
    /// </summary>
    public class KoalaWindowsService : ServiceBase
    {
        private ServiceHost KoalaHost;

        public KoalaWindowsService()
        {
            ServiceName = "KoalaWindowsService";
        }

        protected override void OnStart(string[] args)
        {
            KoalaHost = new ServiceHost(typeof(KoalaService));
            foreach (var endpoint in KoalaHost.Description.Endpoints)
            {
                endpoint.Binding = KoalaHost.Description.Endpoints[0].Binding;   //两个契约同一地址,Mono要求同一个Binding实例
            }
            KoalaHost.Open();
        }

        protected override void OnStop()
        {
            if (KoalaHost != null)
            {
                KoalaHost.Close();
                KoalaHost = null;
            }
        }

        static void Main(string[] args)
        {
            log4net.Config.XmlConfigurator.Configure();
            KoalaWindowsService service = new KoalaWindowsService();
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                ServiceBase.Run(service);
                return;
            }
            service.OnStart(args);
            foreach (var endpoint in service.KoalaHost.Description.Endpoints)
            {
                Console.WriteLine("KoalaService {0}: {1}", endpoint.Contract.Name, endpoint.Address);
            }
            new ManualResetEvent(false).WaitOne();   //直到进程被结束
        }
    }
}
