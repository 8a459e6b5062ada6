// Stand-in for Autodesk.AutoCAD.EditorInput: the Editor, whose prompts take the host runner's queued answers, and selection filters.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using AcStandIn;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.EditorInput
{
    public enum PromptStatus { None = 5000, Modeless = 5027, Other = 5028, OK = 5100, Keyword = -5005, Cancel = -5002, Error = -5001 }

    public class Keyword
    {
        internal Keyword(string global, string local, string display) { GlobalName = global; LocalName = local; DisplayName = display; }
        public string GlobalName { get; }
        public string LocalName { get; }
        public string DisplayName { get; }
    }

    public class KeywordCollection : List<Keyword>
    {
        public void Add(string globalName) => Add(globalName, globalName, globalName);
        public void Add(string globalName, string localName) => Add(globalName, localName, localName);
        public void Add(string globalName, string localName, string displayName) => Add(new Keyword(globalName, localName, displayName));
        public string Default { get; set; }
        /// <summary>The keyword an answer stands for: its whole name or its leading capitals, case-insensitive.</summary>
        internal Keyword Match(string answer) => answer == null || answer.Length == 0 ? null : this.FirstOrDefault(k =>
            k.LocalName.Equals(answer, StringComparison.OrdinalIgnoreCase) || k.GlobalName.Equals(answer, StringComparison.OrdinalIgnoreCase)
            || new string(k.LocalName.TakeWhile(char.IsUpper).ToArray()).Equals(answer, StringComparison.OrdinalIgnoreCase) && k.LocalName.Any(char.IsUpper));
    }

    public abstract class PromptOptions
    {
        protected PromptOptions(string message) { Message = message; }
        public string Message { get; set; }
        public KeywordCollection Keywords { get; } = new KeywordCollection();
        public bool AppendKeywordsToMessage { get; set; } = true;
        internal string Text => Message + (Keywords.Count > 0 && AppendKeywordsToMessage ? " [" + string.Join("/", Keywords.Select(k => k.DisplayName)) + "]" : "");
    }

    public class PromptStringOptions : PromptOptions
    {
        string defaultValue = "";
        public PromptStringOptions(string message) : base(message) { }
        public bool AllowSpaces { get; set; }
        public string DefaultValue { get => defaultValue; set { defaultValue = value; UseDefaultValue = true; } }
        public bool UseDefaultValue { get; set; }
    }

    public class PromptKeywordOptions : PromptOptions
    {
        public PromptKeywordOptions(string message) : base(message) { }
        public bool AllowNone { get; set; }
    }

    public class PromptPointOptions : PromptOptions
    {
        public PromptPointOptions(string message) : base(message) { }
        public bool AllowNone { get; set; }
        public bool UseBasePoint { get; set; }
        public Point3d BasePoint { get; set; }
        public bool UseDashedLine { get; set; }
    }

    public class PromptEntityOptions : PromptOptions
    {
        readonly List<(Type type, bool exact)> allowed = new List<(Type, bool)>();
        public PromptEntityOptions(string message) : base(message) { }
        public bool AllowNone { get; set; }
        public void SetRejectMessage(string message) { RejectMessage = message; }
        internal string RejectMessage { get; private set; } = "Valittu kohde ei ole sallittua tyyppiä.";
        /// <summary>
        /// Allowed classes are taken here whether or not SetRejectMessage was called first, whereas
        /// AutoCAD throws unless the reject message is set before the first AddAllowedClass.
        /// </summary>
        public void AddAllowedClass(Type type, bool match) => allowed.Add((type, match));
        internal bool Allows(DBObject o) => allowed.Count == 0 || allowed.Any(a => a.exact ? o.GetType() == a.type : a.type.IsInstanceOfType(o));
    }

    public class PromptSelectionOptions
    {
        public string MessageForAdding { get; set; }
        public bool SingleOnly { get; set; }
        public KeywordCollection Keywords { get; } = new KeywordCollection();
    }

    public class PromptResult
    {
        internal PromptResult(PromptStatus status, string s) { Status = status; StringResult = s; }
        public PromptStatus Status { get; }
        public string StringResult { get; }
        public override string ToString() => "(" + Status + "," + StringResult + ")";
    }

    public class PromptPointResult : PromptResult
    {
        internal PromptPointResult(PromptStatus status, string s, Point3d p) : base(status, s) { Value = p; }
        public Point3d Value { get; }
    }

    public class PromptEntityResult : PromptResult
    {
        internal PromptEntityResult(PromptStatus status, string s, ObjectId id, Point3d p) : base(status, s) { ObjectId = id; PickedPoint = p; }
        public ObjectId ObjectId { get; }
        public Point3d PickedPoint { get; }
    }

    public class SelectionSet
    {
        readonly ObjectId[] ids;
        internal SelectionSet(ObjectId[] ids) { this.ids = ids; }
        public int Count => ids.Length;
        public ObjectId[] GetObjectIds() => (ObjectId[])ids.Clone();
        public SelectionSetValidObjectEnumerator GetEnumerator() => new SelectionSetValidObjectEnumerator(ids);
    }

    public class PromptSelectionResult
    {
        internal PromptSelectionResult(PromptStatus status, SelectionSet value) { Status = status; Value = value; }
        public PromptStatus Status { get; }
        public SelectionSet Value { get; }
    }

    /// <summary>A selection filter as DXF group codes: 0 type, 8 layer, 2 block name, 62 colour, 1001 XData application
    /// (wildcards and comma lists), -4 "&lt;OR" "&lt;AND" "&lt;NOT" "&lt;XOR" groups.</summary>
    public class SelectionFilter
    {
        readonly TypedValue[] values;
        public SelectionFilter(TypedValue[] value) { values = value ?? new TypedValue[0]; }

        internal bool Matches(DBObject o)
        {
            int i = 0;
            return Group(o, ref i, "AND", null);
        }

        bool Group(DBObject o, ref int i, string op, string end)
        {
            var results = new List<bool>();
            while (i < values.Length)
            {
                var tv = values[i++];
                if (tv.TypeCode == -4)
                {
                    string s = ((string)tv.Value).Trim().ToUpperInvariant();
                    // Any -4 string starting with "<" opens a group here. So a relational operator
                    // such as "<=" or "<>", which AutoCAD reads as a comparison on the next value,
                    // is taken as a group named by the rest of the string. Other relational
                    // operators, such as "=" or ">", throw.
                    if (s.StartsWith("<")) { results.Add(Group(o, ref i, s.Substring(1), s.Substring(1) + ">")); continue; }
                    if (s == end) break;
                    throw new ArgumentException("eInvalidInput: " + s);
                }
                results.Add(Test(o, tv));
            }
            switch (op)
            {
                case "OR": return results.Any(r => r);
                case "NOT": return !results.All(r => r);
                case "XOR": return results.Count(r => r) == 1;
                default: return results.All(r => r);
            }
        }

        static bool Test(DBObject o, TypedValue tv)
        {
            var e = o as Entity;
            string s = Convert.ToString(tv.Value, CultureInfo.InvariantCulture);
            switch (tv.TypeCode)
            {
                case 0: return Internal.Utils.WcMatchEx(o.DxfName, s, true);
                case 8: return e != null && Internal.Utils.WcMatchEx(e.Layer, s, true);
                case 2: return o is BlockReference br && Internal.Utils.WcMatchEx(br.Name ?? "", s, true);
                case 62: return e != null && e.ColorIndex == Convert.ToInt32(tv.Value);
                case 1001: return o.xdata.Any(a => Internal.Utils.WcMatchEx((string)a[0].Value, s, true));
                // Only these five group codes are tested, and any other code throws here.
                // AutoCAD's selection filters also accept other codes, such as 410 for the layout
                // name.
                default: throw new ArgumentException("eInvalidInput: filter code " + tv.TypeCode);
            }
        }
    }

    public class Editor
    {
        readonly Document doc;
        internal Editor(Document doc) { this.doc = doc; }
        public Document Document => doc;

        public void WriteMessage(string message) => Host.Out.Write(message);
        public void WriteMessage(string format, params object[] args) => Host.Out.Write(args == null || args.Length == 0 ? format : string.Format(format, args));

        public PromptResult GetString(string message) => GetString(new PromptStringOptions(message));
        public PromptResult GetString(PromptStringOptions o)
        {
            string a = Host.NextAnswer(o.Text + (o.UseDefaultValue && o.DefaultValue != "" ? " <" + o.DefaultValue + ">:" : ":"));
            if (a == null) return new PromptResult(PromptStatus.Cancel, "");
            if (!o.AllowSpaces) a = a.Split(' ')[0];
            var k = o.Keywords.Match(a);
            if (k != null) return new PromptResult(PromptStatus.Keyword, k.GlobalName);
            if (a == "" && o.UseDefaultValue) a = o.DefaultValue;
            return new PromptResult(PromptStatus.OK, a);
        }


        public PromptPointResult GetPoint(string message) => GetPoint(new PromptPointOptions(message));
        /// <summary>An answer "x,y[,z]" is a point; a keyword answer gives Keyword; Enter gives None.</summary>
        public PromptPointResult GetPoint(PromptPointOptions o)
        {
            string a = Host.NextAnswer(o.Text + ":");
            if (a == null) return new PromptPointResult(PromptStatus.Cancel, "", Point3d.Origin);
            if (a == "") return new PromptPointResult(PromptStatus.None, "", Point3d.Origin);
            var k = o.Keywords.Match(a);
            if (k != null) return new PromptPointResult(PromptStatus.Keyword, k.GlobalName, Point3d.Origin);
            var p = ParsePoint(a);
            return p.HasValue ? new PromptPointResult(PromptStatus.OK, "", p.Value) : new PromptPointResult(PromptStatus.Error, a, Point3d.Origin);
        }

        internal static Point3d? ParsePoint(string a)
        {
            var parts = a.Split(',');
            var xs = new List<double>();
            foreach (var p in parts) { if (!double.TryParse(p, NumberStyles.Float, CultureInfo.InvariantCulture, out double d)) return null; xs.Add(d); }
            return xs.Count == 2 ? new Point3d(xs[0], xs[1], 0) : xs.Count == 3 ? new Point3d(xs[0], xs[1], xs[2]) : (Point3d?)null;
        }

        ObjectId FromHandle(string h) =>
            long.TryParse(h, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out long v) && doc.Database.TryGetObjectId(new Handle(v), out var id) && !id.IsErased
            && id.Obj is Entity e && e.owner is BlockTableRecord btr && btr.Name == BlockTableRecord.ModelSpace ? id : ObjectId.Null;

        public PromptEntityResult GetEntity(string message) => GetEntity(new PromptEntityOptions(message));
        /// <summary>An answer is the handle of a model-space entity (hex).</summary>
        public PromptEntityResult GetEntity(PromptEntityOptions o)
        {
            while (true)
            {
                string a = Host.NextAnswer(o.Text + ":");
                if (a == null) return new PromptEntityResult(PromptStatus.Cancel, "", ObjectId.Null, Point3d.Origin);
                if (a == "") return new PromptEntityResult(o.AllowNone ? PromptStatus.None : PromptStatus.Error, "", ObjectId.Null, Point3d.Origin);
                var k = o.Keywords.Match(a);
                if (k != null) return new PromptEntityResult(PromptStatus.Keyword, k.GlobalName, ObjectId.Null, Point3d.Origin);
                var id = FromHandle(a);
                // The picked point is always the origin here, whereas AutoCAD gives the point at
                // which the entity was picked.
                if (!id.IsNull && o.Allows(id.Obj)) return new PromptEntityResult(PromptStatus.OK, "", id, Point3d.Origin);
                WriteMessage(id.IsNull ? "\nEi löytynyt kohdetta." : "\n" + o.RejectMessage);
                if (Host.Answers.Count == 0 && Host.In == null) return new PromptEntityResult(PromptStatus.Cancel, "", ObjectId.Null, Point3d.Origin);
            }
        }

        public PromptSelectionResult GetSelection() => GetSelection(new PromptSelectionOptions(), null);
        public PromptSelectionResult GetSelection(SelectionFilter filter) => GetSelection(new PromptSelectionOptions(), filter);
        public PromptSelectionResult GetSelection(PromptSelectionOptions o) => GetSelection(o, null);
        /// <summary>An answer is "all" or handles separated by spaces; the filter keeps what it matches, Enter with nothing gives Error.</summary>
        public PromptSelectionResult GetSelection(PromptSelectionOptions o, SelectionFilter filter)
        {
            string a = Host.NextAnswer(o.MessageForAdding ?? "Valitse kohteet:");
            if (a == null) return new PromptSelectionResult(PromptStatus.Cancel, null);
            var ms = (BlockTableRecord)doc.Database.BlockTable[BlockTableRecord.ModelSpace].Obj;
            IEnumerable<ObjectId> picked = a.Trim().Equals("all", StringComparison.OrdinalIgnoreCase) ? ms.Entities.Select(e => e.ObjectId)
                : a.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(FromHandle).Where(id => !id.IsNull);
            var ids = picked.Distinct().Where(id => filter == null || filter.Matches(id.Obj)).ToArray();
            if (o.SingleOnly && ids.Length > 1) ids = ids.Take(1).ToArray();
            WriteMessage("\n" + ids.Length + " löytyi");
            return ids.Length == 0 ? new PromptSelectionResult(PromptStatus.Error, null) : new PromptSelectionResult(PromptStatus.OK, new SelectionSet(ids));
        }

        /// <summary>Every model-space entity the filter matches.</summary>
        public PromptSelectionResult SelectAll(SelectionFilter filter)
        {
            var ms = (BlockTableRecord)doc.Database.BlockTable[BlockTableRecord.ModelSpace].Obj;
            var ids = ms.Entities.Where(e => filter == null || filter.Matches(e)).Select(e => e.ObjectId).ToArray();
            return ids.Length == 0 ? new PromptSelectionResult(PromptStatus.Error, null) : new PromptSelectionResult(PromptStatus.OK, new SelectionSet(ids));
        }

        /// <summary>The stand-in has no screen: redrawing and regenerating it do nothing.</summary>
        public void UpdateScreen() { }
        public void Regen() { }

        /// <summary>
        /// The view starts as 1 by 1 at the origin, whatever the drawing holds, and only
        /// SetCurrentView changes it; AutoCAD reports the view actually shown on screen.
        /// </summary>
        ViewTableRecord view = new ViewTableRecord { Height = 1, Width = 1 };
        public ViewTableRecord GetCurrentView() => new ViewTableRecord { CenterPoint = view.CenterPoint, Height = view.Height, Width = view.Width };
        /// <summary>Shows the view: its centre and height also go to VIEWCTR and VIEWSIZE.</summary>
        public void SetCurrentView(ViewTableRecord value)
        {
            view = new ViewTableRecord { CenterPoint = value.CenterPoint, Height = value.Height, Width = value.Width };
            Host.SystemVariables["VIEWCTR"] = new Point3d(value.CenterPoint.X, value.CenterPoint.Y, 0);
            Host.SystemVariables["VIEWSIZE"] = value.Height;
        }

        /// <summary>Raised when the pointer rests on the drawing (the host runner's "hover").</summary>
        public event PointMonitorEventHandler PointMonitor;
        internal void OnPointMonitor(PointMonitorEventArgs e) => PointMonitor?.Invoke(this, e);
        /// <summary>The other corner of a rectangle: answered as a point.</summary>
        public PromptPointResult GetCorner(PromptCornerOptions o) => GetPoint(o);
    }
}
