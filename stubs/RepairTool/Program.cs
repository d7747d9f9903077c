// Stand-in for RepairTool.exe, the product's repair tool, which this repository doesn't hold.
// The tray starts it from the add-in's folder (menu item "更新&修复") and brings its window
// forward by the title "修复工具"; the ribbon starts it from AppDirectory when the add-in can't
// reach the service.
using System;

namespace RepairTool
{
    static class Program
    {
        static void Main()
        {
            Console.Title = "修复工具";
            Console.WriteLine("RepairTool: stand-in for the product's repair tool (修复工具).");
            Console.WriteLine("Press Enter to exit.");
            Console.ReadLine();
        }
    }
}
