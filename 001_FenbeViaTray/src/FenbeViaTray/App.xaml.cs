/*
 * Before WPF starts, this checks for other processes with the same name. It kills the first other
 * one whose start time is not later than this one's, then waits for that process to exit before
 * continuing.
 */
using System.Diagnostics;

[assembly: System.Reflection.AssemblyVersion("1.0.1.0")]

namespace FenbeViaTray {
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : System.Windows.Application {
        protected override void OnStartup(System.Windows.StartupEventArgs e) {
            Process current = Process.GetCurrentProcess();
            foreach (var p in Process.GetProcessesByName(current.ProcessName)) //根据名称查询程序进程
            {
                if (p.Id != current.Id) {
                    if ((p.StartTime - current.StartTime).TotalMilliseconds <= 0) {
                        p.Kill();
                        p.WaitForExit();
                        break;
                    }
                }
            }

            base.OnStartup(e);
        }
    }
}
