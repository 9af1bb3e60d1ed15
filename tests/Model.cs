using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Form = System.Windows.Forms.Form;
using MessageBox = System.Windows.Forms.MessageBox;
using Application = System.Windows.Forms.Application;
using Timer = System.Windows.Forms.Timer;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WelviVio.Tests
{
    /// <summary>A model in the Revit API stand-in: one level at 0, an active 3D view, ducts at Z = 3.</summary>
    internal class Model
    {
        public readonly Document Doc = new Document();
        public readonly Level Level;
        private readonly DuctType _rectangular;
        private readonly DuctType _round;

        public Model()
        {
            Level = Level.Create(Doc, 0);
            Doc.ActiveView = new View(ViewType.ThreeD, Level);
            _rectangular = new DuctType(Doc, "矩形风管", ConnectorProfileType.Rectangular);
            _round = new DuctType(Doc, "圆形风管", ConnectorProfileType.Round);
        }

        /// <summary>
        /// Both ends get the same z, so the duct is level. With the defaults, a duct along X at Y 0
        /// has edges at Y ±0.5 and spans Z 2.75 to 3.25.
        /// </summary>
        public Duct Duct(double x1, double y1, double x2, double y2, double width = 1, double height = 0.5, double z = 3)
        {
            Duct duct = Autodesk.Revit.DB.Mechanical.Duct.Create(Doc, _rectangular.Id, Level.Id, new XYZ(x1, y1, z), new XYZ(x2, y2, z));
            duct.Width = width;
            duct.Height = height;
            return duct;
        }

        public Duct RoundDuct(double x1, double y1, double x2, double y2, double diameter)
        {
            Duct duct = Autodesk.Revit.DB.Mechanical.Duct.Create(Doc, _round.Id, Level.Id, new XYZ(x1, y1, 3), new XYZ(x2, y2, 3));
            duct.Diameter = diameter;
            return duct;
        }

        /// <summary>Writes a family file of the stand-in's text form and loads it, as a host would.</summary>
        public FamilySymbol LoadFamily(string name, string text)
        {
            // The file goes to the temp folder under the family name, so loading the same name
            // twice rewrites one file.
            string path = Path.Combine(Path.GetTempPath(), name + ".rfa");
            File.WriteAllText(path, text);
            Doc.LoadFamily(path, out Family family);
            // Single throws unless exactly one family type belongs to the family just loaded.
            return new FilteredElementCollector(Doc).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>().Single(s => s.Family == family);
        }

        /// <summary>A tee, or with a fourth connector a cross: 1 faces -X, 2 +X, 3 +Y, 4 -Y.</summary>
        public const string Tee = "connector -0.5 0 0 -1 0 0\nconnector 0.5 0 0 1 0 0\nconnector 0 0.5 0 0 1 0\n";
        public const string Cross = Tee + "connector 0 -0.5 0 0 -1 0\n";

        public List<FamilyInstance> Fittings() =>
            new FilteredElementCollector(Doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().ToList();

        /// <summary>The fitting connector joined to the duct, checked to face it.</summary>
        public static Connector JoinedTo(FamilyInstance fitting, Duct duct)
        {
            // Single throws if no connector, or more than one, is joined to the duct.
            Connector conn = fitting.MEPModel.ConnectorManager.Connectors.Cast<Connector>()
                .Single(c => c.AllRefs.Cast<Connector>().Any(d => d.Owner.Id.Equals(duct.Id)));
            Connector end = conn.AllRefs.Cast<Connector>().Single();
            // Facing means the two connectors' Z axes point in opposite directions.
            Assert.True(conn.CoordinateSystem.BasisZ.IsAlmostEqualTo(-end.CoordinateSystem.BasisZ));
            return conn;
        }

        /// <summary>Runs the action, answering each message box; returns the texts shown.</summary>
        public static List<string> AnswerMessageBoxes(Action action)
        {
            List<string> texts = new List<string>();
            // Reaches a non-public nested form type of the Windows Forms MessageBox and its text
            // field; if the type is missing, GetNestedType gives null and this line throws.
            FieldInfo text = typeof(MessageBox).GetNestedType("MessageBoxForm", BindingFlags.NonPublic)
                .GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            // A Windows Forms timer ticks through this thread's message loop, which a modal
            // message box keeps running, so the handler runs while the action waits in
            // MessageBox.Show.
            using (Timer timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    // Copied to a list because closing a form changes OpenForms; every open form
                    // is taken to be a message box.
                    foreach (Form box in Application.OpenForms.Cast<Form>().ToList())
                    {
                        texts.Add((string)text.GetValue(box));
                        box.Close();
                    }
                };
                timer.Start();
                action();
            }
            return texts;
        }
    }
}
