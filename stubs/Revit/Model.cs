// Stand-in for the Revit API (host): reads the plain-text model file that stands for a Revit
// project (Application.OpenDocumentFile). Written for this repository; the format is ours.
//
// One statement per line; '#' starts a comment; tokens are separated by blanks; "..." quotes a
// token (or the value of key="..."); key=value options may come in any order. Lengths in feet,
// angles in degrees. Paths are relative to the model file's folder unless absolute.
//
//   saved yes | no | PATH         PathName = this file's full path (default) | "" (never saved) | PATH
//   view KIND [name=N] [phasefilter=complete|none]
//                                 active view; KIND = 3d (default) | floorplan | ceilingplan |
//                                 elevation | section | sheet | schedule | drafting | none
//   location [ew=] [ns=] [elevation=] [angle=]     the active project position
//   basepoint shared|project [ew=] [ns=] [elevation=] [angle=]
//   material NAME [id=N] [color=R,G,B] [transparency=0..100] [texture=PATH] [scale=X,Y[,UNIT]]
//                 [library=LIBID] [asset=ASSETNAME] [noasset]
//   appasset NAME [color=R,G,B] [texture=PATH] [scale=X,Y[,UNIT]] [library=LIBID]
//                                 an appearance asset of the application's library
//   group ID [name=N] [category=C]
//   element ID size=SX,SY,SZ [at=X,Y,Z] [name=N] [category=C] [material=M] [group=ID] [phase=P]
//                                 a box from at (min corner) to at+size, in model coordinates
//   instance ID family=F size=SX,SY,SZ [type=T] [at=X,Y,Z] [rotation=DEG] [mirrored] [category=C]
//                 [material=M] [group=ID] [phase=P]
//                                 family instance; its symbol's box is centred on the location in
//                                 X and Y and stands on it (z 0..SZ); the transform rotates about Z
//                                 (after mirroring local X when mirrored) and moves to the location
//   planting ID ...               an instance (same keys, no category) in Planting (-2001360)
//   link ID file=PATH [at=X,Y,Z] [rotation=DEG] [name=N] [group=ID]
//                                 an instance of another model file
//   select ID ...                 the selection (any element ids of this file)
//   hide ID ...                   hidden in the active view; a negative id hides a category
//
// C (category) = ID:NAME, or ID alone once the name was given elsewhere in the file (instances
// default to -2000151:Generic Models). UNIT = m, dm, cm, mm, ft, in or a DisplayUnitType name
// (default ft). P = new (default), existing, demolished, temporary; with phasefilter=complete
// (the default) demolished and temporary elements are not shown. Ids of elements must be
// positive and unique; the stand-in's own elements (view, phase, materials without id=, assets,
// families, symbols, link types, base points) get ids after the largest one in the file.
// Each material gets an appearance asset (unless noasset): UIName = library or the material name,
// AssetLibID = library, generic_diffuse = colour/255 (white without colour) and, with a texture,
// a connected bitmap asset (assettype=texture, unifiedbitmap_Bitmap = full path,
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
    internal static class ModelReader
    {
        internal static Document Read(RevitApplication app, string path)
        {
            return new Reader(app).Load(Path.GetFullPath(path));
        }

        private sealed class Line
        {
            public string File;
            public int No;
            public string Keyword;
            public readonly List<string> Args = new List<string>();
            public readonly Dictionary<string, string> Keys = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            public Exception Error(string message) { return new InvalidDataException(File + ":" + No + ": " + Keyword + ": " + message); }

            public void Expect(int minArgs, int maxArgs, string[] keys, string[] flags)
            {
                int positional = Args.Count(a => !flags.Contains(a, StringComparer.OrdinalIgnoreCase));
                if (positional < minArgs) throw Error("expects " + minArgs + " value(s) before its options");
                if (positional > maxArgs) throw Error("unexpected value '" + Args.Last(a => !flags.Contains(a, StringComparer.OrdinalIgnoreCase)) + "'");
                foreach (string k in Keys.Keys)
                    if (!keys.Contains(k, StringComparer.OrdinalIgnoreCase)) throw Error("unknown option '" + k + "'");
            }

            public string Key(string key) { string v; return Keys.TryGetValue(key, out v) ? v : null; }
            public bool Flag(string flag) { return Args.Skip(1).Contains(flag, StringComparer.OrdinalIgnoreCase); }

            public double Number(string text, string what)
            {
                double d;
                if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) throw Error("bad number for " + what + ": '" + text + "'");
                return d;
            }

            public double Num(string key, double fallback) { string v = Key(key); return v == null ? fallback : Number(v, key); }

            public int Int(string text, string what)
            {
                int i;
                if (!int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) throw Error("bad integer for " + what + ": '" + text + "'");
                return i;
            }

            public double[] Numbers(string key, int min, int max)
            {
                string v = Key(key);
                if (v == null) return null;
                string[] parts = v.Split(',');
                if (parts.Length < min || parts.Length > max) throw Error(key + " expects " + min + (max > min ? ".." + max : "") + " comma-separated values");
                return parts.Select(p => Number(p.Trim(), key)).ToArray();
            }

            public XYZ Vec(string key, XYZ fallback)
            {
                double[] n = Numbers(key, 3, 3);
                return n == null ? fallback : new XYZ(n[0], n[1], n[2]);
            }
        }

        private static List<Line> Parse(string path)
        {
            List<Line> lines = new List<Line>();
            string[] text = File.ReadAllLines(path);
            for (int i = 0; i < text.Length; i++)
            {
                Line line = new Line { File = path, No = i + 1 };
                bool first = true;
                foreach (KeyValuePair<string, string> t in Tokenize(text[i], line))
                {
                    if (first) { line.Keyword = t.Value.ToLowerInvariant(); first = false; if (t.Key != null) throw line.Error("a line starts with a keyword"); }
                    else if (t.Key == null) line.Args.Add(t.Value);
                    else if (line.Keys.ContainsKey(t.Key)) throw line.Error("option '" + t.Key + "' given twice");
                    else line.Keys[t.Key] = t.Value;
                }
                if (!first) lines.Add(line);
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
                if (inQuote && c == '\n') throw line.Error("unclosed quote");
                if (inQuote) { if (c == '"') inQuote = false; else sb.Append(c); continue; }
                if (c == '"') { inQuote = true; any = true; continue; }
                if (c == '=' && key == null) { key = sb.ToString(); sb.Clear(); any = true; continue; }
                if (c == '#' || c == '\n' || char.IsWhiteSpace(c))
                {
                    if (any) yield return new KeyValuePair<string, string>(key, sb.ToString());
                    sb.Clear(); key = null; any = false;
                    if (c == '#') yield break;
                    continue;
                }
                sb.Append(c); any = true;
            }
        }

        private static readonly string[] s_keywords = { "saved", "view", "location", "basepoint", "material", "appasset", "group", "element", "instance", "planting", "link", "select", "hide" };
        private static readonly string[] s_elementKeywords = { "group", "element", "instance", "planting", "link" };

        private sealed class Reader
        {
            private readonly RevitApplication m_app;
            private readonly Dictionary<string, Document> m_loaded = new Dictionary<string, Document>();
            private readonly Stack<string> m_loading = new Stack<string>();

            public Reader(RevitApplication app) { m_app = app; }

            public Document Load(string path)
            {
                Document loaded;
                if (m_loaded.TryGetValue(path, out loaded)) return loaded;
                if (m_loading.Contains(path)) throw new InvalidDataException("Circular link: " + string.Join(" -> ", m_loading.Reverse().Concat(new[] { path })));
                if (!File.Exists(path)) throw new FileNotFoundException("Model file not found: " + path, path);
                m_loading.Push(path);
                Document doc = new Build(this, path).Doc;
                m_loading.Pop();
                m_loaded[path] = doc;
                return doc;
            }

            private sealed class Build
            {
                private readonly Reader m_reader;
                private readonly string m_dir;
                private readonly List<Line> m_lines;
                private readonly Dictionary<int, string> m_categoryNames = new Dictionary<int, string>();
                private readonly Dictionary<string, Material> m_materials = new Dictionary<string, Material>();
                private readonly Dictionary<string, Family> m_families = new Dictionary<string, Family>();
                private readonly Dictionary<string, FamilySymbol> m_symbols = new Dictionary<string, FamilySymbol>();
                private readonly Dictionary<string, RevitLinkType> m_linkTypes = new Dictionary<string, RevitLinkType>();
                private readonly HashSet<int> m_groups = new HashSet<int>();
                private int m_next;
                public readonly Document Doc;

                public Build(Reader reader, string path)
                {
                    m_reader = reader;
                    m_dir = Path.GetDirectoryName(path);
                    m_lines = Parse(path);
                    Doc = new Document(path);

                    int max = 0;
                    foreach (Line l in m_lines)
                    {
                        if (!s_keywords.Contains(l.Keyword)) throw l.Error("unknown keyword");
                        if (s_elementKeywords.Contains(l.Keyword))
                        {
                            if (l.Args.Count == 0) throw l.Error("expects an element id");
                            int id = l.Int(l.Args[0], "id");
                            if (id <= 0) throw l.Error("element ids must be positive");
                            max = Math.Max(max, id);
                        }
                        if (l.Keyword == "material" && l.Key("id") != null) max = Math.Max(max, l.Int(l.Key("id"), "id"));
                        string cat = l.Key("category");
                        int colon = cat == null ? -1 : cat.IndexOf(':');
                        if (colon >= 0)
                        {
                            int cid = l.Int(cat.Substring(0, colon), "category id");
                            string name = cat.Substring(colon + 1), known;
                            if (m_categoryNames.TryGetValue(cid, out known) && known != name) throw l.Error("category " + cid + " named both '" + known + "' and '" + name + "'");
                            m_categoryNames[cid] = name;
                        }
                    }
                    m_next = max + 1;
                    foreach (string single in new[] { "saved", "view", "location" })
                        if (m_lines.Count(l => l.Keyword == single) > 1) throw m_lines.Last(l => l.Keyword == single).Error("given twice");

                    AddCategory((int)BuiltInCategory.OST_Planting, "Planting");
                    Of("saved").ToList().ForEach(Saved);
                    MakeView(Of("view").FirstOrDefault());
                    MakeLocation(Of("location").FirstOrDefault());
                    Of("basepoint").ToList().ForEach(MakeBasePoint);
                    Of("material").ToList().ForEach(MakeMaterial);
                    foreach (Line l in Of("appasset"))
                    {
                        l.Expect(1, 1, new[] { "color", "texture", "scale", "library" }, new string[0]);
                        reader.m_app.AddLibraryAsset(MakeAsset(l, l.Args[0], l.Args[0], ColorOf(l)));
                    }
                    Of("group").ToList().ForEach(MakeGroup);
                    foreach (Line l in m_lines)
                    {
                        if (l.Keyword == "element") MakeElement(l);
                        else if (l.Keyword == "instance" || l.Keyword == "planting") MakeInstance(l);
                        else if (l.Keyword == "link") MakeLink(l);
                    }
                    Of("select").ToList().ForEach(Select);
                    Of("hide").ToList().ForEach(Hide);
                }

                private IEnumerable<Line> Of(string keyword) { return m_lines.Where(l => l.Keyword == keyword); }

                private Category AddCategory(int id, string name)
                {
                    Category c;
                    if (!Doc.Settings.Categories.ById.TryGetValue(id, out c))
                        Doc.Settings.Categories.ById[id] = c = new Category(id, name);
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
                    bool windows = p.Length >= 2 && p[1] == ':' || p.StartsWith("\\\\");
                    if (windows) return p;
                    if (Path.DirectorySeparatorChar == '/') p = p.Replace('\\', '/');
                    return Path.IsPathRooted(p) ? p : Path.GetFullPath(Path.Combine(m_dir, p));
                }

                private void Saved(Line l)
                {
                    l.Expect(1, 1, new string[0], new string[0]);
                    string v = l.Args[0];
                    if (v.Equals("yes", StringComparison.OrdinalIgnoreCase)) Doc.PathName = Doc.SourcePath;
                    else if (v.Equals("no", StringComparison.OrdinalIgnoreCase)) Doc.PathName = "";
                    else Doc.PathName = v;
                }

                private void MakeView(Line l)
                {
                    string kind = "3d", name = null, filter = "complete";
                    if (l != null)
                    {
                        l.Expect(0, 1, new[] { "name", "phasefilter" }, new string[0]);
                        if (l.Args.Count > 0) kind = l.Args[0].ToLowerInvariant();
                        name = l.Key("name");
                        filter = (l.Key("phasefilter") ?? filter).ToLowerInvariant();
                        if (filter != "complete" && filter != "none") throw l.Error("phasefilter is complete or none");
                    }
                    Phase phase = Doc.Add(new Phase(Doc, m_next++, "New Construction"));
                    PhaseFilter pf = null;
                    if (filter == "complete")
                    {
                        pf = Doc.Add(new PhaseFilter(Doc, m_next++, "Show Complete"));
                        pf.Presentation[ElementOnPhaseStatus.Demolished] = PhaseStatusPresentation.DontShow;
                        pf.Presentation[ElementOnPhaseStatus.Temporary] = PhaseStatusPresentation.DontShow;
                    }
                    View view;
                    switch (kind)
                    {
                        case "none": return;
                        case "3d": view = new View3D(Doc, m_next++, name ?? "{3D}"); break;
                        case "floorplan": view = new View(Doc, m_next++, name ?? "Level 1", ViewType.FloorPlan); break;
                        case "ceilingplan": view = new View(Doc, m_next++, name ?? "Level 1", ViewType.CeilingPlan); break;
                        case "elevation": view = new View(Doc, m_next++, name ?? "South", ViewType.Elevation); break;
                        case "section": view = new View(Doc, m_next++, name ?? "Section 1", ViewType.Section); break;
                        case "sheet": view = new View(Doc, m_next++, name ?? "A101", ViewType.DrawingSheet); break;
                        case "schedule": view = new View(Doc, m_next++, name ?? "Schedule", ViewType.Schedule); break;
                        case "drafting": view = new View(Doc, m_next++, name ?? "Drafting 1", ViewType.DraftingView); break;
                        default: throw l.Error("unknown view kind '" + kind + "'");
                    }
                    view.Parameters[BuiltInParameter.VIEW_PHASE] = new Parameter(phase.Id);
                    view.Parameters[BuiltInParameter.VIEW_PHASE_FILTER] = new Parameter(pf != null ? pf.Id : ElementId.InvalidElementId);
                    Doc.ActiveView = Doc.Add(view);
                }

                private void MakeLocation(Line l)
                {
                    ProjectLocation loc = Doc.Add(new ProjectLocation(Doc, m_next++, "Internal"));
                    if (l != null)
                    {
                        l.Expect(0, 0, new[] { "ew", "ns", "elevation", "angle" }, new string[0]);
                        loc.Position = new ProjectPosition(l.Num("ew", 0), l.Num("ns", 0), l.Num("elevation", 0), l.Num("angle", 0) * Math.PI / 180);
                    }
                    Doc.ActiveProjectLocation = loc;
                }

                private void MakeBasePoint(Line l)
                {
                    l.Expect(1, 1, new[] { "ew", "ns", "elevation", "angle" }, new string[0]);
                    string kind = l.Args[0].ToLowerInvariant();
                    if (kind != "shared" && kind != "project") throw l.Error("is shared or project");
                    BasePoint bp = Doc.Add(new BasePoint(Doc, m_next++, kind == "shared" ? "Survey Point" : "Project Base Point", kind == "shared"));
                    bp.Parameters[BuiltInParameter.BASEPOINT_EASTWEST_PARAM] = new Parameter(l.Num("ew", 0));
                    bp.Parameters[BuiltInParameter.BASEPOINT_NORTHSOUTH_PARAM] = new Parameter(l.Num("ns", 0));
                    bp.Parameters[BuiltInParameter.BASEPOINT_ELEVATION_PARAM] = new Parameter(l.Num("elevation", 0));
                    bp.Parameters[BuiltInParameter.BASEPOINT_ANGLETON_PARAM] = new Parameter(l.Num("angle", 0) * Math.PI / 180);
                }

                private Color ColorOf(Line l)
                {
                    double[] c = l.Numbers("color", 3, 3);
                    if (c == null) return Color.Invalid();
                    if (c.Any(v => v < 0 || v > 255 || v != Math.Floor(v))) throw l.Error("color values are integers 0..255");
                    return new Color((byte)c[0], (byte)c[1], (byte)c[2]);
                }

                private void MakeMaterial(Line l)
                {
                    l.Expect(1, 1, new[] { "id", "color", "transparency", "texture", "scale", "library", "asset" }, new[] { "noasset" });
                    string name = l.Args[0];
                    if (m_materials.ContainsKey(name)) throw l.Error("material '" + name + "' given twice");
                    int id = l.Key("id") != null ? l.Int(l.Key("id"), "id") : m_next++;
                    if (id <= 0) throw l.Error("ids must be positive");
                    if (Doc.GetElement(new ElementId(id)) != null) throw l.Error("id " + id + " is used twice");
                    Material m = Doc.Add(new Material(Doc, id, name));
                    m.Color = ColorOf(l);
                    double t = l.Num("transparency", 0);
                    if (t < 0 || t > 100 || t != Math.Floor(t)) throw l.Error("transparency is an integer 0..100");
                    m.Transparency = (int)t;
                    if (l.Flag("noasset"))
                    {
                        if (l.Key("texture") != null || l.Key("scale") != null || l.Key("library") != null || l.Key("asset") != null)
                            throw l.Error("noasset goes without texture, scale, library and asset");
                    }
                    else
                    {
                        Asset asset = MakeAsset(l, l.Key("asset") ?? name, name, m.Color);
                        m.AppearanceAssetId = Doc.Add(new AppearanceAssetElement(Doc, m_next++, asset)).Id;
                    }
                    m_materials[name] = m;
                }

                private Asset MakeAsset(Line l, string assetName, string uiName, Color color)
                {
                    Asset asset = new Asset(assetName);
                    string library = l.Key("library");
                    asset.Add(new AssetPropertyString("UIName", library ?? uiName));
                    if (library != null) asset.Add(new AssetPropertyString("AssetLibID", library));
                    AssetPropertyDoubleArray4d diffuse = color.IsValid
                        ? new AssetPropertyDoubleArray4d("generic_diffuse", color.Red / 255.0, color.Green / 255.0, color.Blue / 255.0, 1)
                        : new AssetPropertyDoubleArray4d("generic_diffuse", 1, 1, 1, 1);
                    asset.Add(diffuse);
                    Asset scaleHolder = asset;
                    string texture = l.Key("texture");
                    if (texture != null)
                    {
                        Asset bitmap = new Asset("UnifiedBitmap")
                            .Add(new AssetPropertyString("assettype", "texture"))
                            .Add(new AssetPropertyString("unifiedbitmap_Bitmap", ResolvePath(texture)));
                        diffuse.Connected.Add(bitmap);
                        scaleHolder = bitmap;
                    }
                    string scale = l.Key("scale");
                    if (scale != null)
                    {
                        string[] parts = scale.Split(',');
                        if (parts.Length < 2 || parts.Length > 3) throw l.Error("scale is X,Y[,UNIT]");
                        DisplayUnitType unit = parts.Length == 3 ? Unit(l, parts[2].Trim()) : DisplayUnitType.DUT_DECIMAL_FEET;
                        scaleHolder.Add(new AssetPropertyDistance("texture_RealWorldScaleX", l.Number(parts[0].Trim(), "scale"), unit));
                        scaleHolder.Add(new AssetPropertyDistance("texture_RealWorldScaleY", l.Number(parts[1].Trim(), "scale"), unit));
                    }
                    return asset;
                }

                private static DisplayUnitType Unit(Line l, string text)
                {
                    switch (text.ToLowerInvariant())
                    {
                        case "m": return DisplayUnitType.DUT_METERS;
                        case "dm": return DisplayUnitType.DUT_DECIMETERS;
                        case "cm": return DisplayUnitType.DUT_CENTIMETERS;
                        case "mm": return DisplayUnitType.DUT_MILLIMETERS;
                        case "ft": return DisplayUnitType.DUT_DECIMAL_FEET;
                        case "in": return DisplayUnitType.DUT_DECIMAL_INCHES;
                    }
                    DisplayUnitType unit;
                    if (Enum.TryParse(text, true, out unit) && Enum.IsDefined(typeof(DisplayUnitType), unit)) return unit;
                    throw l.Error("unknown unit '" + text + "'");
                }

                private void MakeGroup(Line l)
                {
                    l.Expect(1, 1, new[] { "name", "category" }, new string[0]);
                    int id = l.Int(l.Args[0], "id");
                    Element g = Doc.Add(new Element(Doc, id, l.Key("name") ?? "Group " + id));
                    g.Category = CategoryOf(l, null);
                    m_groups.Add(id);
                }

                /// <summary>The options every model element takes: material, group, phase.</summary>
                private void Common(Line l, Element e)
                {
                    string material = l.Key("material");
                    if (material != null)
                    {
                        Material m;
                        if (!m_materials.TryGetValue(material, out m)) throw l.Error("no material '" + material + "'");
                        e.MaterialId = m.Id;
                    }
                    string group = l.Key("group");
                    if (group != null)
                    {
                        int gid = l.Int(group, "group");
                        if (!m_groups.Contains(gid)) throw l.Error("no group " + gid);
                        e.GroupId = new ElementId(gid);
                    }
                    string phase = l.Key("phase");
                    if (phase != null)
                    {
                        ElementOnPhaseStatus status;
                        if (!Enum.TryParse(phase, true, out status) || !new[] { "new", "existing", "demolished", "temporary" }.Contains(phase.ToLowerInvariant()))
                            throw l.Error("phase is new, existing, demolished or temporary");
                        e.PhaseStatus = status;
                    }
                }

                private XYZ Size(Line l)
                {
                    XYZ size = l.Vec("size", null);
                    if (size == null) throw l.Error("needs size=SX,SY,SZ");
                    if (size.X < 0 || size.Y < 0 || size.Z < 0) throw l.Error("sizes must not be negative");
                    return size;
                }

                private void MakeElement(Line l)
                {
                    l.Expect(1, 1, new[] { "name", "category", "material", "at", "size", "group", "phase" }, new string[0]);
                    Category cat = CategoryOf(l, null);
                    Element e = new Element(Doc, l.Int(l.Args[0], "id"), l.Key("name") ?? (cat != null ? cat.Name : "Element"));
                    e.Category = cat;
                    e.BoxMin = l.Vec("at", XYZ.Zero);
                    e.BoxMax = e.BoxMin + Size(l);
                    Common(l, e);
                    Add(l, e);
                }

                private void MakeInstance(Line l)
                {
                    bool planting = l.Keyword == "planting";
                    List<string> keys = new List<string> { "family", "type", "material", "at", "rotation", "size", "group", "phase" };
                    if (!planting) keys.Add("category");
                    l.Expect(1, 1, keys.ToArray(), new[] { "mirrored" });
                    string familyName = l.Key("family");
                    if (string.IsNullOrEmpty(familyName)) throw l.Error("needs family=NAME");
                    string typeName = l.Key("type") ?? familyName;
                    Category cat = planting ? AddCategory((int)BuiltInCategory.OST_Planting, "Planting") : CategoryOf(l, "-2000151:Generic Models");

                    Family family;
                    if (!m_families.TryGetValue(familyName, out family))
                        m_families[familyName] = family = Doc.Add(new Family(Doc, m_next++, familyName));
                    FamilySymbol symbol;
                    string symbolKey = familyName + "\n" + typeName;
                    if (!m_symbols.TryGetValue(symbolKey, out symbol))
                    {
                        m_symbols[symbolKey] = symbol = Doc.Add(new FamilySymbol(Doc, m_next++, typeName, family));
                        symbol.Category = cat;
                    }
                    else if (symbol.Category != cat) throw l.Error("type '" + typeName + "' of '" + familyName + "' used with two categories");

                    FamilyInstance fi = new FamilyInstance(Doc, l.Int(l.Args[0], "id"), symbol);
                    fi.Category = cat;
                    fi.Mirrored = l.Flag("mirrored");
                    XYZ at = l.Vec("at", XYZ.Zero);
                    double rotation = l.Num("rotation", 0) * Math.PI / 180;
                    fi.LocationValue = new LocationPoint(at, rotation);
                    Transform t = Transform.CreateRotation(XYZ.BasisZ, rotation);
                    if (fi.Mirrored) t.BasisX = -t.BasisX;
                    t.Origin = at;
                    fi.InstanceTransform = t;
                    XYZ size = Size(l);
                    fi.BoxMin = new XYZ(-size.X / 2, -size.Y / 2, 0);
                    fi.BoxMax = new XYZ(size.X / 2, size.Y / 2, size.Z);
                    Common(l, fi);
                    Add(l, fi);
                }

                private void MakeLink(Line l)
                {
                    l.Expect(1, 1, new[] { "file", "at", "rotation", "name", "group", "phase" }, new string[0]);
                    string file = l.Key("file");
                    if (string.IsNullOrEmpty(file)) throw l.Error("needs file=PATH");
                    string full = ResolvePath(file);
                    Document linked;
                    try { linked = m_reader.Load(full); }
                    catch (InvalidDataException) { throw; }
                    catch (Exception ex) { throw l.Error(ex.Message); }

                    RevitLinkType type;
                    if (!m_linkTypes.TryGetValue(full, out type))
                        m_linkTypes[full] = type = Doc.Add(new RevitLinkType(Doc, m_next++, Path.GetFileName(full)));
                    RevitLinkInstance li = new RevitLinkInstance(Doc, l.Int(l.Args[0], "id"), l.Key("name") ?? Path.GetFileName(full), type);
                    li.Category = AddCategory(-2001352, "RVT Links");
                    type.Category = li.Category;
                    li.LinkDocument = linked;
                    Transform t = Transform.CreateRotation(XYZ.BasisZ, l.Num("rotation", 0) * Math.PI / 180);
                    t.Origin = l.Vec("at", XYZ.Zero);
                    li.LinkTransform = t;
                    Common(l, li);
                    Add(l, li);
                }

                private void Add(Line l, Element e)
                {
                    if (Doc.GetElement(e.Id) != null) throw l.Error("id " + e.Id + " is used twice");
                    Doc.Add(e, true);
                }

                private void Select(Line l)
                {
                    l.Expect(0, int.MaxValue, new string[0], new string[0]);
                    foreach (string a in l.Args)
                    {
                        ElementId id = new ElementId(l.Int(a, "id"));
                        if (Doc.GetElement(id) == null) throw l.Error("no element " + id);
                        if (!Doc.SelectedIds.Contains(id)) Doc.SelectedIds.Add(id);
                    }
                }

                private void Hide(Line l)
                {
                    l.Expect(0, int.MaxValue, new string[0], new string[0]);
                    if (Doc.ActiveView == null) throw l.Error("there is no active view (view none)");
                    foreach (string a in l.Args)
                    {
                        int id = l.Int(a, "id");
                        if (id < 0) Doc.ActiveView.HiddenCategoryIds.Add(id);
                        else if (Doc.GetElement(new ElementId(id)) == null) throw l.Error("no element " + id);
                        else Doc.ActiveView.HiddenIds.Add(id);
                    }
                }
            }
        }
    }
}
