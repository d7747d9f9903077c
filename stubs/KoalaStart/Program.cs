// Stand-in for KoalaStart.exe, the product's "考拉翻译" start program, which this repository
// doesn't hold. The tray starts it from the add-in's folder (left click on the icon, menu item
// "考拉翻译") and, while it runs, brings its window forward by the title "KoalaStart".
using System;

namespace KoalaStart
{
    static class Program
    {
        static void Main()
        {
            Console.Title = "KoalaStart";
            Console.WriteLine("KoalaStart: stand-in for the product's start program (考拉翻译).");
            Console.WriteLine("Press Enter to exit.");
            Console.ReadLine();
        }
    }
}
