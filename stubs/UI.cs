// Stand-in for Revit's API: the command attributes, the external command interface, the command
// data and the selection that the add-in calls. Revit cannot run here; the host (the example or a
// test) builds the command data, and a pick reads an element id from standard input.
using System;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.Attributes
{
    public enum TransactionMode { Manual }
    public enum RegenerationOption { Manual }
    public enum JournalingMode { NoCommandData }

    [AttributeUsage(AttributeTargets.Class)]
    public class TransactionAttribute : Attribute
    {
        public TransactionAttribute(TransactionMode mode) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RegenerationAttribute : Attribute
    {
        public RegenerationAttribute(RegenerationOption option) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class JournalingAttribute : Attribute
    {
        public JournalingAttribute(JournalingMode mode) { }
    }
}

namespace Autodesk.Revit.Exceptions
{
    /// <summary>Thrown when the user cancels a pick.</summary>
    public class OperationCanceledException : Exception
    {
        public OperationCanceledException(string message) : base(message) { }
    }
}

namespace Autodesk.Revit.UI
{
    using Autodesk.Revit.UI.Selection;

    public enum Result { Failed = -1, Succeeded = 0, Cancelled = 1 }

    public class ElementSet
    {
    }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public class ExternalCommandData
    {
        public ExternalCommandData(UIApplication application) { Application = application; }
        public UIApplication Application { get; }
    }

    public class UIApplication
    {
        public UIApplication(UIDocument activeUIDocument) { ActiveUIDocument = activeUIDocument; }
        public UIDocument ActiveUIDocument { get; }
    }

    public class UIDocument
    {
        public UIDocument(Document document)
        {
            Document = document;
            Selection = new Selection.Selection(document);
        }

        public Document Document { get; }
        public Selection.Selection Selection { get; }
    }
}

namespace Autodesk.Revit.UI.Selection
{
    public enum ObjectType { Element }

    public interface ISelectionFilter
    {
        bool AllowElement(Element elem);
        bool AllowReference(Reference reference, XYZ position);
    }

    public class Selection
    {
        private readonly Document _document;

        internal Selection(Document document) { _document = document; }

        /// <summary>
        /// Prints the prompt and reads an element id from standard input. An element the filter
        /// refuses is refused and asked for again; at the end of input the pick is cancelled.
        /// </summary>
        public Reference PickObject(ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt)
        {
            while (true)
            {
                Console.Write(statusPrompt + ": ");
                string line = Console.ReadLine();
                if (line == null)
                {
                    throw new Exceptions.OperationCanceledException("The user aborted the pick operation.");
                }
                Element element = int.TryParse(line.Trim(), out int id) ? _document.GetElement(new ElementId(id)) : null;
                if (element != null && selectionFilter.AllowElement(element))
                {
                    return new Reference(element);
                }
                Console.WriteLine("Element " + line.Trim() + " is not allowed here.");
            }
        }
    }
}
