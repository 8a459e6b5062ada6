// Stand-in for Autodesk.AutoCAD.ApplicationServices(.Core): the application, its documents, system variables, LISP symbols and dialogs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using AcStandIn;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Exception = Autodesk.AutoCAD.Runtime.Exception;

namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    public static class Application
    {
        public static DocumentCollection DocumentManager { get; } = new DocumentCollection();
        public static Windows.Window MainWindow { get; } = new Windows.Window();

        public static object GetSystemVariable(string name) =>
            Host.SystemVariables.TryGetValue(name, out var v) ? v : throw new ArgumentException("eInvalidInput: " + name);

        public static void SetSystemVariable(string name, object value)
        {
            if (!Host.SystemVariables.TryGetValue(name, out var old)) throw new ArgumentException("eInvalidInput: " + name);
            Host.SystemVariables[name] = old == null ? value : Convert.ChangeType(value, old.GetType(), System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>Calls a LISP function: the first value names it, the rest are its arguments.</summary>
        public static ResultBuffer Invoke(ResultBuffer args)
        {
            var a = args.AsArray();
            var rest = new ResultBuffer(a.Skip(1).ToArray());
            return Host.ToResultBuffer(Host.CallLisp((string)a[0].Value, rest));
        }

        public static DialogResult ShowModalDialog(Form form) => ShowModalDialog(null, form, true);
        public static DialogResult ShowModalDialog(IWin32Window owner, Form form) => ShowModalDialog(owner, form, true);
        public static DialogResult ShowModalDialog(IWin32Window owner, Form form, bool persist)
        {
            Host.StartDialogDriver();
            return form.ShowDialog(owner);
        }

        /// <summary>Shows the window and writes its title and text boxes to the runner's transcript.</summary>
        public static void ShowModelessDialog(Form form)
        {
            form.Show();
            Host.Out.WriteLine("\n[ikkuna] " + form.Text + string.Concat(Texts(form)));
        }

        static IEnumerable<string> Texts(Control c) =>
            c.Controls.Cast<Control>().SelectMany(x => (x is TextBoxBase t ? new[] { "\n" + t.Text } : new string[0]).Concat(Texts(x)));
        public static void ShowAlertDialog(string message) => Host.Out.WriteLine("\n[ilmoitus] " + message);

        /// <summary>Shows a WPF window modally (WPF runs on Windows only; not under Mono).</summary>
        public static bool? ShowModalWindow(System.Windows.Window window) => window.ShowDialog();
    }
}

namespace Autodesk.AutoCAD.ApplicationServices
{
    /// <summary>The acmgd Application: the same application as Core.Application, with the drag-and-drop of palettes.</summary>
    public static class Application
    {
        public static DocumentCollection DocumentManager => Core.Application.DocumentManager;
        public static Windows.Window MainWindow => Core.Application.MainWindow;
        public static object GetSystemVariable(string name) => Core.Application.GetSystemVariable(name);
        public static void SetSystemVariable(string name, object value) => Core.Application.SetSystemVariable(name, value);
        public static ResultBuffer Invoke(ResultBuffer args) => Core.Application.Invoke(args);
        public static DialogResult ShowModalDialog(Form form) => Core.Application.ShowModalDialog(form);
        public static DialogResult ShowModalDialog(IWin32Window owner, Form form) => Core.Application.ShowModalDialog(owner, form);
        public static DialogResult ShowModalDialog(IWin32Window owner, Form form, bool persist) => Core.Application.ShowModalDialog(owner, form, persist);
        public static void ShowModelessDialog(Form form) => Core.Application.ShowModelessDialog(form);
        public static void ShowAlertDialog(string message) => Core.Application.ShowAlertDialog(message);

        /// <summary>The stand-in has no drawing window to drop onto: the drag ends on the drawing at once.</summary>
        public static void DoDragDrop(Control source, object data, DragDropEffects allowedEffects, Windows.DropTarget target)
        {
            target.OnDrop(new DragEventArgs(new DataObject(data), 0, 0, 0, allowedEffects, DragDropEffects.Copy));
        }
    }

    public class DocumentCollection : IEnumerable
    {
        readonly List<Document> docs = new List<Document>();
        public Document MdiActiveDocument { get; set; }
        public int Count => docs.Count;
        internal Document Activate(Document d) { docs.Add(d); MdiActiveDocument = d; DocumentCreated?.Invoke(this, new DocumentCollectionEventArgs(d)); return d; }
        public IEnumerator GetEnumerator() => docs.GetEnumerator();
        public event DocumentCollectionEventHandler DocumentCreated;
        public Document CurrentDocument => MdiActiveDocument;
    }

    public class Document
    {
        readonly Dictionary<string, object> lispSymbols = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        internal Document(Database db, string name) { Database = db; Name = name; Editor = new Editor(this); }
        public Database Database { get; }
        public Editor Editor { get; }
        public string Name { get; }
        public object GetLispSymbol(string name) => lispSymbols.TryGetValue(name, out var v) ? v : null;
        public void SetLispSymbol(string name, object value) => lispSymbols[name] = value;
        /// <summary>Queues text for the command line; the host runs it when the current command has ended.</summary>
        public void SendStringToExecute(string command, bool activate, bool wrapUpInactiveDoc, bool echoCommand)
        {
            Host.Input.Append(command);
            if ((short)Host.SystemVariables["CMDACTIVE"] == 0) Host.RunSentInput();
        }
    }
}

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class HostApplicationServices
    {
        public static HostApplicationServices Current { get; } = new HostApplicationServices();
        public static Database WorkingDatabase { get => Host.WorkingDatabase; set { } }
        /// <summary>Looks for the file in the drawing's folder and the support paths (throws when not found).</summary>
        public string FindFile(string fileName, Database database, FindFileHint hint) =>
            Host.FindFile(fileName) ?? throw new Exception(ErrorStatus.FileNotFound, fileName);
        public bool UserBreak() => false;
    }

    public static class SymbolUtilityServices
    {
        public static ObjectId GetBlockModelSpaceId(Database db) => db.BlockTable[BlockTableRecord.ModelSpace];
        /// <summary>Throws for a name AutoCAD refuses: empty, too long, or with &lt;&gt;/\":;?*|,=` (vertical bar allowed if asked).</summary>
        public static void ValidateSymbolName(string name, bool allowVerticalBar)
        {
            if (string.IsNullOrEmpty(name) || name.Length > 255 || name.Trim() != name && name.TrimEnd() != name
                || name.Any(c => "<>/\\\":;?*,=`".IndexOf(c) >= 0 || c == '|' && !allowVerticalBar || c < ' '))
                throw new Exception(ErrorStatus.InvalidSymbolTableName, name);
        }
        /// <summary>The block name a drawing file is inserted under: its file name without folder and extension.</summary>
        public static string GetBlockNameFromInsertPathName(string pathName) => System.IO.Path.GetFileNameWithoutExtension(Host.LocalPath(pathName));
    }
}
