// Stand-in for Revit's API: families, family types, family instances and their placing. Revit
// cannot run here. A family file (.rfa) is read in the stand-in's plain text form, one entry a line:
//   parameter <name>
//   connector <x> <y> <z> <dx> <dy> <dz>    (position and outward direction in family coordinates,
//                                            in feet; connectors are numbered from 1 in file order)
// Lines starting with # are comments. The family takes the file's name and has one type of that name.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.DB
{
    public class Family : Element
    {
        private Family(Document document, string name) : base(document) { Name = name; }

        internal List<string> ParameterNames { get; } = new List<string>();
        internal List<XYZ[]> Connectors { get; } = new List<XYZ[]>();

        internal static Family Load(Document document, string path)
        {
            string name = Path.GetFileNameWithoutExtension(path);
            if (!File.Exists(path) || new FilteredElementCollector(document).OfClass(typeof(Family)).Any(f => f.Name == name))
            {
                return null;
            }
            Family family = new Family(document, name);
            foreach (string line in File.ReadAllLines(path))
            {
                string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 2 && words[0] == "parameter")
                {
                    family.ParameterNames.Add(words[1]);
                }
                else if (words.Length == 7 && words[0] == "connector")
                {
                    double[] v = words.Skip(1).Select(w => double.Parse(w, CultureInfo.InvariantCulture)).ToArray();
                    family.Connectors.Add(new[] { new XYZ(v[0], v[1], v[2]), new XYZ(v[3], v[4], v[5]).Normalize() });
                }
            }
            new FamilySymbol(document, family);
            return family;
        }
    }

    public class FamilySymbol : Element
    {
        internal FamilySymbol(Document document, Family family) : base(document)
        {
            Family = family;
            Name = family.Name;
        }

        public Family Family { get; }
        public bool IsActive { get; private set; }

        public void Activate()
        {
            IsActive = true;
        }
    }

    public class FamilyInstance : Element
    {
        private readonly Dictionary<string, double> _values = new Dictionary<string, double>();
        private readonly List<Connector> _connectors;
        private Transform _transform;

        internal FamilyInstance(Document document, FamilySymbol symbol, Level level, Transform transform) : base(document)
        {
            Symbol = symbol;
            Level = level;
            _transform = transform;
            Func<Transform> frame = () => _transform;
            // Every connector here is rectangular and starts with zero width and height, unlike
            // Revit, where a fitting connector's shape and size come from the family.
            _connectors = symbol.Family.Connectors.Select((c, i) => new Connector(this, i + 1, ConnectorProfileType.Rectangular,
                () => _transform.OfPoint(c[0]), null, () => _transform.OfVector(c[1]).Normalize(), frame)).ToList();
            foreach (string name in symbol.Family.ParameterNames)
            {
                // Each parameter named in the file starts at 0 here, whereas in Revit a new
                // instance takes the values the family gives it.
                _values[name] = 0;
            }
            MEPModel = new MEPModel(new ConnectorManager(_connectors));
        }

        public FamilySymbol Symbol { get; }
        public MEPModel MEPModel { get; }
        internal Level Level { get; }
        public XYZ HandOrientation => _transform.BasisX;
        public XYZ FacingOrientation => _transform.BasisY;
        public override Location Location => new LocationPoint(_transform.Origin);

        public override Parameter GetParameter(string name) =>
            _values.ContainsKey(name) ? new Parameter(() => _values[name], v => _values[name] = v) : null;

        /// <summary>The offset from the level sets the instance's Z to the level's elevation plus the value.</summary>
        public override Parameter GetParameter(BuiltInParameter parameterId)
        {
            switch (parameterId)
            {
                case BuiltInParameter.INSTANCE_FREE_HOST_OFFSET_PARAM:
                    return new Parameter(() => _transform.Origin.Z - Level.Elevation,
                        v => Apply(Transform.CreateTranslation(new XYZ(0, 0, Level.Elevation + v - _transform.Origin.Z))));
                case BuiltInParameter.FAMILY_LEVEL_PARAM:
                    return new Parameter(Level.Id);
                default:
                    return null;
            }
        }

        internal override void Apply(Transform transform)
        {
            _transform = transform.Multiply(_transform);
        }

        internal override Element Copy()
        {
            FamilyInstance copy = new FamilyInstance(Document, Symbol, Level, _transform);
            foreach (KeyValuePair<string, double> value in _values)
            {
                copy._values[value.Key] = value.Value;
            }
            for (int i = 0; i < _connectors.Count; i++)
            {
                copy._connectors[i].Width = _connectors[i].Width;
                copy._connectors[i].Height = _connectors[i].Height;
            }
            return copy;
        }
    }
}

namespace Autodesk.Revit.DB.Structure
{
    public enum StructuralType
    {
        NonStructural,
    }
}

namespace Autodesk.Revit.Creation
{
    using Autodesk.Revit.DB;

    public class Document
    {
        private readonly DB.Document _document;

        internal Document(DB.Document document) { _document = document; }

        /// <summary>Without a level the instance takes the nearest level below the point, as Revit does.</summary>
        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, StructuralType structuralType) =>
            NewFamilyInstance(location, symbol, _document.LevelBelow(location), structuralType);

        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, Level level, StructuralType structuralType)
        {
            if (!symbol.IsActive)
            {
                throw new InvalidOperationException("The family symbol is not active.");
            }
            return new FamilyInstance(_document, symbol, level, Transform.CreateTranslation(location));
        }
    }
}
