/*
 * Imports pipe networks from a LandXML or InfraModel file into the active AutoCAD drawing, drawing
 * each pipe as a line and each structure as a circle, rectangle or arc. The optional 3D surfaces
 * are tubes or prisms swept along those lines. Import loads the XML and registers its root
 * namespace as "lx", and ReadPipeNetworks then handles each PipeNetwork in its own transaction.
 * Within a network, every pipe is processed before any structure, because inlet and outlet shapes
 * look up already drawn pipes by name. Struct handles are linked back into pipe xdata only after
 * both passes. Element data is gathered into a NameValueCollection and stored as xdata under
 * several registered application names, while errors on single elements are collected in a log
 * rather than stopping the import.
 */
using System;
using System.Collections;
using System.Text;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Linq;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;

using System.Windows.Forms;
using System.Xml;
using System.Globalization;

namespace Im2PipeNetworkImport
{
    /// <summary>
    /// Holds per-import state in fields (the parsed document, namespace manager, progress form and
    /// name lookups), so a single instance runs one import at a time.
    /// </summary>
    internal class PipeNetworkImport
    {
		/// <summary>
		/// When true, circular pipes and circular or rectangular structures also get swept 3D
		/// surfaces on the same layer as their 2D entity.
		/// </summary>
		public bool DrawAs3DSurfaces { get; set; }

		private ProgressForm progress;
		private XmlDocument doc;
		private XmlNamespaceManager nsMgr;
		private string progressBaseText;
		/// <summary>
		/// Pipe name to Pipe (struct refs plus drawn line), and struct name to drawn entity; both
		/// are recreated for every network, and a repeated name overwrites the earlier entry.
		/// </summary>
		private Hashtable pipeHt;
		private Hashtable structHt;

		/// <summary>
		/// Collects messages for pipes and structures that were rejected or patched; if anything is
		/// logged, it is shown in an ErrorForm when the import ends.
		/// </summary>
		private StringBuilder errorLog = new StringBuilder();
		/// <summary>
		/// Elevation used when no usable invert elevation can be parsed.
		/// </summary>
		private static readonly double doubleNull = 0.0;

		/// <summary>
		/// Registered application names under which xdata is written: the generic key/value dump,
		/// fixed-layout struct records and fixed-layout pipe records.
		/// </summary>
		public static readonly string xdataAppName = "VNNPLXIM";
		public static readonly string xdataAppNameStruct = "VNNPLXSTRUCT";
		public static readonly string xdataAppNamePipe = "VNNPLXPIPE";
		public static readonly string xdataAppNamePlanFeature = "MILEREXInfraModelInfo";
		
        /// <summary>
        /// Asks for an XML file, validates that its root namespace looks like LandXML or
        /// InfraModel, and runs the network import while showing a modeless progress form. The
        /// finally block closes the form on every exit path after it is created, including the
        /// early return for a wrong namespace.
        /// </summary>
        public void Import()
        {
            Autodesk.AutoCAD.Windows.OpenFileDialog open = new Autodesk.AutoCAD.Windows.OpenFileDialog("Tiedonsiirto",
                                                     "",
                                                     "xml",
                                                     "VNNPLXIM_open",
                                                     0);

            if (open.ShowDialog() != DialogResult.OK)
            { return; }

	        try
	        {
		        progress = new ProgressForm();
		        Autodesk.AutoCAD.ApplicationServices.Application.ShowModelessDialog(progress);
		        progress.ProgressText = "Luetaan tiedosto..";
		        System.Windows.Forms.Application.DoEvents();

		        doc = new XmlDocument();

		        doc.Load(open.Filename);
		        doc.Normalize();

		        // Every XPath in this class uses the "lx" prefix, so the document's own root
		        // namespace URI is bound to it; the check is a case-insensitive substring test on
		        // that URI.
		        nsMgr = new XmlNamespaceManager(doc.NameTable);
		        string ns = doc.DocumentElement.NamespaceURI;
		        if (ns.ToLower().Contains("inframodel") || ns.ToLower().Contains("landxml"))
			        nsMgr.AddNamespace("lx", ns);
		        else
		        {
			        MessageBox.Show("Tiedosto ei ole LandXML tai InfraModel-scheman mukainen.");
			        return;
		        }

		        // Any errors collected while reading are shown in one dialog at the end.
		        ReadPipeNetworks();

		        if (errorLog.Length > 0)
		        {
			        Autodesk.AutoCAD.ApplicationServices.Application.ShowModelessDialog(new ErrorForm(errorLog.ToString()));
		        }
	        }
	        finally
	        {
		        progress.Close();
	        }
		}

		/// <summary>
		/// Adds to each pipe line's xdata the handles of its start and end struct entities. It must
		/// run after the struct pass, because a handle exists only once the entity has been
		/// appended to the database. Pipes whose referenced struct was rejected or never found are
		/// left unchanged.
		/// </summary>
		void LinkStructsToPipes()
		{
			foreach (Pipe pipe in pipeHt.Values)
			{
				var startStruct = structHt[pipe.refStart] as DBObject;
				var endStruct = structHt[pipe.refEnd] as DBObject;

				if (startStruct == null || endStruct == null)
					continue;

				// The new strings are appended after whatever the line's XData getter returns, and
				// the whole buffer is then written back.
				ResultBuffer xrb = pipe.line.XData;

				xrb.Add(new TypedValue((int)DxfCode.ExtendedDataAsciiString, "refStartHandle"));
				xrb.Add(new TypedValue((int)DxfCode.ExtendedDataAsciiString, startStruct.Handle.ToString()));
				xrb.Add(new TypedValue((int)DxfCode.ExtendedDataAsciiString, "refEndHandle"));
				xrb.Add(new TypedValue((int)DxfCode.ExtendedDataAsciiString, endStruct.Handle.ToString()));

				pipe.line.XData = xrb;
			}
		}

        /// <summary>
        /// Visits every PipeNetwork under every PipeNetworks element, numbering them for the
        /// progress text. It returns false if the file has no PipeNetworks element, or it stops at
        /// the first network whose transaction was aborted; networks committed before that remain
        /// in the drawing.
        /// </summary>
        private bool ReadPipeNetworks()
        {
			XmlNodeList pnNodes = doc.SelectNodes("//lx:PipeNetworks", nsMgr);

			if (pnNodes.Count == 0)
			{
				return false;
			}

			int cnt = 0;
			foreach(XmlNode pnNodeParent in pnNodes)
			{
				XmlNodeList pnNodeChildren = pnNodeParent.SelectNodes("lx:PipeNetwork", nsMgr);
				foreach (XmlNode pnNode in pnNodeChildren)
				{
					cnt++;

					progressBaseText = "Käsitellään " + cnt.ToString() + ". putkiverkosto..";
					progress.ProgressText = progressBaseText;

					if (!ReadPipeNetwork(pnNode))
					{
						return false;
					}
				} //foreach (XmlNode pnNode in pnNodeChildren)
			} //foreach (XmlNode pnNodeParent in pnNodes)
                    

            return true;        
        }

		private void LogError(string text)
		{
			errorLog.Append(text);
		}

		/// <summary>
		/// Maps the pipeNetType attribute to an AutoCAD color index: sanitary 1, storm 3, water 4,
		/// other 5, and anything else stays at 0.
		/// </summary>
		private Color GetPipeNetColor(string pipeNetType)
		{
			short clrIdx = 0;
			if (pipeNetType == "sanitary") clrIdx = 1;
			if (pipeNetType == "storm") clrIdx = 3;
			if (pipeNetType == "water") clrIdx = 4;
			if (pipeNetType == "other") clrIdx = 5;

			Color clr = Color.FromColorIndex(ColorMethod.None, clrIdx);
			return clr;
		}

		/// <summary>
		/// Draws one pipe as a 3D line on a layer named from network type, material and diameter,
		/// writes its xdata and records it in pipeHt. Both referenced structs must exist and each
		/// must have an Invert whose refPipe equals this pipe's name; otherwise the pipe is logged
		/// and skipped. A missing mandatory attribute throws, and ReadPipeNetwork catches and logs
		/// it.
		/// </summary>
		private bool HandlePipe(XmlNode pipeNode,
							    string pipeNetType,
		                        string refNetworkState,
		                        Transaction tr)
		{
			Color pipeNetColor = GetPipeNetColor(pipeNetType);
			NameValueCollection dataPairs = new NameValueCollection();

			string refStart = GetMandatoryAttrText(pipeNode, "refStart");
			string refEnd = GetMandatoryAttrText(pipeNode, "refEnd");
			string pipeName = GetMandatoryAttrText(pipeNode, "name");
			string pipeState = GetOptionalAttrText(pipeNode, "state");

			// The pipe's own state takes precedence over the network state. Because this key is
			// added first, the later attribute copy does not overwrite it.
			if (pipeState != null || refNetworkState != null)
				dataPairs.Add("state", pipeState != null ? pipeState : refNetworkState);

			XmlNode startNode = GetStructNode(pipeNode, refStart);
			XmlNode endNode = GetStructNode(pipeNode, refEnd);

			if (startNode == null || endNode == null)
			{
				LogError("Putki \"" + pipeName + "\": rakennetta ei löydy, hylätään.\n");
				return false;
			}

			XmlNode startInv = GetInvertNode(startNode, pipeName);
			XmlNode endInv = GetInvertNode(endNode, pipeName);
			if (startInv == null || endInv == null)
			{
				LogError("Putki \"" + pipeName + "\": liityntää ei löydy, hylätään.\n");
				return false;
			}

			// Only checks that flowDir is present on both inverts; the value itself is not used,
			// and a missing value throws.
			GetMandatoryAttrText(startInv, "flowDir");
			GetMandatoryAttrText(endInv, "flowDir");

			Point3d start;
			Point3d end;

			// Copies the pipe element's attributes unprefixed, so for example name, refStart and
			// refEnd become xdata keys.
			GetAttributesFromXmlNode("", pipeNode, dataPairs);
			//pipe type
			PipeType pipeType = GetPipeType(pipeNode, dataPairs);
			dataPairs.Add("PipeType", pipeType.ToString());

			//geometry
			//Get end points from planFeatures/@code = IM_Pipe attributes
			WriteFeatureData(pipeNode, dataPairs);

			// Feature properties are keyed as code_label, so a Feature with code "IM_pipe" and a
			// Property labelled "pipeStart" lands here.
			string pipeStart = dataPairs.Get("IM_pipe_pipeStart");
			string pipeEnd = dataPairs.Get("IM_pipe_pipeEnd");

			// Explicit IM_pipe endpoints win. Otherwise the line runs between the two struct
			// centers, with Z taken from each struct's invert elevation for this pipe rather than
			// the struct's lowest invert.
			if (!string.IsNullOrWhiteSpace(pipeStart) && !string.IsNullOrWhiteSpace(pipeEnd))
			{
				if (!ParsePoint(pipeStart, out start) || !ParsePoint(pipeEnd, out end))
				{
					LogError("Putki \"" + pipeName + "\": IM_Pipe-geometria virheelllinen, hylätään.\n");
					return false;
				}
			}
			else //geometry from attributes
			{
				if (!GetStructCenterPoint(startNode, out start))
				{
					LogError("Putki \"" + pipeName + "\": rakenteen keskipistettä (alku) ei löydy, hylätään.\n");
					return false;
				}

				if (!GetStructCenterPoint(endNode, out end))
				{
					LogError("Putki \"" + pipeName + "\": rakenteen keskipistettä (loppu) ei löydy, hylätään.\n");
					return false;
				}

				double startZ = GetPipeElev(startNode, pipeName);
				double endZ = GetPipeElev(endNode, pipeName);

				start = new Point3d(start.X, start.Y, startZ);
				end = new Point3d(end.X, end.Y, endZ);
			}

			string material = dataPairs.Get(pipeType + "_material");
			string diameter = dataPairs.Get(pipeType + "_diameter");

			// For example, a storm network with CircPipe material "PVC" and diameter "0.4" gives
			// VNNPLXIM_P_storm_PVC_0.4; missing values leave empty segments.
			string layer = "VNNPLXIM_P_" + pipeNetType + "_" + material + "_" + diameter;
			CreateLayer(layer, pipeNetColor, tr);

			Line pipeLine = new Line(start, end);
			pipeLine.Layer = layer;

			AddEntityToDb(pipeLine, tr);
			// Two xdata sets are written: the full key/value dump under xdataAppName, then the
			// fixed-layout record under xdataAppNamePipe.
			WriteXData(pipeLine, ConvertToResBuf(dataPairs), tr);
			WritePipeXData(pipeLine, dataPairs, tr);

			//links to structs
			pipeHt[pipeName] = new Pipe(refStart, refEnd, pipeLine);

			// Only circular pipes have a tube surface. When IM_pipe_elevType is absent, the
			// network type chooses how the line's elevation is read (invert for sanitary or storm,
			// crown for water or other).
			if (pipeType == PipeType.CircPipe && DrawAs3DSurfaces)
			{
				//get elev type
				string elevType = dataPairs.Get("IM_pipe_elevType");
				if (elevType == null) elevType = pipeNetType;

				//get wall thickness
				string thickness = dataPairs.Get("CircPipe_thickness");

				var surfaces = DrawTubularSurface(pipeLine, diameter, thickness, elevType);

				if (surfaces != null)
				{
					foreach (var s in surfaces)
					{
						if (s != null)
						{
							s.Layer = layer;
							AddEntityToDb(s, tr);
							WriteXData(s, ConvertToResBuf(dataPairs), tr);
							WritePipeXData(s, dataPairs, tr);
						}
					}
				}
			}

			return true;
		}


		/// <summary>
		/// Builds a tube along refLine from a circle of half the given diameter, plus a second
		/// circle whose radius is the radius plus the wall thickness when a thickness parses. It
		/// returns null for a line shorter than 1 mm, for an unparsable diameter, or when no sweep
		/// succeeds.
		/// </summary>
		private List<SweptSurface> DrawTubularSurface(Line refLine, string diameter, string wallThickness, string elevType)
		{
			const double tolerance = 1e-3;

			if (refLine == null || refLine.Length < tolerance)
				return null;

			double radius;
			if (!ParseDouble(diameter, out radius)) return null;
			radius /= 2.0;

			// The profile is placed at the line's start with a Z normal; the sweep option
			// AlignSweepEntityToPath reorients it perpendicular to the path.
			Circle circle = new Circle(refLine.StartPoint, new Vector3d(0.0, 0.0, 1.0), radius);

			List<Entity> baseEntities = new List<Entity>(2);
			baseEntities.Add(circle);

			double innerRadius = 0.0;
			ParseDouble(wallThickness, out innerRadius);
			// ParseDouble leaves 0 on failure, so a missing or bad thickness yields a single
			// circle.
			if (Math.Abs(innerRadius) > 1e-4)
			{
				Circle hollow = new Circle(refLine.StartPoint, new Vector3d(0.0, 0.0, 1.0), radius + innerRadius);
				baseEntities.Add(hollow);
			}

			//offset in z direction
			double offsetZ = 0.0;
			// Moves the path so the surface sits correctly relative to the given elevation. With
			// diameter 0.4 and thickness 0.05, an invert elevation lifts the path by 0.2, a crown
			// elevation lowers it by 0.25, and a bottom elevation lifts it by 0.25. Any other
			// value, or null, leaves it unmoved.
			if (!string.IsNullOrWhiteSpace(elevType))
			{
				if (elevType.EndsWith("vesijuoksu") || elevType.StartsWith("invert") || elevType == "sanitary" || elevType == "storm")
					offsetZ = radius;
				else if (elevType.EndsWith("laki") || elevType.StartsWith("crown") || elevType == "water" || elevType == "other")
					offsetZ = -radius - innerRadius;
				else if (elevType.StartsWith("bottom"))
					offsetZ = radius + innerRadius;
			}

			var surfs = DrawSweptSurface(refLine, baseEntities, offsetZ);
			if (surfs == null)
				LogError("Failed creating tubular surface");

			return surfs;
		}

		/// <summary>
		/// Sweeps each base entity along refLine, offset in Z by refLineOffset, and returns the
		/// surfaces that could be created. A failing sweep is logged with the path start point and
		/// skipped, and null means nothing was produced.
		/// </summary>
		private List<SweptSurface> DrawSweptSurface(Line refLine, List<Entity> baseEntities, double refLineOffset)
		{
			if (refLine == null || refLine.Length < 0.001)
				return null;

			if (baseEntities == null || baseEntities.Count == 0)
				return null;

			SweepOptionsBuilder sweepOptionsBuilder = new SweepOptionsBuilder();

			// refLine may be the pipe line already in the drawing, so it is shifted only for the
			// sweep and shifted back below.
			if (Math.Abs(refLineOffset) > 1e-4)
				refLine.TransformBy(Matrix3d.Displacement(new Vector3d(0.0, 0.0, refLineOffset)));

			List<SweptSurface> surfaces = new List<SweptSurface>(2);
			sweepOptionsBuilder.Align = SweepOptionsAlignOption.AlignSweepEntityToPath;
			foreach (Entity baseEnt in baseEntities)
			{
				try
				{
					SweptSurface ss = new SweptSurface();
					ss.CreateSweptSurface(baseEnt, refLine, sweepOptionsBuilder.ToSweepOptions());
					surfaces.Add(ss);
				}
				catch (System.Exception exc)
				{
					LogError("Failed creating surface : " + exc.Message + "\n");
					LogError("at pt: " + refLine.StartPoint.X.ToString() + ", " + refLine.StartPoint.Y.ToString() + ", " + refLine.StartPoint.Z.ToString() + "\n");
				}
			}

			if (Math.Abs(refLineOffset) > 1e-4)
				refLine.TransformBy(Matrix3d.Displacement(new Vector3d(0.0, 0.0, -refLineOffset)));

			if (surfaces.Count == 0)
				return null;

			return surfaces;
		}

		/// <summary>
		/// Draws one structure according to its first recognised shape child, stores it under its
		/// name in structHt, and writes its xdata. A struct with an unparsable Center, or one for
		/// which no entity could be built, returns false.
		/// </summary>
		private bool HandleStruct(XmlNode structNode,
								  string pipeNetType,
		                          string refNetworkState,
		                          Transaction tr)
		{
			Color pipeNetColor = GetPipeNetColor(pipeNetType);
			
			NameValueCollection dataPairs = new NameValueCollection();
			string name = GetMandatoryAttrText(structNode, "name");

			Point3d structCenterPt;
			if (!GetStructCenterPoint(structNode, out structCenterPt))
			{
				LogError("Rakenne \"" + name + "\": Keskipistettä ei löydy, hylätään.\n");
				return false;
			}
			// The raw Center text is stored unchanged; the parsed point carries the lowest invert
			// elevation as Z.
			dataPairs.Add("StructCenter", GetStructCenterString(structNode));

			string structState = GetOptionalAttrText(structNode, "state");
			if (structState != null || refNetworkState != null)
				dataPairs.Add("state", structState != null ? structState : refNetworkState);

			//inverts
			XmlNodeList invertNodes = structNode.SelectNodes("lx:Invert", nsMgr);

			//struct type
			StructType structType = GetStructType(structNode);

			//get feature code data
			GetAttributesFromXmlNode("", structNode, dataPairs);
			// StructType is added after the unprefixed attribute copy, so an XML attribute of that
			// name would make the key multi-valued.
			dataPairs.Add("StructType", structType.ToString());
			WriteFeatureData(structNode, dataPairs);

			//
			// Struct geometry
			//
			Entity structEnt = null;
			// Inlet and outlet symbols depend on pipeHt, which is why pipes are read before
			// structs.
			if (structType == StructType.InletStruct || structType == StructType.OutletStruct)
			{
				structEnt = HandleInletStruct(structNode, invertNodes, structCenterPt, dataPairs);
			}
			
			List<SweptSurface> surfaces = null;
			if (structType == StructType.CircStruct)
			{
				structEnt = HandleCircStruct(structNode, structCenterPt, dataPairs, out surfaces);
			}
			else if (structType == StructType.RectStruct)
			{
				structEnt = HandleRectStruct(structNode, structCenterPt, dataPairs, out surfaces);
			}
			else if (structType == StructType.Connection)
			{
				// A Connection is a fixed circle of diameter 0.3 with no 3D surface.
				structEnt = HandleCircStruct(structCenterPt, 0.3);
			}

			if (structEnt == null)
			{
				return false;
			}

			// Keys such as CircStruct_material come from the shape element's prefixed attributes.
			// Rect, inlet and outlet structs have no _diameter key, so that layer segment is
			// empty.
			string material = dataPairs.Get(structType + "_material");
			string diameter = dataPairs.Get(structType + "_diameter");
			string layer = "VNNPLXIM_S_" + pipeNetType + "_" + material + "_" + diameter;

			CreateLayer(layer, pipeNetColor, tr);
			structEnt.Layer = layer;
			AddEntityToDb(structEnt, tr);
			WriteXData(structEnt, ConvertToResBuf(dataPairs), tr);
			WriteStructXData(structEnt, dataPairs, tr);

			structHt[name] = structEnt;

			if (surfaces != null)
			{
				foreach (var surf in surfaces)
				{
					surf.Layer = layer;
					AddEntityToDb(surf, tr);
					WriteXData(surf, ConvertToResBuf(dataPairs), tr);
					WriteStructXData(surf, dataPairs, tr);
				}
			}

			return true;
		}

		/// <summary>
		/// Imports one network inside a single transaction. Exceptions from individual pipes or
		/// structs are logged and skipped, while any other exception aborts the transaction, shows
		/// a message and returns false so that ReadPipeNetworks stops. The transaction is disposed
		/// in every case.
		/// </summary>
		private bool ReadPipeNetwork(XmlNode pnNode)
		{
			// Uses the active document's database; every later table and model-space access goes
			// through this transaction.
			Transaction tr = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction();

			try 
			{
				string pipeNetType = GetMandatoryAttrText(pnNode, "pipeNetType");
				string pipeNetState = GetOptionalAttrText(pnNode, "state");

				pipeHt = new Hashtable(); //name
				structHt = new Hashtable(); //name

				//
				// Pipes
				//
				XmlNodeList pipeNodes = pnNode.SelectNodes("lx:Pipes/lx:Pipe", nsMgr);

				progress.ProgressText = progressBaseText + "\nPutket";

				for (int i = 0; i < pipeNodes.Count; i++)
				{
					try
					{
						XmlNode pipeNode = pipeNodes[i];

						HandlePipe(pipeNode, pipeNetType, pipeNetState, tr);
					}
					catch (System.Exception exc)
					{
						LogError("Putki: " + exc.Message + "\n");
					}
				}

				//
				// Structs
				//
				XmlNodeList structNodes = pnNode.SelectNodes("lx:Structs/lx:Struct", nsMgr);

				progress.ProgressText = progressBaseText + "\nRakenteet";
				for (int i = 0; i < structNodes.Count; i++)
				{
					try
					{
						XmlNode structNode = structNodes[i];

						HandleStruct(structNode, pipeNetType, pipeNetState, tr);
					}
					catch (System.Exception exc)
					{
						LogError("Rakenne: " + exc.Message + "\n");
					}
				}

				// Runs after both loops so that every drawn struct already has a handle.
				LinkStructsToPipes();

				tr.Commit();
			}
			catch (System.Exception exc)
			{
				tr.Abort();
                MessageBox.Show("Virhetilanne sisäänluvussa, sisäänluku keskeytyy." +
					"\nVirheilmoitus: " + exc.Message + "\n" + exc.StackTrace);
                return false;
			}
			finally
			{
				tr.Dispose();
			}

            return true;
		}

		/// <summary>
		/// Adds every Property of every Feature child as key code_label. NameValueCollection.Add
		/// keeps repeated keys, and Get then returns their values joined with commas.
		/// </summary>
		void WriteFeatureData(XmlNode node, NameValueCollection nvc)
		{
			XmlNodeList features = node.SelectNodes("lx:Feature", nsMgr);
			foreach (XmlNode featureNode in features)
			{
				string code = GetMandatoryAttrText(featureNode, "code");

				XmlNodeList propertyNodes = featureNode.SelectNodes("lx:Property", nsMgr);
				foreach (XmlNode propertyNode in propertyNodes)
				{
					string label = GetMandatoryAttrText(propertyNode, "label");
					string value = GetMandatoryAttrText(propertyNode, "value");
					string key = code + "_" + label;
					nvc.Add(key, value);
				}
			}				
		}

		/// <summary>
		/// Numbers in the file are parsed culture-independently, so "12.5" is read the same on any
		/// system locale.
		/// </summary>
		static readonly NumberFormatInfo NumFmt = NumberFormatInfo.InvariantInfo;

		/// <summary>
		/// Draws an inlet or outlet as a half circle of radius 1 whose midpoint lies on the struct
		/// center and which opens toward the pipe. Only the first Invert is used, and null is
		/// returned if its refPipe is not in pipeHt or there are no inverts. For a pipe running
		/// east that ends at (100,0), the arc center is (99,0) and the arc spans -90° to +90°,
		/// passing through (100,0).
		/// </summary>
		Entity HandleInletStruct(XmlNode structNode,
		                                         XmlNodeList invertNodes,
		                                         Point3d structCenterPt,
		                                         NameValueCollection nvc)
		{
			foreach (XmlNode invNode in invertNodes)
			{
				string refPipe = GetMandatoryAttrText(invNode, "refPipe");

				Pipe pipe = pipeHt[refPipe] as Pipe;
				if (pipe == null || pipe.line == null)
					return null;

				Line pipeLine = pipe.line;
				// d1 > d2 means the struct lies nearer the pipe's end point.
				double d1 = structCenterPt.DistanceTo(pipeLine.StartPoint);
				double d2 = structCenterPt.DistanceTo(pipeLine.EndPoint);

				bool startMatch = false;
				if (d1 > d2)
					startMatch = true;

				//azimuth line from startpoint to endpoint
				Point2d startpoint2D = To2d(pipeLine.StartPoint);
				Point2d endpoint2D = To2d(pipeLine.EndPoint);

				Vector2d line = startpoint2D.GetVectorTo(endpoint2D);
				double angle = line.Angle; //radians

				// Unit vector along the pipe in plan; a pipe with equal plan endpoints has zero
				// length here.
				Vector2d dirVector = line.DivideBy(line.Length);

				Point2d structcenter2D = To2d(structCenterPt);

				// At the pipe start, the center moves one unit toward the end and the arc sweeps
				// counterclockwise through the opposite direction, again touching the struct
				// center.
				if (!startMatch)
				{
					structcenter2D = structcenter2D.Add(dirVector);
					return new Arc(To3d(structcenter2D, structCenterPt.Z), 1, angle + 0.5 * Math.PI, angle - 0.5 * Math.PI);
				}
				else
				{
					structcenter2D = structcenter2D.Subtract(dirVector);
					return new Arc(To3d(structcenter2D, structCenterPt.Z), 1, angle - 0.5 * Math.PI, angle + 0.5 * Math.PI);
				}
			}

			return null;
		}

		/// <summary>
		/// Draws a circular struct from its CircStruct diameter, which must parse or the call
		/// throws. It copies CircStruct_ attributes into nvc and optionally builds a vertical tube
		/// from sump to rim.
		/// </summary>
		private Entity HandleCircStruct(XmlNode structNode, Point3d structCenterPt, NameValueCollection nvc,
		                                out List<SweptSurface> surfaces)
		{
			surfaces = null;
			var node = structNode.SelectSingleNode("lx:CircStruct", nsMgr);
			string diameter = GetMandatoryAttrText(node, "diameter");
			string thickness = GetOptionalAttrText(node, "thickness");

			double diam = double.Parse(diameter, NumFmt);

			GetAttributesFromXmlNode("CircStruct_", node, nvc);

			Entity ent = HandleCircStruct(structCenterPt, diam);

			if (DrawAs3DSurfaces)
			{
				surfaces = DrawStruct3DSurface(structNode, structCenterPt, nvc, null, diameter, thickness);
			}

			return ent;
		}

		/// <summary>
		/// Draws a rectangular struct of length along X and width along Y around the center at the
		/// center's Z, rotated by lengthDir when present. The returned rectangle and any thickness
		/// outline are also the sweep profiles for the optional prism.
		/// </summary>
		Entity HandleRectStruct(XmlNode structNode, Point3d structCenterPt, NameValueCollection nvc, out List<SweptSurface> surfaces)
		{
			var node = structNode.SelectSingleNode("lx:RectStruct", nsMgr);
            string length = GetMandatoryAttrText(node, "length");
			string lengthDir = GetOptionalAttrText(node, "lengthDir");
            string width = GetMandatoryAttrText(node, "width");

            double lenD = double.Parse(length, NumFmt);
            double widD = double.Parse(width, NumFmt);

			double z = structCenterPt.Z;

			Point3d a1 = new Point3d(structCenterPt.X - lenD / 2.0, structCenterPt.Y + widD / 2.0, z);
			Point3d a2 = new Point3d(structCenterPt.X - lenD / 2.0, structCenterPt.Y - widD / 2.0, z);
			Point3d a3 = new Point3d(structCenterPt.X + lenD / 2.0, structCenterPt.Y + widD / 2.0, z);
			Point3d a4 = new Point3d(structCenterPt.X + lenD / 2.0, structCenterPt.Y - widD / 2.0, z);
			// Corner order a1, a3, a4, a2 goes around the rectangle; for length 2 and width 1 at
			// (100,200) it gives (99,200.5), (101,200.5), (101,199.5), (99,199.5).
			Point3dCollection points = new Point3dCollection(new Point3d[] { a1, a3, a4, a2 });
			Polyline3d structRect = new Polyline3d(Poly3dType.SimplePoly, points, true);

			List<Entity> surfaceBases = new List<Entity>(2) { structRect };

			string thickness = GetOptionalAttrText(node, "thickness");
			double thick = 0.0;
			ParseDouble(thickness, out thick);
			// The outline is pushed out by thickness on both axes at every corner, so the outer
			// size is (length + 2t) by (width + 2t).
			if (Math.Abs(thick) > 1e-4)
			{
				a1 = new Point3d(a1.X - thick, a1.Y + thick, z);
				a2 = new Point3d(a2.X - thick, a2.Y - thick, z);
				a3 = new Point3d(a3.X + thick, a3.Y + thick, z);
				a4 = new Point3d(a4.X + thick, a4.Y - thick, z);
				points = new Point3dCollection(new Point3d[] { a1, a3, a4, a2 });
				Polyline3d structRect2 = new Polyline3d(Poly3dType.SimplePoly, points, true);
				surfaceBases.Add(structRect2);
			}

			if (lengthDir != null)
			{
				double dirD = 0.0;
				ParseDouble(lengthDir, out dirD);

				// Matrix3d.Rotation takes radians about the Z axis through the center; an
				// unparsable lengthDir gives 0, which is no rotation.
				Matrix3d rotMat = Matrix3d.Rotation(dirD, Vector3d.ZAxis, structCenterPt);
				foreach (Entity e in surfaceBases)
				{
					e.TransformBy(rotMat);
				}
			}

			surfaces = null;
			if (DrawAs3DSurfaces)
			{
				surfaces = DrawStruct3DSurface(structNode, structCenterPt, nvc, surfaceBases, null, null);
			}

			// Only the RectStruct_ keys are added here, after the surfaces; DrawStruct3DSurface
			// reads only IM_struct_heightDeposit from nvc.
			GetAttributesFromXmlNode("RectStruct_", node, nvc);

            return structRect;
		}

		/// <summary>
		/// Builds a vertical path from sump to rim at the struct center and sweeps either a circle
		/// (when diameter is given) or the supplied profiles along it. It returns null when elevRim
		/// is absent or unparsable.
		/// </summary>
		List<SweptSurface> DrawStruct3DSurface(XmlNode structNode, Point3d structCenterPt, NameValueCollection nvc,
		                                       List<Entity> baseEntities,
		                                       string diameter, string thickness)
		{
			string elevSump = GetOptionalAttrText(structNode, "elevSump");
			string elevRim = GetOptionalAttrText(structNode, "elevRim");

			string depDepth = nvc.Get("IM_struct_heightDeposit");

			double spT, rmT, dep;

			Point3d spt = structCenterPt;
			// The deposit height deepens the base; elevSump 10.0 with heightDeposit 0.5 starts the
			// path at 9.5. Without elevSump, the base is the center point, whose Z is the lowest
			// invert.
			if (ParseDouble(elevSump, out spT))
			{
				if (ParseDouble(depDepth, out dep))
					spT -= dep;

				spt = new Point3d(structCenterPt.X, structCenterPt.Y, spT);
			}
				
			if (ParseDouble(elevRim, out rmT))
			{
				Point3d topPt = new Point3d(structCenterPt.X, structCenterPt.Y, rmT);
				Line refLine = new Line(spt, topPt);

				// elevType is null, so the tube path is not shifted.
				if (!string.IsNullOrWhiteSpace(diameter))
					return DrawTubularSurface(refLine, diameter, thickness, null);
				else
					return DrawSweptSurface(refLine, baseEntities, 0.0);
			}

			return null;
		}

		/// <summary>
		/// Plan circle in the XY plane; the diameter is halved to get the radius.
		/// </summary>
		Entity HandleCircStruct(Point3d structCenterPt, double diameter)
		{
			return new Circle(structCenterPt, new Vector3d(0.0, 0.0, 1.0), diameter / 2.0);
		}

		/// <summary>
		/// Returns null only when the attribute is absent; a present but empty attribute yields an
		/// empty string.
		/// </summary>
		private string GetOptionalAttrText(XmlNode node, string attributeName)
		{
			XmlAttribute attr = node.Attributes[attributeName];
			if (attr == null)
			{
				return null;
			}

			return attr.InnerText;
		}

		/// <summary>
		/// Thrown for required attributes; its message names the element and attribute and reaches
		/// the error log through the per-element catch blocks.
		/// </summary>
		private class MissingAttributeException: System.Exception
		{
			public MissingAttributeException(string str) : base(str) {}
		}

		/// <summary>
		/// Callers rely on the throw rather than on a null check; a null node fails earlier with a
		/// NullReferenceException.
		/// </summary>
		private string GetMandatoryAttrText(XmlNode node, string attributeName)
		{
			string s = GetOptionalAttrText(node, attributeName);
			if (s != null)
				return s;

			throw new MissingAttributeException(node.Name + ": pakollinen attribuuttitieto " + attributeName + " puuttuu.");
		}

		/// <summary>
		/// Copies each attribute of node into nvc as prefix + name, and keeps any value already
		/// stored under that key. Non-element nodes have no attribute collection and add nothing.
		/// </summary>
		private void GetAttributesFromXmlNode(string prefix, XmlNode node, NameValueCollection nvc)
		{
			if (node.Attributes == null)
				return;

			foreach (XmlAttribute attr in node.Attributes)
			{
				string key = prefix + attr.Name;

				if (nvc[key] == null)
					nvc.Add(key, attr.Value);
			}
		}

		private enum StructType { CircStruct, RectStruct, InletStruct, OutletStruct, Connection }
        /// <summary>
        /// The first matching child in this order decides the type; a Struct with none of them
        /// throws, and the struct is then logged and skipped.
        /// </summary>
        private StructType GetStructType(XmlNode structNode)
		{
			if (structNode.SelectSingleNode("lx:CircStruct", nsMgr) != null)
				return StructType.CircStruct;
			if (structNode.SelectSingleNode("lx:RectStruct", nsMgr) != null)
				return StructType.RectStruct;
			if (structNode.SelectSingleNode("lx:InletStruct", nsMgr) != null)
				return StructType.InletStruct;
			if (structNode.SelectSingleNode("lx:OutletStruct", nsMgr) != null)
				return StructType.OutletStruct;
			if (structNode.SelectSingleNode("lx:Connection", nsMgr) != null)
				return StructType.Connection;

            throw new System.Exception("Invalid struct type.");
		}

		private enum PipeType { CircPipe, EggPipe, ElliPipe, RectPipe, Channel }
		/// <summary>
		/// Besides choosing the type, copies the profile element's attributes with a type prefix,
		/// e.g. CircPipe diameter="0.4" becomes CircPipe_diameter.
		/// </summary>
		private PipeType GetPipeType(XmlNode pipeTypeNode, NameValueCollection nvc)
		{
			XmlNode node = null;
			if ((node = pipeTypeNode.SelectSingleNode("lx:CircPipe", nsMgr)) != null)
			{
				GetAttributesFromXmlNode("CircPipe_", node, nvc);
				return PipeType.CircPipe;
			}
			if ((node = pipeTypeNode.SelectSingleNode("lx:EggPipe", nsMgr)) != null)
			{
				GetAttributesFromXmlNode("EggPipe_", node, nvc);
				return PipeType.EggPipe;
			}
			if ((node = pipeTypeNode.SelectSingleNode("lx:ElliPipe", nsMgr)) != null)
			{
				GetAttributesFromXmlNode("ElliPipe_", node, nvc);
				return PipeType.ElliPipe;
			}
			if ((node = pipeTypeNode.SelectSingleNode("lx:RectPipe", nsMgr)) != null)
			{
				GetAttributesFromXmlNode("RectPipe_", node, nvc);
				return PipeType.RectPipe;
			}
			if ((node = pipeTypeNode.SelectSingleNode("lx:Channel", nsMgr)) != null)
			{
				GetAttributesFromXmlNode("Channel_", node, nvc);
				return PipeType.Channel;
			}

            throw new System.Exception("Invalid pipe type.");
		}

        /// <summary>
        /// The path starts from the document root, so a struct is found by name in any network, and
        /// the first match in document order is returned.
        /// </summary>
        private XmlNode GetStructNode(XmlNode pipeNode, string refName)
		{
			return pipeNode.SelectSingleNode("//lx:PipeNetworks/lx:PipeNetwork/lx:Structs/lx:Struct[@name = \"" + refName + "\"]", nsMgr);
		}

		/// <summary>
		/// Creates the layer with color c only when a layer of that name does not yet exist; an
		/// existing layer keeps its current color.
		/// </summary>
		private void CreateLayer(string layer, Color c, Transaction tr)
		{
			Document ACADDoc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;

			LayerTable acLyrTbl;
			acLyrTbl = tr.GetObject(ACADDoc.Database.LayerTableId, OpenMode.ForRead) as LayerTable;
			
			if (acLyrTbl.Has(layer))
				return;

			acLyrTbl.UpgradeOpen();

			LayerTableRecord el = new LayerTableRecord();
			el.Name = layer;
			el.Color = c;

			acLyrTbl.Add(el);
			tr.TransactionManager.AddNewlyCreatedDBObject(el, true);
		}

		/// <summary>
		/// Returns the plan position from the Center element with Z replaced by the lowest invert
		/// elevation. It returns false when the text does not hold two or three tokens, and it
		/// throws on a token that is not a number.
		/// </summary>
		private bool GetStructCenterPoint(XmlNode structNode, out Point3d pt)
		{
			string structCenterStr = GetStructCenterString(structNode);
            
            if (!ParsePoint(structCenterStr, out pt))
                return false;

			double z = GetMinInvertZ(structNode);
			pt = new Point3d(pt.X, pt.Y, z);
            return true;
		}

		/// <summary>
		/// A missing Center element gives an empty string, which ParsePoint rejects.
		/// </summary>
		private string GetStructCenterString(XmlNode structNode)
		{
			return structNode.SelectSingleNode("lx:Center", nsMgr)?.InnerText ?? "";
		}

		/// <summary>
		/// Returns this pipe's invert elevation at the struct. Any failure to find or parse it is
		/// logged, and 0 is used instead.
		/// </summary>
		private double GetPipeElev(XmlNode structNode, string refPipe)
		{
			XmlNode invert = GetInvertNode(structNode, refPipe);
			double dElev = double.NaN;
			try
			{
				dElev = double.Parse(GetMandatoryAttrText(invert, "elev"), NumFmt);
			}
			catch { };

			if (double.IsNaN(dElev))
			{
				string name = GetMandatoryAttrText(structNode, "name");
				string str = string.Format("Rakenne \"{0}\": Putken \"{1}\" liitynnän (Invert) korkeustieto (elev) on virheellinen, käytetään arvoa 0.\n", name, refPipe);
				LogError(str);
				dElev = doubleNull;
			}

			return dElev;
		}

		/// <summary>
		/// Inverts are matched to pipes by the pipe's name through refPipe.
		/// </summary>
		private XmlNode GetInvertNode(XmlNode structNode, string refPipe)
		{
			return structNode.SelectSingleNode("lx:Invert[@refPipe =\"" + refPipe + "\"]", nsMgr);
		}

		/// <summary>
		/// Returns the lowest parsable elev among the struct's inverts, or 0 with a logged message
		/// when none parse. An Invert without elev throws, because that lookup is outside the try.
		/// </summary>
		private double GetMinInvertZ(XmlNode structNode)
		{
			XmlNodeList nl = structNode.SelectNodes("lx:Invert", nsMgr);

			double minElev = double.NaN;
			foreach (XmlNode invert in nl)
			{
				string elevStr = GetMandatoryAttrText(invert, "elev");
				double dElev = double.NaN;
				try
				{
					dElev = double.Parse(elevStr, NumFmt);

					if (dElev == double.NaN) continue;

					// The first parsed value seeds the minimum; for elevations 12.3 and 11.8 the
					// result is 11.8.
					minElev = Math.Min(dElev, double.IsNaN(minElev) ? dElev : minElev);
				}
				catch { };
			}

			if (double.IsNaN(minElev))
			{
				string name = GetMandatoryAttrText(structNode, "name");
				string str = string.Format("Rakenne \"{0}\": Liitynnöissä ei ole korkeustietoja (elev), käytetään arvoa 0.\n", name);
				LogError(str);
			}

			if (!double.IsNaN(minElev))
			{
				return minElev;
			}

			return doubleNull;
		}

		private Point2d To2d(Point3d pt)
		{
			return new Point2d(pt.X, pt.Y);
		}

		private Point3d To3d(Point2d pt, double elev)
		{
			return new Point3d(pt.X, pt.Y, elev);
		}

        /// <summary>
        /// Accepts any number style in invariant culture; null or bad text returns false with val
        /// set to 0.
        /// </summary>
        private bool ParseDouble(string text, out double val)
        {
            return double.TryParse(text, NumberStyles.Any, NumFmt, out val);
        }

		/// <summary>
		/// Parses whitespace-separated coordinates in LandXML order (northing, easting, optional
		/// elevation) into an AutoCAD point with easting as X. For example, "6700000 25490000 12.5"
		/// becomes X 25490000, Y 6700000, Z 12.5.
		/// </summary>
		private bool ParsePoint(string text, out Point3d pt)
		{
			string[] items = text.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (items.Length < 2 || items.Length > 3)
			{
				pt = new Point3d(0.0, 0.0, 0.0);
				return false;
			}

			double y = double.Parse(items[1], NumFmt);
			double x = double.Parse(items[0], NumFmt);
			double z = items.Length == 3 ? double.Parse(items[2], NumFmt) : 0.0;

			// x holds the first token and y the second, so passing (y, x) puts the second token on
			// the X axis.
			pt = new Point3d(y, x, z);
            return true;
		}

		/// <summary>
		/// Appends ent to model space of the active drawing and registers it with the transaction;
		/// the entity receives its handle at this point.
		/// </summary>
		private bool AddEntityToDb(Entity ent, Transaction tr)
		{
			Document ACADDoc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
			BlockTable acBlkTbl;
			acBlkTbl = tr.GetObject(ACADDoc.Database.BlockTableId, OpenMode.ForRead, false) as BlockTable;
			BlockTableRecord acBlkTblRec;
			acBlkTblRec = tr.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite, false) as BlockTableRecord;
			
			acBlkTblRec.AppendEntity(ent);
			tr.TransactionManager.AddNewlyCreatedDBObject(ent, true);
			return true;
		}

		/// <summary>
		/// Registers xdataAppName and assigns the buffer, which must already start with that
		/// application name.
		/// </summary>
		private void WriteXData(DBObject obj, ResultBuffer rb, Transaction tr)
		{
			//ensure xdata appName is registered
			CreateRegAppIfNotExists(xdataAppName, tr);

			obj.XData = rb;
		}

		/// <summary>
		/// Writes the struct record in a fixed key order, so each value's position in the xdata
		/// identifies its attribute.
		/// </summary>
		private void WriteStructXData(DBObject obj, NameValueCollection nvc, Transaction tr)
		{
			List<string> attrs = new List<string>()
			{
                "StructType",
				"name",
				"desc",
				"state",                

				"elevRim",
				"elevSump",

				"StructCenter",
				"CircStruct_diameter",
				"CircStruct_desc",
				"CircStruct_material",
				"CircStruct_thickness",

				"RectStruct_length",
				"RectStruct_lengthDir",
				"RectStruct_width",
				"RectStruct_desc",
				"RectStruct_material",
				"RectStruct_thickness",
                
				"IM_coding_infraCoding",
				"IM_coding_infraCodingDesc",

				"IM_struct_structLabel",
				"IM_struct_rimType",
				"IM_struct_rimMaterial",
				"IM_struct_rimLoad",
				"IM_struct_rimDiameter",
				"IM_struct_rimCenter",
				"IM_struct_heightDeposit",
				"IM_struct_volumeDeposit"				
			};

			WriteXData(obj, attrs, xdataAppNameStruct, nvc, tr);
		}

		/// <summary>
		/// Writes the pipe record in the same fixed-position layout as the struct record, under
		/// xdataAppNamePipe.
		/// </summary>
		private void WritePipeXData(DBObject obj, NameValueCollection nvc, Transaction tr)
		{
			List<string> attrs = new List<string>()
			{
                "PipeType",
				"name",
				"state",

				"refStart",
				"refEnd",
				
				"length",

				"oID",
				"slope",

                "IM_pipeNetworkType_pipeNetType",

				//circ pipe
				"CircPipe_diameter",
				"CircPipe_desc",
				"CircPipe_material",
				"CircPipe_thickness",

				//egg
				"EggPipe_height",
				"EggPipe_span",
				"EggPipe_desc",
				"EggPipe_material",
				"EggPipe_thickness",

				//elli
				"ElliPipe_height",
				"ElliPipe_span",
				"ElliPipe_desc",
				"ElliPipe_material",
				"ElliPipe_thickness",

				//rect
				"RectPipe_height",
				"RectPipe_width",
				"RectPipe_desc",
				"RectPipe_material",
				"RectPipe_thickness",

				//channel (open)
				"Channel_height",
				"Channel_widthTop",
				"Channel_widthBottom",
				"Channel_desc",
				"Channel_material",
				"Channel_thickness",

				//IM (coding)
				"IM_coding_infraCoding",
				"IM_coding_infraCodingDesc",
				
				//IM (pipe)
				"IM_pipe_pipeLabel",
				"IM_pipe_elevType",
				"IM_pipe_pipeStart",
				"IM_pipe_pipeEnd",
				"IM_pipe_jointType",
				"IM_pipe_pressureClass"							
			};

			WriteXData(obj, attrs, xdataAppNamePipe, nvc, tr);
		}

		/// <summary>
		/// Builds one string per listed name in list order, using an empty string for absent keys,
		/// prefixed by the application name. Positions therefore stay stable whatever the source
		/// element contained.
		/// </summary>
		private void WriteXData(DBObject obj, List<string> attrNames, string appName, NameValueCollection nvc, Transaction tr)
		{
			CreateRegAppIfNotExists(appName, tr);

			var typedValues = attrNames.Select(x => new TypedValue((int)DxfCode.ExtendedDataAsciiString,
			                                                       nvc.AllKeys.Contains(x) ? nvc[x] : ""))
									   .ToList();
			//register app name
			typedValues.Insert(0, new TypedValue((int)DxfCode.ExtendedDataRegAppName, appName));

			obj.XData = new ResultBuffer(typedValues.ToArray());
		}


		/// <summary>
		/// AutoCAD accepts xdata only under a registered application name, so this runs before each
		/// assignment.
		/// </summary>
		private void CreateRegAppIfNotExists(string appName, Transaction tr)
		{
			Document ACADDoc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;

			RegAppTable regMt = tr.GetObject(ACADDoc.Database.RegAppTableId, OpenMode.ForRead) as RegAppTable;
			if (!regMt.Has(appName))
			{
				RegAppTableRecord rec = new RegAppTableRecord();
				rec.Name = appName;

				regMt.UpgradeOpen();
				regMt.Add(rec);
				tr.TransactionManager.AddNewlyCreatedDBObject(rec, true);
			}
		}

		/// <summary>
		/// Dumps every key and value as alternating strings after the application name; a key with
		/// several values gives one comma-joined string.
		/// </summary>
		private ResultBuffer ConvertToResBuf(NameValueCollection nvc)
		{
			ResultBuffer rb = new ResultBuffer(new TypedValue[] { new TypedValue((int)(DxfCode.ExtendedDataRegAppName), xdataAppName) });
			for (int i = 0; i < nvc.Count; i++)
			{
				rb.Add(new TypedValue((int)(DxfCode.ExtendedDataAsciiString), nvc.Keys[i]));
				rb.Add(new TypedValue((int)(DxfCode.ExtendedDataAsciiString), nvc[i]));
			}
			return rb;
		}

		/// <summary>
		/// Pairs a drawn pipe line with the names of its start and end structs until
		/// LinkStructsToPipes resolves them to handles.
		/// </summary>
		private class Pipe
		{
			public string refStart;
			public string refEnd;
			public Line line;

			public Pipe(string refStart, string refEnd, Line line)
			{
				this.refStart = refStart;
				this.refEnd = refEnd;
				this.line = line;
			}
		}
    }
}
