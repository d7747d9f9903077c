using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using MongoDB.Bson;
using FenbeVia.ServiceReference;
using TransKernel;

namespace FenbeVia
{
    /// <summary>
    /// The translation pane inside TransKernelForm: the current unit's source (rtxSrc), its words
    /// with their candidate translations (TransKernelObj, 006's TransWnd), its target (rtxTar) and
    /// its translation-memory matches, with the reference pane below it in the combined layout.
    /// The reference pane feeds it (SrcText, TermParse, TmGroup, SetTarText); TransWnd and its
    /// floating term window reach the service and the target through the delegates set here.
    /// </summary>
    public partial class TransPanel : UserControl
    {
        private string srcText = "";

        /// <summary>The current unit's memory matches, each [Tar, Degree, Name, Src].</summary>
        public List<string[]> TmGroup = new List<string[]>();

        public TransReferForm TransReferFormObj;

        public TransPanel()
        {
            InitializeComponent();
            TransReferFormObj = new TransReferForm();
            TransReferFormObj.Dock = System.Windows.Forms.DockStyle.Fill;
            hostRefer.Child = TransReferFormObj;
            TransReferFormObj.insertTarFromHTML += new TransReferForm.InsertTarFromHTML((tar, lan) => SetTarText(tar));

            // The service returns the segmentation already parsed; Participles takes it one item per line.
            TransKernelObj.CallTransParticiple = src => string.Join("\n", Globals.ThisAddIn.client.GetTransParticiple(src));
            // TransWnd calls these two on worker threads.
            TransKernelObj.CallInsertText = (text, lan) => Dispatcher.BeginInvoke(new Action(() => InsertTarText(text)));
            TransKernelObj.CallSearchText = text => Dispatcher.BeginInvoke(new Action(() => ActiveRefer().InsertCbBoxValues(text)));
            TransKernelObj.CallFontSizeChange = size => Globals.ThisAddIn.client.SetConfigValue("TransKernel/FontSize", size.ToString());
            TransKernelObj.CallSliderShowValue = () => TransKernelObj.ChangeWinFontSize(double.Parse(Globals.ThisAddIn.client.GetConfigValue("TransKernel/FontSize", "13")));
            TransKernelObj.FloatTermObj.DropTermInsertText = InsertTarText;
            TransKernelObj.FloatTermObj.CallModifyTerm = term => RefreshAfter(
                Globals.ThisAddIn.client.ModifyTrans(term.TransID, term.Src, term.Tar, term.InfoID, term.InfoType) != -1);
            TransKernelObj.FloatTermObj.CallDeleteTerm = term => RefreshAfter(
                Globals.ThisAddIn.client.DeleteTrans(term.TransID, term.InfoID, term.InfoType));
            TransKernelObj.ChangeWinFontSize(double.Parse(Globals.ThisAddIn.client.GetConfigValue("TransKernel/FontSize", "13")));
            // TransWnd's views take their places in their own Loaded handlers, which run after
            // TransWnd's; a unit set before that is segmented once they have.
            TransKernelObj.Loaded += (sender, e) => Dispatcher.BeginInvoke(new Action(() => TransKernelObj.Translation(srcText)));
        }

        /// <summary>
        /// The current unit's source. Setting another text shows it, segments it and shows the
        /// unit's stored target, if any.
        /// </summary>
        public string SrcText
        {
            get { return srcText; }
            set
            {
                if ((value ?? "") == srcText) return;
                srcText = value ?? "";
                Dispatcher.Invoke(new Action(() =>
                {
                    rtxSrc.Document = new FlowDocument(new Paragraph(new Run(srcText)));
                    if (TransKernelObj.IsLoaded)
                    {
                        TransKernelObj.Translation(srcText);
                    }
                    SetTarText(Globals.ThisAddIn.TransEditerObj == null ? "" : Globals.ThisAddIn.TransEditerObj.TransInfoObj.SearchTarText(srcText));
                }));
            }
        }

        /// <summary>Replaces the unit's target.</summary>
        public void SetTarText(string text)
        {
            rtxTar.Document = new FlowDocument(new Paragraph(new Run(text)));
            rtxTar.FontFamily = GetFontFamily(CommonUtils.TarLan);
        }

        // Inserts a chosen word or translation into the target at the caret.
        private void InsertTarText(string text)
        {
            rtxTar.Selection.Text = text;
            rtxTar.CaretPosition = rtxTar.Selection.End;
            rtxTar.Focus();
        }

        /// <summary>
        /// single: the reference pane stands in its own task pane, so the one here is hidden;
        /// otherwise it is shown here, with html, the other pane's last results, when given.
        /// </summary>
        public void Comb(bool single, string html)
        {
            hostRefer.Visibility = single ? Visibility.Collapsed : Visibility.Visible;
            if (!single && html != null)
            {
                TransReferFormObj.SetWebHtml(html);
            }
        }

        /// <summary>The combined layout at start: the reference pane here searches each unit.</summary>
        public void SetAutoSearch()
        {
            Comb(false, null);
        }

        /// <summary>Shows the default library of the kind that new translations go to.</summary>
        public void SetSaveLibInfo(CommonUtils.InfoType type)
        {
            bool isSen = type == CommonUtils.InfoType.Sen;
            int id = Globals.ThisAddIn.client.GetSelDefLib(isSen ? 1 : 0);
            BsonValue lib = BsonDocument.Parse("{\"rows\":" + Globals.ThisAddIn.client.Search("SELECT ID, Name FROM Info") + "}")["rows"]
                .AsBsonArray.FirstOrDefault(row => row["ID"].ToString() == id.ToString());
            string name = lib == null ? "无" : lib["Name"].ToString();
            if (isSen)
            {
                CommonUtils.DefSenInfoID = id;
                tbSaveSenLib.Text = "句库：" + name;
            }
            else
            {
                CommonUtils.DefTermInfoID = id;
                tbSaveTermLib.Text = "术语库：" + name;
            }
        }

        /// <summary>The font for text in the language, as TransWnd picks it.</summary>
        public FontFamily GetFontFamily(LangType lan)
        {
            switch (lan)
            {
                case LangType.CHN: return new FontFamily("宋体");
                case LangType.JPN: return new FontFamily("MS MINCHO");
                case LangType.KOR: return new FontFamily("Gulim");
                case LangType.ENG: return new FontFamily("Simsun");
                default: return new FontFamily("Arial");
            }
        }

        /// <summary>The language pair changed: TransWnd segments, marks and inserts in it.</summary>
        public void SetTransPanelLan(LangType srcLan, LangType tarLan)
        {
            TransKernelObj.SetLan((Participles.LangType)srcLan, (Participles.LangType)tarLan);
            rtxSrc.FontFamily = GetFontFamily(srcLan);
            TransKernelObj.SetFontFamily();
        }

        /// <summary>The target box takes the target language's font and input language.</summary>
        public void SetTarLan()
        {
            rtxTar.FontFamily = GetFontFamily(CommonUtils.TarLan);
            rtxTar.Language = XmlLanguage.GetLanguage(CultureInfo.GetCultureInfo((int)CommonUtils.TarLan).IetfLanguageTag);
        }

        public void ClearMemoryVariable()
        {
            TmGroup.Clear();
        }

        /// <summary>
        /// Lists the matches in TmGroup and, when the target is still empty, puts the best one in.
        /// </summary>
        public void TMInsertEdit()
        {
            Dispatcher.Invoke(new Action(() =>
            {
                lstTM.ItemsSource = TmGroup.ToList();
                if (TarText() == "" && TmGroup.Count > 0)
                {
                    SetTarText(TmGroup[0][0]);
                }
            }));
        }

        /// <summary>
        /// An entry was changed or deleted: the reference pane in use searches the unit again, so
        /// its page, the term marks and the memory matches drop it.
        /// </summary>
        public void RefreshReferenceRegion()
        {
            ActiveRefer().AutoSearch(srcText);
        }

        private bool RefreshAfter(bool done)
        {
            if (done)
            {
                RefreshReferenceRegion();
            }
            return done;
        }

        // The reference pane that searches the units in the current layout.
        private TransReferForm ActiveRefer()
        {
            return CommonUtils.tarReferMode == WindowLayout.SingleMode ? Globals.ThisAddIn.TransReferFormObj : TransReferFormObj;
        }

        /// <summary>
        /// Enter in the target box writes it as the current unit's target in the document and
        /// saves the pair to the default sentence library (the one SetSaveLibInfo shows).
        /// </summary>
        private void CommitTarget()
        {
            string tar = TarText();
            TransEditer editer = Globals.ThisAddIn.TransEditerObj;
            if (editer == null || !editer.SetTarText(editer.CurSrcBK, tar) || tar == "" || CommonUtils.DefSenInfoID == -1) return;
            Globals.ThisAddIn.client.AddTrans(new BsonDocument { { "Src", srcText }, { "Tar", tar }, { "LibID", CommonUtils.DefSenInfoID.ToString() } }.ToJson());
        }

        private string TarText()
        {
            return new TextRange(rtxTar.Document.ContentStart, rtxTar.Document.ContentEnd).Text.Trim();
        }

        /// <summary>
        /// The translation window's hot keys (KoalaHotKeys' TW* keys) reach TransWnd.HotKey as the
        /// arrow keys it moves with; the keys it picks with (Space, digits, Esc) reach it as they
        /// are, while plain arrows stay with the text boxes.
        /// </summary>
        private void TransPanel_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter && rtxTar.IsKeyboardFocusWithin)
            {
                CommitTarget();
                e.Handled = true;
                return;
            }
            Key key = e.Key == Key.System ? e.SystemKey : e.Key;
            string text = SettingWin.HotKeyText(Keyboard.Modifiers, key);
            if (text == KoalaHotKeys.TWLeftMove) key = Key.Left;
            else if (text == KoalaHotKeys.TWRightMove) key = Key.Right;
            else if (text == KoalaHotKeys.TWListUp) key = Key.Up;
            else if (text == KoalaHotKeys.TWListDown) key = Key.Down;
            else if (key == Key.Left || key == Key.Right || key == Key.Up || key == Key.Down) return;
            e.Handled = TransKernelObj.HotKey(key);
        }
    }
}
