// Stand-in for the Revit API (host): reads the plain-text model file that stands for a Revit
// project (Application.OpenDocumentFile). Written for this repository; the format is ours.
//
// One statement per line; '#' starts a comment; tokens are separated by blanks; "..." quotes a
// token (or the value of key="..."); key=value options come in any order. Lengths in feet, angles
// in degrees. Paths are relative to the model file's folder unless absolute.
//
//   saved yes | no | PATH         PathName = this file's full path (default) | "" (never saved) | PATH
//   view KIND [name=N] [phasefilter=complete|none]
//                                 the active view; KIND = 3d (default) | floorplan | ceilingplan |
//                                 elevation | section | sheet | schedule | drafting | none
//   location [ew=] [ns=] [elevation=] [angle=]     the active project position (default 0)
//   basepoint shared|project [ew=] [ns=] [elevation=] [angle=]
//   material NAME [id=N] [color=R,G,B] [transparency=0..100] [texture=PATH] [scale=X,Y[,UNIT]]
//                 [library=LIBID] [asset=ASSETNAME] [noasset]
//   appasset NAME [color=R,G,B] [texture=PATH] [scale=X,Y[,UNIT]] [library=LIBID]
//                                 an appearance asset of the application's library
//   group ID [name=N] [category=C]
//   element ID size=SX,SY,SZ [at=X,Y,Z] [name=N] [category=C] [material=M] [group=ID] [phase=P]
//                                 a box from at (its min corner) to at+size, in model coordinates
//   instance ID family=F size=SX,SY,SZ [type=T] [at=X,Y,Z] [rotation=DEG] [mirrored]
//                 [category=C] [material=M] [group=ID] [phase=P]
//                                 a family instance; the symbol's box is centred on the location in
//                                 X and Y and stands on it (z 0..SZ); the instance transform mirrors
//                                 local X (if mirrored), rotates about Z, then moves to the location
//   planting ID ...               an instance (same options but category) in Planting (-2001360)
//   link ID file=PATH [at=X,Y,Z] [rotation=DEG] [name=N] [group=ID]
//                                 an instance of another model file (rotated about Z, then moved)
//   select ID ...                 the selection (any element ids of this file)
//   hide ID ...                   hidden in the active view; a negative id hides a category
//
// C (category) = ID:NAME, or ID alone once the name was given elsewhere in the file (instances
// default to -2000151:Generic Models). UNIT = m, dm, cm, mm, ft, in or a DisplayUnitType name
// (default ft). P = new (default), existing, demolished, temporary; with phasefilter=complete
// (the default) demolished and temporary elements are "not shown" by the view's phase filter.
// Element ids are positive and unique; the stand-in's own elements (phase, phase filter, view,
// project location, base points, materials without id=, assets, families, symbols, link types)
// get ids after the largest id of the file. Walk order = file order.
// Each material gets an appearance asset (unless noasset) named ASSETNAME or NAME: UIName =
// LIBID or NAME, AssetLibID = LIBID, generic_diffuse = colour/255 (white without colour) and, with
// a texture, a connected bitmap asset (assettype=texture, unifiedbitmap_Bitmap = full path,
// texture_RealWorldScaleX/Y); without a texture the scale sits on the asset itself.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Autodesk.Revit.Utility;
using RevitApplication = Autodesk.Revit.ApplicationServices.Application;

namespace Autodesk.Revit.DB
{
    internal sealed class ModelReader
    {
        private readonly RevitApplication m_app;
        private readonly Dictionary<string, Document> m_loaded = new Dictionary<string, Document>();
        private readonly Stack<string> m_loading = new Stack<string>();

        private ModelReader(RevitApplication app) { m_app = app; }

        /// <summary>Reads a model file and, once each, the model files it links.</summary>
        internal static Document Read(RevitApplication app, string path) { return new ModelReader(app).Load(Path.GetFullPath(path)); }

        private Document Load(string path)
        {
            Document doc;
            if (m_loaded.TryGetValue(path, out doc)) return doc;
            if (m_loading.Contains(path)) throw new InvalidDataException("Circular link: " + string.Join(" -> ", m_loading.Reverse().Concat(new[] { path })));
            if (!File.Exists(path)) throw new FileNotFoundException("Model file not found: " + path, path);
            m_loading.Push(path);
            doc = new Build(this, path).Doc;
            m_loading.Pop();
            return m_loaded[path] = doc;
        }

        private static readonly string[] s_keywords = { "saved", "view", "location", "basepoint", "material", "appasset", "group", "element", "instance", "planting", "link", "select", "hide" };
        private static readonly string[] s_idKeywords = { "group", "element", "instance", "planting", "link" };
        private static readonly string[] s_none = new string[0];

        private sealed class Line
        {
            public string File, Keyword;
            public int No;
            public readonly List<string> Args = new List<string>();
            public readonly Dictionary<string, string> Keys = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            public Exception Error(string message) { return new InvalidDataException(File + ":" + No + ": " + Keyword + ": " + message); }

            /// <summary>Checks the count of plain values (flags aside) and that every option is known.</summary>
            public void Expect(int minArgs, int maxArgs, string[] keys, params string[] flags)
            {
                List<string> plain = Args.Where(a => !flags.Contains(a, StringComparer.OrdinalIgnoreCase)).ToList();
                if (plain.Count < minArgs) throw Error("expects " + minArgs + " value(s) before its options");
                if (plain.Count > maxArgs) throw Error("unexpected value '" + plain.Last() + "'");
                foreach (string k in Keys.Keys.Where(k => !keys.Contains(k, StringComparer.OrdinalIgnoreCase))) throw Error("unknown option '" + k + "'");
            }

            public string Key(string key) { string v; return Keys.TryGetValue(key, out v) ? v : null; }
            public bool Flag(string flag) { return Args.Skip(1).Contains(flag, StringComparer.OrdinalIgnoreCase); }
            public double Num(string key, double fallback) { string v = Key(key); return v == null ? fallback : Number(v, key); }
            public XYZ Vec(string key, XYZ fallback) { double[] n = Numbers(key, 3); return n == null ? fallback : new XYZ(n[0], n[1], n[2]); }

            public double Number(string text, string what)
            {
                double d;
                if (!double.TryParse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out d)) throw Error("bad number for " + what + ": '" + text + "'");
                return d;
            }

            public int Int(string text, string what)
            {
                int i;
                if (!int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) throw Error("bad integer for " + what + ": '" + text + "'");
                return i;
            }

            public double[] Numbers(string key, int count)
            {
                string v = Key(key);
                if (v == null) return null;
                string[] parts = v.Split(',');
                if (parts.Length != count) throw Error(key + " expects " + count + " comma-separated values");
                return parts.Select(p => Number(p, key)).ToArray();
            }
        }

        private static List<Line> Parse(string path)
        {
            List<Line> lines = new List<Line>();
            string[] text = File.ReadAllLines(path);
            for (int i = 0; i < text.Length; i++)
            {
                Line line = new Line { File = path, No = i + 1 };
                foreach (KeyValuePair<string, string> t in Tokenize(text[i], line))
                {
                    if (line.Keyword == null)
                    {
                        if (t.Key != null) throw line.Error("a line starts with a keyword");
                        line.Keyword = t.Value.ToLowerInvariant();
                    }
                    else if (t.Key == null) line.Args.Add(t.Value);
                    else if (line.Keys.ContainsKey(t.Key)) throw line.Error("option '" + t.Key + "' given twice");
                    else line.Keys[t.Key] = t.Value;
                }
                if (line.Keyword != null) lines.Add(line);
            }
            return lines;
        }

        /// <summary>Tokens as (key or null, value); quotes group blanks, '#' outside quotes ends the line.</summary>
        private static IEnumerable<KeyValuePair<string, string>> Tokenize(string text, Line line)
        {
            StringBuilder sb = new StringBuilder();
            string key = null;
            bool inQuote = false, any = false;
            for (int i = 0; i <= text.Length; i++)
            {
                char c = i < text.Length ? text[i] : '\n';
                if (inQuote)
                {
                    if (c == '\n') throw line.Error("unclosed quote");
                    if (c == '"') inQuote = false; else sb.Append(c);
                }
                else if (c == '"') inQuote = any = true;
                else if (c == '=' && key == null) { key = sb.ToString(); sb.Clear(); any = true; }
                else if (c == '#' || c == '\n' || char.IsWhiteSpace(c))
                {
                    if (any) yield return new KeyValuePair<string, string>(key, sb.ToString());
                    sb.Clear(); key = null; any = false;
                    if (c == '#') yield break;
                }
                else { sb.Append(c); any = true; }
            }
        }

        /// <summary>Builds one document from one model file.</summary>
        private sealed class Build
        {
            private readonly ModelReader m_reader;
            private readonly string m_dir;
            private readonly Dictionary<int, string> m_categoryNames = new Dictionary<int, string>();
            private readonly Dictionary<string, Material> m_materials = new Dictionary<string, Material>();
            private readonly Dictionary<string, Element> m_families = new Dictionary<string, Element>();
            private readonly HashSet<int> m_groups = new HashSet<int>();
            private int m_next;
            public readonly Document Doc;

            public Build(ModelReader reader, string path)
            {
                m_reader = reader;
                m_dir = Path.GetDirectoryName(path);
                List<Line> lines = Parse(path);
                Doc = new Document(path);

                int max = 0;
                foreach (Line l in lines)
                {
                    if (!s_keywords.Contains(l.Keyword)) throw l.Error("unknown keyword");
                    if (s_idKeywords.Contains(l.Keyword))
                    {
                        int id = l.Args.Count == 0 ? 0 : l.Int(l.Args[0], "id");
                        if (id <= 0) throw l.Error("expects a positive element id");
                        max = Math.Max(max, id);
                    }
                    if (l.Keyword == "material" && l.Key("id") != null) max = Math.Max(max, l.Int(l.Key("id"), "id"));
                    string cat = l.Key("category");
                    int colon = cat == null ? -1 : cat.IndexOf(':');
                    if (colon < 0) continue;
                    int cid = l.Int(cat.Substring(0, colon), "category id");
                    string name = cat.Substring(colon + 1), known;
                    if (m_categoryNames.TryGetValue(cid, out known) && known != name) throw l.Error("category " + cid + " named both '" + known + "' and '" + name + "'");
                    m_categoryNames[cid] = name;
                }
                // Revit assigns element ids itself and a caller cannot choose them; here the ids
                // written in the file are kept as they are, so the ids the add-in sees under this
                // stub come from the model file.
                m_next = max + 1;
                foreach (string single in new[] { "saved", "view", "location" })
                    if (lines.Count(l => l.Keyword == single) > 1) throw lines.Last(l => l.Keyword == single).Error("given twice");

                AddCategory((int)BuiltInCategory.OST_Planting, "Planting");
                Func<string, IEnumerable<Line>> of = k => lines.Where(l => l.Keyword == k).ToList();
                foreach (Line l in of("saved")) Saved(l);
                MakeView(of("view").FirstOrDefault());
                MakeLocation(of("location").FirstOrDefault());
                foreach (Line l in of("basepoint")) MakeBasePoint(l);
                foreach (Line l in of("material")) MakeMaterial(l);
                foreach (Line l in of("appasset"))
                {
                    l.Expect(1, 1, new[] { "color", "texture", "scale", "library" });
                    m_reader.m_app.AddLibraryAsset(MakeAsset(l, l.Args[0], l.Args[0], ColorOf(l)));
                }
                foreach (Line l in of("group")) MakeGroup(l);
                foreach (Line l in lines)
                {
                    if (l.Keyword == "element") MakeElement(l);
                    else if (l.Keyword == "instance" || l.Keyword == "planting") MakeInstance(l);
                    else if (l.Keyword == "link") MakeLink(l);
                }
                foreach (Line l in of("select")) Select(l);
                foreach (Line l in of("hide")) Hide(l);
            }

            private Category AddCategory(int id, string name)
            {
                Category c;
                if (!Doc.Settings.Categories.ById.TryGetValue(id, out c)) Doc.Settings.Categories.ById[id] = c = new Category(id, name);
                return c;
            }

            private Category CategoryOf(Line l, string fallback)
            {
                string text = l.Key("category") ?? fallback;
                if (text == null) return null;
                int colon = text.IndexOf(':');
                int id = l.Int(colon >= 0 ? text.Substring(0, colon) : text, "category id");
                string name;
                if (colon >= 0) name = text.Substring(colon + 1);
                else if (!m_categoryNames.TryGetValue(id, out name)) throw l.Error("category " + id + " has no name (write category=" + id + ":NAME once)");
                return AddCategory(id, name);
            }

            private string ResolvePath(string p)
            {
                if (p.Length >= 2 && p[1] == ':' || p.StartsWith("\\\\")) return p; // a Windows path, kept as written
                if (Path.DirectorySeparatorChar == '/') p = p.Replace('\\', '/');
                return Path.IsPathRooted(p) ? p : Path.GetFullPath(Path.Combine(m_dir, p));
            }

            private void Saved(Line l)
            {
                l.Expect(1, 1, s_none);
                string v = l.Args[0];
                Doc.PathName = v.Equals("yes", StringComparison.OrdinalIgnoreCase) ? Doc.SourcePath : v.Equals("no", StringComparison.OrdinalIgnoreCase) ? "" : v;
            }

            // view kind | ViewType | default name
            private static readonly string[] s_views = { "3d|ThreeD|{3D}", "floorplan|FloorPlan|Level 1", "ceilingplan|CeilingPlan|Level 1", "elevation|Elevation|South",
                "section|Section|Section 1", "sheet|DrawingSheet|A101", "schedule|Schedule|Schedule", "drafting|DraftingView|Drafting 1" };

            private void MakeView(Line l)
            {
                string kind = "3d", name = null, filter = "complete";
                if (l != null)
                {
                    l.Expect(0, 1, new[] { "name", "phasefilter" });
                    if (l.Args.Count > 0) kind = l.Args[0].ToLowerInvariant();
                    name = l.Key("name");
                    filter = (l.Key("phasefilter") ?? filter).ToLowerInvariant();
                    if (filter != "complete" && filter != "none") throw l.Error("phasefilter is complete or none");
                    if (kind != "none" && !s_views.Any(x => x.StartsWith(kind + "|"))) throw l.Error("unknown view kind '" + kind + "'");
                }
                Phase phase = Doc.Add(new Phase(Doc, m_next++, "New Construction"));
                PhaseFilter pf = null;
                if (filter == "complete")
                {
                    pf = Doc.Add(new PhaseFilter(Doc, m_next++, "Show Complete"));
                    pf.Presentation[ElementOnPhaseStatus.Demolished] = pf.Presentation[ElementOnPhaseStatus.Temporary] = PhaseStatusPresentation.DontShow;
                }
                if (kind == "none") return;
                string[] v = s_views.First(x => x.StartsWith(kind + "|")).Split('|');
                ViewType type = (ViewType)Enum.Parse(typeof(ViewType), v[1]);
                View view = type == ViewType.ThreeD ? new View3D(Doc, m_next++, name ?? v[2]) : new View(Doc, m_next++, name ?? v[2], type);
                view.Parameters[BuiltInParameter.VIEW_PHASE] = new Parameter(phase.Id);
                view.Parameters[BuiltInParameter.VIEW_PHASE_FILTER] = new Parameter(pf != null ? pf.Id : ElementId.InvalidElementId);
                Doc.ActiveView = Doc.Add(view);
            }

            private void MakeLocation(Line l)
            {
                ProjectLocation loc = Doc.ActiveProjectLocation = Doc.Add(new ProjectLocation(Doc, m_next++, "Internal"));
                if (l == null) return;
                l.Expect(0, 0, new[] { "ew", "ns", "elevation", "angle" });
                loc.Position = new ProjectPosition(l.Num("ew", 0), l.Num("ns", 0), l.Num("elevation", 0), l.Num("angle", 0) * Math.PI / 180);
            }

            private void MakeBasePoint(Line l)
            {
                l.Expect(1, 1, new[] { "ew", "ns", "elevation", "angle" });
                string kind = l.Args[0].ToLowerInvariant();
                if (kind != "shared" && kind != "project") throw l.Error("is shared or project");
                BasePoint bp = Doc.Add(new BasePoint(Doc, m_next++, kind == "shared" ? "Survey Point" : "Project Base Point", kind == "shared"));
                bp.Parameters[BuiltInParameter.BASEPOINT_EASTWEST_PARAM] = new Parameter(l.Num("ew", 0));
                bp.Parameters[BuiltInParameter.BASEPOINT_NORTHSOUTH_PARAM] = new Parameter(l.Num("ns", 0));
                bp.Parameters[BuiltInParameter.BASEPOINT_ELEVATION_PARAM] = new Parameter(l.Num("elevation", 0));
                bp.Parameters[BuiltInParameter.BASEPOINT_ANGLETON_PARAM] = new Parameter(l.Num("angle", 0) * Math.PI / 180);
            }

            private static Color ColorOf(Line l)
            {
                double[] c = l.Numbers("color", 3);
                if (c == null) return Color.Invalid();
                if (c.Any(v => v < 0 || v > 255 || v != Math.Floor(v))) throw l.Error("color values are integers 0..255");
                return new Color((byte)c[0], (byte)c[1], (byte)c[2]);
            }

            private void MakeMaterial(Line l)
            {
                l.Expect(1, 1, new[] { "id", "color", "transparency", "texture", "scale", "library", "asset" }, "noasset");
                string name = l.Args[0];
                if (m_materials.ContainsKey(name)) throw l.Error("material '" + name + "' given twice");
                int id = l.Key("id") != null ? l.Int(l.Key("id"), "id") : m_next++;
                if (id <= 0 || Doc.GetElement(new ElementId(id)) != null) throw l.Error("id " + id + " is not positive or used twice");
                Material m = m_materials[name] = Doc.Add(new Material(Doc, id, name));
                m.Color = ColorOf(l);
                double t = l.Num("transparency", 0);
                if (t < 0 || t > 100 || t != Math.Floor(t)) throw l.Error("transparency is an integer 0..100");
                m.Transparency = (int)t;
                if (!l.Flag("noasset"))
                    m.AppearanceAssetId = Doc.Add(new AppearanceAssetElement(Doc, m_next++, MakeAsset(l, l.Key("asset") ?? name, name, m.Color))).Id;
                else if (new[] { "texture", "scale", "library", "asset" }.Any(k => l.Key(k) != null))
                    throw l.Error("noasset goes without texture, scale, library and asset");
            }

            private Asset MakeAsset(Line l, string assetName, string uiName, Color color)
            {
                Asset asset = new Asset(assetName), scaleHolder = asset;
                string library = l.Key("library"), texture = l.Key("texture"), scale = l.Key("scale");
                asset.Add(new AssetPropertyString("UIName", library ?? uiName));
                if (library != null) asset.Add(new AssetPropertyString("AssetLibID", library));
                AssetPropertyDoubleArray4d diffuse = color.IsValid
                    ? new AssetPropertyDoubleArray4d("generic_diffuse", color.Red / 255.0, color.Green / 255.0, color.Blue / 255.0, 1)
                    : new AssetPropertyDoubleArray4d("generic_diffuse", 1, 1, 1, 1);
                asset.Add(diffuse);
                if (texture != null)
                {
                    diffuse.Connected.Add(scaleHolder = new Asset("UnifiedBitmap")
                        .Add(new AssetPropertyString("assettype", "texture"))
                        .Add(new AssetPropertyString("unifiedbitmap_Bitmap", ResolvePath(texture))));
                }
                if (scale != null)
                {
                    string[] parts = scale.Split(',');
                    if (parts.Length < 2 || parts.Length > 3) throw l.Error("scale is X,Y[,UNIT]");
                    DisplayUnitType unit = parts.Length == 3 ? Unit(l, parts[2].Trim()) : DisplayUnitType.DUT_DECIMAL_FEET;
                    scaleHolder.Add(new AssetPropertyDistance("texture_RealWorldScaleX", l.Number(parts[0], "scale"), unit));
                    scaleHolder.Add(new AssetPropertyDistance("texture_RealWorldScaleY", l.Number(parts[1], "scale"), unit));
                }
                return asset;
            }

            private static DisplayUnitType Unit(Line l, string text)
            {
                string[] aliases = { "m", "DUT_METERS", "dm", "DUT_DECIMETERS", "cm", "DUT_CENTIMETERS", "mm", "DUT_MILLIMETERS", "ft", "DUT_DECIMAL_FEET", "in", "DUT_DECIMAL_INCHES" };
                int i = Array.FindIndex(aliases, a => a.Equals(text, StringComparison.OrdinalIgnoreCase));
                if (i >= 0 && i % 2 == 0) text = aliases[i + 1];
                DisplayUnitType unit;
                if (Enum.TryParse(text, true, out unit) && Enum.IsDefined(typeof(DisplayUnitType), unit)) return unit;
                throw l.Error("unknown unit '" + text + "'");
            }

            private void MakeGroup(Line l)
            {
                l.Expect(1, 1, new[] { "name", "category" });
                int id = l.Int(l.Args[0], "id");
                Add(l, new Element(Doc, id, l.Key("name") ?? "Group " + id) { Category = CategoryOf(l, null) }, false);
                m_groups.Add(id);
            }

            private void MakeElement(Line l)
            {
                l.Expect(1, 1, new[] { "name", "category", "material", "at", "size", "group", "phase" });
                Category cat = CategoryOf(l, null);
                Element e = new Element(Doc, l.Int(l.Args[0], "id"), l.Key("name") ?? (cat != null ? cat.Name : "Element")) { Category = cat };
                e.BoxMin = l.Vec("at", XYZ.Zero);
                e.BoxMax = e.BoxMin + Size(l);
                Add(l, e, true);
            }

            private void MakeInstance(Line l)
            {
                bool planting = l.Keyword == "planting";
                string[] keys = { "family", "type", "material", "at", "rotation", "size", "group", "phase", planting ? "" : "category" };
                l.Expect(1, 1, keys, "mirrored");
                string familyName = l.Key("family"), typeName = l.Key("type") ?? familyName;
                if (string.IsNullOrEmpty(familyName)) throw l.Error("needs family=NAME");
                Category cat = planting ? AddCategory((int)BuiltInCategory.OST_Planting, "Planting") : CategoryOf(l, "-2000151:Generic Models");
                Element found;
                Family family = m_families.TryGetValue(familyName, out found) ? (Family)found : (Family)(m_families[familyName] = Doc.Add(new Family(Doc, m_next++, familyName)));
                FamilySymbol symbol = m_families.TryGetValue(familyName + "\n" + typeName, out found) ? (FamilySymbol)found : null;
                if (symbol == null)
                    m_families[familyName + "\n" + typeName] = symbol = Doc.Add(new FamilySymbol(Doc, m_next++, typeName, family) { Category = cat });
                else if (symbol.Category != cat) throw l.Error("type '" + typeName + "' of '" + familyName + "' used with two categories");

                XYZ at = l.Vec("at", XYZ.Zero), size = Size(l);
                double rotation = l.Num("rotation", 0) * Math.PI / 180;
                FamilyInstance fi = new FamilyInstance(Doc, l.Int(l.Args[0], "id"), symbol) { Category = cat, Mirrored = l.Flag("mirrored") };
                fi.LocationValue = new LocationPoint(at, rotation);
                Transform t = Transform.CreateRotation(XYZ.BasisZ, rotation);
                if (fi.Mirrored) t.BasisX = -t.BasisX;
                t.Origin = at;
                fi.InstanceTransform = t;
                fi.BoxMin = new XYZ(-size.X / 2, -size.Y / 2, 0);
                fi.BoxMax = new XYZ(size.X / 2, size.Y / 2, size.Z);
                Add(l, fi, true);
            }

            private void MakeLink(Line l)
            {
                l.Expect(1, 1, new[] { "file", "at", "rotation", "name", "group", "phase" });
                string file = l.Key("file");
                if (string.IsNullOrEmpty(file)) throw l.Error("needs file=PATH");
                string full = ResolvePath(file);
                Document linked;
                try { linked = m_reader.Load(full); }
                catch (FileNotFoundException ex) { throw l.Error(ex.Message); }
                Element found;
                RevitLinkType type = m_families.TryGetValue("link\n" + full, out found) ? (RevitLinkType)found
                    : (RevitLinkType)(m_families["link\n" + full] = Doc.Add(new RevitLinkType(Doc, m_next++, Path.GetFileName(full))));
                type.Category = AddCategory(-2001352, "RVT Links");
                Transform t = Transform.CreateRotation(XYZ.BasisZ, l.Num("rotation", 0) * Math.PI / 180);
                t.Origin = l.Vec("at", XYZ.Zero);
                Add(l, new RevitLinkInstance(Doc, l.Int(l.Args[0], "id"), l.Key("name") ?? Path.GetFileName(full), type)
                {
                    Category = type.Category, LinkDocument = linked, LinkTransform = t,
                }, true);
            }

            private XYZ Size(Line l)
            {
                XYZ size = l.Vec("size", null);
                if (size == null) throw l.Error("needs size=SX,SY,SZ");
                if (size.X < 0 || size.Y < 0 || size.Z < 0) throw l.Error("sizes must not be negative");
                return size;
            }

            /// <summary>Adds the element; a model element also takes material, group and phase.</summary>
            private void Add(Line l, Element e, bool model)
            {
                if (Doc.GetElement(e.Id) != null) throw l.Error("id " + e.Id + " is used twice");
                if (model)
                {
                    string material = l.Key("material"), group = l.Key("group"), phase = l.Key("phase");
                    Material m;
                    if (material != null && !m_materials.TryGetValue(material, out m)) throw l.Error("no material '" + material + "'");
                    if (material != null) e.MaterialId = m_materials[material].Id;
                    if (group != null && !m_groups.Contains(l.Int(group, "group"))) throw l.Error("no group " + group);
                    if (group != null) e.GroupId = new ElementId(l.Int(group, "group"));
                    string[] phases = { "new", "existing", "demolished", "temporary" };
                    if (phase != null && !phases.Contains(phase.ToLowerInvariant())) throw l.Error("phase is new, existing, demolished or temporary");
                    // Revit works out an element's phase status for each phase from the phases it
                    // was created and demolished in (Element.GetPhaseStatus); here one fixed
                    // status from the file is stored on the element, whatever the view's phase.
                    if (phase != null) e.PhaseStatus = (ElementOnPhaseStatus)Enum.Parse(typeof(ElementOnPhaseStatus), phase, true);
                }
                Doc.Add(e, model);
            }

            private void Select(Line l)
            {
                l.Expect(0, int.MaxValue, s_none);
                foreach (ElementId id in l.Args.Select(a => new ElementId(l.Int(a, "id"))))
                {
                    if (Doc.GetElement(id) == null) throw l.Error("no element " + id);
                    // Revit keeps the selection on the UIDocument (Selection.GetElementIds), not
                    // on the Document; this stub stores it on the document.
                    if (!Doc.SelectedIds.Contains(id)) Doc.SelectedIds.Add(id);
                }
            }

            private void Hide(Line l)
            {
                l.Expect(0, int.MaxValue, s_none);
                if (Doc.ActiveView == null) throw l.Error("there is no active view (view none)");
                foreach (int id in l.Args.Select(a => l.Int(a, "id")))
                {
                    if (id < 0) Doc.ActiveView.HiddenCategoryIds.Add(id);
                    else if (Doc.GetElement(new ElementId(id)) == null) throw l.Error("no element " + id);
                    else Doc.ActiveView.HiddenIds.Add(id);
                }
            }
        }
    }
}
