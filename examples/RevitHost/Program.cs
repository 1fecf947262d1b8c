// The host's part and no more: what Revit does before it calls the add-in's command. It opens the
// model file named on the command line through the Revit stand-in (no argument: no document is
// open), reads the add-in manifest beside it, creates the command class the manifest names and
// calls its Execute.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace RevitHost
{
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            XElement addIn = Directory.GetFiles(folder, "*.addin")
                .SelectMany(manifest => XDocument.Load(manifest).Root.Elements("AddIn"))
                .First(element => (string)element.Attribute("Type") == "Command");
            Assembly assembly = Assembly.LoadFrom(Path.Combine(folder, (string)addIn.Element("Assembly")));
            IExternalCommand command = (IExternalCommand)Activator.CreateInstance(assembly.GetType((string)addIn.Element("FullClassName"), true));

            Application application = new Application();
            UIDocument active = null;
            if (args.Length > 0)
            {
                active = new UIDocument(application.OpenDocumentFile(args[0]));
            }
            ExternalCommandData commandData = new ExternalCommandData(new UIApplication(application, active));
            string message = string.Empty;
            Result result = command.Execute(commandData, ref message, new ElementSet());
            Console.WriteLine("Result: " + result);
            return result == Result.Failed ? 1 : 0;
        }
    }
}
