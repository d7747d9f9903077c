/*
 * Lets the user analyse a chosen page range of the open Word document against a selected sentence
 * library, then add sentences of the chosen grades. The analyse and add buttons each start a
 * background STA thread on the shared editor object (PreTrans, then PreAddSen). The worker reports
 * back through SetProgressBarMaxValue and SetProgressBarCurrValue, which run on the UI thread and
 * advance a stage string kept in lblPrg.Tag. Page bounds and the library index live in
 * CommonUtils, and changing them disables adding and clears earlier results. Closing or cancelling
 * hides the window rather than destroying it.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using MessageBox = System.Windows.MessageBox;
using ProgressBar = System.Windows.Controls.ProgressBar;
using Timer = System.Timers.Timer;

namespace FenbeVia
{    
    /// <summary>
    ///     PreTransWin.xaml 的交互逻辑
    /// </summary>
    public partial class PreTransWin
    {
        /// <summary>
        /// Named mutex created with initiallyOwned false, so constructing the window does not take
        /// ownership of it.
        /// </summary>
        private Mutex AnalyseMutex = new Mutex(false,"PreTransWin");
        /// <summary>
        /// Library entries shown in cboMainLib; UpdateMainLib replaces the whole list, so the
        /// reference changes on each refresh.
        /// </summary>
        public List<BaseLib> MainList = new List<BaseLib>();
        //启动线程分析目标文档
        private Thread AnalyseDocTransUnit;
        /// <summary>
        /// Reads the page count once to seed the end page, then binds the live statistics and loads
        /// the libraries; the start page is left as CommonUtils.PreStartPages holds it.
        /// </summary>
        public PreTransWin()
        {
            InitializeComponent();
            // The whole document's page count becomes the default end page, so a fresh window
            // covers every page up to the last.
            CommonUtils.PreEndPages = Globals.ThisAddIn.TransEditerObj.Doc.ComputeStatistics(Microsoft.Office.Interop.Word.WdStatistic.wdStatisticPages);
            tblEndPage.Text = CommonUtils.PreEndPages.ToString();

            BindStatistics();
            UpdateMainLib();
        }

        //绑定数据
        private void BindStatistics()
        {
            //绑定页数、字数等数据
            tblPage.SetBinding(TextBlock.TextProperty, new Binding("Pages") {Source =Globals.ThisAddIn.TransEditerObj.DocStats,StringFormat = "{0:N0}"});
            // Every statistic is bound to the same DocStats object with the N0 format, so 12345
            // shows with a group separator, for example "12,345" under an en-US culture.
            tblWord.SetBinding(TextBlock.TextProperty, new Binding("Words") { Source =Globals.ThisAddIn.TransEditerObj.DocStats, StringFormat = "{0:N0}" });
            tblChinese.SetBinding(TextBlock.TextProperty, new Binding("FarEastWords") { Source = Globals.ThisAddIn.TransEditerObj.DocStats, StringFormat = "{0:N0}" });
            tblNotChinese.SetBinding(TextBlock.TextProperty, new Binding("UnFarEastWords") { Source = Globals.ThisAddIn.TransEditerObj.DocStats, StringFormat = "{0:N0}" });
            tblTotalWords.SetBinding(TextBlock.TextProperty, new Binding("TotalTransWords") { Source = Globals.ThisAddIn.TransEditerObj.DocStats, StringFormat = "{0:N0}" });
            tblUnTrans.SetBinding(TextBlock.TextProperty, new Binding("UnTransWords") { Source = Globals.ThisAddIn.TransEditerObj.DocStats, StringFormat = "{0:N0}" });
            tblTransWords.SetBinding(TextBlock.TextProperty, new Binding("TransWords") { Source = Globals.ThisAddIn.TransEditerObj.DocStats, StringFormat = "{0:N0}" });
            // TransProgress has no format string, so its value is shown in its default ToString
            // form.
            tblTransPlan.SetBinding(TextBlock.TextProperty, new Binding("TransProgress") { Source =Globals.ThisAddIn.TransEditerObj.DocStats});
            
        }
        //更新库信息
        public void UpdateMainLib()
        {
            // Clearing ItemsSource first makes the ComboBox rebuild its items even if
            // GetDefSenList hands back the same list instance.
            cboMainLib.ItemsSource = null;
            // -1 means no selection; it stays that way unless GetDefSenList writes a default index
            // through the ref parameter.
            int i = -1;
            MainList = Globals.Ribbons.ToolsRibbon.SettingWinObj.GetDefSenList(ref i);
            cboMainLib.ItemsSource = MainList;
            cboMainLib.SelectedIndex = i;
            // BtnAnalyse_Click writes this again from the current selection just before it starts
            // the worker.
            CommonUtils.MainInfoID = cboMainLib.SelectedIndex;
            // Results from an earlier analysis no longer match a refreshed list, so adding stays
            // off until the next analysis reaches stage "4".
            btnAdd.IsEnabled = false;
        }

        //分析工作
        private void BtnAnalyse_Click(object sender, RoutedEventArgs e)
        {
            try
            {               
                // Without an editor object there is no document to analyse, so the click does
                // nothing.
                if (Globals.ThisAddIn.TransEditerObj == null)
                    return;
                if (string.Empty == cboMainLib.SelectionBoxItem)
                {
                    KMessageBox.Show("没有库信息", "提示");
                    return;
                }
                //清空先前统计的内容
                CleanSpace();

                // Controls stay disabled until SetProgressBarCurrValue sees the second stage
                // finish and re-enables them.
                SetControlEnable(false);
                // Tag "2" marks the first stage; SetProgressBarCurrValue moves it to "3" and then
                // "4", each time the bar reaches its maximum.
                lblPrg.Tag = "2";
                CommonUtils.MainInfoID = cboMainLib.SelectedIndex;              
                AnalyseDocTransUnit = new Thread(Globals.ThisAddIn.TransEditerObj.PreTrans) { IsBackground = true };
                // SetApartmentState must be called before Start, otherwise it throws; IsBackground
                // lets the process exit while the thread still runs.
                AnalyseDocTransUnit.SetApartmentState(ApartmentState.STA);
                AnalyseDocTransUnit.Start();
                // Runs on the UI thread while the worker starts; the end bound passed is one past
                // the chosen end page, so pages 3 to 5 pass 3 and 6.
                Globals.ThisAddIn.TransEditerObj.GetComputeStatistics(CommonUtils.PreStartPages, CommonUtils.PreEndPages + 1);
            }
            catch (Exception ex)
            {
                // Failures are written to the log only and are not shown to the user.
                FenbeViaLog.KoalaError(typeof(PreTransWin), ex);
            }
        }       

        //添加分析出的句子（主菜单）
        private void BtnAdd_Click(object sender, RoutedEventArgs e)
        {          
            // Tag "5" marks the adding stage; SetProgressBarCurrValue moves it to "6" when the bar
            // reaches its maximum.
            lblPrg.Tag = "5";
            // GetBKSign only appends, so bkMoldList keeps whatever it already holds and gains one
            // code per checked grade, in A to E order; with A and C checked it gains 10 and 30.
            GetBKSign();
            //判断是否使用机器翻译
            if (cboAutoTrans.SelectedIndex != 0)
            {
                // Machine translation is requested when any entry but the first in cboAutoTrans is
                // selected; it is queued as code 60 after the grade codes.
                Globals.ThisAddIn.TransEditerObj.bkMoldList.Add((int)SelectGrade.Auto);
            }
            //判断是否有别等级的分析需求
            if (Globals.ThisAddIn.TransEditerObj.bkMoldList.Count == 0)
            {
                // Nothing was chosen, so earlier results are cleared and the stage jumps straight
                // to "6" without starting a thread.
                CleanSpace();
                lblPrg.Tag = "6";
                prgBar.Maximum = 0;
            }
            else
            {
                // Same STA background setup as the analysis thread; the field now refers to this
                // thread, which cancel and closing abort.
                AnalyseDocTransUnit = new Thread(Globals.ThisAddIn.TransEditerObj.PreAddSen) {IsBackground = true};
                AnalyseDocTransUnit.SetApartmentState(ApartmentState.STA);
                AnalyseDocTransUnit.Start();
            }
            // Disabled in both branches, so another add needs another analysis to reach stage "4".
            btnAdd.IsEnabled = false;
        }

        //判断分析出的待添加句子类型，并添加
        private void GetBKSign()
        {
            //判断A级待分析
            if (Globals.Ribbons.ToolsRibbon.PreTransWinObj.ckbSelectA.IsChecked.Value)
                Globals.ThisAddIn.TransEditerObj.bkMoldList.Add((int)SelectGrade.GradeA);
            //判断B级待分析
            if (Globals.Ribbons.ToolsRibbon.PreTransWinObj.ckbSelectB.IsChecked.Value)
                Globals.ThisAddIn.TransEditerObj.bkMoldList.Add((int)SelectGrade.GradeB);
            //判断C级待分析
            if (Globals.Ribbons.ToolsRibbon.PreTransWinObj.ckbSelectC.IsChecked.Value)
                Globals.ThisAddIn.TransEditerObj.bkMoldList.Add((int)SelectGrade.GradeC);
            //判断D级待分析
            if (Globals.Ribbons.ToolsRibbon.PreTransWinObj.ckbSelectD.IsChecked.Value)
                Globals.ThisAddIn.TransEditerObj.bkMoldList.Add((int)SelectGrade.GradeD);
            //判断E级待分析
            if (Globals.Ribbons.ToolsRibbon.PreTransWinObj.ckbSelectE.IsChecked.Value)
                Globals.ThisAddIn.TransEditerObj.bkMoldList.Add((int)SelectGrade.GradeE);
            
        }

        //设置控件可用性
        private void SetControlEnable(bool isEnabled)
        {
            // Called with false while a worker runs, and with true when analysis finishes or on
            // cancel; it also enables btnAdd, so callers that want adding off turn it off
            // afterwards.
            btnAnalyse.IsEnabled = isEnabled;
            txtStartPage.IsEnabled = isEnabled;
            tblEndPage.IsEnabled = isEnabled;
            btnMax.IsEnabled = isEnabled;
            // The max-page button also turns gray while disabled, so its look matches its state.
            btnMax.Foreground = isEnabled ? System.Windows.Media.Brushes.SteelBlue : System.Windows.Media.Brushes.Gray;
            btnAdd.IsEnabled = isEnabled;
            cboMainLib.IsEnabled = isEnabled;
            cboAutoTrans.IsEnabled = isEnabled;
        }
        #region 线程相关事件
        /// <summary>
        /// Called from worker threads; if prgBar is null, a new ProgressBar is created that is not
        /// part of the window's layout.
        /// </summary>
        public void SetProgressBarMaxValue(double max)
        {
            if (prgBar == null)
                prgBar = new ProgressBar();
            // Dispatcher.Invoke runs the update on the UI thread and blocks the caller until it
            // finishes.
            Dispatcher.Invoke(
                new Action(
                    () =>
                        {
                            try
                            {
                                prgBar.Maximum = max;
                            }
                            catch (Exception ex)
                            {
                                FenbeViaLog.KoalaError(typeof(PreTransWin), ex);
                                // Unlike the value setter, errors here are also shown to the user
                                // in a message box.
                                KMessageBox.Show(ex);
                            }
                        }));

        }

        /// <summary>
        /// 设置进度条值
        /// </summary>
        /// <param name="value"></param>
        public void SetProgressBarCurrValue(double value)
        {
            // Each reported value is applied on the UI thread, and reaching the maximum advances
            // lblPrg.Tag from "2" to "3" to "4" to "5" to "6". For example, with Maximum 200, a
            // value of 200 while the tag is "2" resets the bar to 0 and sets the tag to "3". At
            // "5", only the tag moves on and the bar stays full.
            Dispatcher.Invoke(
                new Action(
                    delegate
                        {
                            try
                            {
                                prgBar.Value = value;
                                // The comparison is exact, so the stage advances only when the
                                // worker reports a value equal to the maximum.
                                if (value == prgBar.Maximum)
                                {
                                    //判断如果为扫描工作
                                    if (lblPrg.Tag.ToString() == "2")
                                        
                                    {
                                        // This nested call is already on the UI thread, where
                                        // Dispatcher.Invoke runs the delegate directly; the bar is
                                        // reset before the tag changes.
                                        SetProgressBarCurrValue(0);
                                        lblPrg.Tag = "3";
                                    }
                                    //判断如果为预翻译工作
                                    else if (lblPrg.Tag.ToString() == "3")
                                    {
                                        SetProgressBarCurrValue(0);
                                        lblPrg.Tag = "4";
                                        // Counts are shown and controls re-enabled only here,
                                        // after the second stage, so the user can then pick grades
                                        // and add.
                                        ShowMatchCounts();
                                        SetControlEnable(true);
                                        //设置分析出来句子的CheckBox可用性，以及是否选中
                                        SelectCheckBox();
                                        
                                    }
                                    //判断如果为添加工作
                                    else if (lblPrg.Tag.ToString() == "4")
                                    {
                                        // The bar is reset and the stage moves to "5" if the bar
                                        // fills while the tag is still "4".
                                        SetProgressBarCurrValue(0);
                                        lblPrg.Tag = "5";
                                    }
                                    //完成添加工作
                                    else if (lblPrg.Tag.ToString() == "5")
                                        lblPrg.Tag = "6";                                    
                                }
                                
                            }
                            catch (Exception ex)
                            {
                                // Errors are only logged, and the worker keeps running after a
                                // failed update.
                                FenbeViaLog.KoalaError(typeof(PreTransWin), ex);
                            }
                        }));

        }
        #endregion


        //根据分析出来的句子等级有无，设置CheckBox是否可用
        private void SelectCheckBox()
        {
            // SenCount holds the counts in A to E order; a grade's box is usable only if it found
            // sentences, and only A is pre-checked, so counts {3,0,5,0,0} enable A and C and check
            // A.
            ckbSelectA.IsEnabled = (Globals.ThisAddIn.TransEditerObj.SenCount[0] > 0);
            ckbSelectA.IsChecked = (Globals.ThisAddIn.TransEditerObj.SenCount[0] > 0);
            ckbSelectB.IsEnabled = (Globals.ThisAddIn.TransEditerObj.SenCount[1] > 0);
            // B to E always start unchecked, so the user has to choose them.
            ckbSelectB.IsChecked = false;
            ckbSelectC.IsEnabled = (Globals.ThisAddIn.TransEditerObj.SenCount[2] > 0);
            ckbSelectC.IsChecked = false;
            ckbSelectD.IsEnabled = (Globals.ThisAddIn.TransEditerObj.SenCount[3] > 0);
            ckbSelectD.IsChecked = false;
            ckbSelectE.IsEnabled = (Globals.ThisAddIn.TransEditerObj.SenCount[4] > 0);
            ckbSelectE.IsChecked = false;
        }

        //分析出来句子与单词个数
        private void ShowMatchCounts()
        {
            // N0 adds group separators and no decimals, so 1234 shows as "1,234" under an en-US
            // culture.
            tblSenA.Text = $"{Globals.ThisAddIn.TransEditerObj.SenCount[0]:N0}";
            tblSenB.Text = $"{Globals.ThisAddIn.TransEditerObj.SenCount[1]:N0}";
            tblSenC.Text = $"{Globals.ThisAddIn.TransEditerObj.SenCount[2]:N0}";
            tblSenD.Text = $"{Globals.ThisAddIn.TransEditerObj.SenCount[3]:N0}";
            tblSenE.Text = $"{Globals.ThisAddIn.TransEditerObj.SenCount[4]:N0}";

            // WordCount uses the same A to E index order as SenCount.
            tblWordA.Text = $"{Globals.ThisAddIn.TransEditerObj.WordCount[0]:N0}";
            tblWordB.Text = $"{Globals.ThisAddIn.TransEditerObj.WordCount[1]:N0}";
            tblWordC.Text = $"{Globals.ThisAddIn.TransEditerObj.WordCount[2]:N0}";
            tblWordD.Text = $"{Globals.ThisAddIn.TransEditerObj.WordCount[3]:N0}";
            tblWordE.Text = $"{Globals.ThisAddIn.TransEditerObj.WordCount[4]:N0}";
        }

        //关闭预翻译窗口
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Sets the editor's IsIgnoreEvent flag back to false before the window is hidden.
            Globals.ThisAddIn.TransEditerObj.IsIgnoreEvent = false;
            CleanSpace();
            // Tag "1" is the idle stage; the bar is emptied so the next analysis starts from zero.
            lblPrg.Tag = "1";
            prgBar.Value = 0;
            SetControlEnable(true);
            // SetControlEnable(true) has just enabled adding, so it is turned off again because
            // the results were cleared.
            btnAdd.IsEnabled = false;
            // Any worker still running is aborted before the window is hidden.
            if (AnalyseDocTransUnit != null && AnalyseDocTransUnit.IsAlive)
                AnalyseDocTransUnit.Abort();  
            // The window is hidden through the ribbon's PreTransWinObj, so that instance can be
            // shown again later.
            Globals.Ribbons.ToolsRibbon.PreTransWinObj.Visibility = Visibility.Hidden;
        }

        //窗口关闭
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A running worker is stopped when the user closes the window.
            if (AnalyseDocTransUnit != null && AnalyseDocTransUnit.IsAlive)
                AnalyseDocTransUnit.Abort();
            // Cancelling the close and hiding the window keeps this instance alive; unlike the
            // cancel button, results and stage are not reset here.
            e.Cancel = true;
            Visibility = Visibility.Hidden;
        }

        //鼠标按下左键
        private void MouseLeftBtnDn(object sender, MouseButtonEventArgs e)
        {
            // DragMove only works while the left mouse button is pressed, which holds inside this
            // handler.
            DragMove();
        }

        //起始页字数改变事件
        private void SPTextB_LostFocus(object sender, RoutedEventArgs e)
        {
           
            //判断字符串是否为数字字符
            int totalPage = Globals.ThisAddIn.TransEditerObj.Doc.ComputeStatistics(Microsoft.Office.Interop.Word.WdStatistic.wdStatisticPages);
            int sPageNum = 0;
            // The end page changes only when the start exceeds the document's page count.
            var ePageNum = CommonUtils.PreEndPages;
            try
            {
                // Spaces are removed before parsing; anything that still does not parse as an int,
                // such as an overflowing number, falls to the catch.
                txtStartPage.Text = txtStartPage.Text.Replace(" ", "");
                // Empty or zero becomes page 1, since pages are counted from 1.
                if (string.IsNullOrEmpty(txtStartPage.Text) || int.Parse(txtStartPage.Text) == 0)
                {
                    txtStartPage.Text = "1";
                    sPageNum = 1;
                }
                else if (int.Parse(txtStartPage.Text) > totalPage)
                {
                    // Past the document's end: with 10 pages, typing 12 sets both start and end to
                    // 10.
                    txtStartPage.Text = totalPage.ToString();
                    tblEndPage.Text = totalPage.ToString();
                    sPageNum = totalPage;
                    ePageNum = totalPage;
                }
                else if (int.Parse(txtStartPage.Text) > int.Parse(tblEndPage.Text))
                {
                    // After the end page: with an end of 8, typing 9 gives a start of 8, taken
                    // from CommonUtils.PreEndPages.
                    txtStartPage.Text = CommonUtils.PreEndPages.ToString();
                    sPageNum = CommonUtils.PreEndPages;
                }
                else
                {
                    sPageNum = int.Parse(txtStartPage.Text);
                }

            }
            catch (Exception)
            {
                // On a parse failure the box shows 1 and the method returns early, leaving
                // CommonUtils and the add button as they were.
                txtStartPage.Text = "1";
                sPageNum = 1;
                return;
            }

            //修改添加按钮的可用属性
            if (btnAdd.IsEnabled)
                btnAdd.IsEnabled = !((CommonUtils.PreEndPages != ePageNum) || (CommonUtils.PreStartPages != sPageNum));

            // The add check above compares against the old bounds, so they are overwritten only
            // here; whenever adding is off, the results are cleared.
            CommonUtils.PreStartPages = sPageNum;
            CommonUtils.PreEndPages = ePageNum;
            if (!btnAdd.IsEnabled)
                CleanSpace();
        }

        //截止页字数改变事件
        private void tblEndPage_LostFocus(object sender, RoutedEventArgs e)
        {

            //判断字符串是否为数字字符
            int totalPage = Globals.ThisAddIn.TransEditerObj.Doc.ComputeStatistics(Microsoft.Office.Interop.Word.WdStatistic.wdStatisticPages);
            int ePageNum = 0;
            try
            {
                tblEndPage.Text = tblEndPage.Text.Replace(" ", "");
                // An empty end box with a start present takes the stored start page, giving a
                // one-page range.
                if (string.IsNullOrEmpty(tblEndPage.Text) && !string.IsNullOrEmpty(txtStartPage.Text))
                {
                    tblEndPage.Text = CommonUtils.PreStartPages.ToString();
                    ePageNum = CommonUtils.PreStartPages;
                }
                else if (int.Parse(tblEndPage.Text) > totalPage)
                {
                    // Clamped to the document's page count, so 15 on a 10-page document becomes
                    // 10.
                    tblEndPage.Text = totalPage.ToString();
                    ePageNum = totalPage;
                }
                else if (int.Parse(tblEndPage.Text) < int.Parse(txtStartPage.Text))
                {
                    // Compares with the start box's text but takes the value from
                    // CommonUtils.PreStartPages.
                    tblEndPage.Text = CommonUtils.PreStartPages.ToString();
                    ePageNum = CommonUtils.PreStartPages;
                }
                else
                {
                    ePageNum = int.Parse(tblEndPage.Text);
                }
            }
            catch
            {
                // Any parse failure, including both boxes being empty, resets the end to the last
                // page and returns without updating CommonUtils.PreEndPages or the add button.
                tblEndPage.Text = totalPage.ToString();
                ePageNum = totalPage;
                return;
            }

            //修改添加按钮的可用属性
            if (btnAdd.IsEnabled)
                btnAdd.IsEnabled = CommonUtils.PreEndPages == ePageNum;

            // Only the end is compared, since this handler never changes the start; when adding is
            // off, the results are cleared.
            CommonUtils.PreEndPages = ePageNum;
            if (!btnAdd.IsEnabled)
                CleanSpace();
        }

        //对键盘值进行检查
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Only top-row and numeric-keypad digit keys pass; every other key is marked handled.
            if (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9 || e.Key >= Key.D0 && e.Key <= Key.D9)
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }

        //对复制盒中的内容进行设置
        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // CanExecute is left at its default false and the event is marked handled, so the
            // command this binding covers stays disabled for the element.
            e.Handled = true;
        }

        //页数发生改变事件
        private void PageNum_ContextChange(object sender, TextChangedEventArgs e)
        {
            // The null check covers calls that arrive before btnAnalyse exists.
            if (btnAnalyse != null)
                if (btnAnalyse.Content == "完成")
                {
                    // Editing a page number resets a "完成" caption to "分析", sets the idle tag "1"
                    // and empties the bar.
                    btnAnalyse.Content = "分析";
                    lblPrg.Tag = "1";
                    prgBar.Value = 0;
                }
        }

        //设置窗口激活
        private void BtnSetting_Click(object sender, RoutedEventArgs e)
        {
            //重新刷新软件库权重
            Globals.Ribbons.ToolsRibbon.SettingWinObj.InitKnowledgeBase();
            // Refreshes the knowledge base and preselects sentence libraries before the modal
            // dialog opens.
            Globals.Ribbons.ToolsRibbon.SettingWinObj.DefaultSelected(true, CommonUtils.InfoType.Sen);
            // ShowDialog blocks until the settings window closes, so the reload below sees any
            // changes made there.
            Globals.Ribbons.ToolsRibbon.SettingWinObj.ShowDialog();
            // Reloading also disables adding, because the library behind the current results may
            // have changed.
            UpdateMainLib();
        }

        //获取文档的末尾页数
        private void BtnMax_Click(object sender, RoutedEventArgs e)
        {
            // The page count is read again because editing may have changed it since the window
            // opened.
            int endPage = Globals.ThisAddIn.TransEditerObj.Doc.ComputeStatistics(Microsoft.Office.Interop.Word.WdStatistic.wdStatisticPages);
            // Adding stays enabled only if the stored end already was the last page; otherwise the
            // results are cleared below.
            if (btnAdd.IsEnabled)
                btnAdd.IsEnabled = (CommonUtils.PreEndPages == endPage);
            tblEndPage.Text = endPage.ToString();
            CommonUtils.PreEndPages = endPage;
            if (!btnAdd.IsEnabled)
                CleanSpace();
        }


        //清空已分析出来的句子
        private void CleanSpace()
        {
            // Clears the editor's found sentences and SrcBookNameList, then zeroes every slot of
            // both count arrays while keeping the arrays and their lengths.
            Globals.ThisAddIn.TransEditerObj.ClearAdvanceSrcBK();
            Globals.ThisAddIn.TransEditerObj.SrcBookNameList.Clear();
            Array.Clear(Globals.ThisAddIn.TransEditerObj.SenCount, 0, Globals.ThisAddIn.TransEditerObj.SenCount.Length);
            Array.Clear(Globals.ThisAddIn.TransEditerObj.WordCount, 0, Globals.ThisAddIn.TransEditerObj.WordCount.Length);
        }

        //控制窗口的显示
        public void timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            //判断是否是显示预翻译窗口
            if (Dispatcher.Invoke(() => Globals.Ribbons.ToolsRibbon.PreTransWinObj.Visibility) == Visibility.Visible)
            {
                //判断word窗口是否最小化
                if (Globals.ThisAddIn.Application.WindowState == Microsoft.Office.Interop.Word.WdWindowState.wdWindowStateMinimize)
                {
                    // Acts only while the window is visible, and a minimized Word minimizes this
                    // window too. The method has the shape of a System.Timers.Timer Elapsed
                    // handler, which may run off the UI thread, so window properties are read and
                    // set through the Dispatcher.
                    Dispatcher.Invoke(
                        new Action(
                            () =>
                                {
                                    WindowState = WindowState.Minimized;
                                }));
                }
                else if (Globals.ThisAddIn.Application.WindowState == Microsoft.Office.Interop.Word.WdWindowState.wdWindowStateMaximize || Globals.ThisAddIn.Application.WindowState == Microsoft.Office.Interop.Word.WdWindowState.wdWindowStateNormal)
                {
                    // A maximized or normal Word restores this window to Normal, never Maximized;
                    // any other Word state leaves it as it is.
                    Dispatcher.Invoke(
                        new Action(
                            () =>
                                {
                                    WindowState = WindowState.Normal;
                                }));
                }
            }
        }

        /// <summary>
        /// Shows the selected library as a tooltip in the form "[Lan]InfoName"; nothing happens
        /// while the box shows no item.
        /// </summary>
        private void cboMainLib_MouseMove(object sender, MouseEventArgs e)
        {
            if (string.Empty == cboMainLib.SelectionBoxItem)
                return;
            // The cast relies on ItemsSource holding BaseLib entries, which UpdateMainLib sets by
            // binding MainList.
            BaseLib curr = (BaseLib)cboMainLib.SelectedItem;
            cboMainLib.ToolTip = $"[{curr.Lan}]{curr.InfoName}";
        }

        /// <summary>
        /// Codes queued in the editor's bkMoldList before the add thread starts: grades A to E are
        /// 10 to 50 in steps of ten, and machine translation is 60.
        /// </summary>
        public enum SelectGrade
        {
            GradeA = 10,
            GradeB = 20,
            GradeC = 30,
            GradeD = 40,
            GradeE = 50,
            Auto = 60
        }
    }
}
