/*
 * Allows only one running copy: at startup it scans the processes that share this one's name, and
 * if any other one began at the same moment or earlier, this process exits at once; otherwise
 * normal WPF startup proceeds.
 */
using System;
using System.Diagnostics;
using System.Windows;

namespace KoalaUpdate
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            Process currentprocess = Process.GetCurrentProcess();
            foreach (Process pro in Process.GetProcessesByName(currentprocess.ProcessName))
            {
                if (pro.Id != currentprocess.Id)
                {
                    if ((pro.StartTime - currentprocess.StartTime).TotalMilliseconds <= 0)
                    {
                        Environment.Exit(0);
                        break;
                    }
                }
            }
            base.OnStartup(e);
        }
    }
}
