// Stand-in for Revit's API: the document, its elements, parameters, sub-transactions and the
// element moves, turns, copies and mirrors that the add-in calls. Revit cannot run here; this
// keeps the model in memory and does the geometry for real. It neither draws nor regenerates,
// and a sub-transaction only keeps its status: a roll-back undoes nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class ElementId
    {
        public ElementId(int id) { IntegerValue = id; }

        public int IntegerValue { get; }

        public override bool Equals(object obj) => obj is ElementId other && other.IntegerValue == IntegerValue;
        public override int GetHashCode() => IntegerValue;
        public override string ToString() => IntegerValue.ToString();
    }

    public class Reference
    {
        public Reference(Element element) { ElementId = element.Id; }

        public ElementId ElementId { get; }
    }

    public enum BuiltInParameter
    {
        INSTANCE_FREE_HOST_OFFSET_PARAM = -1001364,
        FAMILY_LEVEL_PARAM = -1002062,
    }

    public enum BuiltInCategory
    {
        OST_DuctFitting = -2008010,
    }

    public class Parameter
    {
        private readonly Func<double> _get;
        private readonly Action<double> _set;
        private readonly ElementId _elementId;

        internal Parameter(Func<double> get, Action<double> set) { _get = get; _set = set; }
        internal Parameter(ElementId elementId) { _elementId = elementId; }

        public bool Set(double value)
        {
            if (_set == null) return false;
            _set(value);
            return true;
        }

        public double AsDouble() => _get == null ? 0 : _get();
        public ElementId AsElementId() => _elementId;
    }

    public abstract class Location
    {
    }

    public class LocationPoint : Location
    {
        internal LocationPoint(XYZ point) { Point = point; }

        public XYZ Point { get; }
    }

    public class LocationCurve : Location
    {
        private readonly MEPCurve _owner;

        internal LocationCurve(MEPCurve owner) { _owner = owner; }

        /// <summary>Setting it moves both ends of the duct.</summary>
        public Curve Curve
        {
            get => Line.CreateBound(_owner.Start, _owner.End);
            set
            {
                Line line = (Line)value;
                _owner.Start = line.GetEndPoint(0);
                _owner.End = line.GetEndPoint(1);
            }
        }
    }

    public abstract class Element
    {
        protected Element(Document document)
        {
            Document = document;
            UniqueId = Guid.NewGuid().ToString();
            Id = document.Add(this);
        }

        public ElementId Id { get; }
        public string UniqueId { get; }
        public Document Document { get; }
        public virtual string Name { get; set; } = "";
        public virtual Location Location => null;

        public virtual Parameter GetParameter(string name) => null;
        public virtual Parameter GetParameter(BuiltInParameter parameterId) => null;

        /// <summary>Moves or turns the element by the transform.</summary>
        internal virtual void Apply(Transform transform)
        {
            throw new InvalidOperationException("This element cannot be moved.");
        }

        /// <summary>A new element with the same type and the same place.</summary>
        internal virtual Element Copy()
        {
            throw new InvalidOperationException("This element cannot be copied.");
        }
    }

    public class Level : Element
    {
        private Level(Document document, double elevation) : base(document) { Elevation = elevation; }

        public double Elevation { get; }

        public static Level Create(Document document, double elevation) => new Level(document, elevation);
    }

    public enum ViewType
    {
        FloorPlan = 1,
        ThreeD = 4,
        Section = 117,
    }

    /// <summary>A view: the stand-in keeps only its type and its level.</summary>
    public class View
    {
        public View(ViewType viewType, Level genLevel) { ViewType = viewType; GenLevel = genLevel; }

        public ViewType ViewType { get; }
        public Level GenLevel { get; }
    }

    public class Document
    {
        private readonly Dictionary<int, Element> _elements = new Dictionary<int, Element>();
        private int _nextId = 1;

        public Document()
        {
            Create = new Creation.Document(this);
        }

        public Creation.Document Create { get; }

        /// <summary>In Revit the user opens the view; the host sets it here.</summary>
        public View ActiveView { get; set; }

        internal IEnumerable<Element> Elements => _elements.Values;

        internal ElementId Add(Element element)
        {
            _elements[_nextId] = element;
            return new ElementId(_nextId++);
        }

        public Element GetElement(ElementId id) =>
            id != null && _elements.TryGetValue(id.IntegerValue, out Element element) ? element : null;

        public Element GetElement(Reference reference) => GetElement(reference.ElementId);

        public Element GetElementById(ElementId id) => GetElement(id);

        public void DeleteElement(Element element)
        {
            _elements.Remove(element.Id.IntegerValue);
        }

        /// <summary>
        /// Does nothing in this stub, unlike Revit, where it brings the model's geometry and values
        /// up to date after changes.
        /// </summary>
        public void Regenerate()
        {
        }

        /// <summary>Reads a family file of the stand-in's text form (see Family.cs).</summary>
        public bool LoadFamily(string filename, out Family family)
        {
            family = Family.Load(this, filename);
            return family != null;
        }

        /// <summary>The level at or nearest below the point, else the lowest one.</summary>
        internal Level LevelBelow(XYZ point)
        {
            List<Level> levels = Elements.OfType<Level>().OrderBy(l => l.Elevation).ToList();
            return levels.LastOrDefault(l => l.Elevation <= point.Z + 1e-9) ?? levels.FirstOrDefault();
        }
    }

    public class FilteredElementCollector : IEnumerable<Element>
    {
        private IEnumerable<Element> _elements;

        /// <summary>
        /// Iterating with no filter applied works here, whereas Revit throws when a collector is
        /// iterated before any filter is set.
        /// </summary>
        public FilteredElementCollector(Document document) { _elements = document.Elements.ToList(); }

        public FilteredElementCollector OfClass(Type type)
        {
            _elements = _elements.Where(type.IsInstanceOfType);
            return this;
        }

        /// <summary>Every family the stand-in loads is a duct-fitting family.</summary>
        public FilteredElementCollector OfCategory(BuiltInCategory category)
        {
            // Any other category gives an empty result, and every family instance passes as a duct
            // fitting, whereas Revit filters by each element's own category.
            _elements = _elements.Where(e => category == BuiltInCategory.OST_DuctFitting && e is FamilyInstance);
            return this;
        }

        public IList<Element> ToElements() => _elements.ToList();

        public IEnumerator<Element> GetEnumerator() => _elements.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public enum TransactionStatus
    {
        Uninitialized,
        Started,
        RolledBack,
        Committed,
    }

    public class SubTransaction
    {
        private TransactionStatus _status = TransactionStatus.Uninitialized;

        public SubTransaction(Document document)
        {
        }

        /// <summary>
        /// Starts without checking for an open transaction, which Revit requires before a
        /// sub-transaction can start.
        /// </summary>
        public TransactionStatus Start() => _status = TransactionStatus.Started;
        public TransactionStatus Commit() => _status = TransactionStatus.Committed;
        /// <summary>
        /// Only records the status; unlike Revit, the changes made since Start are not undone.
        /// </summary>
        public TransactionStatus RollBack() => _status = TransactionStatus.RolledBack;
        public TransactionStatus GetStatus() => _status;
    }

    public static class ElementTransformUtils
    {
        public static void MoveElement(Document document, ElementId elementToMove, XYZ translation)
        {
            document.GetElement(elementToMove).Apply(Transform.CreateTranslation(translation));
        }

        /// <summary>Turns by the angle in radians, by the right-hand rule about the axis line.</summary>
        public static void RotateElement(Document document, ElementId elementToRotate, Line axis, double angle)
        {
            XYZ direction = axis.Direction;
            document.GetElement(elementToRotate).Apply(Transform.CreateRotationAtPoint(direction, angle, axis.Origin));
        }

        public static ICollection<ElementId> CopyElement(Document document, ElementId elementToCopy, XYZ translation)
        {
            Element copy = document.GetElement(elementToCopy).Copy();
            copy.Apply(Transform.CreateTranslation(translation));
            return new List<ElementId> { copy.Id };
        }

        /// <summary>Makes a mirrored copy, as Revit does; the original stays.</summary>
        public static void MirrorElement(Document document, ElementId elementToMirror, Plane plane)
        {
            document.GetElement(elementToMirror).Copy().Apply(Transform.CreateReflection(plane));
        }
    }
}
