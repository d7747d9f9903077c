/*
 * Runs a translation-reference panel: a search box with a short history above an embedded HTML
 * page that shows term, translation-memory, automatic-translation and bilingual-sentence results.
 * A search first runs the term and memory lookups on the calling thread and stores their results
 * in shared arrays. It then resets the page from a snapshot of its first loaded body and starts
 * one background STA thread per module digit; each thread pushes its data into the page through a
 * named script, marshalled to the UI thread by TRFInvokeScript. Until SetHtmlLayout supplies the
 * engine and module string, searches start no module threads. Mouse handlers on the page capture
 * text for the "use" menu item, which raises insertTarFromHTML, and handle row deletion.
 */
using mshtml;
using MongoDB.Bson;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Security.Permissions;
using System.Security.Policy;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using FenbeVia.ServiceReference;
namespace FenbeVia
{
	public class TransReferForm : UserControl
	{
		private enum SearchType
		{
			TM,
			Term,
			AutoTrans,
			WebTM
		}
		public delegate void InsertTarFromHTML(string tar, int nlang);
		/// <summary>
		/// Per-section "show more" flags, read from the page's divShow* toggles in SearchText and
		/// passed to the page scripts with each result set.
		/// </summary>
		private bool IsMoreWeb;
		private bool IsMoreTM;
		private bool IsMoreTerm;
		/// <summary>
		/// One thread per module; SearchText aborts any that is still running before it starts new
		/// ones, so a new search replaces the previous one.
		/// </summary>
		private Thread AutoThread;
		private Thread TermThread;
		private Thread TMThread;
		private Thread WebThread;
		public bool IsAutoSearch = true;
		/// <summary>
		/// Text captured by the mouse handlers; UseMenuItem_Click sends it to insertTarFromHTML.
		/// </summary>
		private string StrTar = string.Empty;
		/// <summary>
		/// Copy of the page body from the first completed load, which SearchText writes back to
		/// clear old results before each search.
		/// </summary>
		private string BodyHtml = string.Empty;
		/// <summary>
		/// Engine name and module-digit string, both set by SetHtmlLayout from a "engine|digits"
		/// value.
		/// </summary>
		private string autoTransFrom = string.Empty;
		private string strModules = string.Empty;
		private readonly string Path = string.Empty;
		/// <summary>
		/// Two-slot script argument arrays: slot 0 holds the lookup result and slot 1 the matching
		/// "more" flag. The search methods fill them on the caller's thread and the insert threads
		/// read them later.
		/// </summary>
		private readonly object[] ObjsTerm = new object[2];
		private readonly object[] ObjsTM = new object[2];
		public event TransReferForm.InsertTarFromHTML insertTarFromHTML;
		private ElementHost ElementHostObj;
		private IContainer components;
		private WebBrowser webBrowser;
		private ComboBox cbBoxValues;
		private Button btnFind;
		private Button btnNext;
		private Button btnLast;
		private ContextMenuStrip contextMenuStrip;
		private ToolStripMenuItem useMenuItem;
		private WebBrowser baikeWebBrowser;
		private Panel webPanel;
		private Panel baikePanel;
		/// <summary>
		/// The page loads asynchronously; its event handlers are attached only in
		/// WebBrowser_DocumentCompleted.
		/// </summary>
		public TransReferForm()
		{
			this.InitializeComponent();
			this.Path = CommonUtils.AppDirectory + "transrefer.html";
			this.webBrowser.Navigate(this.Path);
			this.webBrowser.Refresh();
		}
		/// <summary>
		/// Shows the "use" menu whenever a mouse-up leaves a non-empty text selection, and
		/// remembers that text as StrTar.
		/// </summary>
		private void Document_MouseUp(object sender, HtmlElementEventArgs e)
		{
			string text = string.Empty;
			IHTMLSelectionObject selection = ((IHTMLDocument2)this.webBrowser.Document.DomDocument).selection;
			if (selection == null)
			{
				return;
			}
			text = ((IHTMLTxtRange)selection.createRange()).text;
			if (!string.IsNullOrEmpty(text))
			{
				this.contextMenuStrip.Show(this.webBrowser, e.MousePosition);
				this.StrTar = text;
			}
		}
		/// <summary>
		/// For "x|1234", autoTransFrom becomes "x" and strModules "1234". A value without exactly
		/// one '|' leaves both unchanged, but the page still gets its module visibility refreshed.
		/// </summary>
		public void SetHtmlLayout(string value)
		{
			string[] parts = value.Split(new char[]
			{
				'|'
			});
			if (parts.Length == 2)
			{
				this.autoTransFrom = parts[0];
				this.strModules = parts[1];
			}
			this.SetModuleVisible();
		}
		/// <summary>
		/// Returning false suppresses the browser's own context menu, so only contextMenuStrip
		/// appears, as shown by the mouse handlers.
		/// </summary>
		private void Document_ContextMenuShowing(object sender, HtmlElementEventArgs e)
		{
			e.ReturnValue = false;
		}
		/// <summary>
		/// Maps CommonUtils.isCheck to the engine label used in the automatic-translation results;
		/// an unrecognised key leaves the label empty. It then returns the "tar" of the first
		/// record whose "from" equals that label, or "" when nothing matches or no kernel form
		/// exists.
		/// </summary>
		public string GetWebTrans(object[] objs)
		{
			string label = string.Empty;
			if (CommonUtils.isCheck == "youdao")
			{
				label = "有道";
			}
			else
			{
				if (CommonUtils.isCheck == "baidu")
				{
					label = "百度";
				}
				else
				{
					if (CommonUtils.isCheck == "google")
					{
						label = "谷歌";
					}
					else
					{
						if (CommonUtils.isCheck == "xiaoniu")
						{
							label = "小牛";
						}
						else
						{
							if (CommonUtils.isCheck == "sougou")
							{
								label = "搜狗";
							}
							else
							{
								if (CommonUtils.isCheck == "bing")
								{
									label = "必应";
								}
							}
						}
					}
				}
			}
			if (Globals.ThisAddIn.TransKernelFormObj != null)
			{
				string value = Globals.ThisAddIn.TransKernelFormObj.TransPanelObj.SrcText;
				// The result is wrapped as {"json": ...} because BsonDocument.Parse needs an
				// object at the root, not a bare array.
				foreach (BsonValue current in BsonDocument.Parse(string.Format("{{\"json\":{0}}}", objs))["json"].AsBsonArray)
				{
					BsonDocument bsonDocument = (BsonDocument)current;
					BsonValue engine;
					bsonDocument.TryGetValue("from", out engine);
					BsonValue tar;
					bsonDocument.TryGetValue("tar", out tar);
					if (label == engine)
					{
						return tar.ToString();
					}
				}
			}
			return "";
		}
		/// <summary>
		/// Right-click picks up the selection, or the text of the element under the cursor, for the
		/// "use" menu. Left-click on an imgDel icon deletes that entry after the user confirms.
		/// </summary>
		private void Document_MouseDown(object sender, HtmlElementEventArgs e)
		{
			if (null == this.webBrowser.Document)
			{
				return;
			}
			string text = string.Empty;
			IHTMLSelectionObject selection = ((IHTMLDocument2)this.webBrowser.Document.DomDocument).selection;
			if (selection == null)
			{
				return;
			}
			text = ((IHTMLTxtRange)selection.createRange()).text;
			if (MouseButtons.Right == e.MouseButtonsPressed)
			{
				if (string.IsNullOrEmpty(text))
				{
					HtmlElement elementFromPoint = this.webBrowser.Document.GetElementFromPoint(e.ClientMousePosition);
					// IndexOf equals LastIndexOf when the marker occurs once or not at all (both
					// -1), so only elements holding it more than once are skipped.
					if (elementFromPoint != null && elementFromPoint.OuterHtml.IndexOf("class=bulleye") == elementFromPoint.OuterHtml.LastIndexOf("class=bulleye"))
					{
						text = elementFromPoint.InnerText;
					}
				}
				if (!string.IsNullOrEmpty(text))
				{
					this.contextMenuStrip.Show(this.webBrowser, e.MousePosition);
					this.StrTar = text;
				}
				else
				{
					this.StrTar = string.Empty;
				}
			}
			if (MouseButtons.Left == e.MouseButtonsPressed && string.IsNullOrEmpty(text))
			{
				HtmlElement clicked = this.webBrowser.Document.GetElementFromPoint(e.ClientMousePosition);
				if (clicked.GetAttribute("name") == "imgDel")
				{
					// Six levels up is the section container. Entries in the divWeb section cannot
					// be deleted, so nothing happens there.
					HtmlElement parent = clicked.Parent.Parent.Parent.Parent.Parent.Parent;
					if (parent.GetAttribute("id") == "divWeb")
					{
						return;
					}
					if (System.Windows.MessageBoxResult.Yes == KMessageBox.Show("确定删除？", "提示", System.Windows.MessageBoxButton.YesNo))
					{
						// The library type, ids and library id come from fixed child positions in
						// the row's hidden cells, with single quotes doubled. The type text must
						// parse as an int for DeleteTrans.
						string libType = clicked.Parent.Parent.Parent.Parent.Children[3].Children[0].Children[0].InnerText.Replace("'", "''");
						string ids = clicked.Parent.Parent.Parent.Parent.Children[3].Children[0].Children[1].InnerText.Replace("'", "''");
						string libID = clicked.Parent.Parent.Parent.Parent.Children[3].Children[0].Children[2].InnerText.Replace("'", "''");
						string key = clicked.Parent.Parent.Children[0].InnerText;
						// The page removes the row only when the service reports success, but the
						// reference region is refreshed after every confirmed attempt.
						if (Globals.ThisAddIn.client.DeleteTrans(ids, libID, int.Parse(libType)))
						{
							this.TRFInvokeScript("imgDel", new object[]
							{
								parent.GetAttribute("id"),
								key
							});
						}
						Globals.ThisAddIn.TransKernelFormObj.TransPanelObj.RefreshReferenceRegion();
					}
				}
			}
		}
		/// <summary>
		/// All three buttons share one border scheme: darker gold while pressed, lighter gold on
		/// hover and after release, and the control colour once the pointer leaves.
		/// </summary>
		private void BtnFindMouseDown(object sender, MouseEventArgs e)
		{
			(sender as Button).FlatAppearance.BorderColor = Color.FromArgb(193, 137, 47);
		}
		private void BtnFindMouseLeave(object sender, EventArgs e)
		{
			(sender as Button).FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
		}
		private void BtnFindMouseEnter(object sender, EventArgs e)
		{
			(sender as Button).FlatAppearance.BorderColor = Color.FromArgb(243, 207, 82);
		}
		private void BtnFindMouseUp(object sender, MouseEventArgs e)
		{
			(sender as Button).FlatAppearance.BorderColor = Color.FromArgb(243, 207, 82);
		}
		private void BtnNextMouseDown(object sender, MouseEventArgs e)
		{
			(sender as Button).FlatAppearance.BorderColor = Color.FromArgb(193, 137, 47);
		}
		private void BtnNextMouseEnter(object sender, EventArgs e)
		{
			(sender as Button).FlatAppearance.BorderColor = Color.FromArgb(243, 207, 82);
		}
		private void BtnNextMouseLeave(object sender, EventArgs e)
		{
			(sender as Button).FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
		}
		private void BtnNextMouseUp(object sender, MouseEventArgs e)
		{
			(sender as Button).FlatAppearance.BorderColor = Color.FromArgb(243, 207, 82);
		}
		private void BtnLastMouseDown(object sender, MouseEventArgs e)
		{
			(sender as Button).FlatAppearance.BorderColor = Color.FromArgb(193, 137, 47);
		}
		private void BtnLastMouseEnter(object sender, EventArgs e)
		{
			(sender as Button).FlatAppearance.BorderColor = Color.FromArgb(243, 207, 82);
		}
		private void BtnLastMouseLeave(object sender, EventArgs e)
		{
			(sender as Button).FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
		}
		private void BtnLastMouseUp(object sender, MouseEventArgs e)
		{
			(sender as Button).FlatAppearance.BorderColor = Color.FromArgb(243, 207, 82);
		}
		private void CbBoxValuesKeyDown(object sender, KeyEventArgs e)
		{
			// IsAutoSearch is cleared first so the search is tagged as manual.
			if (e.KeyValue == (int)Keys.Enter)
			{
				this.IsAutoSearch = false;
				this.SearchData(false);
				// SearchData reselects item 0, which selects all of its text; moving the caret to
				// the end lets typing continue after Enter.
				this.cbBoxValues.SelectionStart = this.cbBoxValues.Text.Length;
			}
		}
		/// <summary>
		/// Rotates the history left and selects the new first item: [a,b,c] becomes [b,c,a] and
		/// shows b. Setting SelectedIndex in code does not raise SelectionChangeCommitted, so no
		/// search runs.
		/// </summary>
		private void BtnLastClick(object sender, EventArgs e)
		{
			if (this.cbBoxValues.Items.Count == 0)
			{
				return;
			}
			this.cbBoxValues.Items.Add(this.cbBoxValues.Items[0]);
			this.cbBoxValues.Items.RemoveAt(0);
			this.cbBoxValues.SelectedIndex = 0;
		}
		/// <summary>
		/// Rotates the history right: [a,b,c] becomes [c,a,b] and shows c, again without searching.
		/// </summary>
		private void BtnNextClick(object sender, EventArgs e)
		{
			if (this.cbBoxValues.Items.Count == 0)
			{
				return;
			}
			this.cbBoxValues.Items.Insert(0, this.cbBoxValues.Items[this.cbBoxValues.Items.Count - 1]);
			this.cbBoxValues.Items.RemoveAt(this.cbBoxValues.Items.Count - 1);
			this.cbBoxValues.SelectedIndex = 0;
		}
		private void BtnFindClick(object sender, EventArgs e)
		{
			this.IsAutoSearch = false;
			this.SearchData(false);
		}
		/// <summary>
		/// CJK source languages get one font family and charset, and all others Arial with a
		/// different charset, both at 9 points.
		/// </summary>
		public System.Drawing.Font GetFont()
		{
			byte charSet = 134;
			FontFamily fontFamily = new FontFamily("Simsun");
			if (CommonUtils.SrcLan == LangType.CHN || CommonUtils.SrcLan == LangType.JPN || CommonUtils.SrcLan == LangType.KOR)
			{
				fontFamily = new FontFamily("宋体");
				charSet = 134;
			}
			else
			{
				fontFamily = new FontFamily("Arial");
				charSet = 178;
			}
			return new System.Drawing.Font(fontFamily, 9f, FontStyle.Regular, GraphicsUnit.Point, charSet);
		}
		/// <summary>
		/// Unlike SearchData, this leaves the history box untouched and passes true to both
		/// lookups, so the term and memory results also reach the translation panel.
		/// </summary>
		public void AutoSearch(string data = "SECURITY CONCERNS")
		{
			this.IsAutoSearch = true;
			if (Globals.ThisAddIn.TransKernelFormObj.TransPanelObj != null)
			{
				// The source text is stored before the empty check, so an empty value still
				// overwrites the panel's SrcText.
				Globals.ThisAddIn.TransKernelFormObj.TransPanelObj.SrcText = data;
			}
			if (string.IsNullOrEmpty(data))
			{
				return;
			}
			string query = string.Format("{0}\u0001{1}", data, !this.IsAutoSearch);
			this.SearchTerm(query, true);
			this.SearchTM(query, true);
			this.SearchText(data);
		}
		/// <summary>
		/// Keeps the current IsAutoSearch value, and passes false so the translation panel's term
		/// and memory data stay as they are.
		/// </summary>
		public void InsertCbBoxValues(string value)
		{
			this.cbBoxValues.Text = value;
			this.SearchData(false);
		}
		/// <summary>
		/// Moves the typed text to the front of the history, keeping at most five entries. With
		/// [a,b,c,d,e], typing "c" gives [c,a,b,d,e], while typing "f" gives [f,a,b,c,d] once the
		/// sixth entry is dropped. Term and memory lookups finish here, before SearchText starts
		/// the threads that display them.
		/// </summary>
		private void SearchData(bool isChangeTermTM = true)
		{
			string text = string.Empty;
			if (string.IsNullOrEmpty(this.cbBoxValues.Text))
			{
				return;
			}
			text = this.cbBoxValues.Text;
			this.cbBoxValues.Items.Remove(this.cbBoxValues.Text);
			this.cbBoxValues.Items.Insert(0, text);
			this.cbBoxValues.SelectedIndex = 0;
			if (this.cbBoxValues.Items.Count > 5)
			{
				this.cbBoxValues.Items.RemoveAt(5);
			}
			string data = string.Format("{0}\u0001{1}", text, !this.IsAutoSearch);
			this.SearchTerm(data, isChangeTermTM);
			this.SearchTM(data, isChangeTermTM);
			this.SearchText(text);
		}
		/// <summary>
		/// Text is trimmed of CommonUtils.TrimFilter characters first; if nothing remains, the page
		/// and the running threads are left alone.
		/// </summary>
		private void SearchText(string text)
		{
			text = text.Trim(CommonUtils.TrimFilter.ToCharArray());
			if (string.IsNullOrEmpty(text))
			{
				return;
			}
			// The "more" toggles are read before the body is replaced by the snapshot, which would
			// otherwise lose the user's choice.
			if (!string.IsNullOrEmpty(this.BodyHtml))
			{
				HtmlElement showWeb = this.webBrowser.Document.GetElementById("divShowdivWeb");
				if (showWeb != null)
				{
					if (showWeb.Children[1].InnerText.Trim() == "true")
					{
						this.IsMoreWeb = true;
					}
					else
					{
						this.IsMoreWeb = false;
					}
				}
				HtmlElement showTM = this.webBrowser.Document.GetElementById("divShowdivTM");
				if (showTM != null)
				{
					if (showTM.Children[1].InnerText.Trim() == "true")
					{
						this.IsMoreTM = true;
					}
					else
					{
						this.IsMoreTM = false;
					}
				}
				HtmlElement showTerm = this.webBrowser.Document.GetElementById("divShowdivTerm");
				if (showTerm != null)
				{
					if (showTerm.Children[1].InnerText.Trim() == "true")
					{
						this.IsMoreTerm = true;
					}
					else
					{
						this.IsMoreTerm = false;
					}
				}
				this.webBrowser.Document.Body.InnerHtml = this.BodyHtml;
			}
			// Calls the page's showImag script before the module threads start.
			this.webBrowser.Document.InvokeScript("showImag");
			if (this.AutoThread != null && this.AutoThread.IsAlive)
			{
				this.AutoThread.Abort();
			}
			if (this.TermThread != null && this.TermThread.IsAlive)
			{
				this.TermThread.Abort();
			}
			if (this.TMThread != null && this.TMThread.IsAlive)
			{
				this.TMThread.Abort();
			}
			if (this.WebThread != null && this.WebThread.IsAlive)
			{
				this.WebThread.Abort();
			}
			new Thread(new ThreadStart(this.ModuleVisible)).Start();
			// Each digit starts its module: '1' automatic translation, '2' terms, '3' memory, '4'
			// bilingual sentences; other characters are ignored. A repeated digit starts a second
			// thread, and the field keeps only the last one.
			char[] modules = this.strModules.ToCharArray();
			for (int i = 0; i < modules.Length; i++)
			{
				char c = modules[i];
				string query = string.Format("{0}\u0001{1}", text, !this.IsAutoSearch);
				if (c == '1')
				{
					this.AutoThread = new Thread(new ParameterizedThreadStart(this.SearchAutoTrans))
					{
						IsBackground = true
					};
					this.AutoThread.SetApartmentState(ApartmentState.STA);
					this.AutoThread.Start(query);
				}
				if (c == '2')
				{
					this.TermThread = new Thread(new ThreadStart(this.InsertWebTerm))
					{
						IsBackground = true
					};
					this.TermThread.SetApartmentState(ApartmentState.STA);
					this.TermThread.Start();
				}
				if (c == '3')
				{
					this.TMThread = new Thread(new ThreadStart(this.InsertWebTM))
					{
						IsBackground = true
					};
					this.TMThread.SetApartmentState(ApartmentState.STA);
					this.TMThread.Start();
				}
				if (c == '4')
				{
					this.WebThread = new Thread(new ParameterizedThreadStart(this.SearchWeb))
					{
						IsBackground = true
					};
					this.WebThread.SetApartmentState(ApartmentState.STA);
					this.WebThread.Start(text);
				}
			}
		}
		public void SetModuleVisible()
		{
			new Thread(new ThreadStart(this.ModuleVisible)).Start();
		}
		/// <summary>
		/// Module threads run off the UI thread, so the call is marshalled with the synchronous
		/// Invoke and its result captured in the closure. Any exception is logged and turns into
		/// null.
		/// </summary>
		private object TRFInvokeScript(string scriptName, object[] objs)
		{
			object result;
			try
			{
				object objectResult = null;
				if (this.webBrowser.InvokeRequired)
				{
					this.webBrowser.Invoke(new Action(delegate
					{
						objectResult = this.webBrowser.Document.InvokeScript(scriptName, objs);
					}));
				}
				else
				{
					objectResult = this.webBrowser.Document.InvokeScript(scriptName, objs);
				}
				result = objectResult;
			}
			catch (Exception ex)
			{
				FenbeViaLog.KoalaWarn(typeof(TransReferForm), ex);
				result = null;
			}
			return result;
		}
		/// <summary>
		/// Passes the module-digit string to the page's setModuleVisible script.
		/// </summary>
		public void ModuleVisible()
		{
			this.TRFInvokeScript("setModuleVisible", new object[]
			{
				this.strModules
			});
		}
		/// <summary>
		/// A signed-out user gets a status string in the auto section instead of a lookup.
		/// </summary>
		private void SearchAutoTrans(object obj)
		{
			if (obj == null)
			{
				return;
			}
			if (!CommonUtils.IsLogined)
			{
				this.TRFInvokeScript("autoJson", new object[]
				{
					"未登录"
				});
				return;
			}
			string[] parts = obj.ToString().Split(new char[]
			{
				'\u0001'
			});
			if (parts.Length == 2)
			{
				string text = parts[0];
				object[] objs = new object[1];
				// The cache key joins text, both languages and engine with "<##>", so changing any
				// of them forces a new request.
				string key = string.Format("{0}<##>{1}<##>{2}<##>{3}", new object[]
				{
					text,
					CommonUtils.SrcLan,
					CommonUtils.TarLan,
					this.autoTransFrom
				});
				if (CommonUtils._autoTransDict.ContainsKey(key))
				{
					objs[0] = CommonUtils._autoTransDict[key];
				}
				else
				{
					objs[0] = CommonUtils.autoWebTrans.GetTransResult(text, this.autoTransFrom, ((int)CommonUtils.SrcLan).ToString(), ((int)CommonUtils.TarLan).ToString());
					// Only results longer than two characters are cached and uploaded; shorter
					// ones are shown but fetched again on the next search.
					if (objs[0].ToString() != string.Empty && objs[0].ToString().Length > 2)
					{
						CommonUtils._autoTransDict.Add(key, objs[0].ToString());
						Globals.ThisAddIn.client.UploadAutoTrans(text, objs[0].ToString(), this.autoTransFrom);
					}
				}
				this.TRFInvokeScript("autoJson", objs);
				// The panel's Dispatcher.Invoke runs this check on the panel's thread and waits
				// for it. The engine result fills the target only when the editor has no target
				// for this text and both settings read "TRUE" in any case, and then only if it
				// contains neither of the two listed messages.
				Globals.ThisAddIn.TransKernelFormObj.TransPanelObj.Dispatcher.Invoke(new Action(delegate
				{
					if (string.IsNullOrEmpty(Globals.ThisAddIn.TransEditerObj.TransInfoObj.SearchTarText(text)) && Globals.ThisAddIn.TransKernelFormObj != null && CommonUtils.EdiInsertWT.ToUpper() == "TRUE" && CommonUtils.WebTrans.ToUpper() == "TRUE")
					{
						string webTrans = this.GetWebTrans(objs);
						if (!webTrans.Contains("自动翻译字数不足，请充值") && !webTrans.Contains("暂不支持外文对外文翻译"))
						{
							Globals.ThisAddIn.TransKernelFormObj.TransPanelObj.SetTarText(webTrans);
						}
					}
				}), new object[0]);
			}
		}
		/// <summary>
		/// Runs AnalyseTerm on the caller's thread. IsMoreTerm here still holds the value read
		/// during the previous SearchText call, since SearchText refreshes it afterwards.
		/// </summary>
		private void SearchTerm(object obj, bool isChangeTermTM)
		{
			if (obj == null)
			{
				return;
			}
			string[] parts = obj.ToString().Split(new char[]
			{
				'\u0001'
			});
			if (parts.Length == 2)
			{
				string text = parts[0];
				this.ObjsTerm[0] = Globals.ThisAddIn.client.AnalyseTerm(text);
				this.ObjsTerm[1] = this.IsMoreTerm;
				// TermParse receives the list wrapped as {"list": ...}, but only when
				// isChangeTermTM is true.
				string termJson = "{ \"list\": " + this.ObjsTerm[0].ToString() + "}";
				if (isChangeTermTM)
				{
					Globals.ThisAddIn.TransKernelFormObj.TransPanelObj.TransKernelObj.TermParse(termJson);
				}
			}
		}
		/// <summary>
		/// Sends whatever ObjsTerm holds when the thread runs, so it depends on SearchTerm having
		/// finished first.
		/// </summary>
		private void InsertWebTerm()
		{
			this.TRFInvokeScript("termJson", this.ObjsTerm);
		}
		private void SearchTM(object obj, bool isChangeTermTM)
		{
			if (obj == null)
			{
				return;
			}
			string[] parts = obj.ToString().Split(new char[]
			{
				'\u0001'
			});
			if (parts.Length == 2)
			{
				string text = parts[0];
				// Memory results are stored with the current IsMoreTM flag for InsertWebTM.
				this.ObjsTM[0] = Globals.ThisAddIn.client.SearchEx(text, 2, true, "K001");
				this.ObjsTM[1] = this.IsMoreTM;
				if (isChangeTermTM)
				{
					this.TMAnalysis(this.ObjsTM[0]);
				}
			}
		}
		private void InsertWebTM()
		{
			this.TRFInvokeScript("tmJson", this.ObjsTM);
		}
		/// <summary>
		/// Clears the panel's memory data and refills TmGroup with one four-string entry per match,
		/// in the order Tar, Degree, Name, Src, then calls TMInsertEdit. An empty result is parsed
		/// as "[]", which leaves TmGroup empty.
		/// </summary>
		private void TMAnalysis(object tmArray)
		{
			if (string.IsNullOrEmpty(tmArray.ToString()))
			{
				tmArray = "[]";
			}
			Globals.ThisAddIn.TransKernelFormObj.TransPanelObj.ClearMemoryVariable();
			foreach (BsonValue current in BsonDocument.Parse(string.Format("{{\"json\":{0}}}", tmArray))["json"].AsBsonArray)
			{
				BsonDocument bsonDocument = (BsonDocument)current;
				string[] group = new string[4];
				BsonValue tar;
				bsonDocument.TryGetValue("Tar", out tar);
				BsonValue degree;
				bsonDocument.TryGetValue("Degree", out degree);
				BsonValue name;
				bsonDocument.TryGetValue("Name", out name);
				BsonValue src;
				bsonDocument.TryGetValue("Src", out src);
				group[0] = tar.ToString();
				group[1] = degree.ToString();
				group[2] = name.ToString();
				group[3] = src.ToString();
				Globals.ThisAddIn.TransKernelFormObj.TransPanelObj.TmGroup.Add(group);
			}
			Globals.ThisAddIn.TransKernelFormObj.TransPanelObj.TMInsertEdit();
		}
		private void SearchWeb(object obj)
		{
			if (obj == null)
			{
				return;
			}
			try
			{
				string value = obj.ToString();
				if (!CommonUtils.IsLogined)
				{
					this.TRFInvokeScript("webJson", new object[]
					{
						"未登录"
					});
				}
				else
				{
					// Each supported pair matches in either direction and maps to a fixed pair
					// code; any other pair sends an empty string.
					if ((CommonUtils.SrcLan == LangType.ENG && CommonUtils.TarLan == LangType.CHN) || (CommonUtils.SrcLan == LangType.CHN && CommonUtils.TarLan == LangType.ENG))
					{
						this.TRFInvokeScript("webJson", new object[]
						{
							Globals.ThisAddIn.client.GetBilingualSen(value, "CE", 0, 8),
							this.IsMoreWeb
						});
					}
					else
					{
						if ((CommonUtils.SrcLan == LangType.RUS && CommonUtils.TarLan == LangType.CHN) || (CommonUtils.SrcLan == LangType.CHN && CommonUtils.TarLan == LangType.RUS))
						{
							this.TRFInvokeScript("webJson", new object[]
							{
								Globals.ThisAddIn.client.GetBilingualSen(value, "CR", 0, 8),
								this.IsMoreWeb
							});
						}
						else
						{
							if ((CommonUtils.SrcLan == LangType.KOR && CommonUtils.TarLan == LangType.CHN) || (CommonUtils.SrcLan == LangType.CHN && CommonUtils.TarLan == LangType.KOR))
							{
								this.TRFInvokeScript("webJson", new object[]
								{
									Globals.ThisAddIn.client.GetBilingualSen(value, "CK", 0, 8),
									this.IsMoreWeb
								});
							}
							else
							{
								if ((CommonUtils.SrcLan == LangType.JPN && CommonUtils.TarLan == LangType.CHN) || (CommonUtils.SrcLan == LangType.CHN && CommonUtils.TarLan == LangType.JPN))
								{
									this.TRFInvokeScript("webJson", new object[]
									{
										Globals.ThisAddIn.client.GetBilingualSen(value, "CJ", 0, 8),
										this.IsMoreWeb
									});
								}
								else
								{
									this.TRFInvokeScript("webJson", new object[]
									{
										string.Empty
									});
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Failures here are written to the console only, so the page section keeps its
				// previous state.
				Console.WriteLine(ex.Message);
			}
		}
		private void llabBaidu_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			this.SearchFromWeb("http://www.baidu.com/s?wd=");
		}
		private void llabGoogle_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			this.SearchFromWeb("http://google-hk.wewell.net/#newwindow=1&q=");
		}
		/// <summary>
		/// The combo text is percent-escaped and appended to the given prefix; Process.Start opens
		/// the result with the shell's default handler.
		/// </summary>
		private void SearchFromWeb(string strURL)
		{
			string text = this.cbBoxValues.Text;
			Process.Start(strURL + Uri.EscapeDataString(text));
		}
		/// <summary>
		/// A user's pick moves to the front of the history without starting a search.
		/// </summary>
		private void CbBoxValues_SelectionChangeCommitted(object sender, EventArgs e)
		{
			string text = this.cbBoxValues.Items[this.cbBoxValues.SelectedIndex].ToString();
			this.cbBoxValues.Items.RemoveAt(this.cbBoxValues.SelectedIndex);
			this.cbBoxValues.Items.Insert(0, text);
			this.cbBoxValues.SelectedIndex = 0;
		}
		/// <summary>
		/// Nothing is raised when no text was captured or no handler is attached.
		/// </summary>
		private void UseMenuItem_Click(object sender, EventArgs e)
		{
			if (!string.IsNullOrEmpty(this.StrTar) && this.insertTarFromHTML != null)
			{
				this.insertTarFromHTML(this.StrTar, (int)CommonUtils.TarLan);
			}
		}
		public string GetWebHtml()
		{
			return this.webBrowser.Document.Body.InnerHtml;
		}
		/// <summary>
		/// Replaces the whole body; a following SearchText still restores the BodyHtml snapshot
		/// first.
		/// </summary>
		public void SetWebHtml(string html)
		{
			this.webBrowser.Document.Body.InnerHtml = html;
		}
		/// <summary>
		/// The loaded page gets the HTML event handlers (once each). Only the first completed load
		/// is snapshotted. Later loads leave BodyHtml unchanged.
		/// </summary>
		private void WebBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
		{
			if (null != this.webBrowser.Document)
			{
				this.webBrowser.Document.ContextMenuShowing -= new HtmlElementEventHandler(this.Document_ContextMenuShowing);
				this.webBrowser.Document.MouseDown -= new HtmlElementEventHandler(this.Document_MouseDown);
				this.webBrowser.Document.MouseUp -= new HtmlElementEventHandler(this.Document_MouseUp);
				this.webBrowser.Document.ContextMenuShowing += new HtmlElementEventHandler(this.Document_ContextMenuShowing);
				this.webBrowser.Document.MouseDown += new HtmlElementEventHandler(this.Document_MouseDown);
				this.webBrowser.Document.MouseUp += new HtmlElementEventHandler(this.Document_MouseUp);
			}
			// The snapshot is taken only while BodyHtml is empty, so it reflects the first load,
			// before any results were written into the page.
			if (string.IsNullOrEmpty(this.BodyHtml) && null != this.webBrowser.Document)
			{
				this.BodyHtml = this.webBrowser.Document.Body.InnerHtml;
			}
		}
		/// <summary>
		/// Returns whatever the page's setScriptVar script returns; SetValuesFromHtml hands such a
		/// value to getScriptVar.
		/// </summary>
		public object GetValuesFromHtml()
		{
			return this.webBrowser.Document.InvokeScript("setScriptVar");
		}
		public void SetValuesFromHtml(object obj)
		{
			this.webBrowser.Document.InvokeScript("getScriptVar", new object[]
			{
				obj
			});
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Lays out a top row with "&lt;&lt;" at x=0, "&gt;&gt;" at 20, the history box at 34 and
		/// the search button at 151. Below it, two full-size panels overlap at y=27, with only the
		/// results browser's panel visible. A single-item context menu is shared by both panels and
		/// both browsers.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			this.ElementHostObj = new ElementHost();
			this.webPanel = new Panel();
			this.baikePanel = new Panel();
			this.baikeWebBrowser = new WebBrowser();
			this.webBrowser = new WebBrowser();
			this.contextMenuStrip = new ContextMenuStrip(this.components);
			this.useMenuItem = new ToolStripMenuItem();
			this.cbBoxValues = new ComboBox();
			this.btnFind = new Button();
			this.btnNext = new Button();
			this.btnLast = new Button();
			this.contextMenuStrip.SuspendLayout();
			base.SuspendLayout();
			this.ElementHostObj.Location = new System.Drawing.Point(0, 0);
			this.ElementHostObj.Name = "ElementHostObj";
			this.ElementHostObj.Size = new System.Drawing.Size(200, 100);
			this.ElementHostObj.TabIndex = 0;
			this.ElementHostObj.Text = "翻译参考";
			this.ElementHostObj.Child = null;
			this.webPanel.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			this.webPanel.ContextMenuStrip = this.contextMenuStrip;
			this.webPanel.Location = new System.Drawing.Point(0, 27);
			this.webPanel.MinimumSize = new System.Drawing.Size(20, 20);
			this.webPanel.Name = "webPanel";
			this.webPanel.Size = new System.Drawing.Size(170, 120);
			this.webPanel.Controls.Add(this.webBrowser);
			this.webPanel.Visible = true;
			this.baikePanel.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			this.baikePanel.ContextMenuStrip = this.contextMenuStrip;
			this.baikePanel.Location = new System.Drawing.Point(0, 27);
			this.baikePanel.MinimumSize = new System.Drawing.Size(20, 20);
			this.baikePanel.Name = "baikePanel";
			this.baikePanel.Size = new System.Drawing.Size(170, 120);
			this.baikePanel.Controls.Add(this.baikeWebBrowser);
			this.baikePanel.Visible = false;
			this.baikeWebBrowser.Dock = DockStyle.Fill;
			this.baikeWebBrowser.ContextMenuStrip = this.contextMenuStrip;
			this.baikeWebBrowser.Location = new System.Drawing.Point(0, 0);
			this.baikeWebBrowser.MinimumSize = new System.Drawing.Size(20, 20);
			this.baikeWebBrowser.Name = "baikeWebBrowser";
			this.baikeWebBrowser.Size = new System.Drawing.Size(170, 120);
			this.baikeWebBrowser.TabIndex = 0;
			this.webBrowser.Dock = DockStyle.Fill;
			this.webBrowser.ContextMenuStrip = this.contextMenuStrip;
			this.webBrowser.Location = new System.Drawing.Point(0, 0);
			this.webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
			this.webBrowser.Name = "webBrowser";
			this.webBrowser.Size = new System.Drawing.Size(170, 120);
			this.webBrowser.TabIndex = 0;
			this.webBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(this.WebBrowser_DocumentCompleted);
			this.contextMenuStrip.Items.AddRange(new ToolStripItem[]
			{
				this.useMenuItem
			});
			this.contextMenuStrip.Name = "contextMenuStrip";
			this.contextMenuStrip.Size = new System.Drawing.Size(101, 26);
			this.useMenuItem.Name = "useMenuItem";
			this.useMenuItem.Size = new System.Drawing.Size(100, 22);
			this.useMenuItem.Text = "使用";
			this.useMenuItem.Click += new EventHandler(this.UseMenuItem_Click);
			this.cbBoxValues.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.cbBoxValues.FlatStyle = FlatStyle.System;
			this.cbBoxValues.Font = new System.Drawing.Font("宋体", 9f, FontStyle.Regular, GraphicsUnit.Point, 134);
			this.cbBoxValues.FormattingEnabled = true;
			this.cbBoxValues.Location = new System.Drawing.Point(34, 2);
			this.cbBoxValues.Name = "cbBoxValues";
			this.cbBoxValues.Size = new System.Drawing.Size(117, 20);
			this.cbBoxValues.TabIndex = 1;
			this.cbBoxValues.TabStop = false;
			this.cbBoxValues.SelectionChangeCommitted += new EventHandler(this.CbBoxValues_SelectionChangeCommitted);
			this.cbBoxValues.KeyDown += new KeyEventHandler(this.CbBoxValuesKeyDown);
			this.btnFind.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			this.btnFind.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
			this.btnFind.FlatAppearance.MouseDownBackColor = Color.FromArgb(255, 225, 103);
			this.btnFind.FlatAppearance.MouseOverBackColor = Color.FromArgb(253, 230, 140);
			this.btnFind.FlatStyle = FlatStyle.Flat;
			this.btnFind.Image = Properties.Resources.search;
			this.btnFind.Location = new System.Drawing.Point(151, 2);
			this.btnFind.Name = "btnFind";
			this.btnFind.Size = new System.Drawing.Size(20, 20);
			this.btnFind.TabIndex = 2;
			this.btnFind.UseVisualStyleBackColor = true;
			this.btnFind.Click += new EventHandler(this.BtnFindClick);
			this.btnFind.MouseDown += new MouseEventHandler(this.BtnFindMouseDown);
			this.btnFind.MouseEnter += new EventHandler(this.BtnFindMouseEnter);
			this.btnFind.MouseLeave += new EventHandler(this.BtnFindMouseLeave);
			this.btnFind.MouseUp += new MouseEventHandler(this.BtnFindMouseUp);
			this.btnNext.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
			this.btnNext.FlatAppearance.MouseDownBackColor = Color.FromArgb(255, 225, 103);
			this.btnNext.FlatAppearance.MouseOverBackColor = Color.FromArgb(253, 230, 140);
			this.btnNext.FlatStyle = FlatStyle.Flat;
			this.btnNext.Location = new System.Drawing.Point(20, 2);
			this.btnNext.Name = "btnNext";
			this.btnNext.Size = new System.Drawing.Size(15, 20);
			this.btnNext.TabIndex = 3;
			this.btnNext.Text = ">>";
			this.btnNext.UseVisualStyleBackColor = true;
			this.btnNext.Click += new EventHandler(this.BtnNextClick);
			this.btnNext.MouseDown += new MouseEventHandler(this.BtnNextMouseDown);
			this.btnNext.MouseEnter += new EventHandler(this.BtnNextMouseEnter);
			this.btnNext.MouseLeave += new EventHandler(this.BtnNextMouseLeave);
			this.btnNext.MouseUp += new MouseEventHandler(this.BtnNextMouseUp);
			this.btnLast.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
			this.btnLast.FlatAppearance.MouseDownBackColor = Color.FromArgb(255, 225, 103);
			this.btnLast.FlatAppearance.MouseOverBackColor = Color.FromArgb(253, 230, 140);
			this.btnLast.FlatStyle = FlatStyle.Flat;
			this.btnLast.Location = new System.Drawing.Point(0, 2);
			this.btnLast.Name = "btnLast";
			this.btnLast.Size = new System.Drawing.Size(15, 20);
			this.btnLast.TabIndex = 4;
			this.btnLast.Text = "<<";
			this.btnLast.UseVisualStyleBackColor = true;
			this.btnLast.Click += new EventHandler(this.BtnLastClick);
			this.btnLast.MouseDown += new MouseEventHandler(this.BtnLastMouseDown);
			this.btnLast.MouseEnter += new EventHandler(this.BtnLastMouseEnter);
			this.btnLast.MouseLeave += new EventHandler(this.BtnLastMouseLeave);
			this.btnLast.MouseUp += new MouseEventHandler(this.BtnLastMouseUp);
			base.Controls.Add(this.btnLast);
			base.Controls.Add(this.btnNext);
			base.Controls.Add(this.btnFind);
			base.Controls.Add(this.cbBoxValues);
			base.Controls.Add(this.webPanel);
			base.Controls.Add(this.baikePanel);
			base.MinimumSize = new System.Drawing.Size(170, 0);
			base.Name = "TransReferForm";
			base.Size = new System.Drawing.Size(170, 150);
			this.contextMenuStrip.ResumeLayout(false);
			base.ResumeLayout(false);
		}
	}
}
