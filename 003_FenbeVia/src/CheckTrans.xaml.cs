/*
 * Runs five translation checks on the Word document held by Globals.ThisAddIn.TransEditerObj,
 * scores the result, and lets the user browse, edit and jump to each error. A click on btnCheck
 * starts ScoreCheck on a separate STA thread. That thread runs the checks in a fixed order, fills
 * the static TransEditer error lists, computes TotalScore, then starts a BackgroundWorker whose
 * loop animates CheckProBar and reveals each stage's count, status square and, when that stage
 * found errors, its detail button. A detail button copies one static error list into ErrorData
 * rows, which BindPage shows a page at a time in ErrorDataGrid. Committing a grid edit writes the
 * text back through SetTarText, and a double-click selects the row's bookmark. ResetAll runs on
 * the UI thread before each run and after a stop, because the error lists are static and shared
 * with TransEditer; closing only hides the window, so one instance is reused.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Word = Microsoft.Office.Interop.Word;
using System.ComponentModel;
using System.Text.RegularExpressions;

namespace FenbeVia
{
    /// <summary>
    /// CheckTrans.xaml 的交互逻辑
    /// </summary>
    public partial class CheckTrans : Window
    {
        /// <summary>
        /// Set in ScoreCheck from GetTotalSrcBKNum. It serves three roles at once: CheckProBar's
        /// maximum, the inclusive upper bound of the progress loop, and the denominator of every
        /// score term. Being static, it is shared by every instance of this window. ResetAll does
        /// not reset it; it is overwritten at each run.
        /// </summary>
        public static double SrcTotalNum = 0;
        /// <summary>
        /// Built up in ScoreCheck from weighted per-check terms, then multiplied by 100, and shown
        /// on ScoreProBar when the worker completes. ResetAll sets it back to 0, which must happen
        /// before a run because ScoreCheck only adds to it.
        /// </summary>
        public static double TotalScore = 0;
        /// <summary>
        /// The five flags are written on the check thread in ScoreCheck, one per check with a
        /// nonzero count. They are read in progressWorker_ProgressChanged to decide whether that
        /// stage's detail button appears. ResetAll clears all five.
        /// </summary>
        public bool IsMissingBtnVisible = false;
        public bool IsSenBtnVisible = false;
        public bool IsTermBtnVisible = false;
        public bool IsSymbolBtnVisible = false;
        public bool IsLengthBtnVisible = false;
        /// <summary>
        /// Filled in CheckTMTrans with the names of the bookmarks in ExistTarBKsList, and emptied
        /// by ResetAll.
        /// </summary>
        List<string> SenCheckResultList = new List<string>();
        /// <summary>
        /// Toggled by btnSet_Click. When false, the page navigation controls are shown; when true,
        /// the rows-per-page editor is shown in their place.
        /// </summary>
        bool isShow = false;    //页面跳转的选择框显隐判断为

        /// <summary>
        /// The five static collections are the sources for the detail grid. Each is cleared and
        /// rebuilt from the matching TransEditer error list every time its detail button is
        /// clicked.
        /// </summary>
        public static ObservableCollection<ErrorData> LengthList = new ObservableCollection<ErrorData>();
        public static ObservableCollection<ErrorData> MissingList = new ObservableCollection<ErrorData>();
        public static ObservableCollection<ErrorData> SenTransList = new ObservableCollection<ErrorData>();
        public static ObservableCollection<ErrorData> TermList = new ObservableCollection<ErrorData>();
        public static ObservableCollection<ErrorData> SymbolList = new ObservableCollection<ErrorData>();
        /// <summary>
        /// The rows currently bound to ErrorDataGrid. BindPage first points it at backList, then
        /// replaces it with the single page it selects.
        /// </summary>
        private ObservableCollection<ErrorData> infoList = new ObservableCollection<ErrorData>();
        /// <summary>
        /// After a detail click this field refers to one of the five static lists itself, not a
        /// copy. So backList.Clear(), called in ResetAll and at the start of each detail handler,
        /// empties whichever static list it last pointed to.
        /// </summary>
        private ObservableCollection<ErrorData> backList = new ObservableCollection<ErrorData>();        //为了跳转而备份
        /// <summary>
        /// Rows per page, 20 by default. Only pageChange_LostFocus changes it, and that handler
        /// rejects zero, so BindPage never divides by zero through it.
        /// </summary>
        private int Num = 20;

        /// <summary>
        /// A new thread is created for every run in CheckButton_Click. The stop branch aborts and
        /// joins whichever thread the field holds.
        /// </summary>
        private Thread checkThread;
        //异步线程
        private BackgroundWorker progressWorker;

        /// <summary>
        /// ScoreCheck adds the five check counts to this field. ResetAll leaves it unchanged, so
        /// each run adds its counts to the earlier total.
        /// </summary>
        public int sumErrorNum = 0;

        /// <summary>
        /// The counts from the last run, one per check. They drive the score terms and the
        /// detail-button flags in ScoreCheck.
        /// </summary>
        public int CheckMissingRes = 0;
        public int CheckTMRes = 0;
        public int CheckTermRes = 0;
        public int CheckSymbolRes = 0;
        public int CheckLenRes = 0;

        public CheckTrans()
        {
            InitializeComponent();
        }

        #region 界面按钮窗体判断

        /// <summary>
        /// Lets the window be moved by pressing the left mouse button anywhere this event reaches.
        /// DragMove requires the left button to be down, which this event guarantees.
        /// </summary>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        /// <summary>
        /// Close raises Window_Closing, which cancels the close and hides the window instead.
        /// ResetAll therefore runs twice on this path, once here and once in that handler.
        /// </summary>
        private void closeButton_Click(object sender, RoutedEventArgs e)
        {
            ResetAll();
            this.Close();
        }

        private void minButton_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }
        #endregion

        /// <summary>
        /// Runs on checkThread, so every label change is marshalled with Dispatcher.Invoke, which
        /// blocks until the UI thread has run it. The error or allRight Tag is decided from
        /// BksList.Count after the editor's missing-translation pass, and that same count is
        /// returned.
        /// </summary>
        private int CheckMissingTrans()
        {
            Globals.ThisAddIn.TransEditerObj.CheckMissingTrans();
            if (Globals.ThisAddIn.TransEditerObj.BksList.Count > 0)
            {
                MissingTransNum.Dispatcher.Invoke(new System.Action(() => { MissingTransNum.Content = string.Format("({0})", TransEditer.MissingTransErrors.Count); }));
                MissingTransNum.Dispatcher.Invoke(new System.Action(() => { MissingTransNum.Tag = "error"; }));
            }
            else
            {
                MissingTransNum.Dispatcher.Invoke(new System.Action(() => { MissingTransNum.Content = ""; })); ;
                MissingTransNum.Dispatcher.Invoke(new System.Action(() => { MissingTransNum.Tag = "allRight"; }));
            }
            return Globals.ThisAddIn.TransEditerObj.BksList.Count;
        }

        /// <summary>
        /// The names of the existing target bookmarks are recorded first. GetTarText then receives
        /// the same list, and the result comes from the static SenTransErrors. Unlike
        /// CheckMissingTrans, the label and the return value both use SenTransErrors.Count.
        /// </summary>
        private int CheckTMTrans()
        {
            //获取书签名
            foreach (Word.Bookmark bk in Globals.ThisAddIn.TransEditerObj.ExistTarBKsList)
            {
                SenCheckResultList.Add(bk.Name);
            }

            Globals.ThisAddIn.TransEditerObj.GetTarText(Globals.ThisAddIn.TransEditerObj.ExistTarBKsList);

            if (TransEditer.SenTransErrors.Count > 0)
            {
                SenTransNum.Dispatcher.Invoke(new System.Action(() => { SenTransNum.Tag = "error"; }));
                SenTransNum.Dispatcher.Invoke(new System.Action(() => { SenTransNum.Content = string.Format("({0})", TransEditer.SenTransErrors.Count); }));
            }
            else
            {
                SenTransNum.Dispatcher.Invoke(new System.Action(() => { SenTransNum.Content = ""; }));
                SenTransNum.Dispatcher.Invoke(new System.Action(() => { SenTransNum.Tag = "allRight"; }));
            }
            return TransEditer.SenTransErrors.Count;
        }

        /// <summary>
        /// Same shape as CheckTMTrans: TermChecking runs first, then the Tag, the label text and
        /// the return value all come from TransEditer.TermErrors.Count.
        /// </summary>
        private int CheckTermTrans()
        {
            Globals.ThisAddIn.TransEditerObj.TermChecking();
            if (TransEditer.TermErrors.Count > 0)
            {
                TermCheckNum.Dispatcher.Invoke(new System.Action(() => { TermCheckNum.Tag = "error"; }));
                TermCheckNum.Dispatcher.Invoke(new System.Action(() => { TermCheckNum.Content = string.Format("({0})", TransEditer.TermErrors.Count); }));
            }
            else
            {
                TermCheckNum.Dispatcher.Invoke(new System.Action(() => { TermCheckNum.Content = ""; }));
                TermCheckNum.Dispatcher.Invoke(new System.Action(() => { TermCheckNum.Tag = "allRight"; }));
            }
            return TransEditer.TermErrors.Count;
        }

        /// <summary>
        /// SymbolChecking fills TransEditer.SymbolErrors. An empty list clears the label and marks
        /// it allRight; otherwise the label shows the count in brackets, for example (3).
        /// </summary>
        private int CheckSymbolTrans()
        {
            Globals.ThisAddIn.TransEditerObj.SymbolChecking();
            if (TransEditer.SymbolErrors.Count > 0)
            {
                SymbolCheckNum.Dispatcher.Invoke(new System.Action(() => { SymbolCheckNum.Tag = "error"; }));
                SymbolCheckNum.Dispatcher.Invoke(new System.Action(() => { SymbolCheckNum.Content = string.Format("({0})", TransEditer.SymbolErrors.Count); }));
            }
            else
            {
                SymbolCheckNum.Dispatcher.Invoke(new System.Action(() => { SymbolCheckNum.Content = ""; }));
                SymbolCheckNum.Dispatcher.Invoke(new System.Action(() => { SymbolCheckNum.Tag = "allRight"; }));
            }

            return TransEditer.SymbolErrors.Count;
        }

        /// <summary>
        /// LengthChecking fills TransEditer.LengthErrors. Its count decides the Tag, the label text
        /// and the return value, as in the other checks.
        /// </summary>
        private int CheckLenTrans()
        {
            Globals.ThisAddIn.TransEditerObj.LengthChecking();
            if (TransEditer.LengthErrors.Count > 0)
            {
                LengthCheckNum.Dispatcher.Invoke(new System.Action(() => { LengthCheckNum.Tag = "error"; }));
                LengthCheckNum.Dispatcher.Invoke(new System.Action(() => { LengthCheckNum.Content = string.Format("({0})", TransEditer.LengthErrors.Count); }));
            }
            else
            {
                LengthCheckNum.Dispatcher.Invoke(new System.Action(() => { LengthCheckNum.Content = ""; }));
                LengthCheckNum.Dispatcher.Invoke(new System.Action(() => { LengthCheckNum.Tag = "allRight"; }));
            }

            return TransEditer.LengthErrors.Count;
        }

        /// <summary>
        /// Touches controls directly, so it must be called on the UI thread and never from
        /// checkThread or the worker. It empties the static TransEditer lists shared with the
        /// editor, so any code still filling them must have stopped first.
        /// </summary>
        private void ResetAll()
        {
            TotalScore = 0;
            ScoreProBar.Value = 0;
            CheckProBar.Value = 0;
            IsMissingBtnVisible = false;
            IsSenBtnVisible = false;
            IsTermBtnVisible = false;
            IsSymbolBtnVisible = false;
            IsLengthBtnVisible = false;
            // BksList must be emptied here because both the missing-translation Tag and the
            // stage-one status square are decided from its count.
            Globals.ThisAddIn.TransEditerObj.BksList.Clear();
            SenCheckResultList.Clear();
            infoList.Clear();
            backList.Clear();
            TransEditer.MissingTransErrors.Clear();
            TransEditer.SenTransErrors.Clear();
            TransEditer.TermErrors.Clear();
            TransEditer.SymbolErrors.Clear();
            TransEditer.LengthErrors.Clear();
            TransEditer.MissingTransSrcBKNameList.Clear();
            TransEditer.SenSrcBKNameList.Clear();
            TransEditer.SymbolSrcBKNameList.Clear();
            TransEditer.TermBKNameList.Clear();
            TransEditer.LengthSrcBKNameList.Clear();
            // Returns the view to the summary panel and hides the error grid.
            CheckResultList.Visibility = Visibility.Visible;
            ErrList.Visibility = Visibility.Hidden;

            // The start markers put every status square back in its pre-run state.
            // progressWorker_ProgressChanged later replaces each one with warn or pass.
            MissingCheckRec.Tag = "start";
            SenCheckRec.Tag = "start";
            TermCheckRec.Tag = "start";
            SymbolCheckRec.Tag = "start";
            LengthCheckRec.Tag = "start";

            // The counts stay hidden until progressWorker_ProgressChanged reveals each one at its
            // stage threshold.
            MissingTransNum.Visibility = Visibility.Hidden;
            SenTransNum.Visibility = Visibility.Hidden;
            TermCheckNum.Visibility = Visibility.Hidden;
            SymbolCheckNum.Visibility = Visibility.Hidden;
            LengthCheckNum.Visibility = Visibility.Hidden;

            // The detail buttons are hidden as well. Each one reappears only if its
            // IsXxxBtnVisible flag was set during the run.
            MissingDetailBtn.Visibility = Visibility.Hidden;
            SenDetailBtn.Visibility = Visibility.Hidden;
            TermDetailBtn.Visibility = Visibility.Hidden;
            SymbolDetailBtn.Visibility = Visibility.Hidden;
            LengthDetailBtn.Visibility = Visibility.Hidden;

        }

        private void CheckButton_Click(object sender, RoutedEventArgs e)
        {
            // The button's text doubles as the state machine: 检查 / 重新检查 start a run, 停止检查 stops
            // it, 返回 leaves the detail grid. Any change to these strings must match every
            // comparison here and in progressWorker_RunWorkerCompleted.
            if (btnCheck.Content.ToString() == "停止检查")
            {
                //防止窗口卡死
                checkThread.Abort();
                // Join waits for the aborted thread to actually exit before ResetAll clears the
                // shared lists it may still be writing.
                checkThread.Join();

                //停止线程
                if (progressWorker != null)
                {
                    // Cancellation only takes effect at the next loop step in progressWorker_DoWork, so
                    // the bar can advance one more tick after a stop.
                    progressWorker.CancelAsync();
                }

                // Puts the button back into its start state and re-enables closing, matching what
                // a finished run leaves apart from the button text.
                btnCheck.Content = "检查";
                btnCheck.Style = (Style)this.FindResource("CheckbtnStyle");
                btnClose.IsEnabled = true;
                // gifImage is visible only while a run is in progress. ScoreProBar, hidden when
                // the run started, is shown again.
                gifImage.Visibility = Visibility.Hidden;
                ScoreProBar.Visibility = Visibility.Visible;
                ResetAll();
            }
            else
            {
                // Leaves the error grid for the summary panel. The button is labelled 重新检查, just
                // as after a completed run, so the next click starts a fresh check.
                if (btnCheck.Content.ToString() == "返回")
                {
                    CheckResultList.Visibility = Visibility.Visible;
                    ErrList.Visibility = Visibility.Hidden;
                    btnCheck.Content = "重新检查";
                    btnCheck.Style = (Style)this.FindResource("ReCheckbtnStyle");
                }
                else if (btnCheck.Content.ToString() == "检查" || btnCheck.Content.ToString() == "重新检查")
                {
                    // btnClose stays disabled until either a stop or a completed run re-enables
                    // it.
                    btnClose.IsEnabled = false;
                    gifImage.Visibility = Visibility.Visible;
                    // Clears the previous run's static lists and UI state before the new thread
                    // starts refilling them.
                    ResetAll();
                    ScoreProBar.Visibility = Visibility.Hidden;
                    btnCheck.Content = "停止检查";
                    btnCheck.Style = (Style)this.FindResource("StopCheckbtnStyle");
                    // The button has already been switched to 停止检查 here. Returning early leaves it
                    // that way with checkThread unstarted, and the stop branch then calls Abort on that
                    // thread.
                    if (Globals.ThisAddIn.TransEditerObj == null)
                    {
                        return;
                    }
                    // Each run gets its own thread running ScoreCheck, which performs all five
                    // checks and then starts the progress worker.
                    checkThread = new Thread(() => 
                    { 
                        ScoreCheck(); 
                    })
                    {
                        // A foreground thread keeps the process alive until ScoreCheck returns.
                        IsBackground = false
                    };
                    // SetApartmentState has to be called before Start. It makes this thread a
                    // single-threaded COM apartment, and the checks call Word interop objects from
                    // it.
                    checkThread.SetApartmentState(ApartmentState.STA);
                    checkThread.Start();
                }
            }
        }

        /// <summary>
        /// Runs on the check thread. Every UI change inside the Check*Trans helpers therefore goes
        /// through Dispatcher.Invoke. The five checks run in a fixed order and fill the static
        /// TransEditer lists, which the detail handlers read later.
        /// </summary>
        public void ScoreCheck()
        {
            #region work2 后台进度条监测
            //创建后台线程
            progressWorker = new BackgroundWorker();

            //指定一个线程是否可以被取消
            progressWorker.WorkerSupportsCancellation = true;
            //指显后任务或操作是否报告进度更新
            progressWorker.WorkerReportsProgress = true;
            //绑定事件
            progressWorker.DoWork += new DoWorkEventHandler(progressWorker_DoWork);
            // A new BackgroundWorker is created on each run, so handlers are never attached twice
            // to the same worker.
            progressWorker.ProgressChanged += new ProgressChangedEventHandler(progressWorker_ProgressChanged);

            //由系统提供的事件，当线程返回值时调用
            progressWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(progressWorker_RunWorkerCompleted);
            #endregion

            // CheckMissingTrans returns BksList.Count, but its label shows MissingTransErrors.Count.
            // The score uses the first, the grid lists the second.
            CheckMissingRes = CheckMissingTrans();
            // The checks run one after another on this thread. Each sets its own label before the
            // next begins, but the labels stay hidden until the worker reveals them.
            CheckTMRes = CheckTMTrans();
            CheckTermRes = CheckTermTrans();
            CheckSymbolRes = CheckSymbolTrans();
            CheckLenRes = CheckLenTrans();

            // The sum of the five counts is added to sumErrorNum; the score below does not use it.
            sumErrorNum += CheckMissingRes;
            sumErrorNum += CheckTMRes;
            sumErrorNum += CheckTermRes;
            sumErrorNum += CheckSymbolRes;
            sumErrorNum += CheckLenRes;

            // Computed after all checks and before scoring, so the score terms and the progress
            // loop both see the same value.
            SrcTotalNum = Globals.ThisAddIn.TransEditerObj.GetTotalSrcBKNum(Globals.ThisAddIn.TransEditerObj.Doc.Bookmarks);

            // With this maximum, the loop values 0 to SrcTotalNum map onto an empty-to-full
            // CheckProBar.
            CheckProBar.Dispatcher.Invoke(new System.Action(() => { CheckProBar.Maximum = SrcTotalNum; }));

            // Each check that found something adds weight × (count + S) / (2S), where S is
            // SrcTotalNum; a check with no errors adds nothing. The weights are 0.4, 0.1, 0.1, 0.2
            // and 0.2. For example, with S = 10, two missing units add 0.4 × 12 / 20 = 0.24, and
            // ten sentence errors add 0.1 × 20 / 20 = 0.1. That gives 0.34, which becomes 34 after
            // the multiplication below. When count ≤ S, each term lies between half its weight and
            // its full weight.
            if(CheckMissingRes > 0)
            {
                IsMissingBtnVisible = true;
                TotalScore += 0.4 * (CheckMissingRes + SrcTotalNum) / (SrcTotalNum * 2);
            }
            if (CheckTMRes > 0)
            {
                IsSenBtnVisible = true;
                TotalScore += 0.1 * (CheckTMRes + SrcTotalNum) / (SrcTotalNum * 2);
            }
            if (CheckTermRes > 0)
            {
                IsTermBtnVisible = true;
                TotalScore += 0.1 * (CheckTermRes + SrcTotalNum) / (SrcTotalNum * 2);
            }
            if (CheckSymbolRes > 0)
            {
                IsSymbolBtnVisible = true;
                TotalScore += 0.2 * (CheckSymbolRes + SrcTotalNum) / (SrcTotalNum * 2);
            }
            if (CheckLenRes > 0)
            {
                IsLengthBtnVisible = true;
                TotalScore += 0.2 * (CheckLenRes + SrcTotalNum) / (SrcTotalNum * 2);
            }
            // The sum is scaled by 100 before RunWorkerCompleted puts it on ScoreProBar.
            TotalScore *= 100;

            // progressWorker was created at the top of this call and has not been started, so
            // IsBusy is false here and RunWorkerAsync always runs.
            if (!progressWorker.IsBusy)
            {
                // RunWorkerAsync is called from checkThread, which does not carry the WPF
                // synchronization context. BackgroundWorker therefore raises ProgressChanged and
                // RunWorkerCompleted off the UI thread, which is why those handlers go through
                // Dispatcher.Invoke.
                progressWorker.RunWorkerAsync();
            }
        }

        #region work2 后台进度条监测
        /// <summary>
        /// 开启线程
        /// </summary>
        private void progressWorker_DoWork(object sender, DoWorkEventArgs args)
        {
            // The loop only animates progress after all checks have finished, about 50 ms per
            // source bookmark. Each stage's status shows up when i reaches that stage's threshold
            // in progressWorker_ProgressChanged. Because the loop runs to SrcTotalNum inclusive, every
            // threshold is reached.
            for (int i = 0; i <= SrcTotalNum; i++)
            {
                //这里也要加入判断
                if (progressWorker.CancellationPending)
                {
                    // Setting Cancel makes e.Cancelled true in progressWorker_RunWorkerCompleted,
                    // which then zeroes both bars instead of showing the score.
                    args.Cancel = true;
                    break;
                }
                else
                {
                    //ReportProgress可以触发ProgressChanged事件
                    progressWorker.ReportProgress(i);
                    // The 50 ms pause sets the pace of the animation: with S = 40 the loop makes
                    // 41 reports and takes about two seconds.
                    Thread.Sleep(50);
                }
            }
        }

        /// <summary>
        /// 线程结束后
        /// </summary>
        private void progressWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // On cancel, only the bars are cleared. The button text, style and btnClose were
            // already restored by the stop branch of CheckButton_Click.
            if (e.Cancelled)
            {
                CheckProBar.Dispatcher.Invoke(new System.Action(() => { CheckProBar.Value = 0; }));
                ScoreProBar.Dispatcher.Invoke(new System.Action(() => { ScoreProBar.Value = 0; }));
                
            }
            else
            {
                // On a normal finish, the bars jump to their final values and the button becomes
                // 重新检查, the label that CheckButton_Click treats as a new start.
                CheckProBar.Dispatcher.Invoke(new System.Action(() => { CheckProBar.Value = SrcTotalNum; }));
                ScoreProBar.Dispatcher.Invoke(new System.Action(() => { ScoreProBar.Value = TotalScore; }));

                btnCheck.Dispatcher.Invoke(new System.Action(() => { btnCheck.Content = "重新检查"; }));
                btnCheck.Dispatcher.Invoke(new System.Action(() => { btnCheck.Style = (Style)this.FindResource("ReCheckbtnStyle"); }));
                gifImage.Dispatcher.Invoke(new System.Action(() => { gifImage.Visibility = Visibility.Hidden; }));
                ScoreProBar.Dispatcher.Invoke(new System.Action(() => { ScoreProBar.Visibility = Visibility.Visible; }));

                btnCheck.Dispatcher.Invoke(new System.Action(() => { btnCheck.IsEnabled = true; }));
                btnClose.Dispatcher.Invoke(new System.Action(() => { btnClose.IsEnabled = true; }));
            }
        }

        /// <summary>
        /// 处理线程的进度报告
        /// </summary>
        private void progressWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // ProgressPercentage carries the loop index i, from 0 to SrcTotalNum, not a
            // percentage. Each stage fires when i equals the truncated 15, 35, 55, 75 or 95
            // percent of S. With S = 40 these are 6, 14, 22, 30 and 38. With S = 2 they truncate
            // to 0, 0, 1, 1 and 1, so several stages appear on the same tick; with S = 0 all five
            // appear at i = 0. The tests are separate ifs, so every stage matching i fires.
            CheckProBar.Dispatcher.Invoke(new System.Action(() => { CheckProBar.Value = e.ProgressPercentage; }));
            if (e.ProgressPercentage == (int)(15 * SrcTotalNum / 100))
            {
                MissingTransNum.Dispatcher.Invoke(new System.Action(() => { MissingTransNum.Visibility = Visibility.Visible; }));
                if (IsMissingBtnVisible)
                {
                    MissingDetailBtn.Dispatcher.Invoke(new System.Action(() => { MissingDetailBtn.Visibility = Visibility.Visible; }));
                }
                // Like CheckMissingTrans, this stage tests BksList.Count, not
                // MissingTransErrors.Count, when choosing warn or pass.
                if (Globals.ThisAddIn.TransEditerObj.BksList.Count > 0)
                {
                    MissingCheckRec.Dispatcher.Invoke(new System.Action(() => { MissingCheckRec.Tag = "warn"; }));
                }
                else
                {
                    MissingCheckRec.Dispatcher.Invoke(new System.Action(() => { MissingCheckRec.Tag = "pass"; }));
                }

            }
            if (e.ProgressPercentage == (int)(35 * SrcTotalNum / 100))
            {
                SenTransNum.Dispatcher.Invoke(new System.Action(() => { SenTransNum.Visibility = Visibility.Visible; }));
                if (IsSenBtnVisible)
                {
                    SenDetailBtn.Dispatcher.Invoke(new System.Action(() => { SenDetailBtn.Visibility = Visibility.Visible; }));
                }
                // Sentence, term, symbol and length stages choose warn or pass from the count of
                // their own static TransEditer list.
                if (TransEditer.SenTransErrors.Count > 0)
                {
                    SenCheckRec.Dispatcher.Invoke(new System.Action(() => { SenCheckRec.Tag = "warn"; }));
                }
                else
                {
                    SenCheckRec.Dispatcher.Invoke(new System.Action(() => { SenCheckRec.Tag = "pass"; }));
                }
            }
            if (e.ProgressPercentage == (int)(55 * SrcTotalNum / 100))
            {
                TermCheckNum.Dispatcher.Invoke(new System.Action(() => { TermCheckNum.Visibility = Visibility.Visible; }));
                if (IsTermBtnVisible)
                {
                    TermDetailBtn.Dispatcher.Invoke(new System.Action(() => { TermDetailBtn.Visibility = Visibility.Visible; }));
                }
                if (TransEditer.TermErrors.Count > 0)
                {
                    TermCheckRec.Dispatcher.Invoke(new System.Action(() => { TermCheckRec.Tag = "warn"; }));
                }
                else
                {
                    TermCheckRec.Dispatcher.Invoke(new System.Action(() => { TermCheckRec.Tag = "pass"; }));
                }
            }
            if (e.ProgressPercentage == (int)(75 * SrcTotalNum / 100))
            {
                SymbolCheckNum.Dispatcher.Invoke(new System.Action(() => { SymbolCheckNum.Visibility = Visibility.Visible; }));
                SymbolCheckRec.Dispatcher.Invoke(new System.Action(() => { SymbolCheckRec.Visibility = Visibility.Visible; }));
                if (IsSymbolBtnVisible)
                {
                    SymbolDetailBtn.Dispatcher.Invoke(new System.Action(() => { SymbolDetailBtn.Visibility = Visibility.Visible; }));
                }
                if (TransEditer.SymbolErrors.Count > 0)
                {
                    SymbolCheckRec.Dispatcher.Invoke(new System.Action(() => { SymbolCheckRec.Tag = "warn"; }));
                }
                else
                {
                    SymbolCheckRec.Dispatcher.Invoke(new System.Action(() => { SymbolCheckRec.Tag = "pass"; }));
                }
            }
            if (e.ProgressPercentage == (int)(95 * SrcTotalNum / 100))
            {
                LengthCheckNum.Dispatcher.Invoke(new System.Action(() => { LengthCheckNum.Visibility = Visibility.Visible; }));
                LengthCheckRec.Dispatcher.Invoke(new System.Action(() => { LengthCheckRec.Visibility = Visibility.Visible; }));
                if (IsLengthBtnVisible)
                {
                    LengthDetailBtn.Dispatcher.Invoke(new System.Action(() => { LengthDetailBtn.Visibility = Visibility.Visible; }));
                }
                if (TransEditer.LengthErrors.Count > 0)
                {
                    LengthCheckRec.Dispatcher.Invoke(new System.Action(() => { LengthCheckRec.Tag = "warn"; }));
                }
                else
                {
                    LengthCheckRec.Dispatcher.Invoke(new System.Action(() => { LengthCheckRec.Tag = "pass"; }));
                }
            }
        }
        #endregion

        #region 按钮点击触发事件
        //遗漏译文检查结果
        private void MissingCheckList_Click(object sender, RoutedEventArgs e)
        {
            // Switches to the error grid and relabels btnCheck as 返回, so the next click on it
            // returns to the summary.
            CheckResultList.Visibility = Visibility.Hidden;
            ErrList.Visibility = Visibility.Visible;
            // This empties whichever static list backList still refers to from an earlier detail
            // click, before MissingList is rebuilt.
            backList.Clear();
            btnCheck.Content = "返回";
            btnCheck.Style = (Style)this.FindResource("BackbtnStyle");
            // Detaches the grid before the bound lists are cleared and rebuilt.
            ErrorDataGrid.ItemsSource = null;
            MissingList.Clear();
            for (int i = 0; i < TransEditer.MissingTransErrors.Count; i++)
            {
                // LineNum is 1-based in error order and travels with each row, so page 2 of 20
                // shows numbers 21 to 40. Tar is left empty for this list only; the other four
                // copy it from their error lists.
                ErrorData da = new ErrorData() { LineNum = i + 1, Src = TransEditer.MissingTransErrors[i].Src, Tar = "", Bk = TransEditer.MissingTransErrors[i].Bk };
                MissingList.Add(da);
            }

            // backList now refers to MissingList itself, and BindPage pages over it. The
            // ItemsSource set on the next line is replaced by BindPage with page 1.
            backList = MissingList;
            ErrorDataGrid.ItemsSource = MissingList;
            BindPage(Num, 1);    //初始加载20条数据
        }

        //句子翻译检查列表
        private void SenCheckList_Click(object sender, RoutedEventArgs e)
        {
            // Same flow as the missing-translation view, built from TransEditer.SenTransErrors and
            // including each row's target text.
            CheckResultList.Visibility = Visibility.Hidden;
            ErrList.Visibility = Visibility.Visible;
            backList.Clear();
            ErrorDataGrid.ItemsSource = null;
            btnCheck.Content = "返回";
            btnCheck.Style = (Style)this.FindResource("BackbtnStyle");

            //需要把数据库里的数据转移到datagrid的数据源中
            SenTransList.Clear();
            for (int i = 0; i < TransEditer.SenTransErrors.Count; i++)
            {
                ErrorData da = new ErrorData() { LineNum = i + 1, Src = TransEditer.SenTransErrors[i].Src, Tar = TransEditer.SenTransErrors[i].Tar, Bk = TransEditer.SenTransErrors[i].Bk };
                SenTransList.Add(da);
            }

            backList = SenTransList;
            ErrorDataGrid.ItemsSource = SenTransList;
            BindPage(Num, 1);    //初始加载20条数据
        }

        //术语检查结果
        private void TermCheckList_Click(object sender, RoutedEventArgs e)
        {
            // Builds TermList from TransEditer.TermErrors. Src, Tar and Bk are copied per row, and
            // rows are numbered from 1.
            CheckResultList.Visibility = Visibility.Hidden;
            ErrList.Visibility = Visibility.Visible;
            backList.Clear();
            btnCheck.Content = "返回";
            btnCheck.Style = (Style)this.FindResource("BackbtnStyle");
            ErrorDataGrid.ItemsSource = null;
            
            TermList.Clear();
            for (int i = 0; i < TransEditer.TermErrors.Count; i++)
            {
                ErrorData da = new ErrorData() { LineNum = i + 1, Src = TransEditer.TermErrors[i].Src, Tar = TransEditer.TermErrors[i].Tar, Bk = TransEditer.TermErrors[i].Bk };
                TermList.Add(da);
            }

            backList = TermList;
            ErrorDataGrid.ItemsSource = TermList;
            BindPage(Num, 1);    //初始加载20条数据
        }

        //符号检查结果
        private void SymbolCheckList_Click(object sender, RoutedEventArgs e)
        {
            // Builds SymbolList from TransEditer.SymbolErrors and shows its first page of Num
            // rows.
            CheckResultList.Visibility = Visibility.Hidden;
            ErrList.Visibility = Visibility.Visible;
            backList.Clear();
            btnCheck.Content = "返回";
            btnCheck.Style = (Style)this.FindResource("BackbtnStyle");
            ErrorDataGrid.ItemsSource = null;

            SymbolList.Clear();
            for (int i = 0; i < TransEditer.SymbolErrors.Count; i++)
            {
                ErrorData da = new ErrorData() { LineNum = i + 1, Src = TransEditer.SymbolErrors[i].Src, Tar = TransEditer.SymbolErrors[i].Tar, Bk = TransEditer.SymbolErrors[i].Bk };
                SymbolList.Add(da);
            }

            backList = SymbolList;
            ErrorDataGrid.ItemsSource = SymbolList;
            BindPage(Num, 1);    //初始加载20条数据
        }

        //长度检查结果
        private void LengthCheckList_Click(object sender, RoutedEventArgs e)
        {
            // Builds LengthList from TransEditer.LengthErrors. Like the other detail views, it
            // starts at page 1 whatever page was shown before.
            CheckResultList.Visibility = Visibility.Hidden;
            ErrList.Visibility = Visibility.Visible;
            backList.Clear();
            btnCheck.Content = "返回";
            btnCheck.Style = (Style)this.FindResource("BackbtnStyle");
            ErrorDataGrid.ItemsSource = null;

            LengthList.Clear();
            for (int i = 0; i < TransEditer.LengthErrors.Count; i++)
            {
                ErrorData da = new ErrorData() { LineNum = i + 1, Src = TransEditer.LengthErrors[i].Src, Tar = TransEditer.LengthErrors[i].Tar, Bk = TransEditer.LengthErrors[i].Bk};
                LengthList.Add(da);
            }

            backList = LengthList;
            ErrorDataGrid.ItemsSource = LengthList;
            BindPage(Num, 1);    //初始加载20条数据

        }

        private void btnGo_Click(object sender, RoutedEventArgs e)
        {
            // This pattern has no anchors, so it matches any text that holds a nonzero digit. The
            // input handlers on tbxPageNum keep it to digits only; a number too large for int is
            // ignored like any other page out of range.
            int curPage;
            if (tbxPageNum.Text != "" && new Regex("[1-9]\\d*").IsMatch(tbxPageNum.Text) && int.TryParse(tbxPageNum.Text, out curPage))   //成为要跳转的页数
            {
                // tbkTotal holds the page count that BindPage last wrote.
                int totalPage = int.Parse(tbkTotal.Text);   //总页数
                // Pages outside 1 to totalPage are ignored, leaving the current page and the box
                // text unchanged.
                if (curPage >= 1 && curPage <= totalPage)   //判断是否要跳转
                {
                    BindPage(Num, curPage);
                }

            }
        }

        private void btnTop_Click(object sender, RoutedEventArgs e)
        {
            BindPage(Num, 1);
        }

        private void btnUp_Click(object sender, RoutedEventArgs e)
        {
            // The input filters block non-digits but not deleting all text; an empty box moves
            // nowhere.
            int curPage;   //成为要跳转的页数
            // Stops at page 1, so btnUp does nothing there.
            if (int.TryParse(tbxPageNum.Text, out curPage) && curPage > 1)
            {
                BindPage(Num, curPage - 1);
            }
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            // The last page number comes from tbkTotal, as written by BindPage.
            int totalPage = int.Parse(tbkTotal.Text);   //总页数
            int curPage;
            // The current page is read back from tbxPageNum, which BindPage sets. Nothing happens
            // on the last page.
            if (int.TryParse(tbxPageNum.Text, out curPage) && curPage < totalPage)
            {
                BindPage(Num, curPage + 1);
            }
        }

        private void btnBottom_Click(object sender, RoutedEventArgs e)
        {
            // Jumps to the last page. For example, 45 rows at 20 per page gives 3 pages, and
            // BindPage then shows rows 41 to 45.
            int totalPage = int.Parse(tbkTotal.Text);   //总页数
            BindPage(Num, totalPage);
        }

        private void btnSet_Click(object sender, RoutedEventArgs e)
        {
            // The rows-per-page editor and the page navigation controls swap places, so at any
            // time only one group of controls is visible.
            if (isShow == false)
            {
                tbkPerPage.Visibility = Visibility.Visible;
                tbxShowNum.Visibility = Visibility.Visible;
                tbkRows.Visibility = Visibility.Visible;
                //加载跳转显页按钮
                btnFir.Visibility = Visibility.Hidden;
                btnUp.Visibility = Visibility.Hidden;
                tbxPageNum.Visibility = Visibility.Hidden;
                tbkTotal.Visibility = Visibility.Hidden;
                tbkDep.Visibility = Visibility.Hidden;
                btnNext.Visibility = Visibility.Hidden;
                btnLast.Visibility = Visibility.Hidden;
                isShow = true;
            }
            else
            {
                tbkPerPage.Visibility = Visibility.Hidden;
                tbxShowNum.Visibility = Visibility.Hidden;
                tbkRows.Visibility = Visibility.Hidden;
                //加载跳转显页按钮
                btnFir.Visibility = Visibility.Visible;
                btnUp.Visibility = Visibility.Visible;
                tbxPageNum.Visibility = Visibility.Visible;
                tbkTotal.Visibility = Visibility.Visible;
                tbkDep.Visibility = Visibility.Visible;
                btnNext.Visibility = Visibility.Visible;
                btnLast.Visibility = Visibility.Visible;
                isShow = false;
            }
        }

        //跳转页面回车
        private void tbxPageNum_KeyDown(object sender, KeyEventArgs e)
        {
            //判断是否为回车
            if (e.Key == Key.Return)
            {
                // Enter in the page box takes the same path as the Go button, with the same range
                // checks.
                this.btnGo_Click(sender, e);
            }
        }

        //展示数量回车
        private void tbxShowNum_KeyDown(object sender, KeyEventArgs e)
        {
            //判断是否为回车
            if (e.Key == Key.Return)
            {
                // Enter in the size box runs the same validation and rebinding as losing focus.
                pageChange_LostFocus(sender, e);
            }
        }


        #region 链自网上的表格中禁止非数字输入
        /// <summary>
        /// 粘贴时禁止非数字内容
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pageBox_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            // A paste is rejected as a whole if it is not text, or if any of its characters is not
            // a digit.
            if (e.DataObject.GetDataPresent(typeof(String)))
            {
                String text = (String)e.DataObject.GetData(typeof(String));
                if (!isNumeric(text))
                {
                    e.CancelCommand();
                }
            }
            else
            {
                e.CancelCommand();
            }
        }

        //处理空格键，避免空格检验不能通过isNumeric方法
        private void pageBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
                e.Handled = true;
        }

        /// <summary>
        /// 数字检验方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pageBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Typed text is allowed only when every character passes isNumeric.
            if (!isNumeric(e.Text))
                e.Handled = true;
            else
                e.Handled = false;

        }

        /// <summary>
        /// 判断字符串是否为全数字
        /// </summary>
        /// <param name="_string"></param>
        /// <returns></returns>
        static public bool isNumeric(string _string)
        {
            // A null or empty string counts as non-numeric, so an empty paste is cancelled.
            if (String.IsNullOrEmpty(_string))
                return false;
            foreach (char c in _string)
            {
                // Char.IsDigit accepts any Unicode decimal digit, not only 0 to 9. Such text
                // passes this check, but int.TryParse then rejects it, so the page handlers ignore
                // it.
                if (!Char.IsDigit(c))
                {
                    return false;
                }
            }
            return true;
        }
        #endregion

        /// <summary>
        /// 展示数量文本框失焦事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pageChange_LostFocus(object sender, RoutedEventArgs e)
        {
            // This pattern accepts only digits. The empty string and zero (in any number of digits)
            // are excluded because Num is a divisor in BindPage. On bad input the box is reset to
            // the current page size.
            int size;
            if (tbxShowNum.Text != "" && new Regex(@"^\d*$").IsMatch(tbxShowNum.Text) && int.TryParse(tbxShowNum.Text, out size) && size != 0)  //文本框不为空且只输入数字
            {
                Num = size;   //将显示条数赋值
                BindPage(Num, 1);
            }
            else
            {
                tbxShowNum.Text = Num.ToString();
            }
        }

        /// <summary>
        /// 数据绑定
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="page"></param>
        private void BindPage(int pageSize, int page)
        {
            // Takes the current backList, the same object, as the full row set to page over.
            infoList = backList;
            int count = infoList.Count;     //记录总数
            int totalPage = 1;
            //总页数计算
            if (count < pageSize)  //当数据总数小于每页数时，总页数就为1
            {
                totalPage = 1;
                tbkTotal.Text = totalPage.ToString();
            }
            else
            {
                // Ceiling division, for example 45 rows at 20 per page: (45 + 19) / 20 = 3. This
                // branch runs only when count ≥ pageSize.
                totalPage = (count + pageSize - 1) / pageSize;    //向上取整
                tbkTotal.Text = totalPage.ToString();
            }
            
            // Writing the page back into tbxPageNum matters because btnUp and btnNext read the
            // current page from this box.
            tbxPageNum.Text = page.ToString();

            // Take(pageSize * page) then Skip((page - 1) * pageSize) selects one page. Page 3 of 20
            // takes 60 rows and skips 40, leaving rows 41–60, or fewer on the last page.
            infoList = ConverHelper.ConverToObservableCollection<ErrorData>(infoList.Take(pageSize * page).Skip((page - 1) * pageSize));
            ErrorDataGrid.ItemsSource = infoList;
        }
        #endregion

        /// <summary>
        /// Cancelling the close and hiding the window keeps this instance alive for reuse. ResetAll
        /// empties the shared static lists, so a hidden window keeps no results from the last run.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            ResetAll();
            e.Cancel = true;
            this.Visibility = Visibility.Hidden;

            MissingCheckRec.Tag = "start";
            SenCheckRec.Tag = "start";
            TermCheckRec.Tag = "start";
            SymbolCheckRec.Tag = "start";
            LengthCheckRec.Tag = "start";

            // Restores the Symbol and Length status squares, which progressWorker_ProgressChanged sets
            // visible during a run.
            MissingCheckRec.Visibility = Visibility.Visible;
            SenCheckRec.Visibility = Visibility.Visible;
            TermCheckRec.Visibility = Visibility.Visible;
            SymbolCheckRec.Visibility = Visibility.Visible;
            LengthCheckRec.Visibility = Visibility.Visible;

            // Restores the start style of the check button.
            btnCheck.Style = (Style)this.FindResource("CheckbtnStyle");
        }

        /// <summary>
        /// 修改译文后写回文档中该单元的译文
        /// </summary>
        private void Row_EditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // Only committed edits are written back; a cancelled edit changes nothing. The edit
            // goes through a TextBox editor and is written to the target text of the bookmark
            // named by the row's Bk.
            ErrorData data = e.Row.Item as ErrorData;
            TextBox box = e.EditingElement as TextBox;
            if (e.EditAction == DataGridEditAction.Commit && data != null && box != null)
            {
                Globals.ThisAddIn.TransEditerObj.SetTarText(data.Bk, box.Text);
            }
        }

        /// <summary>
        /// 双击错误行：跳到文档中该单元的书签
        /// </summary>
        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ErrorData data = ErrorDataGrid.SelectedItem as ErrorData;
            // Exists avoids indexing a bookmark that is no longer in the document. Select then
            // moves Word's selection to that bookmark.
            if (data != null && Globals.ThisAddIn.TransEditerObj.Doc.Bookmarks.Exists(data.Bk))
            {
                Globals.ThisAddIn.TransEditerObj.Doc.Bookmarks[data.Bk].Select();
            }
        }
    }
}
