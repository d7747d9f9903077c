/*
 * Provides one reusable window that acts as either the About box or the Feedback form, chosen by
 * the type passed to the constructor. Closing only hides the window, so the same instance is shown
 * again later. Each time it becomes visible, it switches its panels, title and buttons to match
 * that type. The feedback form sends its text through the add-in's service client, which is
 * created on first use if it doesn't yet exist.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace FenbeVia
{
  /// <summary>
  /// TransHelp.xaml 的交互逻辑
  /// </summary>
  public partial class TransHelp
  {
    public enum WinType { About, Feedback }
    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="winType">窗口类型：关于或反馈</param>
    public TransHelp(WinType winType)
    {
      InitializeComponent();
      // 获取窗口类型
      Type = winType;
    }
    // 窗口类型
    private WinType Type;

    /// <summary>
    /// 关闭按钮事件处理
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void close_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      Close();
    }

    /// <summary>
    /// 反馈界面“提交按钮”事件处理
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void submit_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      // The client is created here if needed, because SendSuggestions below calls it directly.
      if (Globals.ThisAddIn.client == null)
        Globals.ThisAddIn.InitKoalaService(Globals.Ribbons.ToolsRibbon.GetInstance());

      string strSuggest = textBox.Text;
      // Text of only whitespace counts as empty, and the window stays open so the user can type
      // something.
      if (string.IsNullOrEmpty(strSuggest.Trim()))
      {
        KMessageBox.Show("内容不能为空！", "提示");
        return;
      }
      if (Globals.ThisAddIn.client.SendSuggestions(strSuggest, "fenbevia"))
      {
        KMessageBox.Show("谢谢您的反馈，感谢您的支持！", "提示");
        textBox.Text = string.Empty;
      }
      // Close goes through Win_Closing, so the text box is cleared and the window is hidden
      // whether or not the send succeeded.
      Close();
    }

    /// <summary>
    /// 关闭窗体时隐藏窗体
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Win_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      // Cancelling keeps this instance alive for the next showing, and hiding it raises
      // Window_IsVisibleChanged, which then returns early.
      textBox.Text = "";
      //将事件置为可取消
      e.Cancel = true;
      //再将窗口隐藏，而不是关闭
      this.Visibility = System.Windows.Visibility.Hidden;
    }

    /// <summary>
    /// 鼠标按下事件处理，变成鼠标拖动窗口
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void MouseLeftBtnDn(object sender, MouseButtonEventArgs e)
    {
      this.DragMove();
    }

    /// <summary>
    /// 显示/隐藏 帮助界面事件处理
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Window_IsVisibleChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
    {
      if (Globals.ThisAddIn.client == null)
        Globals.ThisAddIn.InitKoalaService(Globals.Ribbons.ToolsRibbon.GetInstance());

      // The handler also runs when the window is hidden, but only showing it should rebuild the
      // content.
      if (this.Visibility != System.Windows.Visibility.Visible)
        return;

      // 如果显示反馈窗口并且窗口标题不是“反馈”，则将内容调整为反馈界面
      if (Type.Equals(WinType.Feedback))
      {
        // The title shows the feedback layout is already set, so later showings skip the switch.
        if (!(Title.Equals("反馈")))
        {
          gdBodyTickling.Visibility = System.Windows.Visibility.Visible;
          gdBodyAbout.Visibility = System.Windows.Visibility.Hidden;

          tblTickling.Visibility = System.Windows.Visibility.Visible;
          tblAbout.Visibility = System.Windows.Visibility.Hidden;

          submit.Visibility = System.Windows.Visibility.Visible;
          
          Title = "反馈";
          textBox.Focus();
        }
      }
      // 如果显示关于窗口并且窗口标题不是“关于”，则将内容调整为关于界面
      // 防止每次显示都重复追加版本号
      else
      {
        CommonUtils.KoalaVer = Globals.ThisAddIn.client.GetConfigValue("Ver", "1.0.1.0");

        if (!(Title.Equals("关于")) ||
          !(tblVersion.Text.Contains(CommonUtils.KoalaVer)))
        {
          tblVersion.Text += string.Format("（{0}）", CommonUtils.KoalaVer);

          gdBodyTickling.Visibility = System.Windows.Visibility.Hidden;
          gdBodyAbout.Visibility = System.Windows.Visibility.Visible;

          tblTickling.Visibility = System.Windows.Visibility.Hidden;
          tblAbout.Visibility = System.Windows.Visibility.Visible;

          submit.Visibility = System.Windows.Visibility.Hidden;

          Title = "关于";
          close.Content = "确  定";
        }
      }
    }
  }
}
