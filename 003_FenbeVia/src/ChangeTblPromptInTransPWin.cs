/*
 * Declares a delegate type that takes no arguments and returns nothing.
 */
using System.Windows;
using System.Windows.Controls;

using System.Security.Cryptography;
using System.ServiceProcess;

using GifImageLib;

namespace FenbeVia
{
    public delegate void ChangeTblPromptInTransPWin();
}
