// Stand-in for the Revit API (host): rendering assets (Autodesk.Revit.Utility) and the
// application (Autodesk.Revit.ApplicationServices). Written for this repository from the add-in's
// calls.
using System;
using System.Collections;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.Utility
{
    public enum AssetType { Appearance }

    public enum AssetPropertyType { APT_String, APT_Distance, APT_DoubleArray4d, APT_Asset, APT_Reference }

    public class AssetProperty
    {
        internal readonly List<AssetProperty> Connected = new List<AssetProperty>();

        internal AssetProperty(string name, AssetPropertyType type) { Name = name; Type = type; }

        public string Name { get; }
        public AssetPropertyType Type { get; }
        public int NumberOfConnectedProperties { get { return Connected.Count; } }
        public AssetProperty GetConnectedProperty(int index) { return Connected[index]; }
        public IList<AssetProperty> GetAllConnectedProperties() { return Connected.ToArray(); }
    }

    /// <summary>A set of named properties; an asset is itself a property (of type APT_Asset).</summary>
    public class Asset : AssetProperty
    {
        private readonly List<AssetProperty> m_properties = new List<AssetProperty>();

        internal Asset(string name) : base(name, AssetPropertyType.APT_Asset) { }

        internal Asset Add(AssetProperty property) { m_properties.Add(property); return this; }

        public int Size { get { return m_properties.Count; } }
        public AssetProperty this[int index] { get { return m_properties[index]; } }

        /// <summary>The first property of that name, or null.</summary>
        public AssetProperty this[string name]
        {
            get { return m_properties.Find(p => p.Name == name); }
        }
    }

    public class AssetPropertyString : AssetProperty
    {
        internal AssetPropertyString(string name, string value) : base(name, AssetPropertyType.APT_String) { Value = value; }
        public string Value { get; }
    }

    public class AssetPropertyDistance : AssetProperty
    {
        internal AssetPropertyDistance(string name, double value, DisplayUnitType unit) : base(name, AssetPropertyType.APT_Distance) { Value = value; DisplayUnitType = unit; }
        public double Value { get; }
        public DisplayUnitType DisplayUnitType { get; }
    }

    public class AssetPropertyDoubleArray4d : AssetProperty
    {
        internal AssetPropertyDoubleArray4d(string name, double a, double b, double c, double d) : base(name, AssetPropertyType.APT_DoubleArray4d) { Value = new DoubleArray(a, b, c, d); }
        public DoubleArray Value { get; }
    }

    /// <summary>A property that refers to other assets through its connected properties.</summary>
    public class AssetPropertyReference : AssetProperty { internal AssetPropertyReference(string name) : base(name, AssetPropertyType.APT_Reference) { } }

    public class DoubleArray
    {
        private readonly double[] m_values;
        internal DoubleArray(params double[] values) { m_values = values; }
        public int Size { get { return m_values.Length; } }
        public double this[int index] { get { return m_values[index]; } }
    }

    public class AssetSet : IEnumerable
    {
        internal readonly List<Asset> Items = new List<Asset>();

        public int Size { get { return Items.Count; } }
        public IEnumerator GetEnumerator() { return Items.GetEnumerator(); }
    }
}

namespace Autodesk.Revit.ApplicationServices
{
    using Autodesk.Revit.Utility;

    /// <summary>The host application: opens model files (see ModelReader) and holds the asset library.</summary>
    public class Application
    {
        private readonly AssetSet m_appearanceAssets = new AssetSet();

        public Application() { }

        /// <summary>
        /// The application's appearance library: the `appasset` lines of the model files opened so
        /// far (the first asset of each name).
        /// </summary>
        public AssetSet get_Assets(AssetType assetType)
        {
            return assetType == AssetType.Appearance ? m_appearanceAssets : new AssetSet();
        }

        /// <summary>Reads a model file (format in Model.cs); its linked model files are read with it.</summary>
        public Document OpenDocumentFile(string filePath)
        {
            if (string.IsNullOrEmpty(filePath)) throw new ArgumentNullException("filePath");
            return ModelReader.Read(this, filePath);
        }

        internal void AddLibraryAsset(Asset asset)
        {
            if (!m_appearanceAssets.Items.Exists(a => a.Name == asset.Name))
                m_appearanceAssets.Items.Add(asset);
        }
    }
}
