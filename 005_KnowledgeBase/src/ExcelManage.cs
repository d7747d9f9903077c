/*
 * Builds a visible Excel workbook whose first sheet holds a header row and receives two-column
 * rows from a DataTable. The constructor opens Excel and prepares the sheet through InitTermExcel,
 * and TermExport later appends rows below the used range. Rows are written by joining them into
 * tab-separated text, putting it on the Windows clipboard and pasting it into the sheet. DrawLine
 * reselects the whole used range and redraws its borders, so it runs after setup and again after
 * each export.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.Office.Interop.Excel;


namespace KnowledgeBase {
	class ExcelManage {
		#region 基础词典
		//创建Excel对象
		private Microsoft.Office.Interop.Excel.Application app;
		/// <summary>
		/// Sheet that InitTermExcel sets up and that TermExport and DrawLine write into.
		/// </summary>
		private Microsoft.Office.Interop.Excel.Worksheet termWorkSheet;
		public Workbook termWorkbook;
		public Worksheet worksheet;
		public ExcelManage() {
			//初始化基础词典导出excel对象
			InitTermExcel();
		}
		public void InitTermExcel() {
			// Starts a new Excel process and shows it in a normal window, so every later step is
			// visible to the user.
			app = new Microsoft.Office.Interop.Excel.Application();
			app.Visible = true;
			app.WindowState = Microsoft.Office.Interop.Excel.XlWindowState.xlNormal;
			//添加空白的Workbook
			termWorkbook = app.Workbooks.Add(Type.Missing);
			app.Width = 860;
			app.Height = 660;
			//设定第1个sheet的名字
			string[] curTitle = new string[] { "导入失败数据", "原文", "译文" };
			// Worksheets uses 1-based indexing, so this is the first sheet of the new workbook.
			termWorkSheet = termWorkbook.Worksheets[1];
			termWorkSheet.Name = curTitle[0];

			//设置标题行
			for (int i = 1; i <= curTitle.Length - 1; i++) {
				double nWidth = 25;    //单元格宽度
				// The loop starts at 1 because curTitle[0] is the sheet name, so curTitle[1] and
				// curTitle[2] become the titles of columns 1 and 2 of row 1.
				Microsoft.Office.Interop.Excel.Range rng = termWorkSheet.UsedRange.Cells[1, i];
				rng.Value = curTitle[i];
				rng.ColumnWidth = nWidth;
				rng.Font.Bold = true;//设置为粗体 
				rng.Interior.Color = Microsoft.Office.Interop.Excel.XlRgbColor.rgbYellow;//标题行为黄色
				rng.HorizontalAlignment = Microsoft.Office.Interop.Excel.Constants.xlCenter;//平行居中
			}
			//画线
			DrawLine();
			//设置自动筛选
			app.Selection.AutoFilter();
		}
		/// <summary>
		/// Does nothing until app exists. Otherwise it selects the used range and gives it outer
		/// borders and inner horizontal and vertical lines, all with the same style, colour and
		/// weight.
		/// </summary>
		private void DrawLine() {
			if (app == null) {
				return;
			}
			//画线
			termWorkSheet.UsedRange.Select();
			app.Selection.NumberFormatLocal = "0_ ";
			app.Selection.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlDiagonalDown].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlLineStyleNone;
			app.Selection.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlDiagonalUp].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlLineStyleNone;
			app.Selection.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeLeft].LineStyle = 1;
			app.Selection.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeLeft].TintAndShade = 0;
			app.Selection.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeLeft].ColorIndex = 0;

			app.Selection.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeLeft].Weight = 2;
			app.Selection.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeTop].LineStyle = 1;
			app.Selection.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeTop].TintAndShade = 0;
			app.Selection.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeTop].ColorIndex = 0;
			app.Selection.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeTop].Weight = 2;
			app.Selection.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom].LineStyle = 1;
			app.Selection.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom].TintAndShade = 0;
			app.Selection.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom].ColorIndex = 0;
			app.Selection.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom].Weight = 2;
			app.Selection.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeRight].LineStyle = 1;
			app.Selection.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeRight].TintAndShade = 0;
			app.Selection.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeRight].ColorIndex = 0;
			app.Selection.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeRight].Weight = 2;
			app.Selection.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlInsideHorizontal].LineStyle = 1;
			app.Selection.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlInsideHorizontal].TintAndShade = 0;
			app.Selection.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlInsideHorizontal].ColorIndex = 0;
			app.Selection.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlInsideHorizontal].Weight = 2;
			app.Selection.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlInsideVertical].LineStyle = 1;
			app.Selection.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlInsideVertical].TintAndShade = 0;
			app.Selection.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlInsideVertical].ColorIndex = 0;
			app.Selection.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlInsideVertical].Weight = 2;
		}
		//数据导出
		public void TermExport(DataTable dt) {
			string strData = string.Empty;
			// Starts at 1 to count the header row, so after n data rows it equals n + 1.
			int iLine = 1;

			List<TermInfo> list = new List<TermInfo>();
			TermInfo termInfo;
			string strLine;
			foreach (DataRow dr in dt.Rows) {
				termInfo = new TermInfo();
				termInfo.srcText = dr[0].ToString();
				termInfo.tarText = dr[1].ToString();
				list.Add(termInfo);
				iLine++;
				// Tab separates the two cells and the newline ends the row, so the pasted text
				// fills columns 1 and 2.
				strLine = string.Format("{0}\t{1}\n", termInfo.srcText, termInfo.tarText);
				if (!string.IsNullOrEmpty(strData) && strData.LastIndexOf('\n') >= 0) {
					// Every line ends with a newline, so the insert point is the end of the string
					// and each row is appended. For example, "a\tb\n" followed by "c\td\n" becomes
					// "a\tb\nc\td\n".
					strData = strData.Insert(strData.LastIndexOf('\n') + 1, strLine);
				} else {
					strData = strLine;
				}
			}
			// Runs once after the loop, only when iLine is a multiple of 1000. For example, 999
			// rows give 1000, so the text is pasted here and cleared, and the block below skips.
			if (iLine % 1000 == 0) {
				// The target is the first cell below the used range, so new rows go after the
				// existing ones.
				Microsoft.Office.Interop.Excel.Range rng = termWorkSheet.UsedRange.Cells[termWorkSheet.UsedRange.Rows.Count + 1, 1];
				rng.Select();
				// The current clipboard is kept so it can be put back after the paste, but only
				// when it held text.
				System.Windows.IDataObject oldClip = System.Windows.Clipboard.GetDataObject();
				System.Windows.Clipboard.SetDataObject(strData);
				termWorkSheet.Paste(Type.Missing, Type.Missing);
				if (oldClip.GetDataPresent(System.Windows.DataFormats.Text)) {
					System.Windows.Clipboard.SetDataObject(oldClip);
				}
				strData = string.Empty;
			}
			if (!string.IsNullOrEmpty(strData)) {
				Microsoft.Office.Interop.Excel.Range rng = termWorkSheet.UsedRange.Cells[termWorkSheet.UsedRange.Rows.Count + 1, 1];
				rng.Select();
				System.Windows.IDataObject oldClip = System.Windows.Clipboard.GetDataObject();
				// A clipboard with no text is cleared before the export text replaces it.
				if (!System.Windows.Clipboard.ContainsText()) {
					System.Windows.Clipboard.Clear();
				}
				System.Windows.Clipboard.SetDataObject(strData);
				termWorkSheet.Paste(Type.Missing, Type.Missing);
				if (oldClip.GetDataPresent(System.Windows.DataFormats.Text)) {
					System.Windows.Clipboard.SetDataObject(oldClip);
				}
				strData = string.Empty;
			}
			// Borders are redrawn so they also cover the newly pasted rows.
			DrawLine();   //最后一次写入的划线
		}
		#endregion

	}
}
