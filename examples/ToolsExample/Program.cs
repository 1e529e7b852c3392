/*
 * Uses part 1 as a calling program would: About-box information of this program, a number from the
 * command line to big-endian bytes and back, a bindable value set twice, and the UAC state.
 * Usage: mono ToolsExample.exe <number>
 */
using System;
using System.Reflection;
using SylaRen.Tools;
using SylaRen.WFWCommon.Tools;
using SylaRen.WFWCommon.Tools.Generics;
using BitConverter = SylaRen.WFWCommon.Tools.BitConverter;

[assembly: AssemblyTitle("Tools example")]
[assembly: AssemblyCopyright("Copyright (c) SylaRen")]
[assembly: AssemblyDefaultAlias("TOOLS")]
[assembly: AssemblyVersion("1.2.3.4")]

namespace ToolsExample
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int number;
            if (args.Length != 1 || !int.TryParse(args[0], out number))
            {
                Console.Error.WriteLine("Usage: ToolsExample.exe <number>");
                return 2;
            }

            Console.WriteLine("Title: " + AssemblyInfo.AssemblyTitle);
            Console.WriteLine("Version: " + AssemblyInfo.AssemblyVersion);
            Console.WriteLine("Copyright: " + AssemblyInfo.AssemblyCopyright);
            Console.WriteLine("Default alias: " + AssemblyInfo.AssemblyDefaultAlias);

            byte[] bytes = BitConverter.GetBytes(number);
            Console.WriteLine("Big-endian bytes: " + System.BitConverter.ToString(bytes));
            Console.WriteLine("Read back: " + BitConverter.ToInt32BigEndian(bytes));

            var property = new BindingProperty<int>(null);
            property.PropertyChanged += (sender, e) =>
                Console.WriteLine("PropertyChanged: " + e.PropertyName + " = " + property + " (previous " + property.PreviousValue + ")");
            property.Value = number;
            property.Value = number + 1;

            Console.WriteLine("UAC enabled: " + UserAccountControl.IsEnabled());
            return 0;
        }
    }
}
