using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyTitle("FenbeVia")]
[assembly: AssemblyProduct("FenbeVia")]
// log4net reads its configuration from the add-in's FenbeVia.dll.config (app.config).
[assembly: log4net.Config.XmlConfigurator(Watch = true)]
// The tests reach Globals and ThisAddIn.Application, which Visual Studio declares internal.
[assembly: InternalsVisibleTo("FenbeVia.Tests")]
