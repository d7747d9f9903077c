/*
 * Downloads and launches an application update, or runs a maintenance pass, depending on the
 * command line. With four arguments (download address, expected MD5, old and new version), it asks
 * the user, downloads the installer into an Update folder beside the program, shows progress and
 * then reveals the Install button. Install checks the hash, closes Word after consent, starts the
 * installer and exits. With one argument, it asks the running Windows service to update, deletes
 * the oldest database folder and exits. Any other argument count reports failure and exits.
 */
using KoalaUpdate.ServiceReference;
using System;
using System.IO;
using System.Diagnostics;
using System.Net;
using System.ServiceModel;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.ServiceProcess;
using System.Linq;
using System.Collections.Generic;

namespace KoalaUpdate
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        private string DownloadURL = "http://203.0.113.36/Services/pduFileDowload?ver=1.0.0.1&type=fenbevia";
        private string LocalPath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
        /// <summary>
        /// Paths are joined by plain concatenation, so they assume the application base ends with a
        /// separator.
        /// </summary>
        private string DlfilePath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "Update\\KoalaUpdate.exe";
        //insall new version
        private string OldVer = string.Empty;
        private string NewVer = string.Empty;
        /// <summary>
        /// Compared as text with the lowercase hex from GetFileMD5, so an expected hash given in
        /// uppercase digits never matches.
        /// </summary>
        private string FileMD5 = string.Empty;
        private string AppID = "K003";
        //download update file
        private WebClient webclient = new WebClient();
        public KoalaServiceClient KoalaClient;

        public MainWindow()
        {
            InitializeComponent();
            string[] args = Environment.GetCommandLineArgs();
            // GetCommandLineArgs puts the executable path at index 0, so a length of 5 means four
            // arguments and 2 means one.
            if (args != null && args.Length == 5)
            {
                DownloadURL = args[1];
                FileMD5 = args[2];
                OldVer = args[3];
                NewVer = args[4];
                if (MessageBoxResult.Yes == KMessageBox.Show("发现新的版本\n是否将 " + OldVer + "\n升级到 " + NewVer, "提示", MessageBoxButton.YesNo))
                {
                    Thread download = new Thread(DownLoadFile);
                    // As a background thread it does not keep the process alive; it only starts
                    // the asynchronous download and returns.
                    download.IsBackground = true;
                    download.Start();
                }
                else
                {
                    Environment.Exit(0);
                }
            }
            else if (args != null && args.Length == 2)
            {
                try
                {
                    KoalaClient = new KoalaServiceClient();
                    // UpdateKoala is only called when the service is found and is neither paused
                    // nor stopped.
                    if (CheckKoalaService())
                    {
                        KoalaClient.UpdateKoala();
                    }

                    String dir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\BrileNor\\FenbeVia\\database";
                    if (Directory.Exists(dir))
                    {
                        DirectoryInfo root = new DirectoryInfo(dir);
                        List<DirectoryInfo> folders = root.GetDirectories().ToList();
                        // With four or more folders, only the one with the oldest LastWriteTime is
                        // deleted, so five folders become four.
                        if (folders.Count >= 4)
                        {
                            folders = folders.OrderBy(s => s.LastWriteTime).ToList();
                            Directory.Delete(folders[0].FullName, true);
                        }
                    }

                    Environment.Exit(0);
                }
                catch (Exception)
                {
                    // Any failure in this mode is swallowed, and the process still exits.
                    Environment.Exit(0);
                }
            }
            else
            {
                KMessageBox.Show("升级失败！", "提示", MessageBoxButton.OK);
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// check koala service whether is started
        /// </summary>
        /// <returns></returns>
        private bool CheckKoalaService()
        {
            ServiceController[] services = ServiceController.GetServices();

            for (int i = 0; i < services.Length; i++)
            {
                // The display name is compared case-insensitively and the first match decides; any
                // state other than paused or stopped, including pending ones, counts as running.
                if (services[i].DisplayName.ToUpper().Equals("KoalaWindowsService".ToUpper()))
                {
                    if (services[i].Status == ServiceControllerStatus.Paused ||
                        services[i].Status == ServiceControllerStatus.Stopped)
                    {
                        return false;
                    }
                    return true;
                }
            }
            return false;
        }

        public void DownLoadFile()
        {
            try
            {
                // A new Update folder is created; in an existing one, the earlier installer file
                // is removed before downloading again.
                if (!Directory.Exists(LocalPath + "Update"))
                {
                    Directory.CreateDirectory(LocalPath + "Update");
                }
                else
                {
                    if (File.Exists(DlfilePath))
                        File.Delete(DlfilePath);
                }

                webclient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(client_DownloadProgressChanged);
                webclient.DownloadFileCompleted += new AsyncCompletedEventHandler(client_DownloadFileCompleted);
                // DownloadFileAsync returns at once; progress and completion arrive through the
                // two handlers, which pass every control change to the window's Dispatcher.
                webclient.DownloadFileAsync(new Uri(DownloadURL), DlfilePath);
            }
            catch (System.Exception)
            {
                // A message box can only be made on the window's thread.
                this.Dispatcher.Invoke(new Action(() => KMessageBox.Show("下载失败！", "提示！")));
            }
        }

        private void client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                Progress.Value = e.ProgressPercentage;
                Speed.Content = e.ProgressPercentage.ToString();
            }));
        }

        private void client_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                // Install becomes visible only after a download that neither failed nor was
                // cancelled.
                if (e.Error != null || e.Cancelled)
                    KMessageBox.Show("下载失败！", "提示！");
                else
                    Install.Visibility = Visibility.Visible;
            }));
        }

        private void Install_Click(object sender, RoutedEventArgs e)
        {
            // The downloaded file's hash must match the one passed on the command line; otherwise
            // the process exits before anything is run.
            if (FileMD5 != GetFileMD5(DlfilePath))
            {
                KMessageBox.Show("文件下载错误！请重试！", "提示！");

                Environment.Exit(0);
            }

            // Declining ends the updater; agreeing kills every Word process before the installer
            // starts.
            if (MessageBoxResult.Yes == KMessageBox.Show("为确保升级成功，将关闭所有WORD文档，是否继续？", "提示！", MessageBoxButton.YesNo))
            {
                CloseWord();
            }
            else
            {
                Environment.Exit(0);
            }
            Thread invoke = new Thread(InstallUpdate);
            invoke.Start();
        }

        private void InstallUpdate()
        {
            try
            {
                InvokeExe();
            }
            catch (System.Exception e)
            {
                // Errors from starting the installer, such as a missing file, are shown on the
                // window's thread.
                this.Dispatcher.Invoke(new Action(() => KMessageBox.Show(e.ToString())));
            }
        }

        public void InvokeExe()
        {
            Process.Start(DlfilePath);
            // The updater exits right after the installer process is started, without waiting for
            // it.
            Environment.Exit(0);
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // Only a No answer keeps the window open.
            if (MessageBoxResult.No == KMessageBox.Show("是否退出更新？", "提示！", MessageBoxButton.YesNo))
            {
                return;
            }
            Environment.Exit(0);
        }

        private void rec_Top_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        /// <summary>
        /// close all word instance
        /// </summary>
        private void CloseWord()
        {
            //获取所有正在启动的进程 
            foreach (Process instance in Process.GetProcesses())
            {
                //进程名称. 
                if ("WINWORD" == instance.ProcessName)
                {
                    // Kill ends the process at once, so Word gets no chance to save open
                    // documents.
                    instance.Kill();
                }
            }
        }

        private string GetFileMD5(string fileName)
        {
            // No hash is computed for an empty name or a missing file.
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
            {
                return "";
            }

            FileStream file = new FileStream(fileName, FileMode.Open);
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] retVal = md5.ComputeHash(file);
            file.Close();

            StringBuilder sb = new StringBuilder();
            // The 16-byte MD5 digest becomes 32 lowercase hex characters, two per byte; a byte
            // 0x0A is written as 0a.
            for (int i = 0; i < retVal.Length; i++)
            {
                sb.Append(retVal[i].ToString("x2"));
            }
            return sb.ToString();
        }


        #region Window event


        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The service client is closed only if its channel is open; if closing throws, it is
            // aborted instead, and the field is then cleared.
            if (KoalaClient != null && KoalaClient.State == CommunicationState.Opened)
            {
                try
                {
                    KoalaClient.CloseProxy();
                    KoalaClient.Close();
                }
                catch (Exception ex)
                {
                    KoalaClient.Abort();
                    Console.WriteLine(ex);
                }
                KoalaClient = null;
            }
        }



        #endregion



    }
}
