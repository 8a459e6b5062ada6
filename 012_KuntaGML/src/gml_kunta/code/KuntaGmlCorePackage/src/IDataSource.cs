/*
 * Reads and writes map data for an InternalDataBase through a common contract: store a database,
 * then Read into it. DsOracle sets up an OracleToGarnotroLink's table definitions from the
 * database type and passes the same link to an OracleReader and an OracleWriter. Its Read
 * overloads load geometry packets into the database, and Write saves mapped geometries and then
 * rebuilds a per-feature-type bounding box table. It also builds raw SQL for distinct column
 * values, aggregate bounding boxes and Krysp attribute rows. Static helpers connect only when the
 * link is closed and disconnect only what they opened, so they can be nested inside an open
 * connection. DsWfs, DsXml and DsMmlWfs hand data from a GeoServer client, a GML file or string,
 * and an MML WFS client to the same database.
 */
using Cyvovo.Beldalio.OracleToGarnotro;
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using Cyvovo.Beldalio.KuntaGml.MmlWfs;
using Cyvovo.Beldalio.KuntaGml.WfsClient;
using GARNOTRO.Base.Drawing;
using LanvoVioNet;
using Garnotro.Base.Drawing.Extensions;

namespace Cyvovo.Beldalio.KuntaGml
{
    /// <summary>
    /// All DataSources should implement an IDataSource interface.
    /// </summary>
    interface IDataSource
    {
        /// <summary>
        /// Implementations keep the given database in a field; their Read methods then store
        /// results into it, so it is set in every constructor before any read.
        /// </summary>
        void SetDataBase(InternalDataBase db);

        InternalDataBase GetDataBase();

        /// <summary>
        /// Reads Geometries from the data source
        /// </summary>
        bool Read();
    }

    /// <summary>
    /// Oracle-backed source; every instance Read connects, reads through the shared link, stores
    /// the result in db and disconnects before returning.
    /// </summary>
    public class DsOracle : IDataSource
    {
        private OracleLink.ProgressCallBackDelegate progressCallBackDelegate;
        /// <summary>
        /// Single link shared by this instance: the constructor hands it to both reader and writer,
        /// and Defs, the bounding box queries and the Krysp reads all go through it.
        /// </summary>
        private OracleToGarnotroLink otf;
        private OracleReader reader;
        private OracleWriter writer;
        private InternalDataBase db;

        /// <summary>
        /// The setter also pushes the name to the writer, which the constructor always creates, so
        /// setting it after construction cannot hit a null writer.
        /// </summary>
        public string BatchName
        {
            get
            {
                return batchName;
            }
            set
            {
                batchName = value;
                writer.BatchName = value;
            }
        }

        /// <summary>
        /// Uses a progress callback that returns true for every item, so progress is reported
        /// nowhere and nothing is cancelled.
        /// </summary>
        public DsOracle(InternalDataBase db) : this(db, DummyProgressCallBackDelegate) { }

        private System.Globalization.NumberFormatInfo nfi = System.Globalization.NumberFormatInfo.InvariantInfo;

        /// <summary>
        /// Maximum number of rsect_id values placed in one SQL IN list by the Krysp helpers; longer
        /// lists are split into several queries.
        /// </summary>
        private static int ChunkSize = 900;

        /// <summary>
        /// Turns a list of values into a SQL condition fragment with no leading keyword;
        /// GetBoundingBox(rec, featureType) passes otf.FeatureTypesToLikeQuery here.
        /// </summary>
        public delegate string ListToQueryDelegate(List<string> values);

        private string batchName = "";

        /// <summary>
        /// The link and its table defaults must exist before the reader and writer are built,
        /// because both are constructed from the configured link.
        /// </summary>
        public DsOracle(InternalDataBase db, OracleLink.ProgressCallBackDelegate progressCallBackDelegate)
        {
            this.progressCallBackDelegate = progressCallBackDelegate;
            otf = new OracleToGarnotroLink();
            // Picks the table definition set by database type; a type matching none of these
            // branches keeps whatever defaults a new link starts with.
            if (db.Type == InternalDataBase.DbType.AreaPlan)
                otf.Defs.SetToAreaPlanDefaults();
            else if (db.Type == InternalDataBase.DbType.KryspServices)
                otf.Defs.SetToKryspServicesDefaults();
            else if (db.Type == InternalDataBase.DbType.KryspNetTopology)
                otf.Defs.SetToKryspNetTopologyDefaults();
            else if (db.Type == InternalDataBase.DbType.KryspAddresses)
                otf.Defs.SetToKryspAddressesDefaults();
            else if (db.Type == InternalDataBase.DbType.Lupapiste)
                otf.Defs.SetToLupapisteDefaults();
            otf.ProgressCallBack = progressCallBackDelegate;
            SetDataBase(db);
            reader = new OracleReader(otf, progressCallBackDelegate);
            writer = new OracleWriter(otf, progressCallBackDelegate);
        }

        public TableDefs Defs 
        {
            get
            {
                return otf.Defs;
            }
        }

        public void SetDataBase(InternalDataBase db)
        {
            this.db = db;
        }

        public InternalDataBase GetDataBase()
        {
            return db;
        }

        /// <summary>
        /// An empty featureTypes list clears the stored geometries, gives an empty box and returns
        /// false without querying. Otherwise the data box comes first from an SQL aggregate over
        /// the link's LastWhere text, and only if that box is empty from the packets' own vertices.
        /// </summary>
        public bool Read(BoundingBox rec, List<string> featureTypes, string propertyWhereQueryPart, out BoundingBox BoundingBoxOfTheData)
        {
            otf.Connect();
            if (featureTypes.Count == 0)
            {
                BoundingBoxOfTheData = BoundingBox.Empty;
                otf.Disconnect();
                // Empty geometries and indices
                db.SetGeometries(new List<GeometryPacket>());
                return false;
            }
            List<GeometryPacket> geoms = reader.ReadObjects(rec, featureTypes, propertyWhereQueryPart);
            bool retVal = db.SetGeometries(geoms);
            // Runs while the connection is still open, so GetBoundingBox(string) sees Connected
            // and does not close it.
            BoundingBoxOfTheData = GetBoundingBox(otf.LastWhere);
            // If couldn't get the BoundingBoxOfTheData with Sql statement
            // Create it from the geometries
            if (BoundingBoxOfTheData.IsEmpty)
            {
                // GetWorseBoundingBox labels its box "4326"; the next line relabels it with the
                // requested coordinate system's EPSG code without converting the numbers.
                BoundingBoxOfTheData = GetWorseBoundingBox(geoms);
                BoundingBoxOfTheData.Epsg = otf.Defs.RequestedCoordinateSystem.Epsg;
            }
            otf.Disconnect();
            return retVal;
        }

        /// <summary>
        /// These overloads differ only in the reader call used; each returns whatever
        /// db.SetGeometries reports for the packets read.
        /// </summary>
        public bool Read(BoundingBox rec)
        {
            otf.Connect();
            bool retVal = db.SetGeometries(reader.ReadObjects(rec));
            otf.Disconnect();

            return retVal;
        }

        public bool Read(string batchName)
        {
            otf.Connect();
            bool retVal = db.SetGeometries(reader.ReadObjects(batchName));
            otf.Disconnect();

            return retVal;
        }

        public bool Read()
        {
            otf.Connect();
            bool retVal = db.SetGeometries(reader.ReadObjects());
            otf.Disconnect();

            return retVal;
        }

        /// <summary>
        /// Both steps always run because each result is stored before the &amp;&amp; check, so
        /// bounding boxes are rebuilt even when the write fails; true only if both succeed.
        /// </summary>
        public bool Write()
        {
            List<MappedGeometryPacket> geoms = db.GetMappedGeometries();
            bool retVal1 = writer.WriteObjects(geoms);
            bool retVal2 = UpdateBoundingBoxesInDataBase();
            return retVal1 && retVal2;
        }

        /// <summary>
        /// Gets a List of values under a certain column. This function connects to the database.
        /// </summary>
        /// <param name="otf"></param>
        /// <param name="column"></param>
        /// <returns></returns>
        public static List<string> GetListFromColumn(OracleToGarnotroLink otf, BoundingBox rec, string column)
        {
            // Open connection if connection is not open
            bool connectionIsOpen = true;
            // Remembers whether the caller already had a connection, so a call nested inside an
            // open connection leaves it open at the end.
            if (!otf.Connected)
            {
                connectionIsOpen = false;
                otf.Connect();
            }

            List<string> retVal = new List<string>();

            string whereClause = "";
            // A null rectangle means no where clause, so the distinct values of the whole table
            // are read.
            if (rec != null) whereClause = " where " + otf.RectangleToQuery(rec);
            string queryStr = "select distinct " + column + " from " + otf.Defs.OracleTableLocation + whereClause;
            // The table name is also used as the DataSet table name, which is how the rows are
            // found on the next line.
            DataSet ds = otf.OracleLink.Select(queryStr, otf.Defs.OracleTableLocation);
            foreach (DataRow dr in ds.Tables[otf.Defs.OracleTableLocation].Rows)
            {
                // Values are trimmed and split on '/'; with three or more parts the third is kept,
                // otherwise the whole value. For example "a/b/c/d" gives "c" and "road" gives
                // "road".
                string mappingString = dr[column].ToString().Trim();
                string[] word = mappingString.Split('/');
                string ftype = "";
                if (word.Length < 3)
                    ftype = mappingString;
                else
                    ftype = word[2];
                // SQL distinct works on the full values, but different values can share the same
                // third segment, so duplicates and empty results are dropped here; first-seen
                // order is kept.
                if (ftype != "" && !retVal.Contains(ftype))
                    retVal.Add(ftype);
            }

            // Close connection if it was open
            if (!connectionIsOpen)
                otf.Disconnect();
            return retVal;
        }

        /// <summary>
        /// Gets a List of FeatureTypes in a certain rectangle. This function connects to the database.
        /// </summary>
        /// <param name="otf"></param>
        /// <param name="rec"></param>
        /// <returns></returns>
        public static List<string> GetFeatureTypes(OracleToGarnotroLink otf, BoundingBox rec)
        {
            // Feature types are the distinct entries of the mapping column inside rec, reduced by
            // the '/' rule in GetListFromColumn.
            return GetListFromColumn(otf, rec, otf.Defs.OracleColumnMapping);
        }

        /// <summary>
        /// Gets ALL List of FeatureTypes in the whole database. Connects to the database.
        /// </summary>
        /// <param name="otf"></param>
        /// <returns></returns>
        public static List<string> GetFeatureTypes(OracleToGarnotroLink otf)
        {
            // Passing null as the rectangle drops the where clause, so the whole table is scanned.
            return GetListFromColumn(otf, null, otf.Defs.OracleColumnMapping);
        }

        /// <summary>
        /// The connection is held only while the capability DataSet is fetched and the coordinate
        /// systems are copied; the bounding box strings are parsed after disconnecting.
        /// </summary>
        public DataBaseCapabilities GetCapabilities() 
        {
            DataBaseCapabilities capabilities = new DataBaseCapabilities();
            capabilities.BoundingBoxes = new Dictionary<string, BoundingBox>();
            otf.Connect();
            DataSet ds = otf.GetCapabilityDataSet();
            capabilities.CoordinateSystems = new Dictionary<string, CoordinateSystem>(otf.Defs.OracleCoordinateSystems);
            otf.Disconnect();

            // If the bounds table or either of its two columns is missing, the result keeps an
            // empty BoundingBoxes dictionary instead of failing.
            if (ds.Tables.Contains(otf.Defs.OracleTableBounds) && 
                ds.Tables[otf.Defs.OracleTableBounds].Columns.Contains(otf.Defs.OracleColumnBoundsMapping) && 
                ds.Tables[otf.Defs.OracleTableBounds].Columns.Contains(otf.Defs.OracleColumnBoundsBox))
            {
                foreach (DataRow dr in ds.Tables[otf.Defs.OracleTableBounds].Rows)
                {
                    string key = dr[otf.Defs.OracleColumnBoundsMapping].ToString();
                    // That one mapping key is left out of the result; all other rows are parsed.
                    // Dictionary.Add throws if two rows carry the same key.
                    if (key != "KuntaGML_luokittelemattomat_kohteet")
                        capabilities.BoundingBoxes.Add(key, CoordinateStringToBoundingBox(dr[otf.Defs.OracleColumnBoundsBox].ToString()));
                }
            }
            return capabilities;
        }

        /// <summary>
        /// Distinct values of the layer column within rec, reduced by the same '/' rule as the
        /// feature types; null covers the whole table.
        /// </summary>
        public List<string> GetLayers(BoundingBox rec)
        {
            return GetListFromColumn(otf, rec, otf.Defs.OracleColumnLayer);
        }

        public List<string> GetLayers()
        {
            return GetLayers(null);
        }

        /// <summary>
        /// No layers and no delegate, so the query is limited only by the rectangle condition, if
        /// RectangleToQuery returns one.
        /// </summary>
        public BoundingBox GetBoundingBox(BoundingBox rec)
        {
            return GetBoundingBox(rec, new List<string>(), null);
        }

        /// <summary>
        /// Wraps one feature type in a list and filters it with the link's LIKE-query builder.
        /// </summary>
        public BoundingBox GetBoundingBox(BoundingBox rec, string featureType)
        {
            List<string> layers = new List<string>(1);
            layers.Add(featureType);
            return GetBoundingBox(rec, layers, otf.FeatureTypesToLikeQuery);
        }

        /// <summary>
        /// The text is appended after a space to BuildSimpleBoundingBoxQuery, which elsewhere in
        /// this class is followed by " where ", so the argument must carry its own keyword or be
        /// empty. Epsg is only relabelled to the requested system; the numbers are not converted.
        /// </summary>
        public BoundingBox GetBoundingBox(string where)
        {
            BoundingBox retVal;

            // Open connection if connection is not open
            bool connectionIsOpen = true;
            if (!otf.Connected)
            {
                connectionIsOpen = false;
                otf.Connect();
            }
            string queryStr = otf.BuildSimpleBoundingBoxQuery() + " " + where;
            string boundingBoxString = otf.OracleLink.SelectSingleValue(queryStr);
            retVal = CoordinateStringToBoundingBox(boundingBoxString);
            retVal.Epsg = otf.Defs.RequestedCoordinateSystem.Epsg;

            // Close connection if it was open
            if (!connectionIsOpen)
                otf.Disconnect();
            return retVal;
        }

        /// <summary>
        /// Builds "select get_2dcharmbr(mdsys.sdo_aggr_mbr(geom), dims) from table" and adds a
        /// where clause only when a rectangle or layer condition exists, joining both with " and ".
        /// With an empty rectangle query and no layers the whole table is aggregated. The result
        /// keeps the "4326" label given by CoordinateStringToBoundingBox.
        /// </summary>
        public BoundingBox GetBoundingBox(BoundingBox rec, List<string> layers, ListToQueryDelegate listToQueryDelegate)
        {
            BoundingBox retVal;

            // Open connection if connection is not open
            bool connectionIsOpen = true;
            if (!otf.Connected)
            {
                connectionIsOpen = false;
                otf.Connect();
            }
            string rectQuery = otf.RectangleToQuery(rec);
            string layersQuery = "";
            if(listToQueryDelegate != null)
                layersQuery = listToQueryDelegate(layers);

            string queryStr = "select get_2dcharmbr(mdsys.sdo_aggr_mbr(" + otf.Defs.OracleColumnGeometry;
            queryStr += ")," + otf.Defs.DataBaseDimensions + ") from " + otf.Defs.OracleTableLocation;
            if (rectQuery != "" || layers.Count > 0)
                queryStr += " where ";
            if (rectQuery != "")
                queryStr += rectQuery;
            if (layers.Count > 0 && rectQuery != "")
                queryStr += " and ";
            if (layers.Count > 0)
                queryStr += layersQuery;

            string boundingBoxString = otf.OracleLink.SelectSingleValue(queryStr);
            retVal = CoordinateStringToBoundingBox(boundingBoxString);

            // Close connection if it was open
            if (!connectionIsOpen)
                otf.Disconnect();
            return retVal;
        }

        /// <summary>
        /// An empty separator array makes Split break on any whitespace, and empty entries are
        /// dropped. At least four tokens are needed: "24.1 60.2 25.0 60.5" gives x1=24.1, y1=60.2,
        /// x2=25.0, y2=60.5, and any extra tokens are ignored. Null input, fewer tokens or a token
        /// that does not parse in invariant culture yields a default BoundingBox.
        /// </summary>
        private BoundingBox CoordinateStringToBoundingBox(string coordString)
        {
            BoundingBox retVal;
            string[] value = (coordString ?? "").Trim().Split(new char[0], StringSplitOptions.RemoveEmptyEntries);
            if (value.Length > 3)
            {
                try
                {
                    double x1 = Convert.ToDouble(value[0], nfi);
                    double y1 = Convert.ToDouble(value[1], nfi);
                    double x2 = Convert.ToDouble(value[2], nfi);
                    double y2 = Convert.ToDouble(value[3], nfi);
                    retVal = new BoundingBox(x1, y1, x2, y2, "4326");
                }
                catch
                {
                    retVal = new BoundingBox();
                }
            }
            else
            {
                retVal = new BoundingBox();
            }
            return retVal;
        }

        /// <summary>
        /// Gives the worst bounding box the geometries can give. Check if geometries are in wgs84 or some other coordinate system.
        /// </summary>
        /// <param name="geometries"></param>
        /// <returns></returns>
        public static BoundingBox GetWorseBoundingBox(List<GeometryPacket> geometries)
        {
            Point3d lowerLeft = null;
            Point3d upperRight = null;

            foreach (GeometryPacket gp in geometries)
            {
                SetBboxPoints(gp.Geometry, ref lowerLeft, ref upperRight);
            }
            if(lowerLeft == null || upperRight == null)
                return new BoundingBox();
            return new BoundingBox(lowerLeft.X, lowerLeft.Y, upperRight.X, upperRight.Y, "4326");
        }

        /// <summary>
        /// Sets UpperRight and LowerLeft Points
        /// </summary>
        /// <param name="g"></param>
        /// <param name="lowerLeft"></param>
        /// <param name="upperRight"></param>
        /// <returns></returns>
        private static bool SetBboxPoints(Geometry g, ref Point3d lowerLeft, ref Point3d upperRight)
        {
            bool previousChanges = false;
            // The Geometry classes are very troublesome to deal with in general way
            // Take the most important cases here, and if more needed, feel free to use reflection instead
            if (g is Point3d)
                SetBboxPoints((Point3d)g, ref lowerLeft, ref upperRight, ref previousChanges);
            else if (g is GARNOTRO.Base.Drawing.Entity.Block)
                SetBboxPoints(((GARNOTRO.Base.Drawing.Entity.Block)g).InsertPt, ref lowerLeft, ref upperRight, ref previousChanges);
            else if (g is GARNOTRO.Base.Drawing.Entity.Text)
                SetBboxPoints(((GARNOTRO.Base.Drawing.Entity.Text)g).InsertionPoint, ref lowerLeft, ref upperRight, ref previousChanges);
            else if (g is Line)
            {
                SetBboxPoints(((Line)g).Point1, ref lowerLeft, ref upperRight, ref previousChanges);
                SetBboxPoints(((Line)g).Point2, ref lowerLeft, ref upperRight, ref previousChanges);
            }
            else if (g is Arc)
            {
                SetBboxPoints(((Arc)g).Point1, ref lowerLeft, ref upperRight, ref previousChanges);
                SetBboxPoints(((Arc)g).Point2, ref lowerLeft, ref upperRight, ref previousChanges);
            }
            else if (g is PolyArc)
            {
                PolyArc pl = (PolyArc)g;
                for (int i = 0; i < pl.Count; i++)
                {
                    SetBboxPoints(pl.get_VertexAt(i), ref lowerLeft, ref upperRight, ref previousChanges);
                }
            }
            else if (g is PolyLine)
            {
                PolyLine pl = (PolyLine)g;
                for (int i = 0; i < pl.Count; i++)
                {
                    SetBboxPoints(pl.get_VertexAt(i), ref lowerLeft, ref upperRight, ref previousChanges);
                }
            }
            return previousChanges;
        }
        /// <summary>
        /// The first point creates both corners as new Point3d instances, so the assignments below
        /// change those instances and never current. This seeding happens before the near-zero
        /// check, so a first point at (0,0) still seeds the box.
        /// </summary>
        private static bool SetBboxPoints(Point3d current, ref Point3d lowerLeft, ref Point3d upperRight, ref bool previousChanges)
        {
            bool changes = false;
            if (lowerLeft == null || upperRight == null)
            {
                lowerLeft = new Point3d(current);
                upperRight = new Point3d(current);
                changes = true;
                return true;
            }
            // Skip erroneous points
            if (Math.Abs(current.X) < 1e-16 && Math.Abs(current.Y) < 1e-16)
                return false;

            // Each axis is widened on its own: with a box of (10,20)-(30,40), the point (5,50)
            // moves lowerLeft.X to 5 and upperRight.Y to 50, and returns true.
            if (current.X < lowerLeft.X) 
            { 
                lowerLeft.X = current.X;
                changes = true;
            }
            if (current.Y < lowerLeft.Y) 
            { 
                lowerLeft.Y = current.Y;
                changes = true;
            }
            if (current.X > upperRight.X) 
            { 
                upperRight.X = current.X;
                changes = true;
            }
            if (current.Y > upperRight.Y) 
            { 
                upperRight.Y = current.Y;
                changes = true;
            }
            // Once any point has widened the box the flag stays true for the rest of the geometry.
            if (!previousChanges & changes)
                previousChanges = true;
            return changes;
        }

        /// <summary>
        /// This function connects to the database. This function creates the queries where the boundingboxes
        /// are saved. This functions deletes old boundingboxes before updating them.
        /// This function takes some time (secs-mins). Should most probably be called only if new boundinboxes are needed.
        /// </summary>
        /// <returns></returns>
        public bool UpdateBoundingBoxesInDataBase()
        {
            return UpdateBoundingBoxesInDataBase(otf);
        }

        /// <summary>
        /// RequestedEpsg is set to "4326" before the queries are built so the stored boxes are in
        /// that system; the setting stays on the link's Defs after this returns. The connection
        /// stays open across both query building and UpdateBoundingBoxes.
        /// </summary>
        public static bool UpdateBoundingBoxesInDataBase(OracleToGarnotroLink otf)
        {
            // Open connection if connection is not open
            bool connectionIsOpen = true;
            if (!otf.Connected)
            {
                connectionIsOpen = false;
                otf.Connect();
            }

            // No use to change the boundingbox coordinate system. Boundingboxes are saved in 4326
            otf.Defs.RequestedEpsg = "4326";
            List<string> queries = BuildBoundingBoxInsertQueries(otf);
            bool retVal = otf.UpdateBoundingBoxes(queries);

            // Close connection if it was open
            if (!connectionIsOpen)
                otf.Disconnect();

            return retVal;
        }

        /// <summary>
        /// This function connects to the database.
        /// </summary>
        /// <param name="otf"></param>
        /// <returns></returns>
        public static List<string> BuildBoundingBoxInsertQueries(OracleToGarnotroLink otf)
        {
            List<string> queries = new List<string>();
            List<string> featuretypes = GetFeatureTypes(otf);
            foreach (string featuretype in featuretypes)
            {
                string queryStr = otf.BuildSimpleBoundingBoxQuery() + " where ";
                queryStr += otf.FeatureTypesToLikeQuery(featuretype);
                string boundingBoxString = otf.OracleLink.SelectSingleValue(queryStr);
                // Single quotes are doubled for the SQL literal, so O'Brien becomes 'O''Brien'. A
                // null box string is concatenated as empty text, giving ''.
                string escapedFeatureType = featuretype.Replace("'", "''");
                string escapedBoundingBox = boundingBoxString == null ? null : boundingBoxString.Replace("'", "''");
                queries.Add("insert into " + otf.Defs.OracleTableBounds + " values (0,'" + escapedFeatureType + "','" + escapedBoundingBox + "')");
            }
            return queries;
        }

        private static bool DummyProgressCallBackDelegate(int currentItem, int TotalItemCount)
        {
            // never cancel.
            return true;
        }

        /// <summary>
        /// Connects, initialises KryspMap with the link, reads the main DataSet and disconnects;
        /// null comes back when the DataSet is null or lacks the named table. ReadAttachments and
        /// ReadLInkedPermits below follow the same steps with their own read call and table name.
        /// </summary>
        internal System.Data.DataTable ReadConditions()
        {
            otf.Connect();
            Krysp.KryspMap.Init(otf.OracleLink);
            DataSet ds = otf.ReadConditionObjectsMainDataSet();
            otf.Disconnect();
            if (ds != null && ds.Tables.Contains("PM_PROJECT_CONDITION"))
                return ds.Tables["PM_PROJECT_CONDITION"];
            else
                return null;
        }

        /// <summary>
        /// Same steps as ReadConditions, returning the PM_ATTACHMENT table or null.
        /// </summary>
        internal System.Data.DataTable ReadAttachments()
        {
            otf.Connect();
            Krysp.KryspMap.Init(otf.OracleLink);
            DataSet ds = otf.ReadAttachmentObjectsMainDataSet();
            otf.Disconnect();
            if (ds != null && ds.Tables.Contains("PM_ATTACHMENT"))
                return ds.Tables["PM_ATTACHMENT"];
            else
                return null;
        }

        /// <summary>
        /// Same steps as ReadConditions, returning the PM_PERMIT_LINK table or null.
        /// </summary>
        internal System.Data.DataTable ReadLInkedPermits()
        {
            otf.Connect();
            Krysp.KryspMap.Init(otf.OracleLink);
            DataSet ds = otf.ReadLinkedPermitsObjectsMainDataSet();
            otf.Disconnect();
            if (ds != null && ds.Tables.Contains("PM_PERMIT_LINK"))
                return ds.Tables["PM_PERMIT_LINK"];
            else
                return null;
        }

        /// <summary>
        /// Each Krysp type reads the rectangle's main DataSet and pairs its rows with geometries;
        /// the data box is computed from LastWhere while still connected. A database type outside
        /// the four Krysp branches returns an empty dictionary and a default box.
        /// </summary>
        internal Dictionary<DataRow, Geometry> ReadKrysp(BoundingBox BoundingBox, List<string> FeatureTypes, string propertyWhereQuery, out BoundingBox BoundingBoxOfTheData)
        {
            otf.Connect();
            Krysp.KryspMap.Init(otf.OracleLink);
            
            Dictionary<DataRow, Geometry> retVal = new Dictionary<DataRow, Geometry>();

            if (db.Type == InternalDataBase.DbType.KryspServices)
            {
                DataSet ds = otf.ReadObjectsDataSet(BoundingBox);
                retVal = otf.GetRowsWithGeometries(ds);

                BoundingBoxOfTheData = GetBoundingBox(otf.LastWhere);

                otf.Disconnect();
                return retVal;
            }
            else if (db.Type == InternalDataBase.DbType.KryspNetTopology)
            {
                DataSet ds = otf.ReadObjectsDataSet(BoundingBox);
                retVal = otf.GetRowsWithGeometries(ds);

                // Network topology also pulls bus stops and traffic lights with point geometries,
                // plus bridges and tunnels as rows without geometry, all keyed by rsect_id values
                // from the main DataSet; this runs before the box query.
                AddKryspBusStopsToList(ref retVal, otf, ds);
                AddKryspTrafficLightsToList(ref retVal, otf, ds);
                AddKryspBridgesToList(ref retVal, otf, ds);
                AddKryspTunnelsToList(ref retVal, otf, ds);

                BoundingBoxOfTheData = GetBoundingBox(otf.LastWhere);

                otf.Disconnect();
                return retVal;
            }
            else if (db.Type == InternalDataBase.DbType.KryspAddresses)
            {
                DataSet ds = otf.ReadObjectsDataSet(BoundingBox);
                retVal = otf.GetRowsWithGeometries(ds);

                BoundingBoxOfTheData = GetBoundingBox(otf.LastWhere);

                otf.Disconnect();
                return retVal;
            }
            else if (db.Type == InternalDataBase.DbType.Lupapiste)
            {
                DataSet ds = otf.ReadObjectsDataSet(BoundingBox);
                retVal = otf.GetRowsWithGeometries(ds);

                BoundingBoxOfTheData = GetBoundingBox(otf.LastWhere);

                otf.Disconnect();
                return retVal;
            }
            else
            {
                BoundingBoxOfTheData = new BoundingBox();
                otf.Disconnect();
                return retVal;
            }

        }

        /// <summary>
        /// Takes rsect_id values of main rows with bus_stop &gt; 0 and queries the view in chunks
        /// of ChunkSize. The ids are joined without quotes, so they enter the IN list as bare
        /// literals. For example 2000 ids give three queries of 900, 900 and 200 ids.
        /// </summary>
        private void AddKryspBusStopsToList(ref Dictionary<DataRow, Geometry> ret, OracleToGarnotroLink otf, DataSet ds)
        {
            string tableLocation = "v_krysp_bus_stops";
            string selectClause = "bus_stop > 0";
            List<string> rsectIds = GetRsectIds(otf, ds, selectClause);
            List<List<string>> chunks = SplitRsectIdsToChunks(rsectIds, ChunkSize);
            foreach (List<string> chunk in chunks)
            {
                string ids = string.Join(",", chunk.ToArray());
                string query = "select rid,rsect_id,id,start_date,name,direction,canopy,SDO_UTIL.TO_GMLGEOMETRY(geom) as geom from " + tableLocation + " where rsect_id in (" + ids + ")";
                if (chunk.Count > 0)
                    AddRowsAndPointGeoms(ref ret, otf, tableLocation, query);
            }
        }

        /// <summary>
        /// Same chunked rsect_id lookup as for bus stops, for rows with traffic_light &gt; 0, with
        /// the coordinates parsed from the GML column.
        /// </summary>
        private void AddKryspTrafficLightsToList(ref Dictionary<DataRow, Geometry> ret, OracleToGarnotroLink otf, DataSet ds)
        {
            string tableLocation = "v_krysp_traffic_lights";
            string selectClause = "traffic_light > 0";
            List<string> rsectIds = GetRsectIds(otf, ds, selectClause);
            List<List<string>> chunks = SplitRsectIdsToChunks(rsectIds, ChunkSize);
            foreach (List<string> chunk in chunks)
            {
                string ids = string.Join(",", chunk.ToArray());
                string query = "select rid,rsect_id,id,start_date,direction,SDO_UTIL.TO_GMLGEOMETRY(geom) as geom from " + tableLocation + " where rsect_id in (" + ids + ")";
                if (chunk.Count > 0)
                    AddRowsAndPointGeoms(ref ret, otf, tableLocation, query);
            }
        }

        /// <summary>
        /// Bridges are matched by rsect_id like the other views, but only attribute columns are
        /// read, so each row is added with a null geometry.
        /// </summary>
        private void AddKryspBridgesToList(ref Dictionary<DataRow, Geometry> ret, OracleToGarnotroLink otf, DataSet ds)
        {
            string tableLocation = "v_krysp_bridge";
            string selectClause = "bridge > 0";
            List<string> rsectIds = GetRsectIds(otf, ds, selectClause);
            List<List<string>> chunks = SplitRsectIdsToChunks(rsectIds, ChunkSize);
            foreach (List<string> chunk in chunks)
            {
                string ids = string.Join(",", chunk.ToArray());
                string query = "select rsect_id,object_id as id,name,start_station,end_station from " + tableLocation + " where rsect_id in (" + ids + ")";
                if (chunk.Count > 0)
                    AddRows(ref ret, otf, tableLocation, query);
            }
        }

        /// <summary>
        /// Same as the bridge lookup, against the tunnel view for rows with tunnel &gt; 0.
        /// </summary>
        private void AddKryspTunnelsToList(ref Dictionary<DataRow, Geometry> ret, OracleToGarnotroLink otf, DataSet ds)
        {
            string tableLocation = "v_krysp_tunnel";
            string selectClause = "tunnel > 0";
            List<string> rsectIds = GetRsectIds(otf, ds, selectClause);
            List<List<string>> chunks = SplitRsectIdsToChunks(rsectIds, ChunkSize);
            foreach (List<string> chunk in chunks)
            {
                string ids = string.Join(",", chunk.ToArray());
                string query = "select rsect_id,object_id as id,name,start_station,end_station from " + tableLocation + " where rsect_id in (" + ids + ")";
                if (chunk.Count > 0)
                    AddRows(ref ret, otf, tableLocation, query);
            }
        }
        /// <summary>
        /// Reads every pmv_project row with a LUPAPISTE_ID, ignoring the passed DataSet, and adds
        /// the rows without geometry.
        /// </summary>
        private void AddLupapisteToList(ref Dictionary<DataRow, Geometry> ret, OracleToGarnotroLink otf, DataSet ds)
        {
            string tableLocation = "pmv_project";
            string selectClause = "LUPAPISTE_ID IS NOT NULL";
            string query = "select * from " + tableLocation + " where " + selectClause;
            AddRows(ref ret, otf, tableLocation, query);
        }


        /// <summary>
        /// Uses DataTable.Select filter syntax on the main location table; values are kept in row
        /// order and duplicates are not removed.
        /// </summary>
        private static List<string> GetRsectIds(OracleToGarnotroLink otf, DataSet ds, string selectClause)
        {
            List<string> rsectIds = new List<string>();
            foreach (DataRow dr in ds.Tables[otf.Defs.OracleTableLocation].Select(selectClause))
                rsectIds.Add(dr["rsect_id"].ToString());
            return rsectIds;
        }

        /// <summary>
        /// Cuts the list into consecutive ranges of at most chunkSize; an empty list yields no
        /// chunks, and 2000 items with size 900 give 900, 900 and 200.
        /// </summary>
        private static List<List<string>> SplitRsectIdsToChunks(List<string> completeList, int chunkSize)
        {
            List<List<string>> chunks = new List<List<string>>();
            for (int i = 0; i < completeList.Count; i += chunkSize)
            {
                if (completeList.Count > i + chunkSize)
                    chunks.Add(completeList.GetRange(i, chunkSize));
                else
                    chunks.Add(completeList.GetRange(i, completeList.Count - i));
            }
            return chunks;
        }

        /// <summary>
        /// The geom column holds GML from SDO_UTIL.TO_GMLGEOMETRY; the document's InnerText is
        /// split on commas and the first two values become X and Y in invariant culture, with Z set
        /// to 0. For example "385000.5,6672000.25" gives (385000.5, 6672000.25, 0). LoadXml throws
        /// on text that is not well-formed XML, and rows with empty inner text are skipped.
        /// </summary>
        private static void AddRowsAndPointGeoms(ref Dictionary<DataRow, Geometry> ret, OracleToGarnotroLink otf, string table, string query)
        {
            System.Globalization.NumberFormatInfo nFormat = System.Globalization.NumberFormatInfo.InvariantInfo;
            DataSet ds = otf.OracleLink.Select(query, table);
            foreach (DataRow dr in ds.Tables[table].Rows)
            {
                string geomGml = dr["geom"].ToString();
                System.Xml.XmlDocument xmldoc = new System.Xml.XmlDocument();
                xmldoc.LoadXml(geomGml);

                Point3d point = null;
                if (xmldoc != null && !string.IsNullOrEmpty(xmldoc.InnerText))
                {
                    double pointX = double.Parse(xmldoc.InnerText.Split(',')[0], nFormat);
                    double pointY = double.Parse(xmldoc.InnerText.Split(',')[1], nFormat);
                    double pointZ = 0;
                    point = new Point3d(pointX, pointY, pointZ);
                }
                if(point != null)
                    ret.Add(dr, point);
            }
        }

        /// <summary>
        /// Adds each row with a null geometry; rows are distinct objects, so the DataRow keys
        /// cannot collide.
        /// </summary>
        private static void AddRows(ref Dictionary<DataRow, Geometry> ret, OracleToGarnotroLink otf, string table, string query)
        {
            DataSet ds = otf.OracleLink.Select(query, table);
            foreach (DataRow dr in ds.Tables[table].Rows)
                ret.Add(dr, null);
        }
    }

    /// <summary>
    /// GeoServer source; it only reads and stores packets with SetGeometriesWithoutGeneration
    /// instead of SetGeometries.
    /// </summary>
    class DsWfs : IDataSource
    {
        private InternalDataBase db;
        private APGeoServerClient client;

        public DsWfs(InternalDataBase db, APGeoServerClient client)
        {
            SetDataBase(db);
            this.client = client;
        }

        public void SetDataBase(InternalDataBase db)
        {
            this.db = db;
        }

        public InternalDataBase GetDataBase()
        {
            return db;
        }

        public bool Read()
        {
            // An empty batch name is passed to the client when none is given.
            return Read("");
        }

        public bool Read(string batchName)
        {
            return db.SetGeometriesWithoutGeneration(client.FetchGeometries(batchName));
        }
    }

    /// <summary>
    /// GML source and target, built either on a file name or on in-memory text.
    /// </summary>
    class DsXml : IDataSource
    {
        private string fileName;
        private XmlReader reader;
        private XmlWriter writer;
        private InternalDataBase db;
        /// <summary>
        /// Cached value returned by the GmlMode getter; only the setter passes a mode on to the
        /// writer.
        /// </summary>
        private int gmlMode = 3;

        /// <summary>
        /// Null streams are passed, and the reader and writer are given the file name.
        /// </summary>
        public DsXml(string fileName, InternalDataBase db)
        {
            this.fileName = fileName;
            SetDataBase(db);
            reader = new XmlReader(null, fileName, db.Logger);
            writer = new XmlWriter(null, fileName, db.Type, db.Logger);
        }

        /// <summary>
        /// The writer appends to writeBuilder and the reader parses readXmlString; both get an
        /// empty file name, and the fileName field stays null.
        /// </summary>
        public DsXml(StringBuilder writeBuilder, string readXmlString, InternalDataBase db)
        {
            SetDataBase(db);
            System.IO.TextWriter sw = new System.IO.StringWriter(writeBuilder);
            System.IO.TextReader sr = new System.IO.StringReader(readXmlString);
            reader = new XmlReader(sr, "", db.Logger);
            writer = new XmlWriter(sw, "", db.Type, db.Logger);
        }

        public void SetDataBase(InternalDataBase db)
        {
            this.db = db;
        }

        public InternalDataBase GetDataBase()
        {
            return db;
        }

        /// <summary>
        /// Reads only from one gml file.
        /// </summary>
        /// <returns>Returned object may be null if the reading fails.</returns>
        public bool Read()
        {
            // Returns what SetStructure reports for the structure parsed by the reader.
            bool retVal = db.SetStructure(reader.ReadStructure());
            return retVal;
        }

        public bool Write()
        {
            // GetStructure always returns the right type
            KuntaGmlObject structure = db.GetStructure();
            return writer.WriteStructure(structure);
        }

        public int GmlMode 
        {
            set
            {
                gmlMode = value;
                writer.GmlMode = value;
            }
            get
            {
                return gmlMode;
            }
        }

        /// <summary>
        /// Write-only; the value goes straight to the writer and is not kept here.
        /// </summary>
        public CoordinateSystem CoordinateSystem
        {
            set
            {
                writer.CoordinateSystem = value;
            }
        }

    }

    /// <summary>
    /// MML WFS source whose reads hand a callback to the client; results arrive in AddGeometries
    /// instead of through the return value.
    /// </summary>
    class DsMmlWfs : IDataSource
    {
        private InternalDataBase db;
        private MmlWfsClient client;

        /// <summary>
        /// Raised after each list of packets is appended, so subscribers can react to the grown
        /// database.
        /// </summary>
        public delegate void GeometriesAddedEventHandler(object sender, EventArgs e);
        public event GeometriesAddedEventHandler GeometriesAdded;

        public DsMmlWfs(InternalDataBase db, MmlWfsClient client)
        {
            SetDataBase(db);
            this.client = client;


        }

        public void SetDataBase(InternalDataBase db)
        {
            this.db = db;
        }
        public InternalDataBase GetDataBase()
        {
            return db;
        }

        /// <summary>
        /// Reads Geometries from the data source
        /// </summary>
        public bool Read()
        {
            return false;
        }
        /// <summary>
        /// Returns true once the request is handed over, whatever the fetch outcome.
        /// </summary>
        public bool Read(Garnotro.Base.Drawing.Extensions.BoundingBox bb)
        {
            client.FetchGeometriesBoundariesAndIds(bb, AddGeometries);
            return true;
        }

        public bool Read(LanvoVioNet.Point3d p)
        {
            client.FetchGeometriesMarks(p, AddGeometries);
            return true;
        }

        /// <summary>
        /// Appends to the existing db.Geometries rather than replacing them, then raises
        /// GeometriesAdded if anyone subscribed; runs whenever the client calls back.
        /// </summary>
        private void AddGeometries(System.Collections.Generic.List<GARNOTRO.Base.Drawing.GeometryPacket> geoms)
        {
            geoms.ForEach(g => db.Geometries.Add(g));
            if (GeometriesAdded != null)
                GeometriesAdded(this, new EventArgs());
        }
    }

}
