using System;
using System.Runtime.InteropServices;

namespace FenbeVia
{
  /// <summary>
  /// Release a CreateToolhelp32Snapshot handle with CloseHandle. Process32First and Process32Next
  /// return nonzero while they fill an entry, and zero once the snapshot is exhausted.
  /// </summary>
  public class Kernel32
  {
    // CreateToolhelp32Snapshot: 快照包含系统中的所有进程
    public const uint TH32CS_SNAPPROCESS = 0x00000002;
    /// <summary>
    /// 获取当前系统的快照
    /// </summary>
    /// <param name="flags"></param>
    /// <param name="processid"></param>
    /// <returns>创建的快照句柄</returns>
    [DllImport("KERNEL32.DLL ")]
    public static extern IntPtr CreateToolhelp32Snapshot(uint flags, uint processid);
    /// <summary>
    /// 关闭快照
    /// </summary>
    /// <param name="handle">经过CreateToolhelp32Snapshot得到的快照句柄</param>
    /// <returns></returns>
    [DllImport("KERNEL32.DLL ")]
    public static extern int CloseHandle(IntPtr handle);
    /// <summary>
    /// 获取快照中第一个进程
    /// </summary>
    /// <param name="handle"></param>
    /// <param name="pe"></param>
    /// <returns></returns>
    [DllImport("KERNEL32.DLL ")]
    public static extern int Process32First(IntPtr handle, ref ProcessEntry32 pe);

    [DllImport("KERNEL32.DLL ")]
    public static extern int Process32Next(IntPtr handle, ref ProcessEntry32 pe);
    /// <summary>
    /// 结构体
    /// </summary>
    public struct ProcessEntry32
    {
      /// <summary>
      /// Set this to Marshal.SizeOf(typeof(ProcessEntry32)) before calling Process32First, or the
      /// call fails.
      /// </summary>
      public uint dwSize;                 //结构体的大小,包含结尾符
      public uint cntUsage;               //进程的引用数量
      public uint th32ProcessID;         // 进程ID
      public IntPtr th32DefaultHeapID;
      public uint th32ModuleID;
      public uint cntThreads;             //进程开启的线程数量
      public uint th32ParentProcessID; //父进程ID
      public int pcPriClassBase;
      public uint dwFlags;
      /// <summary>
      /// Field order and types must match the native layout. szExeFile is a fixed 260-character
      /// inline buffer, not a pointer.
      /// </summary>
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
      public string szExeFile;    //进程名称，不含路径
    }
  }
}
