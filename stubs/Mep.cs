// Stand-in for Revit's API: connectors, ducts and duct types that the add-in calls. Revit cannot
// run here; each connector is one object that follows its element when the element moves or turns.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum ConnectorProfileType
    {
        Round = 1,
        Rectangular = 2,
    }

    public class Connector
    {
        private readonly Func<XYZ> _origin;
        private readonly Action<XYZ> _moveTo;
        private readonly Func<XYZ> _direction;
        private readonly Func<Transform> _ownerFrame;
        private readonly List<Connector> _joined = new List<Connector>();

        internal Connector(Element owner, int id, ConnectorProfileType shape, Func<XYZ> origin, Action<XYZ> moveTo,
            Func<XYZ> direction, Func<Transform> ownerFrame)
        {
            Owner = owner;
            Id = id;
            Shape = shape;
            _origin = origin;
            _moveTo = moveTo;
            _direction = direction;
            _ownerFrame = ownerFrame;
        }

        public Element Owner { get; }
        public int Id { get; }
        public ConnectorProfileType Shape { get; }
        public double Width { get; set; }
        public double Height { get; set; }
        public double Radius { get; set; }

        /// <summary>Setting it on a duct connector moves that end of the duct.</summary>
        public XYZ Origin
        {
            get => _origin();
            set
            {
                if (_moveTo == null) throw new InvalidOperationException("Only a duct end can be moved by its connector.");
                _moveTo(value);
            }
        }

        /// <summary>
        /// BasisZ points out of the element; BasisY is the owner's up (world Z for a duct, the family's Z
        /// for a fitting) made perpendicular to BasisZ; BasisX = BasisY × BasisZ.
        /// </summary>
        public Transform CoordinateSystem
        {
            get
            {
                XYZ z = _direction();
                Transform frame = _ownerFrame();
                XYZ up = frame.BasisZ.CrossProduct(z).GetLength() > 1e-9 ? frame.BasisZ : frame.BasisX;
                XYZ y = (up - z * up.DotProduct(z)).Normalize();
                return new Transform(Origin, y.CrossProduct(z), y, z);
            }
        }

        public bool IsConnected => _joined.Count > 0;

        public ConnectorSet AllRefs => new ConnectorSet(_joined);

        public void ConnectTo(Connector other)
        {
            if (_joined.Contains(other)) return;
            _joined.Add(other);
            other._joined.Add(this);
        }
    }

    public class ConnectorSet : IEnumerable
    {
        private readonly List<Connector> _connectors;

        internal ConnectorSet(IEnumerable<Connector> connectors) { _connectors = connectors.ToList(); }

        public ConnectorSetIterator ForwardIterator() => new ConnectorSetIterator(_connectors);

        public IEnumerator GetEnumerator() => _connectors.GetEnumerator();
    }

    public class ConnectorSetIterator
    {
        private readonly List<Connector> _connectors;
        private int _index = -1;

        internal ConnectorSetIterator(List<Connector> connectors) { _connectors = connectors; }

        public object Current => _connectors[_index];

        public bool MoveNext() => ++_index < _connectors.Count;
    }

    public class ConnectorManager
    {
        internal ConnectorManager(IEnumerable<Connector> connectors) { Connectors = new ConnectorSet(connectors); }

        public ConnectorSet Connectors { get; }
    }

    public class MEPModel
    {
        internal MEPModel(ConnectorManager connectorManager) { ConnectorManager = connectorManager; }

        public ConnectorManager ConnectorManager { get; }
    }

    /// <summary>A duct, pipe or tray run between two points; connector 0 at the start, 1 at the end.</summary>
    public abstract class MEPCurve : Element
    {
        private readonly Connector[] _connectors;
        private double _width;
        private double _height;
        private double _diameter;

        protected MEPCurve(Document document, ConnectorProfileType shape, XYZ start, XYZ end) : base(document)
        {
            Start = start;
            End = end;
            Func<Transform> world = () => Transform.Identity;
            _connectors = new[]
            {
                new Connector(this, 0, shape, () => Start, p => Start = p, () => (Start - End).Normalize(), world),
                new Connector(this, 1, shape, () => End, p => End = p, () => (End - Start).Normalize(), world),
            };
            ConnectorManager = new ConnectorManager(_connectors);
        }

        internal XYZ Start { get; set; }
        internal XYZ End { get; set; }

        public ConnectorManager ConnectorManager { get; }
        public override Location Location => new LocationCurve(this);

        public double Width
        {
            get => _width;
            set { _width = value; foreach (Connector c in _connectors) c.Width = value; }
        }

        public double Height
        {
            get => _height;
            set { _height = value; foreach (Connector c in _connectors) c.Height = value; }
        }

        public double Diameter
        {
            get => _diameter;
            set { _diameter = value; foreach (Connector c in _connectors) c.Radius = value / 2; }
        }

        internal override void Apply(Transform transform)
        {
            Start = transform.OfPoint(Start);
            End = transform.OfPoint(End);
        }

        internal void CopySizeTo(MEPCurve copy)
        {
            copy.Width = Width;
            copy.Height = Height;
            copy.Diameter = Diameter;
        }
    }
}

namespace Autodesk.Revit.DB.Mechanical
{
    public class Duct : MEPCurve
    {
        private Duct(Document document, DuctType ductType, Level level, XYZ start, XYZ end)
            : base(document, ductType.Shape, start, end)
        {
            DuctType = ductType;
            _level = level;
        }

        private readonly Level _level;

        public DuctType DuctType { get; }

        public static Duct Create(Document document, ElementId ductTypeId, ElementId levelId, XYZ startPoint, XYZ endPoint) =>
            new Duct(document, (DuctType)document.GetElement(ductTypeId), (Level)document.GetElement(levelId), startPoint, endPoint);

        internal override Element Copy()
        {
            Duct copy = new Duct(Document, DuctType, _level, Start, End);
            CopySizeTo(copy);
            return copy;
        }
    }

    public class DuctType : Element
    {
        /// <summary>In Revit a duct type is duplicated from another; the host makes one here.</summary>
        public DuctType(Document document, string name, ConnectorProfileType shape) : base(document)
        {
            Name = name;
            Shape = shape;
        }

        public ConnectorProfileType Shape { get; }
        /// <summary>
        /// The manager starts with no rules here, so every group stays empty until AddRule is
        /// called; a duct type in Revit carries the routing rules set on it in the model.
        /// </summary>
        public RoutingPreferenceManager RoutingPreferenceManager { get; } = new RoutingPreferenceManager();
    }
}

namespace Autodesk.Revit.DB
{
    public enum RoutingPreferenceRuleGroupType
    {
        Junctions = 2,
        Crosses = 3,
    }

    public class RoutingPreferenceRule
    {
        public RoutingPreferenceRule(ElementId mepPartId, string description)
        {
            // The description is dropped here, whereas Revit keeps it as the rule's Description.
            MEPPartId = mepPartId;
        }

        public ElementId MEPPartId { get; }
    }

    public class RoutingPreferenceManager
    {
        private readonly Dictionary<RoutingPreferenceRuleGroupType, List<RoutingPreferenceRule>> _rules =
            new Dictionary<RoutingPreferenceRuleGroupType, List<RoutingPreferenceRule>>();

        public void AddRule(RoutingPreferenceRuleGroupType groupType, RoutingPreferenceRule rule)
        {
            if (!_rules.ContainsKey(groupType)) _rules[groupType] = new List<RoutingPreferenceRule>();
            _rules[groupType].Add(rule);
        }

        public RoutingPreferenceRule GetRule(RoutingPreferenceRuleGroupType groupType, int index) => _rules[groupType][index];
    }
}

namespace Autodesk.Revit.DB.Plumbing
{
    /// <summary>Pipes: the add-in only imports this namespace.</summary>
    internal static class PlumbingNamespace
    {
    }
}

namespace Autodesk.Revit.DB.Electrical
{
    /// <summary>Cable trays: the add-in only imports this namespace.</summary>
    internal static class ElectricalNamespace
    {
    }
}
