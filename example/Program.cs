// The host's part, as Revit would do it: a small model in the Revit API stand-in, the command
// found through the add-in manifest and run, then one call of the add-in's library.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using WelviVio.Public;

namespace Example
{
    public static class Program
    {
        public static void Main()
        {
            // The active view is set before the command runs, because a command built on
            // HYNoTranExternalCommand reads the view's type and does its work only when that type
            // is in its allowed list.
            Document doc = new Document();
            Level level = Level.Create(doc, 0);
            doc.ActiveView = new View(ViewType.ThreeD, level);
            DuctType rectangular = new DuctType(doc, "矩形风管", ConnectorProfileType.Rectangular);
            DuctType round = new DuctType(doc, "圆形风管", ConnectorProfileType.Round);

            // mainLeft and mainRight lie along X at height 3 and stop one unit short of the
            // origin, at x = -1 and x = 1. branch runs along Y from y = 1. The three centerlines
            // meet at the origin with a gap: two collinear mains and one perpendicular branch,
            // each 1 wide and 0.5 high.
            Duct mainLeft = NewDuct(doc, rectangular, level, new XYZ(-10, 0, 3), new XYZ(-1, 0, 3), 1, 0.5);
            Duct mainRight = NewDuct(doc, rectangular, level, new XYZ(1, 0, 3), new XYZ(10, 0, 3), 1, 0.5);
            Duct branch = NewDuct(doc, rectangular, level, new XYZ(0, 1, 3), new XYZ(0, 10, 3), 1, 0.5);
            // The round duct is created with zero width and height and is then sized through
            // Diameter, which here sets each end connector's radius to 0.25.
            Duct roundDuct = NewDuct(doc, round, level, new XYZ(-10, 5, 3), new XYZ(-1, 5, 3), 0, 0);
            roundDuct.Diameter = 0.5;
            Console.WriteLine("标高 " + level.Id);
            foreach (Duct duct in new[] { mainLeft, mainRight, branch, roundDuct })
            {
                // Each duct is straight, so its location curve can be cast to Line. End point 0 is
                // the start point it was created with.
                Line line = (Line)((LocationCurve)duct.Location).Curve;
                Console.WriteLine("风管 " + duct.Id + ": " + line.GetEndPoint(0) + " - " + line.GetEndPoint(1));
            }

            // Revit reads the manifest, loads the assembly it names and creates the command class.
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            // If the manifest, its AddIn element, or the Assembly or FullClassName element is
            // missing, loading or reading .Value throws and Main stops before any command runs.
            XElement addIn = XDocument.Load(Path.Combine(folder, "WelviVio.addin")).Root.Element("AddIn");
            Assembly assembly = Assembly.LoadFrom(Path.Combine(folder, addIn.Element("Assembly").Value));
            IExternalCommand command = (IExternalCommand)assembly.CreateInstance(addIn.Element("FullClassName").Value);
            string message = "";
            try
            {
                // The UI application wraps the same doc, so whatever the command changes shows up
                // in the model used below.
                Result result = command.Execute(new ExternalCommandData(new UIApplication(new UIDocument(doc))), ref message, new ElementSet());
                Console.WriteLine("命令结果: " + result);
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                // Only a cancellation thrown inside Execute is caught and printed; any other
                // exception ends the program.
                Console.WriteLine("命令结果: 已取消");
            }

            string connMsg = "";
            // The clicks are listed in the same order as the ducts: (-5,0,3) lies on mainLeft,
            // (5,0,3) on mainRight and (0,5,3) on branch.
            List<Duct> ducts = new List<Duct> { mainLeft, mainRight, branch };
            List<XYZ> clicks = new List<XYZ> { new XYZ(-5, 0, 3), new XYZ(5, 0, 3), new XYZ(0, 5, 3) };
            bool connected = new ConnectDuctsByFitting().IsConnecteddByRoundAngleTee(ducts, clicks, "", ref connMsg);
            Console.WriteLine("烟筒三通连接: " + connected + " " + connMsg);
            // This lists every family instance in the document after the call, with each
            // connector's position and the connectors joined to it, so a placed fitting and its
            // connections can be checked.
            foreach (FamilyInstance fitting in new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>())
            {
                Console.WriteLine("管件 " + fitting.Id + " " + fitting.Symbol.Name);
                foreach (Connector conn in fitting.MEPModel.ConnectorManager.Connectors)
                {
                    IEnumerable<string> joined = conn.AllRefs.Cast<Connector>().Select(c => "风管 " + c.Owner.Id + " 接口 " + c.Id);
                    Console.WriteLine("  接口 " + conn.Id + " " + conn.Origin + " -> " + string.Join(", ", joined));
                }
            }
        }

        private static Duct NewDuct(Document doc, DuctType type, Level level, XYZ start, XYZ end, double width, double height)
        {
            Duct duct = Duct.Create(doc, type.Id, level.Id, start, end);
            duct.Width = width;
            duct.Height = height;
            return duct;
        }
    }
}
