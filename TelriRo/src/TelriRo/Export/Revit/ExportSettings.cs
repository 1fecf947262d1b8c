namespace TelriRo.Export.Revit
{
    /// <summary>
    /// Export configuration for exporting via Telriro API
    /// </summary>
    public partial class ExportSettings
    {
        /// <summary>
        /// Read only through GetIncludeLinkedFiles and SetIncludeLinkedFiles, which add no checks,
        /// so any value passes straight through.
        /// </summary>
        private bool includeLinkedFiles;
        /// <summary>
        /// Stored with no check against CollapseMode; nothing in this class keeps the two
        /// consistent.
        /// </summary>
        private bool exportVegetation;
        /// <summary>
        /// Holds its default enum value until SetExportMode is called, because no constructor sets
        /// it.
        /// </summary>
        private ExportModeKind exportMode;

        /// <summary>
        /// Minimal size of object to export
        /// </summary>
        internal float MinimalSize { get; set; }

        /// <summary>
        /// Defines what will be exported
        /// </summary>
        internal ExportContentKind ExportContent { get; set; }

        /// <summary>
        /// Defines how to export textures
        /// </summary>
        internal TextureExportKind ExportTextures { get; set; }

        /// <summary>
        /// Defines how to collapse exported geometry
        /// </summary>
        internal CollapseStrategy CollapseMode { get; set; }

        /// <summary>
        /// Every element becomes a hidden box
        /// </summary>
        internal bool ConvertToDummy { get; set; }

        /// <summary>
        /// Returns the stored flag unchanged, which is false until SetIncludeLinkedFiles is called.
        /// </summary>
        internal bool GetIncludeLinkedFiles()
        {
            return includeLinkedFiles;
        }

        internal void SetIncludeLinkedFiles(bool value)
        {
            includeLinkedFiles = value;
        }

        internal bool GetExportVegetation()
        {
            return exportVegetation;
        }

        internal void SetExportVegetation(bool value)
        {
            exportVegetation = value;
        }

        /// <summary>
        /// Export level of detail
        /// </summary>
        internal DetailLevel ExportDetail { get; set; }

        /// <summary>
        /// Returns the mode most recently given to SetExportMode.
        /// </summary>
        internal ExportModeKind GetExportMode()
        {
            return exportMode;
        }

        internal void SetExportMode(ExportModeKind value)
        {
            exportMode = value;
        }
    }
}
