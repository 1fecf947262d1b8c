// The host's part and no more: what Revit does before it calls the add-in's command. It opens the
// model file named on the command line through the Revit stand-in (no argument: no document is
// open), makes the command data and calls TelriroExporter.Execute.
using System;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using TelriRo.Export.Revit;

namespace RevitHost
{
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            Application application = new Application();
            UIDocument active = null;
            if (args.Length > 0)
            {
                active = new UIDocument(application.OpenDocumentFile(args[0]));
            }
            ExternalCommandData commandData = new ExternalCommandData(new UIApplication(application, active));
            string message = string.Empty;
            Result result = new TelriroExporter().Execute(commandData, ref message, new ElementSet());
            Console.WriteLine("Result: " + result);
            return result == Result.Failed ? 1 : 0;
        }
    }
}
