namespace TelriRo.Export.Revit
{
    /// <summary>
    /// The option kinds of the export. The dialog casts its combo indices straight into them, so
    /// the first values follow the order of the combo items.
    /// </summary>
    public partial class ExportSettings
    {
        internal enum ExportContentKind
        {
            Visible,
            Selection
        }

        internal enum TextureExportKind
        {
            None,
            /// <summary>Copied into a "textures" folder beside the scene file.</summary>
            Folder,
            /// <summary>Staged in a "tmp" folder, embedded in the file, then deleted.</summary>
            Embedded
        }

        /// <summary>
        /// The context and the scene exporter name the same modes differently: by category is the
        /// collapse by filter (custom data is the category index), by family is the collapse by
        /// node (custom data is the type index inside each family node), and Application, forced
        /// when converting to dummies, collapses everything.
        /// </summary>
        internal enum CollapseStrategy
        {
            ByCategory,
            ByFamily,
            CollapseByMaterial,
            Application,
            CollapseByFilter = ByCategory,
            CollapseByNode = ByFamily,
            CollapseAll = Application
        }

        internal enum DetailLevel
        {
            Coarse,
            Detail
        }

        internal enum ExportModeKind
        {
            Shared,
            ProjectBasePoint
        }
    }
}
