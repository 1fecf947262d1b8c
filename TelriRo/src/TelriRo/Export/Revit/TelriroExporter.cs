/*
 * Exports the active Revit 3D view to a scene file as a Revit external command. Execute checks
 * that a 3D view is active, warns if the document was never saved, and then shows an export
 * settings dialog that is given this object. Execute stores the document and the dialog in fields,
 * so it must run before StartExport. StartExport prepares a texture folder, walks the view with
 * Revit's CustomExporter into a SceneExporter, writes the scene, and removes the temporary folder
 * used for embedded textures. Progress goes to the dialog, rising from 10 to 100.
 */
using System;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.IO;

using DalnoRo.Framework.Mootools;
using DalnoRo.Framework;
using System.Windows.Forms;
using System.Diagnostics;
using System.Reflection;
using Naming;
using SceneGeneration;

namespace TelriRo.Export.Revit
{
    /// <summary>
    /// StartExport and GetSceneName rely on the document that Execute stores, and StartExport also
    /// relies on the dialog it stores.
    /// </summary>
    public interface ITelriRoExporter
    {
        ExportResult StartExport(string path, ExportSettings exportData);
        string GetSceneName();
        string GetVersion();
    }


    /// <summary>
    /// NothingDone covers an empty path, a failed or skipped view walk, and a scene builder with
    /// nothing in it. ErrorReturned means the export failed or threw.
    /// </summary>
    public enum ExportResult
    { 
        AllDone,
        NothingDone,
        ErrorReturned
    }

    /// <summary>
    /// Manual transaction mode means Revit opens no transaction itself, so StartExport opens and
    /// commits its own.
    /// </summary>
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class TelriroExporter : IExternalCommand, ITelriRoExporter
    {


       
        /// <summary>
        /// Set by Execute. m_doc is only assigned after the 3D-view check passes.
        /// </summary>
        private Autodesk.Revit.ApplicationServices.Application m_application;
        private Document m_doc;
        private UIDocument m_uidoc;
        private ExportSettingsDialog m_exportDialog;
        


        /// <summary>
        /// Runs once, before the type is first used. Each framework library is initialized here and
        /// shut down on process exit, in reverse order.
        /// </summary>
        static TelriroExporter()
        {
            DalnoRo.Framework.Library.Initialize();
            DalnoRo.Framework.Mootools.Library.Initialize();
            AppDomain.CurrentDomain.ProcessExit += TelriroExporter_ApplicationExit;
        }

        /// <summary>
        /// The handler removes itself first, then shuts the libraries down in the reverse order of
        /// their initialization.
        /// </summary>
        static void TelriroExporter_ApplicationExit(object sender, EventArgs e)
        {
            AppDomain.CurrentDomain.ProcessExit -= TelriroExporter_ApplicationExit;
            DalnoRo.Framework.Mootools.Library.Shutdown();
            DalnoRo.Framework.Library.Shutdown();
        }
        



        public Result Execute(ExternalCommandData commandData,
          ref string message, ElementSet elements)
        {
            m_application = commandData.Application.Application;
            m_uidoc = commandData.Application.ActiveUIDocument;

            // When no 3D view is active, a missing document gets its own message, separate from
            // the message for a view that is not 3D.
            if (!MaterialLibraryExport.MaterialLibraryHelper.IsActiveViewThreeD(commandData.Application, null))
            {
                if (m_uidoc == null)
                {
                    MessageBox.Show(ExportSettingsDialog.Localize("DLG_OPEN_DOCUMENT"), ExportSettingsDialog.Localize("DLG_OPEN_DOCUMENT_TITLE"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return Result.Cancelled;
                }

                MessageBox.Show(ExportSettingsDialog.Localize("DLG_OPEN_3DVIEW"), ExportSettingsDialog.Localize("DLG_OPEN_3DVIEW_TITLE"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return Result.Cancelled;
            }

            m_doc = commandData.Application.ActiveUIDocument.Document;

            // Only a warning for a document never saved: GetSceneName falls back to "scene", so the
            // command continues and still shows the dialog.
            if (String.IsNullOrEmpty(m_doc.PathName))
            {
                MessageBox.Show(ExportSettingsDialog.Localize("DLG_SAVE_DOCUMENT"), ExportSettingsDialog.Localize("DLG_SAVE_DOCUMENT_TITLE"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }

            // The Process object is disposed as soon as the main window handle has been read.
            IntPtr hWnd;
            using (Process p = Process.GetCurrentProcess())
            {
                hWnd = p.MainWindowHandle;
            }
                    
            // Control.FromHandle returns null for a handle that no Windows Forms control owns, and
            // ShowDialog then receives null as its owner.
            IWin32Window win = Control.FromHandle(hWnd);
                    

            m_exportDialog = new ExportSettingsDialog(this);
           
            
            // Only an OK result counts as success. Cancelling or closing the dialog returns
            // Cancelled.
            if (m_exportDialog.ShowDialog(win) != DialogResult.OK)
            {
                //export canceled by user
                return Result.Cancelled;
            }

            return Result.Succeeded;
        }

       

        public string GetSceneName()
        {
            
            string sceneName; 
            if (MaterialLibraryExport.MaterialLibraryHelper.TryGetFileNameWithoutExtension(m_doc.PathName, out sceneName))
                return sceneName;

            return "scene";
        }

        public string GetVersion()
        {
            Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
            FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(assembly.Location);
            string info = fileVersionInfo.FileVersion;
            return "v" + info;
            
        }




        /// <summary>
        /// Recomputed by every StartExport call as a subfolder next to the output file.
        /// </summary>
        internal string TextureFolder = "";

        public ExportResult StartExport(string destPath, ExportSettings exportData)
        {
            // Only an exact empty string stops here.
            if (destPath == string.Empty)
            {
                return ExportResult.NothingDone;
            }

            // One transaction spans the whole export and is committed whatever the outcome,
            // including after an exception caught below.
            Autodesk.Revit.DB.Transaction transaction = new Autodesk.Revit.DB.Transaction(m_doc);

            transaction.Start("Export");

            ExportResult result = ExportResult.NothingDone;

            try
            {   
                m_exportDialog.UpdateProgress(10);
  
                string path = destPath;
                string dir = Path.GetDirectoryName(path);

                string addDir = "textures";
                if (exportData.ExportTextures == ExportSettings.TextureExportKind.Embedded)
                {
                    addDir = "tmp";
                }

                // For example, "D:\out\model.x" gives "D:\out\textures", or "D:\out\tmp" when
                // textures are embedded.
                TextureFolder = dir + @"\" + addDir;

                // With texture export set to None, no folder is created and the library paths and
                // texture map are not loaded.
                if (exportData.ExportTextures != ExportSettings.TextureExportKind.None)
                {
                    Directory.CreateDirectory(TextureFolder);
                    MaterialLibraryExport.MaterialLibraryHelper.LoadLibraryPaths(dir);
                    MaterialLibraryExport.MaterialLibraryHelper.InitializeTextureMap();
                }

                m_exportDialog.UpdateProgress(20);

                SceneExporter sceneExporter = new SceneExporter(path);
                   


                // If the active view is not a 3D view, no walk happens, walked stays false and the
                // result stays NothingDone.
                View3D view = m_doc.ActiveView as View3D;

                bool walked = false;
                    
                if (view != null)
                { 
                    walked = ExportScene( sceneExporter,
                    sceneExporter.GetSceneBuilder(),
                    m_doc,
                    view,
                    exportData
                    );
                }

                   
                m_exportDialog.UpdateProgress(90);

                if (walked)
                {
                    if (sceneExporter.Export(exportData.ExportTextures == ExportSettings.TextureExportKind.Embedded,
                                        exportData.CollapseMode,
                                        exportData.GetExportVegetation(),
                                        exportData.ConvertToDummy))
                    {
                        result = ExportResult.AllDone;
                    }
                    else if (sceneExporter.GetSceneBuilder() == null || !sceneExporter.GetSceneBuilder().IsEmpty())
                    {
                        result = ExportResult.ErrorReturned;
                    }
                    else
                    {
                        result = ExportResult.NothingDone;
                    }
                }

                m_exportDialog.UpdateProgress(95);

                // Embedded textures were staged in the tmp folder. Each file is set to Normal
                // first, because Directory.Delete fails on read-only files.
                if (exportData.ExportTextures == ExportSettings.TextureExportKind.Embedded && Directory.Exists(TextureFolder))
                {
                    string[] files = Directory.GetFiles(TextureFolder);
                    for (int i = 0; i < files.Length; i++)
                    {
                        string filePath = files[i];
                        FileInfo info = new FileInfo(filePath);
                        info.Attributes = FileAttributes.Normal;
                    }

                    Directory.Delete(TextureFolder, true);
                }
                    
                sceneExporter.CollectGarbage();
                sceneExporter = null;
                m_exportDialog.UpdateProgress(100);
            }
            catch(Exception ex) {
                // Any failure, including one in the texture cleanup, is traced and turned into
                // ErrorReturned instead of being thrown.
                DalnoRo.Framework.Diag.Trace(ex);
                result = ExportResult.ErrorReturned;
            }

            transaction.Commit();

            return result;
        }


        /// <summary>
        /// Returns false when the Revit walk throws, which leaves StartExport's result as
        /// NothingDone. The context receives this exporter through m_ExporterRef.
        /// </summary>
        internal bool ExportScene(SceneExporter sceneExporter, SceneBuilder sceneBuilder, Document doc, View3D view, ExportSettings exportData)
        {
            SceneExport.SceneExportContext context = new SceneExport.SceneExportContext(m_application, sceneExporter, m_uidoc, sceneBuilder, doc, exportData);

            CustomExporter customExporter = new CustomExporter(doc, context);

            // Unsubscribed in finally, so the context stops referring to this exporter even when
            // the walk throws.
            context.ProgressReported += OnExportProgress;

            try
            {
                context.m_ExporterRef = this;

                // Face callbacks are skipped, and errors on single elements do not stop the walk
                // of the view.
                customExporter.IncludeFaces = false;
                customExporter.ShouldStopOnError = false;
                customExporter.Export(view);
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                context.ProgressReported -= OnExportProgress;
            }

            return true;
        }

        private void OnExportProgress(float f)
        {
            // Maps the walk fraction from 0 to 1 onto 30 to 80 percent. For example, f = 0.5 gives
            // 30 + 25 = 55.
            m_exportDialog.UpdateProgress(30 + (int)(50f * f));
        }
    }
}
