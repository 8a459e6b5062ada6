// Stand-in for Autodesk.AutoCAD.DatabaseServices: an in-memory drawing database with handles, tables and transactions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autodesk.AutoCAD.Runtime;
using Exception = Autodesk.AutoCAD.Runtime.Exception;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum OpenMode { ForRead = 0, ForWrite = 1, ForNotify = 2 }
    public enum FileOpenMode { OpenForReadAndReadShare = 1, OpenForReadAndWriteNoShare = 2, OpenForReadAndAllShare = 3, OpenTryForReadShare = 4 }
    public enum FindFileHint { Default = 0, FontFile = 1, CompiledShapeFile = 2, TrueTypeFontFile = 3, EmbeddedImageFile = 4, XRefDrawing = 5, PatternFile = 6, ArxApplication = 7, FontMapFile = 8, UnderlayFile = 9 }

    public enum DxfCode
    {
        Invalid = -9999, Operator = -4, Start = 0, Text = 1, BlockName = 2, AttributeTag = 2, ShapeName = 2, Handle = 5, LinetypeName = 6,
        TextStyleName = 7, LayerName = 8, Color = 62, ExtendedDataAsciiString = 1000, ExtendedDataRegAppName = 1001,
        ExtendedDataControlString = 1002, ExtendedDataLayerName = 1003, ExtendedDataBinaryChunk = 1004, ExtendedDataHandle = 1005,
        ExtendedDataXCoordinate = 1010, ExtendedDataWorldXCoordinate = 1011, ExtendedDataReal = 1040, ExtendedDataDist = 1041,
        ExtendedDataScale = 1042, ExtendedDataInteger16 = 1070, ExtendedDataInteger32 = 1071,
        Int32 = 90, SoftPointerId = 330
    }

    public enum LispDataType { None = 5000, Double = 5001, Point2d = 5002, Int16 = 5003, Angle = 5004, Text = 5005, ObjectId = 5006, SelectionSet = 5007, Orientation = 5008, Point3d = 5009, Int32 = 5010, Void = 5014, ListBegin = 5016, ListEnd = 5017, DottedPair = 5018, Nil = 5019, T_atom = 5021 }

    public struct TypedValue
    {
        public TypedValue(int typeCode) : this(typeCode, null) { }
        public TypedValue(int typeCode, object value) { TypeCode = (short)typeCode; Value = value; }
        public short TypeCode { get; }
        public object Value { get; }
        public override string ToString() => "(" + TypeCode + "," + Value + ")";
    }

    public sealed class ResultBuffer : IEnumerable<TypedValue>, IDisposable
    {
        readonly List<TypedValue> values = new List<TypedValue>();
        public ResultBuffer() { }
        public ResultBuffer(params TypedValue[] values) { this.values.AddRange(values); }
        public void Add(TypedValue value) => values.Add(value);
        public void Add(object value) => values.Add((TypedValue)value);
        public TypedValue[] AsArray() => values.ToArray();
        public ResultBufferEnumerator GetEnumerator() => new ResultBufferEnumerator(values);
        IEnumerator<TypedValue> IEnumerable<TypedValue>.GetEnumerator() => values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => values.GetEnumerator();
        /// <summary>
        /// Does nothing here; in AutoCAD, Dispose frees the native result buffer that the managed
        /// object wraps.
        /// </summary>
        public void Dispose() { }
        /// <summary>What the native entry points of the host (acedPutSym) take: a handle that gives this buffer back.</summary>
        public IntPtr UnmanagedObject => System.Runtime.InteropServices.GCHandle.ToIntPtr(System.Runtime.InteropServices.GCHandle.Alloc(this));
    }

    public struct Handle
    {
        public Handle(long value) { Value = value; }
        public long Value { get; }
        public override string ToString() => Value.ToString("X");
        public static bool operator ==(Handle a, Handle b) => a.Value == b.Value;
        public static bool operator !=(Handle a, Handle b) => a.Value != b.Value;
        public override bool Equals(object o) => o is Handle h && h.Value == Value;
        public override int GetHashCode() => Value.GetHashCode();
    }

    /// <summary>Refers to an object of a database (here the object itself).</summary>
    public struct ObjectId : IComparable<ObjectId>
    {
        internal readonly DBObject Obj;
        internal ObjectId(DBObject o) { Obj = o; }
        public static ObjectId Null => default(ObjectId);
        public bool IsNull => Obj == null;
        public bool IsValid => Obj?.Database != null;
        public bool IsErased => Obj != null && Obj.IsErased;
        public Handle Handle => Obj?.Handle ?? new Handle(0);
        public Database Database => Obj?.Database;
        public DBObject GetObject(OpenMode mode) => GetObject(mode, false);
        public DBObject GetObject(OpenMode mode, bool openErased) => Obj.Database.TransactionManager.GetObject(this, mode, openErased);
        public static bool operator ==(ObjectId a, ObjectId b) => ReferenceEquals(a.Obj, b.Obj);
        public static bool operator !=(ObjectId a, ObjectId b) => !ReferenceEquals(a.Obj, b.Obj);
        public override bool Equals(object o) => o is ObjectId id && id == this;
        public override int GetHashCode() => Obj == null ? 0 : Obj.GetHashCode();
        public int CompareTo(ObjectId o) => Handle.Value.CompareTo(o.Handle.Value);
        public override string ToString() => "(" + Handle + ")";
        /// <summary>Erased, or owned by an erased object.</summary>
        public bool IsEffectivelyErased { get { for (var o = Obj; o != null; o = o.owner) if (o.erased) return true; return false; } }
    }

    public class ObjectIdCollection : List<ObjectId>
    {
        public ObjectIdCollection() { }
        public ObjectIdCollection(ObjectId[] ids) : base(ids) { }
        public new void Remove(ObjectId id) => base.Remove(id);
    }

    public class DBObjectCollection : List<DBObject>, IDisposable
    {
        public void Dispose() { }
    }

    public class RXClass
    {
        RXClass(string name, string dxfName) { Name = name; DxfName = dxfName; }
        public string Name { get; }
        public string DxfName { get; }
        /// <summary>
        /// Each call builds a new RXClass whose names come from the .NET type name: "AcDb" plus
        /// that name, and the name in capitals as the DXF name. In AutoCAD the DXF name need not
        /// match the type name, so a BlockReference there has the DXF name INSERT, while this gives
        /// BLOCKREFERENCE.
        /// </summary>
        public static RXClass GetClass(Type t) => new RXClass("AcDb" + t.Name, DBObject.DxfNameOf(t));
        public override bool Equals(object o) => o is RXClass c && c.Name == Name;
        public override int GetHashCode() => Name.GetHashCode();
        public static bool operator ==(RXClass a, RXClass b) => Equals(a, b);
        public static bool operator !=(RXClass a, RXClass b) => !Equals(a, b);
    }

    public abstract class DBObject : IDisposable
    {
        internal List<TypedValue[]> xdata = new List<TypedValue[]>();
        internal Database db;
        internal long handle;
        internal DBObject owner;
        internal bool erased;

        public Database Database => db;
        public ObjectId ObjectId => db == null ? ObjectId.Null : new ObjectId(this);
        public ObjectId Id => ObjectId;
        public Handle Handle => new Handle(handle);
        public ObjectId OwnerId => owner?.ObjectId ?? ObjectId.Null;
        public bool IsErased => erased;

        /// <summary>The DXF name of the object's class, used by selection filters.</summary>
        internal virtual string DxfName => DxfNameOf(GetType());
        internal static string DxfNameOf(Type t) => t.Name.ToUpperInvariant();

        public ResultBuffer XData
        {
            get => xdata.Count == 0 ? null : new ResultBuffer(xdata.SelectMany(a => a).ToArray());
            set
            {
                if (value == null) return;
                List<TypedValue> cur = null;
                var sections = new List<List<TypedValue>>();
                foreach (TypedValue tv in value)
                {
                    if (tv.TypeCode == (short)DxfCode.ExtendedDataRegAppName) sections.Add(cur = new List<TypedValue> { tv });
                    else if (cur != null) cur.Add(tv);
                    else throw new Exception(ErrorStatus.BadDxfSequence);
                }
                foreach (var s in sections)
                {
                    string app = (string)s[0].Value;
                    if (db != null && !db.RegAppTable.Has(app)) throw new Exception(ErrorStatus.RegappIdNotFound, app);
                    int i = xdata.FindIndex(a => string.Equals((string)a[0].Value, app, StringComparison.OrdinalIgnoreCase));
                    if (s.Count == 1) { if (i >= 0) xdata.RemoveAt(i); }
                    else if (i >= 0) xdata[i] = s.ToArray();
                    else xdata.Add(s.ToArray());
                }
            }
        }

        public ResultBuffer GetXDataForApplication(string appName)
        {
            var a = xdata.FirstOrDefault(s => string.Equals((string)s[0].Value, appName, StringComparison.OrdinalIgnoreCase));
            return a == null ? null : new ResultBuffer(a);
        }

        public void UpgradeOpen() { db?.TransactionManager.TopTransaction?.Touch(this); }
        public void Erase() => Erase(true);
        public virtual void Erase(bool erasing)
        {
            if (db == null) throw new Exception(ErrorStatus.NoDatabase);
            db.TransactionManager.TopTransaction?.Touch(this);
            erased = erasing;
        }
        /// <summary>
        /// Does nothing here; in AutoCAD, disposing a DBObject closes or releases the native object
        /// it wraps.
        /// </summary>
        public void Dispose() { }
        public virtual object Clone()
        {
            var c = (DBObject)Copy();
            c.db = null; c.handle = 0; c.owner = null; c.erased = false;
            return c;
        }

        /// <summary>A copy of the object's state: fields copied, lists and dictionaries copied one level deep.</summary>
        internal DBObject Copy()
        {
            var c = (DBObject)MemberwiseClone();
            for (Type t = GetType(); t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(this);
                    if (v is IList l && !(v is Array)) { var n = (IList)Activator.CreateInstance(v.GetType()); foreach (var x in l) n.Add(x); f.SetValue(c, n); }
                    else if (v is IDictionary d) { var n = (IDictionary)Activator.CreateInstance(v.GetType(), d); f.SetValue(c, n); }
                }
            return c;
        }

        internal void Restore(DBObject s)
        {
            for (Type t = GetType(); t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(this, f.GetValue(s));
        }

        /// <summary>Objects this one owns and that enter/leave the database with it (vertices, attributes).</summary>
        internal virtual IEnumerable<DBObject> SubObjects => Enumerable.Empty<DBObject>();
    }

    public class DBDictionaryEntry
    {
        public DBDictionaryEntry(string key, ObjectId value) { Key = key; Value = value; }
        public string Key { get; }
        public ObjectId Value { get; }
    }

    public class DBDictionary : DBObject, IEnumerable<DBDictionaryEntry>
    {
        internal List<DBDictionaryEntry> entries = new List<DBDictionaryEntry>();
        public int Count => entries.Count;
        public bool Contains(string key) => entries.Any(e => string.Equals(e.Key, key, StringComparison.OrdinalIgnoreCase) && !e.Value.IsErased);
        public ObjectId GetAt(string key) => entries.FirstOrDefault(e => string.Equals(e.Key, key, StringComparison.OrdinalIgnoreCase))?.Value ?? throw new Exception(ErrorStatus.KeyNotFound, key);
        public ObjectId this[string key] => GetAt(key);
        public IEnumerator<DBDictionaryEntry> GetEnumerator() => entries.Where(e => !e.Value.IsErased).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Layout : DBObject
    {
        public string LayoutName { get; set; }
        public ObjectId BlockTableRecordId { get; internal set; }
    }

    public class TransactionManager
    {
        readonly Database db;
        internal readonly List<Transaction> stack = new List<Transaction>();
        internal TransactionManager(Database db) { this.db = db; }
        public Database Database => db;
        public Transaction StartTransaction() { var t = new Transaction(this); stack.Add(t); return t; }
        public Transaction TopTransaction => stack.Count == 0 ? null : stack[stack.Count - 1];
        public DBObject GetObject(ObjectId id, OpenMode mode) => GetObject(id, mode, false);
        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased)
        {
            if (id.IsNull) throw new Exception(ErrorStatus.NullObjectId);
            if (id.Obj.erased && !openErased) throw new Exception(ErrorStatus.WasErased);
            if (mode == OpenMode.ForWrite) TopTransaction?.Touch(id.Obj);
            return id.Obj;
        }
        public void AddNewlyCreatedDBObject(DBObject obj, bool add)
        {
            var t = TopTransaction ?? throw new Exception(ErrorStatus.NotApplicable, "no transaction");
            if (obj.db == null) throw new Exception(ErrorStatus.NoDatabase);
            if (!add) obj.erased = true;
        }
    }

    /// <summary>Keeps the state of each object opened for write before the first change; Abort puts it back.</summary>
    public class Transaction : IDisposable
    {
        readonly TransactionManager tm;
        internal readonly Dictionary<DBObject, DBObject> saved = new Dictionary<DBObject, DBObject>();
        internal readonly HashSet<DBObject> created = new HashSet<DBObject>();
        bool done;
        internal Transaction(TransactionManager tm) { this.tm = tm; }
        public TransactionManager TransactionManager => tm;
        public DBObject GetObject(ObjectId id, OpenMode mode) => tm.GetObject(id, mode, false);
        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased) => tm.GetObject(id, mode, openErased);
        /// <summary>
        /// forceOpenOnLockedLayer is ignored here. In AutoCAD, opening an object on a locked layer
        /// for write fails unless it is true.
        /// </summary>
        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased, bool forceOpenOnLockedLayer) => tm.GetObject(id, mode, openErased);
        public void AddNewlyCreatedDBObject(DBObject obj, bool add) => tm.AddNewlyCreatedDBObject(obj, add);

        internal void Touch(DBObject o)
        {
            if (done || created.Contains(o) || saved.ContainsKey(o)) return;
            saved[o] = o.Copy();
        }

        public void Commit()
        {
            End();
            var parent = tm.TopTransaction;
            if (parent == null) return;
            foreach (var kv in saved) if (!parent.saved.ContainsKey(kv.Key) && !parent.created.Contains(kv.Key)) parent.saved[kv.Key] = kv.Value;
            parent.created.UnionWith(created);
        }

        public void Abort()
        {
            End();
            foreach (var kv in saved) kv.Key.Restore(kv.Value);
            foreach (var o in created) tm.Database.RemoveObject(o);
        }

        void End()
        {
            if (done) throw new Exception(ErrorStatus.NotApplicable, "transaction already ended");
            done = true;
            tm.stack.Remove(this);
        }

        public void Dispose() { if (!done) Abort(); }
    }
}
