/*
 * Exports material data from a Revit model: it filters which elements get exported, converts Revit
 * transforms to matrices, and finds each material's texture image and tiling scale, copying the
 * image into the project folder. All state lives in static fields shared by every call.
 * LoadLibraryPaths and InitializeTextureMap must run before GetTexturePathAndScale, because
 * texture lookup reads the library search roots and the name-to-file map they fill.
 * PopulateExcludedCategories must run before ShouldSkipElement, or no category is excluded.
 * Texture discovery walks asset properties recursively through FindTextureAsset and
 * GetTextureFilename, and ResolveAssetPath turns the relative path it finds into a real file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.Revit.DB;
using Autodesk.Revit.Utility;
using DalnoRo.Framework.MathLib;
using Microsoft.Win32;
using TelriRo.Export.Revit;

namespace MaterialLibraryExport
{
	/// <summary>
	/// Every member is static, so all callers share the search paths, texture map, scale tables and
	/// excluded categories held in the fields below.
	/// </summary>
	internal class MaterialLibraryHelper
	{
		/// <summary>
		/// Folders that ResolveAssetPath searches, in insertion order. LoadLibraryPaths replaces
		/// the whole list each time it runs.
		/// </summary>
		private static ICollection<string> _libraryPaths = new List<string>();

		/// <summary>
		/// Maps a material key (a version GUID, library id, UI name or key derived from a thumbnail
		/// file name) to an image path relative to a library root. InitializeTextureMap fills it.
		/// </summary>
		private static Dictionary<string, string> _textureMap = new Dictionary<string, string>();

		/// <summary>
		/// Optional per-key U tiling factors, keyed like the thumbnail-derived keys of _textureMap.
		/// A key that is absent leaves the U scale unchanged.
		/// </summary>
		private static Dictionary<string, float> _textureScalesU = new Dictionary<string, float>();

		/// <summary>
		/// Optional per-key V tiling factors, read the same way as _textureScalesU.
		/// </summary>
		private static Dictionary<string, float> _textureScalesV = new Dictionary<string, float>();

		/// <summary>
		/// Integer category ids that ShouldSkipElement always rejects. The set is empty until
		/// PopulateExcludedCategories runs.
		/// </summary>
		private static HashSet<int> _doneCategories = new HashSet<int>();

		/// <summary>
		/// Returns true only when there is an active UI document with a document whose active view
		/// is a 3D view. A null application, UI document, document or view gives false.
		/// </summary>
		internal static bool IsActiveViewThreeD(Autodesk.Revit.UI.UIApplication uiapp, CategorySet categories)
		{
			// The null-conditional short-circuits so that uiapp.ActiveUIDocument is never
			// dereferenced on a null uiapp.
			if (((uiapp != null) ? uiapp.ActiveUIDocument : null) != null && uiapp.ActiveUIDocument.Document != null)
			{
				Autodesk.Revit.DB.View view = uiapp.ActiveUIDocument.Document.ActiveView;
				return view != null && view.ViewType == ViewType.ThreeD;
			}
			return false;
		}

		/// <summary>
		/// Rebuilds the excluded-category set from a fixed list of integer category ids.
		/// ShouldSkipElement compares these ids with each element's category id.
		/// </summary>
		internal static void PopulateExcludedCategories(Autodesk.Revit.DB.View view)
		{
			// The set is cleared first, so repeated calls leave the same contents and do not build
			// up duplicates.
			_doneCategories.Clear();
			_doneCategories.Add(-2008000);
			_doneCategories.Add(-2001000);
			_doneCategories.Add(-2005001);
			_doneCategories.Add(-2001040);
			_doneCategories.Add(-2005003);
			_doneCategories.Add(-2001060);
			_doneCategories.Add(-2001100);
			_doneCategories.Add(-2001160);
			_doneCategories.Add(-2008122);
			_doneCategories.Add(-2008150);
			_doneCategories.Add(-2008130);
			_doneCategories.Add(-2008055);
			_doneCategories.Add(-2008049);
			_doneCategories.Add(-2008037);
			_doneCategories.Add(-2008020);
			_doneCategories.Add(-2008107);
			_doneCategories.Add(-2008050);
			_doneCategories.Add(-2008039);
			_doneCategories.Add(-2008126);
			_doneCategories.Add(-2008161);
			_doneCategories.Add(-2008044);
			_doneCategories.Add(-2008043);
			_doneCategories.Add(-2008101);
			_doneCategories.Add(-2008013);
			_doneCategories.Add(-2008016);
			_doneCategories.Add(-2008010);
			_doneCategories.Add(-2008123);
			_doneCategories.Add(-2008124);
			_doneCategories.Add(-2008160);
			_doneCategories.Add(-2008015);
			_doneCategories.Add(-2008128);
			_doneCategories.Add(-2008149);
			_doneCategories.Add(-2008132);
		}

		/// <summary>
		/// Decides whether an element is left out of the export. A null element, a phase filter
		/// that hides the element, an excluded category, disabled vegetation, or a bounding box
		/// smaller than the minimum each skip at once. Hidden visibility alone still lets the
		/// category checks run, and it becomes the answer when the element has no bounding box or
		/// passes the size test.
		/// </summary>
		internal static bool ShouldSkipElement(Autodesk.Revit.DB.Document doc, Element element, Autodesk.Revit.DB.View view, ExportSettings settings)
		{
			if (element == null)
			{
				return true;
			}
			bool result = false;
			// Visibility is checked only when ExportContent is Visible and a view is given. Otherwise
			// hidden elements and hidden categories are still exported.
			if (settings.ExportContent == ExportSettings.ExportContentKind.Visible && view != null)
			{
				// The element starts as skipped if it is hidden in the view directly. The loop
				// then climbs the category's parent chain and stops at the first category that
				// hides it.
				result = element.IsHidden(view);
				Category category = element.Category;
				while (category != null && !result)
				{
					// Only categories that allow visibility control in this view are consulted.
					// Others are passed over, and the loop moves on to the parent.
					if (category.get_AllowsVisibilityControl(view))
					{
						result = !category.get_Visible(view);
					}
					category = category.Parent;
				}
			}
			// The phase test runs only for elements that are not yet hidden and that carry phases.
			// It compares the element's status in the view's phase with the view's phase filter.
			if (!result && element.HasPhases() && view != null)
			{
				ElementId viewPhase = view.get_Parameter(BuiltInParameter.VIEW_PHASE).AsElementId();
				ElementId structurePhase = view.get_Parameter(BuiltInParameter.VIEW_PHASE_FILTER).AsElementId();
				// When the filter id does not name a PhaseFilter, the cast gives null and the
				// phase test never skips.
				PhaseFilter viewPhaseFilter = doc.GetElement(structurePhase) as PhaseFilter;
				// A failure in GetPhaseStatus is swallowed, so the element is kept and the
				// remaining checks continue.
				try
				{
					ElementOnPhaseStatus status = element.GetPhaseStatus(viewPhase);
					if (viewPhaseFilter != null && viewPhaseFilter.GetPhaseStatusPresentation(status) == PhaseStatusPresentation.DontShow)
					{
						return true;
					}
				}
				catch (Exception)
				{
				}
			}
			// These category checks run even when result is already true, so an excluded category
			// returns true without looking at the bounding box.
			if (element.Category != null)
			{
				if (_doneCategories != null && _doneCategories.Contains(element.Category.Id.IntegerValue))
				{
					return true;
				}
				// Planting elements are dropped only when the settings turn vegetation export off.
				if (!settings.GetExportVegetation() && element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Planting)
				{
					return true;
				}
			}
			// Elements without a bounding box skip the size check, and only visibility decides.
			BoundingBoxXYZ boundingBox = element.get_BoundingBox(null);
			if (boundingBox == null)
			{
				return result;
			}
			// The size is the length of the box diagonal, in the document's internal length units.
			double size = (boundingBox.Max - boundingBox.Min).GetLength();
			// MinimalSize is multiplied by 3.28 before the comparison. For example, MinimalSize
			// 0.5 gives a threshold of 1.64, so a box whose diagonal is 1.2 is skipped.
			if (size < settings.MinimalSize * 3.28)
			{
				return true;
			}
			return result;
		}

		/// <summary>
		/// Builds a float 4x4 matrix whose first three columns are the transform's basis vectors,
		/// each with w = 0, and whose fourth column is the origin with w = 1. The doubles are
		/// narrowed to float.
		/// </summary>
		internal static Matrix TransformToMatrix(Transform t)
		{
			Matrix result = default(Matrix);
			result.SetColumn(0, new Vector4((float)t.BasisX.X, (float)t.BasisX.Y, (float)t.BasisX.Z, 0f));
			result.SetColumn(1, new Vector4((float)t.BasisY.X, (float)t.BasisY.Y, (float)t.BasisY.Z, 0f));
			result.SetColumn(2, new Vector4((float)t.BasisZ.X, (float)t.BasisZ.Y, (float)t.BasisZ.Z, 0f));
			// The w of 1 on the origin column keeps the translation when the matrix multiplies
			// points.
			result.SetColumn(3, new Vector4((float)t.Origin.X, (float)t.Origin.Y, (float)t.Origin.Z, 1f));
			return result;
		}

		/// <summary>
		/// Rebuilds the ordered list of folders that texture paths are resolved against. The given
		/// library name comes first, then asset-library folders from the registry, then
		/// texture-library folders.
		/// </summary>
		internal static void LoadLibraryPaths(string vcmLibName)
		{
			// A new list is created, so paths from an earlier call do not carry over.
			_libraryPaths = new List<string>();
			// Entries are added first, which means they are searched first, so this library wins
			// over every registry location.
			_libraryPaths.Add(vcmLibName);
			// The 32-bit registry view is opened on LocalMachine, and the subkey path names
			// Wow6432Node explicitly.
			RegistryKey rk = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
			rk = rk.OpenSubKey("SOFTWARE\\Wow6432Node\\Autodesk\\ADSKAssetLibrary");
			// If the asset library key is missing, the method returns here, and the texture
			// library key below is never read either.
			if (rk == null)
			{
				return;
			}
			string[] array = rk.GetSubKeyNames();
			for (int index = 0; index < rk.SubKeyCount; index++)
			{
				RegistryKey rk2 = rk.OpenSubKey(array[index]);
				string text;
				if ((text = (string)rk2.GetValue("LibraryPaths")) != null)
				{
					// Each asset library's folder gets a fixed subfolder appended. A LibraryPaths
					// value of C:\lib\x.adsklib gives C:\lib\assetlibrary_base.fbm.
					string baseLibraryPath = Path.GetDirectoryName(text) + "\\assetlibrary_base.fbm";
					// Contains keeps each folder in the list once, even when several registry
					// entries point to the same place.
					if (!_libraryPaths.Contains(baseLibraryPath))
					{
						_libraryPaths.Add(baseLibraryPath);
					}
				}
				rk2.Close();
			}
			rk.Close();
			// The base key is opened again because rk was closed after the asset library loop.
			rk = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
			rk = rk.OpenSubKey("SOFTWARE\\Wow6432Node\\Autodesk\\ADSKTextureLibrary");
			if (rk == null)
			{
				return;
			}
			string[] array2 = rk.GetSubKeyNames();
			for (int i = 0; i < rk.SubKeyCount; i++)
			{
				RegistryKey rk3 = rk.OpenSubKey(array2[i]);
				string text2;
				if ((text2 = (string)rk3.GetValue("LibraryPaths")) != null)
				{
					// Only the directory part of LibraryPaths is used. The file name in the value
					// is discarded.
					string directoryName = Path.GetDirectoryName(text2);
					if (!_libraryPaths.Contains(directoryName))
					{
						_libraryPaths.Add(directoryName);
						// Both the directory and its 1\Mats subfolder are added. Map paths such as
						// 1/Mats/cork.png become 1\Mats\cork.png and resolve as
						// dir\1\Mats\cork.png through the plain directory entry.
						_libraryPaths.Add(directoryName + "\\1\\Mats");
					}
				}
				rk3.Close();
			}
			rk.Close();
		}

		/// <summary>
		/// Turns a texture path into a file that exists. It first tries the path as given, then
		/// each library folder in order, and returns the first hit. It returns an empty string when
		/// nothing matches or when a file-system check throws.
		/// </summary>
		internal static string ResolveAssetPath(string filePath)
		{
			// Forward slashes are turned into backslashes, so map entries such as 1/Mats/x.png can
			// be joined with Windows folder paths.
			filePath = filePath.Replace("/", "\\");
			try
			{
				// A relative path is checked against the process's current directory before any
				// library folder.
				if (File.Exists(filePath))
				{
					return filePath;
				}
				// Folders are searched in the order LoadLibraryPaths added them, so an earlier
				// folder hides a file of the same name in a later one.
				foreach (string item in _libraryPaths)
				{
					if (File.Exists(item + "\\" + filePath))
					{
						return item + "\\" + filePath;
					}
				}
			}
			catch (Exception)
			{
			}
			// An empty string, not null, signals failure. Callers compare the result with
			// string.Empty.
			return string.Empty;
		}

		/// <summary>
		/// Fills the lookup from material keys to image paths relative to a library root.
		/// GetTexturePathAndScale uses these paths when an asset names no bitmap itself.
		/// </summary>
		internal static void InitializeTextureMap()
		{
			Dictionary<string, string> dictionary = _textureMap;
			// The map is cleared first, so entries from any earlier call are removed. The indexer
			// assignments below overwrite rather than throw if a key were repeated.
			dictionary.Clear();
			// Several keys map to the same image file. Each value is later passed to
			// ResolveAssetPath, which looks it up under the library folders.
			dictionary["Hardwood"] = "1/Mats/wild_cherry_cherry.png";
			dictionary["Stone"] = "1/Mats/Masonry.Stone.Marble.Square.Stacked.Polished.White.fine.png";
			dictionary["Ceramic-023"] = "1/Mats/TileDecorativeBlack.png";
			dictionary["Ceramic-032"] = "1/Mats/Finishes.Tiling.Ceramic.Mosaic.Blue.png";
			dictionary["Ceramic-033"] = "1/Mats/Finishes.Tiling.Ceramic.Mosaic.Grey.png";
			dictionary["Ceramic-034"] = "1/Mats/Finishes.Tiling.Ceramic.Mosaic.beige.png";
			dictionary["Ceramic-035"] = "1/Mats/Finishes.Flooring.Tile.Square.Terra Cotta.png";
			dictionary["Ceramic-036"] = "1/Mats/Finishes.Flooring.Tile.Square.Tan.png";
			dictionary["Ceramic-037"] = "1/Mats/Finishes.Flooring.Tile.Square.Slate Blue.png";
			dictionary["Ceramic-038"] = "1/Mats/Finishes.Flooring.Tile.Square.Medium Blue.png";
			dictionary["Ceramic-039"] = "1/Mats/Finishes.Flooring.Tile.Square.Brown.png";
			dictionary["Ceramic-040"] = "1/Mats/Finishes.Flooring.Tile.Square.Circular Mosaic.png";
			dictionary["Ceramic-041"] = "1/Mats/Finishes.Flooring.Tile.Diamond.Red.png";
			dictionary["Concrete-001"] = "1/Mats/532.png";
			dictionary["Concrete-002"] = "1/Mats/283.png";
			dictionary["Concrete-003"] = "1/Mats/148.png";
			dictionary["Concrete-004"] = "1/Mats/124.png";
			dictionary["Concrete-008"] = "1/Mats/272.png";
			dictionary["Concrete-020"] = "1/Mats/Concrete.Precast Structural Concrete.Smooth.png";
			dictionary["Concrete-021"] = "1/Mats/Concrete.Cast-In-Place.Formwork.Holes.png";
			dictionary["Concrete-022"] = "1/Mats/Concrete.Blocks.png";
			dictionary["InvHW-001"] = "1/Mats/cork.png";
			dictionary["Masonry-001"] = "1/Mats/Brick_Uniform_Soldier_Burgundy.png";
			dictionary["Masonry-002"] = "1/Mats/Brick_Non_Uniform_Running_Burgundy.png";
			dictionary["Masonry-003"] = "1/Mats/Brick_Uniform_12inch_Running_Burgundy.png";
			dictionary["Masonry-004"] = "1/Mats/CMU_Running_200x400_Gray.png";
			dictionary["Masonry-005"] = "1/Mats/Masonry.Unit Masonry.Brick.Modular.Herringbone.1.png";
			dictionary["Masonry-006"] = "1/Mats/Masonry.Unit Masonry.Brick.Modular.Herringbone.2.png";
			dictionary["Masonry-007"] = "1/Mats/Masonry.Unit Masonry.Brick.Modular.square.png";
			dictionary["Masonry-008"] = "1/Mats/Masonry.Unit Masonry.Brick.Modular.Vertical.png";
			dictionary["Masonry-009"] = "1/Mats/Masonry.Unit Masonry.Brick.Modular.Stack.png";
			dictionary["Masonry-010"] = "1/Mats/Masonry.Unit Masonry.CMU.Ribbed.Stacked.png";
			dictionary["Masonry-011"] = "1/Mats/Masonry.Unit Masonry.Brick.Modular.Basket Weave.png";
			dictionary["Masonry-012"] = "1/Mats/Masonry.Unit Masonry.Brick.Modular.Screen.png";
			dictionary["Masonry-013"] = "1/Mats/Masonry.Stone.Slate.Red.png";
			dictionary["Masonry-014"] = "1/Mats/Masonry.Stone.Slate.png";
			dictionary["Masonry-015"] = "1/Mats/Masonry.Unit Masonry.Brick.Adobe.Running.png";
			dictionary["Masonry-016"] = "1/Mats/Masonry.Unit Masonry.Brick.Modular.Flemish Cross.png";
			dictionary["Masonry-017"] = "1/Mats/Masonry.Unit Masonry.CMU.Screen.Stacked.png";
			dictionary["Masonry-018"] = "1/Mats/Masonry.Unit Masonry.CMU.RetainingWall1.png";
			dictionary["Masonry-019"] = "1/Mats/Masonry.Unit Masonry.CMU.RetainingWall2.png";
			dictionary["Masonry-020"] = "1/Mats/Masonry.Stone.Ashlar.Random.Broken Coursed.png";
			dictionary["Masonry-021"] = "1/Mats/Masonry.Stone.Limestone.Rustic.png";
			dictionary["Masonry-022"] = "1/Mats/Masonry.Stone.Travertine.Rectangular.png";
			dictionary["Masonry-023"] = "1/Mats/Masonry.Stone.Travertine.Cream.png";
			dictionary["Masonry-024"] = "1/Mats/Masonry.Stone.Marble.Square.Stacked.Polished.White & Green.png";
			dictionary["Masonry-025"] = "1/Mats/Masonry.Stone.Marble.Square.Stacked.Polished.White-Brown.png";
			dictionary["Masonry-026"] = "1/Mats/Masonry.Stone.Fieldstone.Uncoarsed.Weathered.png";
			dictionary["Masonry-027"] = "1/Mats/Masonry.Stone.Travertine.Burgundy.png";
			dictionary["Masonry-028"] = "1/Mats/Brick_Uniform_Running_Brown.png";
			dictionary["Masonry-029"] = "1/Mats/Brick_Uniform_Soldier_Brown.png";
			dictionary["Masonry-030"] = "1/Mats/Brick_Non_Uniform_Running_Brown.png";
			dictionary["Masonry-031"] = "1/Mats/Brick_Uniform_Running_Burgundy.png";
			dictionary["Masonry-032"] = "1/Mats/Brick_Non_Uniform_Soldier_Burgundy.png";
			dictionary["Masonry-033"] = "1/Mats/Brick_Non_Uniform_12inch_Soldier_Burgundy.png";
			dictionary["Masonry-034"] = "1/Mats/Brick_Uniform_Running_Coral.png";
			dictionary["Masonry-035"] = "1/Mats/Brick_Uniform_Running_Gray.png";
			dictionary["Masonry-036"] = "1/Mats/Brick_Uniform_12inch_Running_Gray.png";
			dictionary["Masonry-037"] = "1/Mats/Brick_Uniform_Running_Orange.png";
			dictionary["Masonry-038"] = "1/Mats/Brick_Non_Uniform_Running_Red.png";
			dictionary["Masonry-039"] = "1/Mats/Brick_Uniform_Running_Yellow.png";
			dictionary["Masonry-040"] = "1/Mats/Brick_Uniform_Soldier_Yellow.png";
			dictionary["Masonry-041"] = "1/Mats/CMU_Split_Face_Stacked_200x200_Brown.png";
			dictionary["Masonry-042"] = "1/Mats/CMU_Split_Face_Running_200x400_Coral.png";
			dictionary["Masonry-043"] = "1/Mats/CMU_Running_200x400_Light_Gray.png";
			dictionary["Masonry-044"] = "1/Mats/CMU_Split_Face_Stacked_200x200_Gray.png";
			dictionary["Masonry-045"] = "1/Mats/Brick_Herringbone_Gray.png";
			dictionary["Masonry-046"] = "1/Mats/Brick_Herringbone_Red.png";
			dictionary["Masonry-047"] = "1/Mats/Brick_Non_Uniform_Running_Gray.png";
			dictionary["Masonry-048"] = "1/Mats/Brick_Weave_Running_Carib.png";
			dictionary["Masonry-049"] = "1/Mats/Masonry.Stone.RockWall.png";
			dictionary["Masonry-050"] = "1/Mats/Masonry.Stone.Rubble.Taliesin.West.png";
			dictionary["Masonry-051"] = "1/Mats/CMU_Split_Face_Stacked_200x200_Pink.png";
			dictionary["Plastic-031"] = "1/Mats/Woods & Plastics.Finish Carpentry.Plastic Laminates.Light Brown.png";
			dictionary["Plastic-032"] = "1/Mats/Woods & Plastics.Finish Carpentry.Plastic Laminates.Taupe.png";
			dictionary["Plastic-033"] = "1/Mats/Woods & Plastics.Finish Carpentry.Plastic Laminates.Navy.png";
			dictionary["Plastic-035"] = "1/Mats/Finishes.Flooring.VCT.Dots.Grey.png";
			dictionary["Plastic-036"] = "1/Mats/Finishes.Flooring.VCT.Grid.bump.png";
			dictionary["Plastic-037"] = "1/Mats/Finishes.Flooring.VCT.Mosaic.png";
			dictionary["Stone-001"] = "1/Mats/slate.roof.blue.png";
			dictionary["Stone-002"] = "1/Mats/slate.roof.grey.png";
			dictionary["Stone-003"] = "1/Mats/Masonry.Stone.Granite.Square.Stacked.Polished.Black.png";
			dictionary["Stone-004"] = "1/Mats/Masonry.Stone.Granite.Square.Stacked.Polished.pink.png";
			dictionary["Stone-005"] = "1/Mats/Masonry.Stone.Alabaster.png";
			dictionary["Stone-006"] = "1/Mats/Masonry.Stone.Marble.Square.Stacked.Polished.White.coarse.png";
			dictionary["Stone-007"] = "1/Mats/Masonry.Stone.Marble.Square.Stacked.Polished.White.fine.png";
			dictionary["Stone-008"] = "1/Mats/Masonry.Stone.Travertine.Cream.1.png";
			dictionary["Stone-009"] = "1/Mats/Masonry.Stone.Granite.Squares.png";
			dictionary["Stone-010"] = "1/Mats/Masonry.Stone.Granite.Square.Copper-Black-Blue.png";
			dictionary["Stone-011"] = "1/Mats/Finishes.Masonry Flooring.Granite.Grey Speckled.png";
			dictionary["Stone-012"] = "1/Mats/Finishes.Masonry Flooring.Granite.Multi-colored.png";
			dictionary["Stone-013"] = "1/Mats/Finishes.Masonry Flooring.Marble.Rose.png";
			dictionary["Stone-014"] = "1/Mats/Stone.flooring.flagstone.png";
			dictionary["Stone-015"] = "1/Mats/Stone.Marble.Square.White-Black.Large Veins.png";
			dictionary["Stone-016"] = "1/Mats/Sitework.Paving & Surfacing.Cobble Stone.Glazed.Multi-color.png";
			dictionary["Stone-017"] = "1/Mats/Sitework.Paving & Surfacing.Pavers.Interlocking.png";
			dictionary["Stone-018"] = "1/Mats/Sitework.Planting.Gravel.Loose.png";
			dictionary["Stone-019"] = "1/Mats/Masonry.Stone.Granite.Square.Stacked.Polished.Black.png";
			dictionary["Stone-020"] = "1/Mats/Masonry.Stone.Granite.Square.Stacked.Rough.Pink.png";
			dictionary["Stone-021"] = "1/Mats/Masonry.Stone.Granite.Square.Stacked.Rough.Red.png";
			dictionary["Stone-022"] = "1/Mats/Masonry.Stone.Alabaster.png";
			dictionary["Stone-023"] = "1/Mats/Masonry.Stone.Alabaster.png";
			dictionary["Stone-024"] = "1/Mats/Masonry.Stone.Rubble.Taliesin.West.1.png";
			dictionary["Stone-025"] = "1/Mats/Concrete.Cast-In-Place.Exposed Aggregate.Coarse.png";
			dictionary["Stone-026"] = "1/Mats/Sitework.Paving & Surfacing.Riverstone.Mortared.Blue.png";
			dictionary["Stone-027"] = "1/Mats/Masonry.Stone.Unfinished.png";
			dictionary["Wood-001"] = "1/Mats/american_cherry.png";
			dictionary["Wood-002"] = "1/Mats/beechwood_groove.png";
			dictionary["Wood-003"] = "1/Mats/beechwood_brown.png";
			dictionary["Wood-004"] = "1/Mats/beechwood_toastbrown.png";
			dictionary["Wood-005"] = "1/Mats/beechwood_honey.png";
			dictionary["Wood-006"] = "1/Mats/beechwood_cherry.png";
			dictionary["Wood-007"] = "1/Mats/beechwood_whisky.png";
			dictionary["Wood-008"] = "1/Mats/beechwood_java.png";
			dictionary["Wood-009"] = "1/Mats/beechwood_amaretto.png";
			dictionary["Wood-010"] = "1/Mats/beechwood_natural.png";
			dictionary["Wood-011"] = "1/Mats/beechwood_natural.png";
			dictionary["Wood-012"] = "1/Mats/beechwood_rosewood.png";
			dictionary["Wood-013"] = "1/Mats/beechwood_gunstock.png";
			dictionary["Wood-014"] = "1/Mats/beechwood_galliano.png";
			dictionary["Wood-015"] = "1/Mats/beechwood_chocolateBrown.png";
			dictionary["Wood-016"] = "1/Mats/beechwood_wildBerries.png";
			dictionary["Wood-017"] = "1/Mats/beechwood_mysticBrown.png";
			dictionary["Wood-018"] = "1/Mats/brazilian_teak_ natural.png";
			dictionary["Wood-019"] = "1/Mats/hickory_ natural.png";
			dictionary["Wood-020"] = "1/Mats/hickory_ natural.png";
			dictionary["Wood-021"] = "1/Mats/hickory_ natural.png";
			dictionary["Wood-022"] = "1/Mats/maple_antique_natural.png";
			dictionary["Wood-023"] = "1/Mats/maple_classic_natural.png";
			dictionary["Wood-024"] = "1/Mats/maple_classic_natural.png";
			dictionary["Wood-025"] = "1/Mats/maple_rosewood.png";
			dictionary["Wood-026"] = "1/Mats/maple_toast_brown.png";
			dictionary["Wood-027"] = "1/Mats/maple_galliano.png";
			dictionary["Wood-028"] = "1/Mats/maple_chocolateBrown.png";
			dictionary["Wood-029"] = "1/Mats/maple_wildBays.png";
			dictionary["Wood-030"] = "1/Mats/maple_mysticBrown.png";
			dictionary["Wood-031"] = "1/Mats/maple_natural.png";
			dictionary["Wood-032"] = "1/Mats/maple_natural.png";
			dictionary["Wood-033"] = "1/Mats/kempas_natural.png";
			dictionary["Wood-034"] = "1/Mats/andiroba_natural.png";
			dictionary["Wood-035"] = "1/Mats/red_oak_ antique_natural.png";
			dictionary["Wood-036"] = "1/Mats/red_oak_classic_natural.png";
			dictionary["Wood-037"] = "1/Mats/red_oak_classic_natural.png";
			dictionary["Wood-038"] = "1/Mats/red_oak_country_natural.png";
			dictionary["Wood-039"] = "1/Mats/red_oak_rosewood.png";
			dictionary["Wood-040"] = "1/Mats/red_oak_honey.png";
			dictionary["Wood-041"] = "1/Mats/red_oak_whisky.png";
			dictionary["Wood-042"] = "1/Mats/red_oak_java.png";
			dictionary["Wood-043"] = "1/Mats/red_oak_amaretto.png";
			dictionary["Wood-044"] = "1/Mats/red_oak_chocolateBrown.png";
			dictionary["Wood-045"] = "1/Mats/red_oak_wild_bays.png";
			dictionary["Wood-046"] = "1/Mats/red_oak_mysticBrown.png";
			dictionary["Wood-047"] = "1/Mats/red_oak_natural.png";
			dictionary["Wood-048"] = "1/Mats/red_oak_natural.png";
			dictionary["Wood-049"] = "1/Mats/silver_maple_brown.png";
			dictionary["Wood-050"] = "1/Mats/silver_maple_rosewood.png";
			dictionary["Wood-051"] = "1/Mats/silver_maple_honey.png";
			dictionary["Wood-052"] = "1/Mats/silver_maple_gunstock.png";
			dictionary["Wood-053"] = "1/Mats/silver_maple_galliano.png";
			dictionary["Wood-054"] = "1/Mats/silver_maple_chocolateBrown.png";
			dictionary["Wood-055"] = "1/Mats/silver_maple_wild_bays.png";
			dictionary["Wood-056"] = "1/Mats/silver_maple_mysticBrown.png";
			dictionary["Wood-057"] = "1/Mats/silver_maple_natural.png";
			dictionary["Wood-058"] = "1/Mats/silver_maple_natural.png";
			dictionary["Wood-059"] = "1/Mats/tigerwood_natural.png";
			dictionary["Wood-060"] = "1/Mats/white_ash_java.png";
			dictionary["Wood-061"] = "1/Mats/white_ash_amaretto.png";
			dictionary["Wood-062"] = "1/Mats/white_ash_galliano.png";
			dictionary["Wood-063"] = "1/Mats/white_ash_chocolateBrown.png";
			dictionary["Wood-064"] = "1/Mats/white_ash_wild_bays.png";
			dictionary["Wood-065"] = "1/Mats/chestnut_natural.png";
			dictionary["Wood-066"] = "1/Mats/chestnut_natural.png";
			dictionary["Wood-067"] = "1/Mats/white_oak_galliano.png";
			dictionary["Wood-068"] = "1/Mats/white_oak_chocolateBrown.png";
			dictionary["Wood-069"] = "1/Mats/white_oak_wild_bays.png";
			dictionary["Wood-070"] = "1/Mats/white_oak_mysticBrown.png";
			dictionary["Wood-071"] = "1/Mats/white_oak_natural.png";
			dictionary["Wood-072"] = "1/Mats/wild_cherry_natural1.png";
			dictionary["Wood-073"] = "1/Mats/wild_cherry_natural2.png";
			dictionary["Wood-074"] = "1/Mats/wild_cherry_groove.png";
			dictionary["Wood-075"] = "1/Mats/wild_cherry_mediumBrown.png";
			dictionary["Wood-076"] = "1/Mats/wild_cherry_rosewood.png";
			dictionary["Wood-077"] = "1/Mats/wild_cherry_toastBrown.png";
			dictionary["Wood-078"] = "1/Mats/wild_cherry_honey.png";
			dictionary["Wood-079"] = "1/Mats/wild_cherry_cherry.png";
			dictionary["Wood-080"] = "1/Mats/wild_cherry_gunstock.png";
			dictionary["Wood-081"] = "1/Mats/wild_cherry_gunstock.png";
			dictionary["Wood-082"] = "1/Mats/wild_cherry_whisky.png";
			dictionary["Wood-083"] = "1/Mats/wild_cherry_java.png";
			dictionary["Wood-084"] = "1/Mats/wild_cherry_amaretto.png";
			dictionary["Wood-085"] = "1/Mats/wild_cherry_galliano.png";
			dictionary["Wood-086"] = "1/Mats/wild_cherry_chocolateBrown.png";
			dictionary["Wood-087"] = "1/Mats/wild_cherry_wild_bays.png";
			dictionary["Wood-088"] = "1/Mats/wild_cherry_mysticBrown.png";
			dictionary["Wood-089"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Walnut.png";
			dictionary["Wood-090"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Walnut.png";
			dictionary["Wood-091"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Red Birch.png";
			dictionary["Wood-092"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Red Birch.png";
			dictionary["Wood-093"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Red Birch.png";
			dictionary["Wood-094"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Red Birch.png";
			dictionary["Wood-095"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Red Birch.png";
			dictionary["Wood-096"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Red Birch.png";
			dictionary["Wood-097"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Red Birch.png";
			dictionary["Wood-098"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Cherry.png";
			dictionary["Wood-099"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Cherry.png";
			dictionary["Wood-100"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Cherry.png";
			dictionary["Wood-101"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Cherry.png";
			dictionary["Wood-102"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Cherry.png";
			dictionary["Wood-103"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Cherry.png";
			dictionary["Wood-104"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Cherry.png";
			dictionary["Wood-105"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Cherry.png";
			dictionary["Wood-106"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Mahogany.png";
			dictionary["Wood-107"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Mahogany.png";
			dictionary["Wood-108"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Mahogany.png";
			dictionary["Wood-109"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Mahogany.png";
			dictionary["Wood-110"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Mahogany.png";
			dictionary["Wood-111"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.White Oak.png";
			dictionary["Wood-112"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Red Oak.png";
			dictionary["Wood-113"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Red Oak.png";
			dictionary["Wood-114"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Red Oak.png";
			dictionary["Wood-115"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.White Oak.png";
			dictionary["Wood-116"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.White Oak.png";
			dictionary["Wood-117"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Pine.png";
			dictionary["Wood-118"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Pine.png";
			dictionary["Wood-119"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Pine.png";
			dictionary["Wood-120"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Pine.png";
			dictionary["Wood-121"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Pine.png";
			dictionary["Wood-122"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Pine.png";
			dictionary["Wood-123"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Pine.png";
			dictionary["Wood-124"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Teak.png";
			dictionary["Wood-125"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Teak.png";
			dictionary["Wood-126"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Teak.png";
			dictionary["Wood-127"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Teak.png";
			dictionary["Wood-128"] = "1/Mats/redOakHerringbone.png";
			dictionary["Wood-129"] = "1/Mats/Autodesk.Wood.Plywood.png";
			dictionary["Wood-130"] = "1/Mats/Autodesk.Wood.Particle Board.png";
			dictionary["Wood-131"] = "1/Mats/rosewood_natural.png";
			dictionary["Wood-132"] = "1/Mats/rosewood_stained_light.png";
			dictionary["Wood-133"] = "1/Mats/rosewood_stained_light.png";
			dictionary["Wood-134"] = "1/Mats/silver_maple_chocolateBrown.png";
			dictionary["Wood-135"] = "1/Mats/silver_maple_honey.png";
			dictionary["Wood-136"] = "1/Mats/tempWood_for_Elm.png";
			dictionary["Wood-137"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Red Birch.png";
			dictionary["Wood-138"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Red Birch.png";
			dictionary["Wood-139"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Mahogany.png";
			dictionary["Wood-140"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Pine.png";
			dictionary["Wood-141"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Mahogany.png";
			dictionary["Wood-142"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.White Oak.png";
			dictionary["Wood-143"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Pine.png";
			dictionary["Wood-144"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Teak.png";
			dictionary["Wood-145"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Red Birch.png";
			dictionary["Wood-146"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Red Birch.png";
			dictionary["Wood-147"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Cherry.png";
			dictionary["Wood-148"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Cherry.png";
			dictionary["Wood-149"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Cherry.png";
			dictionary["Wood-150"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Cherry.png";
			dictionary["Wood-151"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Mahogany.png";
			dictionary["Wood-152"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Red Oak.png";
			dictionary["Wood-153"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Red Oak.png";
			dictionary["Wood-154"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.White Oak.png";
			dictionary["Wood-155"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.White Oak.png";
			dictionary["Wood-156"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Pine.png";
			dictionary["Wood-157"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Pine.png";
			dictionary["Wood-158"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Teak.png";
			dictionary["Wood-159"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Teak.png";
			dictionary["Wood-160"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Teak.png";
			dictionary["Wood-161"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Teak.png";
			dictionary["Wood-162"] = "1/Mats/silver_maple_ash.png";
			dictionary["Wood-163"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Maple.png";
			dictionary["Wood-164"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Maple.png";
			dictionary["Wood-165"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Maple.png";
			dictionary["Wood-166"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Maple.png";
			dictionary["Wood-167"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Maple.png";
			dictionary["Wood-168"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Maple.png";
			dictionary["Wood-169"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Maple.png";
			dictionary["Wood-170"] = "1/Mats/Woods & Plastics.Finish Carpentry.Wood.Maple.png";
		}

		/// <summary>
		/// Searches an asset property tree depth-first and returns the first asset that
		/// IsTextureAsset accepts, or null. It recurses into sub-properties of reference assets,
		/// then into connected properties.
		/// </summary>
		private static Asset FindTextureAsset(AssetProperty ap)
		{
			if (ap.Type == AssetPropertyType.APT_Reference)
			{
				try
				{
					// The try covers the cast and the recursion. Any exception there falls through
					// to the name filter and the connected-property search.
					Asset asset = ap as Asset;
					if (IsTextureAsset(asset))
					{
						return asset;
					}
					// Child properties are searched in index order, and the first texture found in
					// any branch is returned.
					for (int j = 0; j < asset.Size; j++)
					{
						Asset found = FindTextureAsset(asset[j]);
						if (found != null)
						{
							return found;
						}
					}
				}
				catch (Exception)
				{
				}
			}
			// Properties whose names contain bump, pattern or _map are not searched further. This
			// keeps bump and pattern maps from being chosen as the texture, and the match ignores
			// case.
			if (ap.Name.IndexOf("bump", StringComparison.OrdinalIgnoreCase) >= 0 || ap.Name.IndexOf("pattern", StringComparison.OrdinalIgnoreCase) >= 0 || ap.Name.IndexOf("_map", StringComparison.OrdinalIgnoreCase) >= 0)
			{
				return null;
			}
			// A reference asset that is not a texture and has no texture below it still falls
			// through to here, so its connected properties are also searched.
			for (int i = 0; i < ap.NumberOfConnectedProperties; i++)
			{
				Asset connected = FindTextureAsset(ap.GetConnectedProperty(i));
				if (connected != null)
				{
					return connected;
				}
			}
			return null;
		}

		/// <summary>
		/// An asset counts as a texture when any property named assettype has the value texture.
		/// Otherwise it counts as one when it has a unifiedbitmap_Bitmap property at all.
		/// </summary>
		private static bool IsTextureAsset(Asset assetDescription)
		{
			int index = 0;
			// FindAssetPropertyByName moves index to the match. Incrementing it afterwards lets
			// the next call find a later property of the same name.
			AssetProperty property = FindAssetPropertyByName(assetDescription, "assettype", ref index);
			while (property != null)
			{
				if ((property as AssetPropertyString).Value == "texture")
				{
					return true;
				}
				index++;
				property = FindAssetPropertyByName(assetDescription, "assettype", ref index);
			}
			// This fallback catches bitmap assets that carry no matching assettype entry.
			return TryGetAssetProperty(assetDescription, "unifiedbitmap_Bitmap") != null;
		}

		/// <summary>
		/// Linear search that returns the first property with exactly this name, or null. The
		/// comparison is case-sensitive.
		/// </summary>
		private static AssetProperty TryGetAssetProperty(Asset assetDescription, string propName)
		{
			for (int i = 0; i < assetDescription.Size; i++)
			{
				if (assetDescription[i].Name == propName)
				{
					return assetDescription[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Searches from index i onward and writes the match position back into i. For matches at 2
		/// and 5, starting at i = 0 gives i = 2, then i = 3 gives i = 5, then i = 6 returns null
		/// with i left at 6.
		/// </summary>
		private static AssetProperty FindAssetPropertyByName(Asset assetDescription, string propName, ref int i)
		{
			for (int j = i; j < assetDescription.Size; j++)
			{
				if (assetDescription[j].Name == propName)
				{
					i = j;
					return assetDescription[j];
				}
			}
			return null;
		}

		/// <summary>
		/// Finds the diffuse texture for a material asset. It returns the resolved source path,
		/// copies that file into projDir, and reports its U/V tiling through ScaleU and ScaleV,
		/// which may also update diffuseColor. Candidates are tried in order, and later ones
		/// override earlier ones. The order is the bitmap property, then map lookups, then
		/// connected and referenced assets, thumbnails, and direct image strings in property order.
		/// </summary>
		internal static string GetTexturePathAndScale(Asset parentAssetDescription, string projDir, ref Color3 diffuseColor, out float ScaleU, out float ScaleV)
		{
			string texturePath = string.Empty;
			string result = string.Empty;
			// Scales default to 1 so callers get no tiling change when the asset has no real-world
			// scale.
			ScaleU = 1f;
			ScaleV = 1f;
			try
			{
				bool fromLibrary = false;
				// This is always true here, because texturePath was just set to empty. The whole
				// block always runs.
				if (texturePath == string.Empty)
				{
					AssetPropertyString bitmap = parentAssetDescription["unifiedbitmap_Bitmap"] as AssetPropertyString;
					if (bitmap != null)
					{
						// Split always returns at least one element, so parts[0] is the text
						// before the first '|', or the whole value when there is none.
						string[] parts = bitmap.Value.Split(new char[] { '|' });
						if (parts != null && parts.Length > 0)
						{
							texturePath = parts[0];
						}
						else
						{
							texturePath = bitmap.Value;
						}
					}
					if (texturePath == string.Empty)
					{
						// The three map lookups run in order: version GUID, then library id, then
						// UI name. A hit sets fromLibrary, which later stops plain image strings
						// on this asset from replacing the mapped path.
						AssetPropertyString versionGuid = parentAssetDescription["VersionGUID"] as AssetPropertyString;
						if (versionGuid != null && _textureMap.ContainsKey(versionGuid.Value))
						{
							texturePath = _textureMap[versionGuid.Value];
							fromLibrary = true;
						}
					}
					if (texturePath == string.Empty)
					{
						AssetPropertyString libraryId = parentAssetDescription["AssetLibID"] as AssetPropertyString;
						if (libraryId != null && _textureMap.ContainsKey(libraryId.Value))
						{
							texturePath = _textureMap[libraryId.Value];
							fromLibrary = true;
						}
					}
					if (texturePath == string.Empty)
					{
						AssetPropertyString uiName = parentAssetDescription["UIName"] as AssetPropertyString;
						if (uiName != null && _textureMap.ContainsKey(uiName.Value))
						{
							texturePath = _textureMap[uiName.Value];
							fromLibrary = true;
						}
					}
					// The texture_ name is preferred and unifiedbitmap_ is the fallback. A
					// property that is missing or not a distance leaves distance null and the
					// default scale.
					AssetPropertyDistance distance;
					if (parentAssetDescription["texture_RealWorldScaleX"] != null)
					{
						distance = parentAssetDescription["texture_RealWorldScaleX"] as AssetPropertyDistance;
					}
					else
					{
						distance = parentAssetDescription["unifiedbitmap_RealWorldScaleX"] as AssetPropertyDistance;
					}
					if (distance != null)
					{
						// The scale is the reciprocal of the real-world size in internal units. A
						// size that converts to 2 gives ScaleU 0.5.
						ScaleU = (float)(1.0 / UnitUtils.ConvertToInternalUnits(distance.Value, distance.DisplayUnitType));
					}
					if (parentAssetDescription["texture_RealWorldScaleY"] != null)
					{
						distance = parentAssetDescription["texture_RealWorldScaleY"] as AssetPropertyDistance;
					}
					else
					{
						distance = parentAssetDescription["unifiedbitmap_RealWorldScaleY"] as AssetPropertyDistance;
					}
					if (distance != null)
					{
						ScaleV = (float)(1.0 / UnitUtils.ConvertToInternalUnits(distance.Value, distance.DisplayUnitType));
					}
					// Every property is visited. Connected assets, references and thumbnails can
					// each overwrite texturePath and the scales, so the last match wins, except
					// that a direct image string breaks out of the loop.
					for (int i = 0; i < parentAssetDescription.Size; i++)
					{
						AssetProperty property = parentAssetDescription[i];
						// Each asset connected to this property is narrowed to its texture asset
						// if FindTextureAsset finds one, and is then read with fresh scales of 1.
						IList<AssetProperty> connectedProperties = property.GetAllConnectedProperties();
						if (connectedProperties != null && connectedProperties.Count > 0)
						{
							foreach (AssetProperty connectedProperty in connectedProperties)
							{
								if (!(connectedProperty is Asset))
								{
									continue;
								}
								Asset connectedAsset = connectedProperty as Asset;
								Asset textureAsset = FindTextureAsset(connectedAsset);
								if (textureAsset != null)
								{
									connectedAsset = textureAsset;
								}
								float scaleU = 1f;
								float scaleV = 1f;
								string textureFilename = GetTextureFilename(connectedAsset, ref scaleU, ref scaleV);
								if (textureFilename != string.Empty)
								{
									texturePath = textureFilename;
									ScaleU = scaleU;
									ScaleV = scaleV;
								}
							}
						}
						// generic_diffuse supplies the tint. The fourth array element is passed
						// first, the first three follow, and the values are read back as Red,
						// Green and Blue.
						if (property is AssetPropertyDoubleArray4d)
						{
							AssetPropertyDoubleArray4d diffuseProperty = property as AssetPropertyDoubleArray4d;
							if (diffuseProperty != null && diffuseProperty.Name == "generic_diffuse")
							{
								DoubleArray diffuseValues = diffuseProperty.Value;
								Color4 tint = new Color4((float)diffuseValues[3], (float)diffuseValues[0], (float)diffuseValues[1], (float)diffuseValues[2]);
								// The tint is copied only when no channel is exactly 0 or 1. For
								// example, (0.5, 0.3, 1.0) is ignored because blue is 1, while
								// (0.5, 0.3, 0.8) replaces diffuseColor.
								if (tint.Red != 1f && tint.Green != 1f && tint.Blue != 1f && tint.Red != 0f && tint.Green != 0f && tint.Blue != 0f)
								{
									diffuseColor.Red = tint.Red;
									diffuseColor.Green = tint.Green;
									diffuseColor.Blue = tint.Blue;
								}
							}
						}
						else if (property is AssetPropertyString)
						{
							AssetPropertyString stringProperty = property as AssetPropertyString;
							if (stringProperty == null || stringProperty.Value == string.Empty)
							{
								continue;
							}
							// A thumbnail is turned into a map key from its file name with dots
							// replaced by underscores. For example, a/b/name.png gives name_png.
							// Values with no slash of either kind are skipped.
							if (stringProperty.Name == "thumbnail")
							{
								int slash = stringProperty.Value.LastIndexOf("/");
								if (slash == -1)
								{
									slash = stringProperty.Value.LastIndexOf("\\");
								}
								if (slash == -1)
								{
									continue;
								}
								slash++;
								string key = stringProperty.Value.Substring(slash, stringProperty.Value.Length - slash).Replace(".", "_");
								if (!_textureMap.ContainsKey(key))
								{
									continue;
								}
								texturePath = _textureMap[key];
								if (_textureScalesU.ContainsKey(key))
								{
									float scale = _textureScalesU[key];
									// For a stored scale of 10: 10 / 3.937008 ≈ 2.54, times 0.1 is
									// 0.254, and divided by 0.3048 is about 0.833. ScaleU is then
									// divided by that, which multiplies it by about 1.2.
									scale /= 3.937008f;
									ScaleU /= scale * 0.1f / 0.3048f;
								}
								if (_textureScalesV.ContainsKey(key))
								{
									float scale = _textureScalesV[key];
									scale /= 3.937008f;
									ScaleV /= scale * 0.1f / 0.3048f;
								}
								continue;
							}
							// Unlike FindTextureAsset, this bump, _map and _pattern test is
							// case-sensitive and looks at the value, not the name.
							if (fromLibrary || stringProperty.Value.IndexOf("bump") != -1 || stringProperty.Value.IndexOf("_map") != -1 || stringProperty.Value.IndexOf("_pattern") != -1)
							{
								continue;
							}
							string value = stringProperty.Value;
							// Only these five extensions count, and case is ignored. For example,
							// wall.PNG matches but wall.jpeg does not.
							if (value.EndsWith(".jpg", true, null) || value.EndsWith(".png", true, null) || value.EndsWith(".bmp", true, null) || value.EndsWith(".tga", true, null) || value.EndsWith(".dds", true, null))
							{
								texturePath = value;
								// The first diffuse image file found on the asset itself ends the
								// scan. Connected assets earlier in the loop may already have set
								// texturePath, and this overrides them.
								break;
							}
						}
						else if (property is AssetPropertyReference)
						{
							// A reference is handled like the connected properties above: each
							// connected asset is narrowed to its texture and read with fresh
							// scales of 1.
							AssetPropertyReference reference = property as AssetPropertyReference;
							if (reference == null)
							{
								continue;
							}
							IList<AssetProperty> referencedProperties = reference.GetAllConnectedProperties();
							if (referencedProperties == null || referencedProperties.Count <= 0)
							{
								continue;
							}
							foreach (AssetProperty referencedProperty in referencedProperties)
							{
								if (!(referencedProperty is Asset))
								{
									continue;
								}
								Asset referencedAsset = referencedProperty as Asset;
								Asset textureAsset = FindTextureAsset(referencedAsset);
								if (textureAsset != null)
								{
									referencedAsset = textureAsset;
								}
								float referenceScaleU = 1f;
								float referenceScaleV = 1f;
								string textureNameFromMaterial = GetTextureFilename(referencedAsset, ref referenceScaleU, ref referenceScaleV);
								if (textureNameFromMaterial != string.Empty)
								{
									texturePath = textureNameFromMaterial;
									ScaleU = referenceScaleU;
									ScaleV = referenceScaleV;
								}
							}
						}
					}
				}
				// When no candidate was found, result stays empty and nothing is copied.
				if (texturePath != string.Empty)
				{
					// A path that resolves nowhere returns empty, even though a texture name was
					// found.
					result = ResolveAssetPath(texturePath);
					if (result == string.Empty)
					{
						return string.Empty;
					}
					// The copy keeps only the file name, so two textures with the same name from
					// different folders end up in the same destination file.
					string destination = projDir + "\\" + Path.GetFileName(result);
					if (File.Exists(destination))
					{
						// Attributes are reset to Normal before copying, so a read-only file
						// already at the destination can be overwritten.
						new FileInfo(destination).Attributes = FileAttributes.Normal;
					}
					// The copy is skipped when the resolved file is already the destination.
					// CompareTo is a culture-aware string comparison, not a file identity check.
					if (result.CompareTo(destination) != 0)
					{
						File.Copy(result, destination, true);
					}
				}
			}
			catch (Exception)
			{
			}
			// The source path is returned, not the copy in projDir. If the copy throws after
			// result is set, the caller still gets that source path.
			return result;
		}

		/// <summary>
		/// Reads one texture asset. It returns the last image file name found among its string
		/// properties, and a thumbnail-derived map path also counts. It updates the caller's scaleU
		/// and scaleV from real-world scale distances and per-key scale tables. It returns empty
		/// when nothing matches.
		/// </summary>
		private static string GetTextureFilename(Asset imageAsset, ref float scaleU, ref float scaleV)
		{
			string result = string.Empty;
			for (int i = 0; i < imageAsset.Size; i++)
			{
				AssetProperty property = imageAsset[i];
				if (property.Type == AssetPropertyType.APT_String)
				{
					AssetPropertyString stringProperty = imageAsset[i] as AssetPropertyString;
					if (stringProperty == null || stringProperty.Value == string.Empty)
					{
						continue;
					}
					// Non-thumbnail strings skip bump, _map and _pattern values. The part before
					// the first '|' is then kept if it ends in an image extension.
					if (stringProperty.Name != "thumbnail")
					{
						if (stringProperty.Value.IndexOf("bump") != -1 || stringProperty.Value.IndexOf("_map") != -1 || stringProperty.Value.IndexOf("_pattern") != -1)
						{
							continue;
						}
						string[] parts = stringProperty.Value.Split(new char[] { '|' });
						if (parts == null || parts.Length <= 0)
						{
							continue;
						}
						string value = parts[0];
						if (value.EndsWith(".jpg", true, null) || value.EndsWith(".png", true, null) || value.EndsWith(".bmp", true, null) || value.EndsWith(".tga", true, null) || value.EndsWith(".dds", true, null))
						{
							result = value;
						}
						// There is no break, so a later matching property in the asset replaces an
						// earlier result.
						continue;
					}
					// The thumbnail key and scale adjustment follow the same steps as the
					// thumbnail branch of GetTexturePathAndScale.
					int slash = stringProperty.Value.LastIndexOf("/");
					if (slash == -1)
					{
						slash = stringProperty.Value.LastIndexOf("\\");
					}
					if (slash == -1)
					{
						continue;
					}
					slash++;
					string key = stringProperty.Value.Substring(slash, stringProperty.Value.Length - slash).Replace(".", "_");
					if (!_textureMap.ContainsKey(key))
					{
						continue;
					}
					result = _textureMap[key];
					if (_textureScalesU.ContainsKey(key))
					{
						float scale = _textureScalesU[key];
						scale /= 3.937008f;
						// The per-key factor divides whatever scaleU holds at this point. A
						// real-world scale property later in the asset replaces it outright.
						scaleU = scaleU / (scale * 0.1f / 0.3048f);
					}
					if (_textureScalesV.ContainsKey(key))
					{
						float scale = _textureScalesV[key];
						scale /= 3.937008f;
						scaleV = scaleV / (scale * 0.1f / 0.3048f);
					}
				}
				else if (property is AssetPropertyDistance)
				{
					AssetPropertyDistance distance = property as AssetPropertyDistance;
					// The scalex and scaley test ignores case. The exact-name checks inside then
					// limit updates to the texture_ and unifiedbitmap_ real-world scale
					// properties.
					if (distance != null && distance.Name.ToLower().IndexOf("scalex") != -1)
					{
						if (distance.Name == "texture_RealWorldScaleX" || distance.Name == "unifiedbitmap_RealWorldScaleX")
						{
							// As in GetTexturePathAndScale, the scale is 1 over the converted
							// distance, so a size of 4 internal units gives scaleU 0.25.
							scaleU = (float)(1.0 / UnitUtils.ConvertToInternalUnits(distance.Value, distance.DisplayUnitType));
						}
					}
					else if (distance != null && distance.Name.ToLower().IndexOf("scaley") != -1)
					{
						if (distance.Name == "texture_RealWorldScaleY" || distance.Name == "unifiedbitmap_RealWorldScaleY")
						{
							scaleV = (float)(1.0 / UnitUtils.ConvertToInternalUnits(distance.Value, distance.DisplayUnitType));
						}
					}
				}
			}
			// Callers treat string.Empty as no texture and keep their previous path and scales.
			return result;
		}

		/// <summary>
		/// Returns the file name without its extension and true. An empty or null path, a path with
		/// invalid path characters, or an exception from Path gives false and an empty name. For
		/// example, C:\dir\wall.png gives wall, and C:\dir\ gives an empty name but still returns
		/// true.
		/// </summary>
		internal static bool TryGetFileNameWithoutExtension(string path, out string fileName)
		{
			if (string.IsNullOrEmpty(path))
			{
				fileName = string.Empty;
				return false;
			}
			// Paths with invalid characters are rejected before the Path call, so they return
			// false instead of reaching it.
			if (path.IndexOfAny(Path.GetInvalidPathChars()) == -1)
			{
				try
				{
					fileName = Path.GetFileNameWithoutExtension(path);
					return true;
				}
				catch (Exception)
				{
				}
			}
			fileName = string.Empty;
			return false;
		}

		/// <summary>
		/// Same contract as TryGetFileNameWithoutExtension, but the extension is kept. For example,
		/// C:\dir\wall.png gives wall.png.
		/// </summary>
		internal static bool TryGetFileName(string path, out string fileName)
		{
			if (string.IsNullOrEmpty(path))
			{
				fileName = string.Empty;
				return false;
			}
			if (path.IndexOfAny(Path.GetInvalidPathChars()) == -1)
			{
				try
				{
					fileName = Path.GetFileName(path);
					return true;
				}
				catch (Exception)
				{
				}
			}
			fileName = string.Empty;
			return false;
		}
	}
}
