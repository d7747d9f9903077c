using System.Windows;
using System.Windows.Controls.Primitives;
using Koala.AutoTrans;
using Microsoft.Office.Core;
using System.ServiceModel;
using System.ComponentModel;

namespace FenbeVia
{
  /// <summary>
  /// 文档统计信息
  /// </summary>
  public class DocStatistics : System.ComponentModel.INotifyPropertyChanged
  {
    // 声明一个事件用于属性变更时通知界面绑定
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// 页数
    /// </summary>
    private int _Pages;
    /// <summary>
    /// Every setter here raises PropertyChanged even when the value is unchanged, so bound views
    /// refresh on each assignment.
    /// </summary>
    public int Pages
    {
      get
      {
        return _Pages;
      }
      set
      {
        _Pages = value;
        // 如果有绑定控件，则通知属性变化
        if (PropertyChanged != null)
          PropertyChanged(this, new PropertyChangedEventArgs("Pages"));
      }
    }
    /// <summary>
    /// 总字数
    /// </summary>
    private int _Words;
    public int Words
    {
      get
      {
        return _Words;
      }
      set
      {
        _Words = value;
        // 如果有绑定控件，则通知属性变化
        if (PropertyChanged != null)
          PropertyChanged(this, new PropertyChangedEventArgs("Words"));
      }
    }
    /// <summary>
    /// 中文及日韩语字符数
    /// </summary>
    private int _FarEastWords;
    public int FarEastWords
    {
      get
      {
        return _FarEastWords;
      }
      set
      {
        // Set Words before FarEastWords, because this derives UnFarEastWords from the current
        // Words. For example, 500 words with 320 far-east gives 180. The derived value goes
        // through its property, which announces it too.
        _FarEastWords = value;
        // 计算非中文及日韩语字符数，统计英文、数字、标点和特殊字符总数
        UnFarEastWords = _Words - _FarEastWords;
        // 如果有绑定控件，则通知属性变化
        if (PropertyChanged != null)
          PropertyChanged(this, new PropertyChangedEventArgs("FarEastWords"));
      }
    }
    /// <summary>
    /// 非中文及日韩语字符数
    /// </summary>
    private int _UnFarEastWords;
    public int UnFarEastWords
    {
      get
      {
        return _UnFarEastWords;
      }
      set
      {
        _UnFarEastWords = value;
        // 如果有绑定控件，则通知属性变化
        if (PropertyChanged != null)
          PropertyChanged(this, new PropertyChangedEventArgs("UnFarEastWords"));
      }
    }

    /// <summary>
    /// 总字数
    /// </summary>
    private int _TotalTransWords;
    public int TotalTransWords
    {
      get
      {
        return _TotalTransWords;
      }
      set
      {
        // This does not recompute UnTransWords or TransProgress, so assign it before TransWords.
        _TotalTransWords = value;
        // 如果有绑定控件，则通知属性变化
        if (PropertyChanged != null)
          PropertyChanged(this, new PropertyChangedEventArgs("TotalTransWords"));
      }
    }

    /// <summary>
    /// 已译字数
    /// </summary>
    private int _TransWords;
    public int TransWords
    {
      get
      {
        return _TransWords;
      }
      set
      {
        _TransWords = value;
        // Both derived values go through their properties, which announce them too. For
        // example, 30 of 120 translated gives UnTransWords 90 and progress "025%", zero-padded to
        // three digits; with no words on the page the progress is "000%".
        UnTransWords = _TotalTransWords - _TransWords;
        // 计算本页翻译进度内容
        TransProgress = string.Format("{0:000}%", _TotalTransWords == 0 ? 0 : (float)_TransWords / _TotalTransWords * 100);
        // 如果有绑定控件，则通知属性变化
        if (PropertyChanged != null)
          PropertyChanged(this, new PropertyChangedEventArgs("TransWords"));
      }
    }

    /// <summary>
    /// 未译字数
    /// </summary>
    private int _UnTransWords;
    public int UnTransWords
    {
      get
      {
        return _UnTransWords;
      }
      set
      {
        _UnTransWords = value;
        // 如果有绑定控件，则通知属性变化
        if (PropertyChanged != null)
          PropertyChanged(this, new PropertyChangedEventArgs("UnTransWords"));
      }
    }

    /// <summary>
    /// 翻译进度%
    /// </summary>
    private string _TransProgress = "";
    public string TransProgress
    {
      get
      {
        return _TransProgress;
      }
      set
      {
        _TransProgress = value;
        // 如果有绑定控件，则通知属性变化
        if (PropertyChanged != null)
          PropertyChanged(this, new PropertyChangedEventArgs("TransProgress"));
      }
    }
  }
}
