/*
 * Drives a WPF panel that shows one source sentence both as text in rtbSrc and as a list of
 * segments, each with candidate translations, and hands chosen text to the host through delegates.
 * Translation puts the sentence into rtbSrc, asks ParticiplesObj to segment it and rebuilds
 * SrcTarValues, where each item's num equals its position in the list. Hovering an item or
 * pressing Left and Right moves LastSelectedNum and refills lboxTrans, which popupTrans shows
 * beside the segment. Picking a candidate by click, Space or a digit key writes it into the
 * segment's Tar and passes it to CallInsertText on a new thread. Merge and split rewrite
 * SrcTarValues in place and renumber the items that follow. TermParse fills FloatTermObj and marks
 * the terms in rtbSrc, and hovering a marked term opens FloatTermObj.
 */
using MongoDB.Bson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Text.RegularExpressions;
using System.Threading;
using System.Collections.ObjectModel;
using System.Windows.Documents;

namespace TransKernel
{
    /// <summary>
    /// The host's segmentation call (TransWnd.CallTransParticiple). It stands outside TransWnd so
    /// that Participles, which holds one, loads without WPF.
    /// </summary>
    public delegate string FuncTransParticiple(string src);

    /// <summary>
    /// TransWnd.xaml 的交互逻辑
    /// </summary>
    public partial class TransWnd : UserControl
    {
        /// <summary>
        /// Items bound to listView. Handlers use an item's num or Num as its list index, so every
        /// change to this collection renumbers the items it shifts.
        /// </summary>
        ObservableCollection<SrcTarValue> SrcTarValues;
        Participles ParticiplesObj;
        Button btnSrcTar;
        Slider sliderSize;
        string SrcSen = "";
        /// <summary>
        /// Index of the segment flagged IsSelected "True"; -1 means none. Merge, split, Translation
        /// and the candidate pickers all rely on it being in range.
        /// </summary>
        int LastSelectedNum = -1;
        /// <summary>
        /// Unscaled font size. On wide screens the segment items get twice this value, while
        /// lboxTrans and the host get it as is.
        /// </summary>
        double DFontSize = 13;
        /// <summary>
        /// Cleared while the list is rebuilt, so that rectMark_IsVisibleChanged does not open the
        /// popup on half-built items.
        /// </summary>
        bool IsShowTransWin = true;
        public delegate void FuncFontSizeChange(double fontSize);

        public FuncFontSizeChange CallFontSizeChange;
        /// <summary>
        /// lan is the int value of a Participles.LangType: SrcLan for text taken from the source,
        /// TarLan for a chosen candidate.
        /// </summary>
        public delegate void FuncInsertText(string text, int lan);
        public FuncInsertText CallInsertText;
        public delegate void FuncSearchFromRefer(string tar);
        public FuncSearchFromRefer CallSearchText;

        /// <summary>
        /// Backing field of CallTransParticiple, whose setter also passes the value to
        /// ParticiplesObj.
        /// </summary>
        private FuncTransParticiple _CallTransParticiple;
        public delegate void FuncSetSliderShowValue();
        public FuncSetSliderShowValue CallSliderShowValue;

        /// <summary>
        /// Set by DoubleFontSize; when true, every segment item's font size string is DFontSize *
        /// 2.
        /// </summary>
        bool IsDoubleShow;

        /// <summary>
        /// The saved translations of the terms marked in the source text, shown when the pointer
        /// rests on a marked term. The host sets its DropTermInsertText, CallModifyTerm and
        /// CallDeleteTerm.
        /// </summary>
        public FloatTerm FloatTermObj = new FloatTerm();
        /// <summary>
        /// Trimmed text of the Run last seen under the pointer in rtbSrc, kept so that FloatTermObj
        /// opens once per term rather than on every mouse move.
        /// </summary>
        string ShownTerm;

        /// <summary>
        /// listView.Tag starts as "13" to match the default DFontSize. The screen width is checked
        /// only here, once per control.
        /// </summary>
        public TransWnd()
        {
            InitializeComponent();
            SrcTarValues = new ObservableCollection<SrcTarValue>();
            ParticiplesObj = new Participles();
            this.listView.Tag = "13";
            DoubleFontSize();
        }

        /// <summary>
        /// PrimaryScreenWidth is in device-independent units. At 2560 IsDoubleShow becomes true, so
        /// a DFontSize of 13 shows segments at 26; at 1920 or less it stays 13.
        /// </summary>
        public void DoubleFontSize()
        {
            double w = System.Windows.SystemParameters.PrimaryScreenWidth;
            if (w > 1920)
            {
                IsDoubleShow = true;
                return;
            }
            IsDoubleShow = false;
        }

        private void btnWins_Click(object sender, RoutedEventArgs e)
        {
            ChangeWins();
        }

        /// <summary>
        /// The settings button last clicked. Its Tag toggles between "True" and "False".
        /// </summary>
        private Button BtnSetting;
        /// <summary>
        /// CallSliderShowValue must be set before the first click. Focusing the slider on opening
        /// lets Slider_LostFocus set Tag back to "False" once focus moves elsewhere.
        /// </summary>
        private void btnSetting_Click(object sender, RoutedEventArgs e)
        {
            CallSliderShowValue();
            BtnSetting = sender as Button;
            if (BtnSetting.Tag != null && BtnSetting.Tag.ToString() == "True")
            {
                BtnSetting.Tag = "False";
            }
            else
            {             
                if (sliderSize != null)
                {
                    sliderSize.Focus();
                }
                BtnSetting.Tag = "True";
            }
        }

        private void Slider_LostFocus(object sender, RoutedEventArgs e)
        {
            if (BtnSetting != null)
            {
                BtnSetting.Tag = "False";
            }            
        }

        /// <summary>
        /// Runs when a segment's marker rectangle becomes visible. The popup is closed before its
        /// PlacementTarget changes and then reopened, so that it is placed again beside the new
        /// rectangle. It stays closed when the segment has no candidates.
        /// </summary>
        private void rectMark_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (IsShowTransWin == false) return;

            Rectangle rect = sender as Rectangle;

            if (lboxTrans.Items.Count >= 0 && rect.Visibility == Visibility.Visible)
            {
                popupTrans.IsOpen = false;
                popupTrans.PlacementTarget = rect;
                if (lboxTrans.Items.Count != 0)
                {
                    popupTrans.IsOpen = true;
                }
            }
        }

        /// <summary>
        /// Uses the item's num as its index in both listView and SrcTarValues, then moves the
        /// IsSelected flag from the old segment to this one and loads its candidates.
        /// </summary>
        private void ListViewItem_MouseEnter(object sender, MouseEventArgs e)
        {
            ListViewItem item = sender as ListViewItem;
            SrcTarValue value = item.Content as SrcTarValue;
            
            this.listView.SelectedIndex = int.Parse(value.num);            
            int num = int.Parse(value.num);
            if (LastSelectedNum >= 0 && LastSelectedNum < SrcTarValues.Count)
            {
                SrcTarValues[LastSelectedNum].IsSelected = "False";
            }
            
            LastSelectedNum = num;
            SrcTarValues[LastSelectedNum].IsSelected = "True";

            SetTransItems(value.TarList);
        }

        /// <summary>
        /// Builds the rows of lboxTrans from a segment's candidates, numbered "1. ", "2. " and so
        /// on; note joins Doc and Author with a space. A null list gives an empty popup list.
        /// </summary>
        private void SetTransItems(List<TarInfo> tars)
        {
            List<TarValue> items = new List<TransKernel.TarValue>();
            if (tars != null)
            {
                for (int i = 0; i < tars.Count; i++)
                {
                    TarValue tarValue = new TransKernel.TarValue();
                    // ListBoxItem_MouseEnter parses this label back into a zero-based index, so
                    // the format has to stay a number followed by a dot.
                    tarValue.num = (i + 1).ToString() + ". ";
                    tarValue.tar = tars[i].Text;
                    tarValue.note = tars[i].Doc + " " + tars[i].Author;

                    items.Add(tarValue);
                }
            }

            // Setting the source to null first clears the old binding and any selection before the
            // new rows are bound.
            this.lboxTrans.ItemsSource = null;
            this.lboxTrans.ItemsSource = items;
        }

        /// <summary>
        /// Leaves the popup open when the pointer has moved from the list into it;
        /// popupTrans_MouseLeave handles the way back.
        /// </summary>
        private void listView_MouseLeave(object sender, MouseEventArgs e)
        {
            if (popupTrans != null && !popupTrans.IsMouseOver)
            {
                popupTrans.IsOpen = false;
            }
        }

        private void btnMerge_Click(object sender, RoutedEventArgs e)
        {
            MergeSrc();
        }

        /// <summary>
        /// Replaces the selected segment and its siblings (the items whose ID is in the Parent's
        /// SplitList) with one item for the Parent. This assumes the siblings sit next to each
        /// other in the list.
        /// </summary>
        private void MergeSrc()
        {
            if (LastSelectedNum < 0 || LastSelectedNum >= SrcTarValues.Count) return;

            WordInfo info = SrcTarValues[LastSelectedNum].Parent;
            if (info != null)
            {
                popupTrans.IsOpen = false;
                IsShowTransWin = false;
                
                string num = string.Empty;
                WordInfo tempInfo;                
                // Walking backward keeps the indexes that are still to be visited valid after each
                // Remove. num ends up holding the Num of the lowest sibling, where the merged item
                // goes.
                for (int i = SrcTarValues.Count - 1; i >= 0; i--)
                {
                    tempInfo = info.SplitList.Find(a => a.ID == SrcTarValues[i].ID);
                    if (tempInfo != null)
                    {
                        num = SrcTarValues[i].Num;
                        SrcTarValues.Remove(SrcTarValues[i]);
                    }
                    else if (string.IsNullOrEmpty(num))
                    {
                        // Items after the group are reached before any sibling is removed, and
                        // each moves down by the group size minus one. With siblings at 2, 3 and
                        // 4, the item at 5 gets 5 - (3 - 1) = 3. Items before the group are
                        // visited after num is set, so they keep their numbers.
                        SrcTarValues[i].Num = (i - (info.SplitList.Count - 1)).ToString();
                    }
                }

                // If no sibling was found in the list, nothing is inserted and the list is left as
                // it was.
                if (!string.IsNullOrEmpty(num))
                {
                    SrcTarValue newWordInfo = new SrcTarValue(info);
                    newWordInfo.num = num;
                    newWordInfo.fontSize = IsDoubleShow ? DFontSize * 2 + "" : DFontSize + "";

                    SrcTarValues.Insert(int.Parse(num), newWordInfo);                    
                }

                LastSelectedNum = -1;
                IsShowTransWin = true;
            }
        }

        /// <summary>
        /// Replaces the selected segment with one item per entry of its SplitList, inserted from
        /// its old position onward, and then renumbers the items that follow.
        /// </summary>
        private void btnSplit_Click(object sender, RoutedEventArgs e)
        {
            if (LastSelectedNum < 0 || LastSelectedNum >= SrcTarValues.Count) return;
            popupTrans.IsOpen = false;
            IsShowTransWin = false;

            List<WordInfo> CurrentSplitList = SrcTarValues[LastSelectedNum].SplitList; 
            SrcTarValues.RemoveAt(LastSelectedNum);

            int num = LastSelectedNum;
            SrcTarValue temp;
            foreach (WordInfo item in CurrentSplitList)
            {
                temp = new SrcTarValue(item);
                temp.num = num + "";
                temp.fontSize = IsDoubleShow ? DFontSize * 2 + "" : DFontSize + "";
                // With the selected item at 2 and three parts, the parts land at 2, 3 and 4, and
                // num ends at 5, where renumbering starts.
                SrcTarValues.Insert(num, temp);
                num++;
            }

            for (int i = num; i < SrcTarValues.Count; i++)
            {
                SrcTarValues[i].Num = "" + i;
            }

            // LastSelectedNum now points to the first part, whose candidates are loaded before the
            // selection is cleared.
            SetTransItems(SrcTarValues[LastSelectedNum].TarList);

            LastSelectedNum = -1;
            IsShowTransWin = true;
        }

        /// <summary>
        /// Also raised when code sets sliderSize.Value and the value changes, as
        /// Grid_PreviewMouseWheel and ChangeWinFontSize do. The Tag gets the integer part only, so
        /// 14.6 gives "14".
        /// </summary>
        private void slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            Slider slider = sender as Slider;

            this.DFontSize = slider.Value;

            this.listView.Tag = ((int)slider.Value).ToString();
            this.lboxTrans.FontSize = slider.Value;

            foreach (SrcTarValue item in SrcTarValues)
            {
                item.FontSize = IsDoubleShow ? DFontSize * 2 + "" : DFontSize + "";
            }

            // The host receives the unscaled size, even on wide screens.
            CallFontSizeChange(DFontSize);
        }

        /// <summary>
        /// Translation leaves the Tag as "Src". The first visibility change after that turns it
        /// into "OK".
        /// </summary>
        private void Rectangle_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.listView.Tag != null && this.listView.Tag.ToString() == "Src")
            {
                this.listView.Tag = "OK";
            }
        }

        private void Rectangle_MouseEnter(object sender, MouseEventArgs e)
        {
            popupTrans.IsOpen = false;
        }

        private void Grid_MouseEnter(object sender, MouseEventArgs e)
        {
            popupTrans.IsOpen = false;
        }

        /// <summary>
        /// Clicking a candidate row assumes a segment is selected. The text is stored as the
        /// segment's Tar and sent to the host with the target language code.
        /// </summary>
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Grid currGrid = sender as Grid;
            TarValue tar = currGrid.DataContext as TarValue;
            
            SrcTarValues[LastSelectedNum].Tar = tar.tar;
            Thread InsertThread = new Thread(new ParameterizedThreadStart(CallInsertTextThread));
            InsertThread.Start(new string[2] { tar.tar, ((int)ParticiplesObj.TarLan).ToString() });
            popupTrans.IsOpen = false; 
        }

        private void btnWins_Loaded(object sender, RoutedEventArgs e)
        {
            btnSrcTar = sender as Button;
        }

        /// <summary>
        /// Closes only when the pointer has left the whole control. The popup stays open while the
        /// pointer moves back onto the list.
        /// </summary>
        private void popupTrans_MouseLeave(object sender, MouseEventArgs e)
        {
            if (!this.IsMouseOver)
            { 
                popupTrans.IsOpen = false;             
            }
        }

        /// <summary>
        /// Ctrl with the wheel steps DFontSize by one within 10 to 20, so at 20 another step up
        /// keeps 20. The slider is updated only in that range, and its ValueChanged applies the
        /// size. e.Handled is not set, so the wheel event goes on to the list.
        /// </summary>
        private void Grid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            int delta = e.Delta;
            if (Keyboard.Modifiers == ModifierKeys.Control && delta > 0)
            {        
                if (DFontSize < 20)
                {
                    DFontSize = DFontSize + 1;                    
                }
            }
            else if (Keyboard.Modifiers == ModifierKeys.Control && delta < 0)
            {              
                if (DFontSize > 10)
                {
                    DFontSize = DFontSize - 1; 
                }
            }

            if (DFontSize > 9 && DFontSize < 21)
            {
                sliderSize.Value = DFontSize;
            }            
        }

        private void slider_Loaded(object sender, RoutedEventArgs e)
        {
            sliderSize = sender as Slider;
        }

        RichTextBox rtbSrc;
        private void rtbSrc_Loaded(object sender, RoutedEventArgs e)
        {
            rtbSrc = sender as RichTextBox;
        }

        /// <summary>
        /// Relies on the menu's first item being the insert entry and its second the search entry.
        /// Both are enabled only while rtbSrc has a non-empty selection.
        /// </summary>
        private void ContextMenu_EnableChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ContextMenu menu = sender as ContextMenu;
             RichTextBox richTextBox = menu.PlacementTarget as RichTextBox;
             MenuItem menuItemUse = menu.Items[0] as MenuItem;
             MenuItem menuItemSearch = menu.Items[1] as MenuItem;
            
            if(string.IsNullOrEmpty(richTextBox.Selection.Text))
            {
                menuItemUse.IsEnabled = false;
                menuItemSearch.IsEnabled = false;
            }
            else
            {
                menuItemUse.IsEnabled = true;
                menuItemSearch.IsEnabled = true;
            }
        }

        /// <summary>
        /// The item's Tag chooses the action: "Use" inserts the selection with the source language
        /// code, and "Search" passes it to the search on a worker thread.
        /// </summary>
        private void SrcView_MenuItemClick(object sender, RoutedEventArgs e)
        {
            MenuItem menuItem = sender as MenuItem;
            ContextMenu menu = menuItem.Parent as ContextMenu;
            RichTextBox richTextBox = menu.PlacementTarget as RichTextBox;
            string selContent = richTextBox.Selection.Text;
            if ("Use" == menuItem.Tag.ToString())
            {
                string[] strs = new string[2] { selContent, ((int)ParticiplesObj.SrcLan).ToString() };
                Thread InsertThread = new Thread(new ParameterizedThreadStart(CallInsertTextThread));
                InsertThread.Start(strs);
            }
            else if ("Search" == menuItem.Tag.ToString())
            {
                Thread SearchThread = new Thread(new ParameterizedThreadStart(CallSearchTextThread));
                SearchThread.Start(selContent);
            }            
        }

        /// <summary>
        /// 原文和目标文热键设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SrcView_HotKeys(object sender, KeyEventArgs e)
        {
            // Equality means Ctrl alone, so Ctrl+Shift+E does not match. Ctrl+E inserts the
            // selection and Ctrl+Q searches for it.
            if (ModifierKeys.Control == e.KeyboardDevice.Modifiers)
		    {
                RichTextBox richTextBox = sender as RichTextBox;
                string selWord = richTextBox.Selection.Text;
			    if (Key.E == e.Key)
			    {
                    string[] strs = new string[2] { selWord, ((int)ParticiplesObj.SrcLan).ToString() };
                    Thread InsertThread = new Thread(new ParameterizedThreadStart(CallInsertTextThread));
                    InsertThread.Start(strs);
			    }
                else if (Key.Q == e.Key)
                {
                    Thread SearchThread = new Thread(new ParameterizedThreadStart(CallSearchTextThread));
                    SearchThread.Start(selWord);
                }
		    }
        }

        /// <summary>
        /// A clicked word block is inserted as is. Its Name decides the language code: a Name
        /// containing "Src" sends SrcLan, any other sends TarLan.
        /// </summary>
        private void WordBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock item = sender as TextBlock;
            string[] strs = new string[2];
            strs[0] = item.Text;

            if (item.Name.Contains("Src"))
            {
                strs[1] = ((int)ParticiplesObj.SrcLan).ToString();
            }
            else
            {
                strs[1] = ((int)ParticiplesObj.TarLan).ToString();
            }

            Thread InsertThread = new Thread(new ParameterizedThreadStart(CallInsertTextThread));
            InsertThread.Start(strs);
        }

        /// <summary>
        /// Searches on the UI thread and passes the text unchanged, without the prefix stripping
        /// done in CallSearchTextThread.
        /// </summary>
        private void WordBlock_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (CallSearchText != null)
            {
                TextBlock item = sender as TextBlock;
                CallSearchText(item.Text);
            }
        }

        /// <summary>
        /// Runs on its own thread, so CallInsertText is invoked off the UI thread. Expects a
        /// string[2] of text and language code. A leading "{[全]=" block is dropped through its
        /// first "}", so "{[全]=x}abc" is sent as "abc".
        /// </summary>
        private void CallInsertTextThread(object obj)
        {
            if (obj == null || CallInsertText == null) return;

            string[] strs = obj as string[];
            if (strs.Length == 2)
            {
                string text = strs[0].ToString();
                int lan = int.Parse(strs[1]);

                // Only a prefix at position 0 is stripped. The same text elsewhere in the string
                // is kept.
                if (text.IndexOf("{[全]=") == 0)
                {
                    text = text.Substring(text.IndexOf("}") + 1);
                }

                CallInsertText(text, lan);
            }
        }

        /// <summary>
        /// Same prefix handling as CallInsertTextThread, for the search delegate, and likewise
        /// called on a worker thread.
        /// </summary>
        private void CallSearchTextThread(object obj)
        {
            if (obj == null || CallSearchText == null) return;

            string selWord = obj as string;
            if (selWord.IndexOf("{[全]=") == 0)
            {
                selWord = selWord.Substring(selWord.IndexOf("}") + 1);
            }
            
            CallSearchText(selWord);
        }

        /// <summary>
        /// The setter adds the value to ParticiplesObj.CallTransParticiple with +=, so assigning
        /// again adds to what ParticiplesObj holds instead of replacing it.
        /// </summary>
        public FuncTransParticiple CallTransParticiple
        {
            get { return _CallTransParticiple; }
            set
            {
                _CallTransParticiple = value;           

                if (ParticiplesObj != null)
                {
                    ParticiplesObj.CallTransParticiple += _CallTransParticiple;
                }
            }
        }

        /// <summary>
        /// The order matters: the popup is suppressed, the text is shown, the sentence is
        /// segmented, and the items are bound and laid out before fonts are set. Each item's num is
        /// its index, and the selection is reset, so the first hover or Left/Right starts fresh.
        /// </summary>
        public void Translation(string src)
        {
            IsShowTransWin = false;
            // 原文区
            RichEditer(src);
            //词语串列表
            List<WordInfo> WordValues = ParticiplesObj.GetParticiples(src);

            SrcTarValues.Clear();
            SrcSen = src;
            if (WordValues != null)
            { 
                int num = 0;
                for (int i = 0; i < WordValues.Count; i++)
                {
                    SrcTarValue info = new SrcTarValue(WordValues[i]);
                    info.num = (num++).ToString();
                    info.fontSize = IsDoubleShow ? DFontSize * 2 + "" : DFontSize + "";
                    SrcTarValues.Add(info);
                }
            }

            listView.ItemsSource = null;
            listView.ItemsSource = SrcTarValues; 
            // The items' containers are made first, so that the font reaches them.
            listView.UpdateLayout();
            // 设置字体
            SetFontFamily();

            // 无候选词的情况
            if (!string.IsNullOrEmpty(src))
            {
                // Non-empty text with no segments switches the panel to the "词" state, the same
                // one ChangeWins gives, and HotKey refuses keys in that state. btnSrcTar must be
                // loaded by then.
                if (SrcTarValues.Count == 0 || SrcTarValues == null)
                {
                    btnSrcTar.Content = "词";
                    listView.Tag = "False";
                }
            }

            LastSelectedNum = -1;
            IsShowTransWin = true;
            // listView.Tag ends as "Src" whichever branch ran, and Rectangle_IsVisibleChanged
            // later turns it into "OK".
            this.listView.Tag = "Src";            
        }

        /// <summary>
        /// The trimmed text becomes a single Run. MarksTermColor scans runs, and rtbSrc_MouseMove
        /// reads the Run under the pointer. Nothing is shown until rtbSrc has loaded.
        /// </summary>
        private void RichEditer(string src)
        {
            src = src.Trim();
            FlowDocument flowDoc = new FlowDocument(new Paragraph(new Run(src)));
            flowDoc.LineHeight = 1;
            if (rtbSrc != null)
            {
                rtbSrc.Document = flowDoc;
            }
        }

        /// <summary>
        /// Picks a font by SrcLan: CHN, JPN and KOR get their own faces, ENG keeps the "Simsun"
        /// default, and any other language gets Arial. Applies only after rtbSrc has loaded.
        /// </summary>
        public void SetFontFamily()
        {
            FontFamily family = new FontFamily("Simsun");

            if (ParticiplesObj != null && rtbSrc != null)
            {
                if (ParticiplesObj.SrcLan == Participles.LangType.CHN)
                {
                    family = new FontFamily("宋体");
                }
                else if (ParticiplesObj.SrcLan == Participles.LangType.JPN)
                {
                    family = new FontFamily("MS MINCHO");
                }
                else if (ParticiplesObj.SrcLan == Participles.LangType.KOR)
                {
                    family = new FontFamily("Gulim");
                }
                else if (ParticiplesObj.SrcLan != Participles.LangType.ENG)
                {
                    family = new FontFamily("Arial");
                }
              
                setWordGroupFontFamily(family);
                rtbSrc.FontFamily = family;
            }
        }

        /// <summary>
        /// ContainerFromItem returns null for items that have no container yet, and those keep
        /// their old font. This is why Translation calls UpdateLayout before this method.
        /// </summary>
        public void setWordGroupFontFamily(FontFamily fontFamily)
        {
            ListViewItem item;
            foreach (SrcTarValue wordInfo in listView.Items)
            {
                item = listView.ItemContainerGenerator.ContainerFromItem(wordInfo) as ListViewItem;
                if (item != null)
                {
                    item.FontFamily = fontFamily;
                }
            }
        }

        /// <summary>
        /// terms is separated by '|'. Each term is escaped into the regex pattern, so it matches
        /// as literal text. Any exception ends the whole marking silently.
        /// </summary>
        public void MarksTermColor(string terms)
        {
            try
            {
                if (ParticiplesObj != null)
                {
                    string[] strTerms = terms.Split('|');
                    foreach (string term in strTerms)
                    {
                        TextPointer startPointer = this.rtbSrc.Document.ContentStart;
                        while (startPointer != null)
                        {
                            // Only text positions are searched. Element boundaries are stepped
                            // over by GetNextContextPosition.
                            if (startPointer.GetPointerContext(LogicalDirection.Forward) == TextPointerContext.Text)
                            {
                                string text = startPointer.GetTextInRun(LogicalDirection.Forward);
                                int start = 0;
                                string patt = string.Empty;
                                // Chinese and Japanese text has no spaces between words, so the
                                // term may match anywhere. Other languages need word boundaries,
                                // so "cat" does not match inside "concatenate".
                                if (ParticiplesObj.SrcLan == Participles.LangType.CHN || ParticiplesObj.SrcLan == Participles.LangType.JPN)
                                {
                                    patt = string.Format("{0}", Regex.Escape(term));
                                }
                                else
                                {
                                    patt = string.Format(@"\b{0}\b", Regex.Escape(term));
                                }

                                // Only the first case-insensitive match in this run is taken
                                // before the scan moves on.
                                Match match = Regex.Match(text, patt, RegexOptions.IgnoreCase);
                                if (match.Success)
                                {
                                    start = match.Index;
                                }
                                else
                                {
                                    start = -1;
                                }

                                if (start != -1)
                                {
                                    // The marked length is term.Length counted from the match, and
                                    // the scan resumes at the position SetRichEditerColor returns,
                                    // after the marked text.
                                    TextPointer tpStart = startPointer.GetPositionAtOffset(start);
                                    TextPointer tpEnd = tpStart.GetPositionAtOffset(term.Length);
                                    startPointer = SetRichEditerColor(this.rtbSrc, tpStart, tpEnd);
                                }
                            }

                            startPointer = startPointer.GetNextContextPosition(LogicalDirection.Forward);
                        }
                    }
                }
            }
            catch { 
            
            
            }
        }

        /// <summary>
        /// Takes the service's AnalyseTerm rows wrapped as {"list": [...]}, groups them by source
        /// term into FloatTermObj and marks those terms in the source text. It may be called off
        /// the panel's thread.
        /// </summary>
        public void TermParse(string json)
        {
            // Invoke runs the body on the control's thread and waits for it, so FloatTermObj and
            // rtbSrc are touched only there.
            this.Dispatcher.Invoke(new Action(() =>
            {
                // A new case-insensitive table replaces the old one, so rows "Apple" and "apple"
                // share one list under the first key seen. Clearing ShownTerm makes the next mouse
                // move look the term up again.
                FloatTermObj.htTerm = new Hashtable(StringComparer.OrdinalIgnoreCase);
                ShownTerm = null;
                // Missing fields read as empty strings and a missing InfoType as 0. Rows with the
                // same Src are grouped in arrival order.
                foreach (BsonDocument row in BsonDocument.Parse(json)["list"].AsBsonArray)
                {
                    string src = row.GetValue("Src", "").ToString();
                    List<UserTermInfo> terms = FloatTermObj.htTerm[src] as List<UserTermInfo>;
                    if (terms == null)
                    {
                        terms = new List<UserTermInfo>();
                        FloatTermObj.htTerm[src] = terms;
                    }
                    terms.Add(new UserTermInfo(src, row.GetValue("Tar", "").ToString(), row.GetValue("Name", "").ToString(),
                        row.GetValue("Time", "").ToString(), row.GetValue("Author", "").ToString())
                    {
                        TransID = row.GetValue("TransID", "").ToString(),
                        InfoID = row.GetValue("InfoID", "").ToString(),
                        InfoType = int.Parse(row.GetValue("InfoType", "0").ToString())
                    });
                }

                if (FloatTermObj.htTerm.Count > 0)
                {
                    MarksTermColor(string.Join("|", FloatTermObj.htTerm.Keys.Cast<string>()));
                }
            }));
        }

        /// <summary>
        /// Resting on a marked term opens FloatTermObj with its translations right under the
        /// pointer, so leaving the window hides it again. It opens once per visit of the term.
        /// </summary>
        private void rtbSrc_MouseMove(object sender, MouseEventArgs e)
        {
            // With snapToText false the pointer is null away from text. Marking splits a term into
            // its own Run, so over a marked term run.Text is that term.
            TextPointer pointer = rtbSrc.GetPositionFromPoint(e.GetPosition(rtbSrc), false);
            Run run = pointer == null ? null : pointer.Parent as Run;
            string term = run == null ? null : run.Text.Trim();
            // Moving within the same Run does nothing. Leaving it sets ShownTerm to another value,
            // so coming back opens FloatTermObj again.
            if (term == ShownTerm) return;

            ShownTerm = term;
            if (term == null || FloatTermObj.htTerm[term] == null) return;

            FloatTermObj.InitData(term);
            Point point = rtbSrc.PointToScreen(e.GetPosition(rtbSrc));
            // PointToScreen gives device pixels, while the window's Left and Top are
            // device-independent units, so the point is converted before it is used.
            point = PresentationSource.FromVisual(rtbSrc).CompositionTarget.TransformFromDevice.Transform(point);
            FloatTermObj.Left = point.X - 4;
            FloatTermObj.Top = point.Y - 4;
            FloatTermObj.Show();
        }

        /// <summary>
        /// Colors the range deep pink and bold. Returns the next context position after tpEnd,
        /// where MarksTermColor continues its scan.
        /// </summary>
        private TextPointer SetRichEditerColor(RichTextBox richTextBox, TextPointer tpStart, TextPointer tpEnd)
        {
            // The range is the box's own Selection, so marking also moves the user's selection
            // onto each marked term in turn.
            TextRange range = richTextBox.Selection;
            TextPointer tp = tpEnd;
            // When called from the control's thread, as from TermParse, Invoke runs the body at
            // once.
            this.Dispatcher.Invoke(new Action(() =>
           {
               range.Select(tpStart, tpEnd);
               range.ApplyPropertyValue(TextElement.ForegroundProperty, new SolidColorBrush(Colors.DeepPink));
               range.ApplyPropertyValue(TextElement.FontWeightProperty, FontWeights.Bold);
               tp = tpEnd.GetNextContextPosition(LogicalDirection.Forward);
           }));

            return tp;
        }

        /// <summary>
        /// Toggles between the "词" and "原" states: "原" sets listView.Tag to "True" and enables
        /// HotKey, and "词" sets "False" and disables it. btnSrcTar must be loaded first.
        /// </summary>
        public void ChangeWins()
        {
            if (btnSrcTar.Content.ToString() == "词")
            {
                btnSrcTar.Content = "原";
                this.listView.Tag = "True";
            }
            else
            {
                btnSrcTar.Content = "词";
                this.listView.Tag = "False";
            }
        }

        /// <summary>
        /// Unlike the slider handler, the Tag gets the full size string, so 14.5 gives "14.5".
        /// Setting sliderSize.Value afterward raises slider_ValueChanged when the value differs,
        /// which repeats this work.
        /// </summary>
        public void ChangeWinFontSize(double size)
        {
            this.DFontSize = size;

            //校改区字体调整
            this.listView.Tag = size + "";
            this.lboxTrans.FontSize = size;

            foreach (SrcTarValue item in SrcTarValues)
            {
                item.FontSize = IsDoubleShow ? DFontSize * 2 + "" : DFontSize + "";
            }
            
            CallFontSizeChange(DFontSize);

            // 设置滚动条
            if (sliderSize != null)
            {
                sliderSize.Value = size;
            }
        }

        /// <summary>
        /// SrcLan drives fonts, term matching and the codes sent with inserted source text. TarLan
        /// is the code sent with chosen candidates.
        /// </summary>
        public void SetLan(Participles.LangType srcLan, Participles.LangType tarLan)
        {
            ParticiplesObj.SetLan(srcLan, tarLan);
        }

        /// <summary>
        /// Needs a selected candidate and a valid LastSelectedNum. It stores the candidate as the
        /// segment's Tar, inserts it with the target language code and closes the popup.
        /// </summary>
        private void DropSelTar() 
        {
            TarValue selTar = lboxTrans.SelectedItem as TarValue;
            SrcTarValues[LastSelectedNum].Tar = selTar.tar;
            Thread InsertThread = new Thread(new ParameterizedThreadStart(CallInsertTextThread));
            InsertThread.Start(new string[2] { selTar.tar, ((int)ParticiplesObj.TarLan).ToString() });
            popupTrans.IsOpen = false;            
        }

        private void ListBoxItem_MouseEnter(object sender, MouseEventArgs e)
        {
            ListBoxItem item = sender as ListBoxItem;
            TarValue value = item.Content as TarValue;
            // The label "2. " becomes "2 " once the dot is removed. int.Parse allows the trailing
            // space, so this selects index 1.
            lboxTrans.SelectedIndex = int.Parse(value.num.Replace(".", "")) - 1; 
        }

        /// <summary>
        /// Returns true when the key was used here. Nothing is handled while the button shows "词".
        /// </summary>
        public bool HotKey(Key key)
        {
            // 无法使用热键
            if (btnSrcTar.Content.ToString() == "词") 
            {
                return false;
            }

            // The first Left or Right with nothing selected selects the first segment. Later
            // presses move one step, and Left stops at the first segment.
            if (key == Key.Left || key == Key.Right)
            {
                if (LastSelectedNum == -1)
                {  
                    listView.SelectedIndex = 0;
                    LastSelectedNum = 0;
                }
                else if (key == Key.Left && listView.SelectedIndex > 0)
                {
                    listView.SelectedIndex -= 1;
                }
                else if (key == Key.Right)
                {
                    listView.SelectedIndex += 1;
                }

                // The selection change has already closed the popup through
                // listView_selectionChange. The IsSelected flag moves, the candidates reload, and
                // the popup reopens on the first candidate if there is one.
                if (LastSelectedNum >= 0 && LastSelectedNum < SrcTarValues.Count)
                {
                    listView.ScrollIntoView(listView.Items[listView.SelectedIndex]);
                    SrcTarValues[LastSelectedNum].IsSelected = "False";
                    LastSelectedNum = listView.SelectedIndex;
                    SrcTarValues[LastSelectedNum].IsSelected = "True";

                    SrcTarValue value = listView.SelectedItem as SrcTarValue;
                    SetTransItems(value.TarList);

                    if (lboxTrans.SelectedIndex == -1 && lboxTrans.Items.Count != 0)
                    {
                        lboxTrans.SelectedIndex = 0;
                        popupTrans.IsOpen = true;
                    }

                    return true;
                }
            }

            if (popupTrans.IsOpen)
            {
                // Up and Down wrap around: with three candidates, Down at 2 goes to 0 and Up at 0
                // goes to 2. Down with nothing selected goes to 0, but Up needs a selection.
                if (key == Key.Up && lboxTrans.SelectedIndex >= 0)
                {
                    if (lboxTrans.SelectedIndex == 0)
                    {
                        lboxTrans.SelectedIndex = lboxTrans.Items.Count - 1;
                    }
                    else
                    {
                        lboxTrans.SelectedIndex -= 1;
                    }
                    return true;
                }
                else if (key == Key.Down)
                {
                    if (lboxTrans.SelectedIndex == lboxTrans.Items.Count - 1)
                    {
                        lboxTrans.SelectedIndex = 0;
                    }
                    else
                    {
                        lboxTrans.SelectedIndex += 1;
                    }
                    return true;
                }

            }

            // Escape closes the popup but still returns false, so the host also sees the key.
            if (key == Key.Escape)
            {
                popupTrans.IsOpen = false; 
            }

            // Space takes the highlighted candidate from lboxTrans.
            if (key == Key.Space && popupTrans.IsOpen && lboxTrans.Items.Count > 0) 
            {
                DropSelTar();                
                return true;
            }

            // Digits 1 to 9 on either row pick a candidate by its one-based label. Key names look
            // like "D3" or "NumPad3", and both give index 2.
            if (popupTrans.IsOpen && (key >= Key.D1 && key <= Key.D9 || key >= Key.NumPad1 && key <= Key.NumPad9))
            {
                int num = 0;
                if (Regex.IsMatch(key.ToString(), "^D[0-9]"))
                {
                    num = int.Parse(key.ToString().Replace("D", ""));
                }
                else if (Regex.IsMatch(key.ToString(), "NumPad[0-9]"))
                {
                    num = int.Parse(key.ToString().Replace("NumPad", ""));
                }

                // A digit beyond the candidate count, such as 3 with two candidates, is not used
                // and falls through to return false.
                num = num - 1;
                if (num < lboxTrans.Items.Count)
                {
                    lboxTrans.SelectedIndex = num;
                    DropSelTar();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Any change of the selected segment closes the popup. Callers that want it open, such as
        /// HotKey, reopen it afterward.
        /// </summary>
        private void listView_selectionChange(object sender, SelectionChangedEventArgs e)
        {
            popupTrans.IsOpen = false;
        }
    }
}
