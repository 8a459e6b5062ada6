using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;

using LanvoVioNet;
using GARNOTRO.Base.Drawing;
using static GARNOTRO.Base.Drawing.Entity.Text;
using static GARNOTRO.Base.Drawing.RenderSettings;
using GARNOTRO.Base;
using Cyvovo.Beldalio.SolteVel.Common;



namespace Cyvovo.Beldalio.SolteVel.Common {
	/// <summary>
	/// Contains soil or rock information that can be converted into HDirectory format
	/// Separates data manipulation operations from the actual file handling operations
	/// </summary>
	public class GeoImage {
		#region Enumerations

		/// <summary>
		/// Defines the type of drilling or investigation
		/// </summary>
		public enum DrillingTypes {
			/// <summary>
			/// The numbers follow the order of TranslateToDrillingType. Undefined is rejected by
			/// the string constructor.
			/// </summary>
			Undefined = 0,
			WeightDrilling = 1,
			DynamicProbing = 2,
			CptuDrilling = 3,
			SdPenetration = 4,
			CoreDrilling = 5,
			GroundWater = 6,
			PerchedWater = 7,
			Vane = 8,
			CasingDrilling = 9,
			UndisturbedSample = 10,
			DisturbedSample = 11,
			PercussionDrilling = 12,
			TrialPit = 13,
			ExploratoryDrilling = 14,
			Interpretation = 15,
		}

		/// <summary>
		/// Defines the axis to be used as depth axis
		/// </summary>
		public enum Axis {
			Y = 0,
			Z = 1,
		}


		#endregion

		/// <summary>
		/// End type symbol names.
		/// They should be found in Common Specifications/Parameters list. 
		/// Changing them here can cause software to collapse.
		/// </summary>
		private enum EndTypeSymbols { 
			Triangle,
			Lambda,
			Line,
			None
		}

		/// <summary>
		/// Invariant culture keeps a decimal point in every level and value text, whatever the
		/// user's culture.
		/// </summary>
		private static NumberFormatInfo nfi = NumberFormatInfo.InvariantInfo;
		public ArrayList components;
		private double depthMarking;
		private double depth;

		/// <summary>
		/// High value for start hole. StartHole is the height in meters of the "sounding hole top" from ground level.
		/// </summary>
		private double startHole;

		/// <summary>
		/// High value for rock surface height. This is height of rock level from ground level.
		/// </summary>
		private double rockSurface;

		/// <summary>
		/// Defines and holds the bore radius.
		/// </summary>
		private double boreRadius;

		/// <summary>
		/// Point rotation and offsetting of components
		/// </summary>
		public GeoImageTranslator Gt;

		/// <summary>
		/// Default translator in absence specific translator Gt.
		/// </summary>
		private GeoImageTranslator defaultGt;

		/// <summary>
		/// Rotation angle for text and blocks in the next Translate method used
		/// </summary>
		private double textAndBlockRotateAngle;

		private XDataPacket xData;
		private bool translated;

		/// <summary>
		/// Holds the information whether the depth axis is Z or Y.
		/// </summary>
        private Axis depthAxis;

        /// <summary>
        /// Holds the type of drilling that the image is currently representing.
        /// See GeoImageDrillingTypes
        /// </summary>
        private DrillingTypes drillingType;


        private GeoImageParameters p;

        /// <summary>
        /// The x, y and z properties read and write p.InsertionPoint directly, so every drawing
        /// method measures from the current insertion point.
        /// </summary>
        private double x { get { return p.InsertionPoint.X; } set { p.InsertionPoint.X = value; } }
        private double y { get { return p.InsertionPoint.Y; } set { p.InsertionPoint.Y = value; } }
        private double z { get { return p.InsertionPoint.Z; } set { p.InsertionPoint.Z = value; } }

        /* Layer names used by different specialized methods */
        private const string layerBoreHole = "BoreHole";
        private const string layerRuler = "Ruler";
        private const string layerMetering = "Metering";
        private const string layerDepthMarking = "DepthMarking";
        private const string layerMarking = "Marking";
        private const string layerYearTextMarking = "YearTextMarking";
        private const string layerPointIdMarking = "PointIdMarking";
        private const string layerRemarkTextMarking = "RemarkTextMarking";
        private const string layerBLengthMarking = "BLengthMarking";
        private const string layerStationNumberMarking = "StationNumberMarking";
        public const string layerInterpretationMarking = "InterpretationMarking";
        public const string layerExploratoryMarking = "ExploratoryMarking";
        private const string layerSoilTypeSymbols = "SoilTypes";
        private const string layerEndTypeSymbols = "EndTypes";
        private const string layerTerminalLevelMarking = "TerminalLevelMarking";

        /// <summary>
        /// This text is drawn beside a weight drilling row whose KUORMA is -1, where the curve is
        /// pushed past the right limit.
        /// </summary>
        private const string isBeingHitString = "L";




        /* FOLLOWING CONSTANTS ARE USED BY HORISONTAL DIMENSION (X-AXIS) */
        /// <summary>
        /// Distance from bore hole to textual information for vane side.
        /// </summary>
		private const double vaneDistance = 20;

        /// <summary>
        /// Distance from bore hole to textual information for right side sample.
        /// </summary>
		private const double sampleRightDistance = 56;

        /// <summary>
        /// Distance from bore hole to textual information for left side sample.
        /// </summary>
		private const double sampleLeftDistance = 26;

        /// <summary>
        /// Distance from bore hole to textual soil type information for sample hole.
        /// </summary>
        private const double sampleSoilTypeDistance = 10;

        /// <summary>
        /// Sample representation in diagram is a filled circle with a circumcircle.
        /// Radius of that circumcircle.
        /// </summary>
		private const double sampleSoilTypeCircleRadius = 7;

        /// <summary>
        /// Distance from bore hole to soil type markings
        /// </summary>
		private const double sampleSoilTypeMarkingDistance = 6;

        /// <summary>
        /// Distance from right side of the bore hole to point id information.
        /// </summary>
		private const double pointIdDistance = 1;

        /// <summary>
        /// Horisontal start of the line representing initially drilled bore hole
        /// </summary>
		private const double startHoleDistance = 2;
        
        /// <summary>
        /// Horisontal dash-length of the line representing initially drilled bore hole for water
        /// </summary>
        private const double startHoleDashedWaterLineDistance = -0.05;

        /// <summary>
        /// Horisontal length of bore hole top base lines, bigger of them.
        /// </summary>
		private const double baseHoleTopLength = 8;

        /// <summary>
        /// Horisontal length of bore hole top base lines, smaller of them.
        /// </summary>
		private const double baseHoleBottomLength = 6;

        /// <summary>
        /// Distance begin of line representing end type from bore hole.
        /// </summary>
        private const double endTypeSymbolDistance = 4;

        /// <summary>
        /// Horisontal length of bore hole bottom base lines, in core drilling case.
        /// </summary>
		private const double baseHoleCoreDrillingMidLength = 6;

        /// <summary>
        /// Horisontal length of rock surface base lines, in core drilling case.
        /// </summary>
		private const double baseHoleRockSurfaceMidLength = 6;

		/// <summary>
		/// All text heights are 5, so one change here alters a single kind of label.
		/// </summary>
		private const double fontSizeGroundWater = 5;
		private const double fontSizeTerminalLevelMarking = 5;
		private const double fontSizeRockLevelMarking = 5;
		private const double fontSizeFirstStageHeader = 5;
		private const double fontSizeSampleMarking = 5;
		private const double fontSizeWaterMarking = 5;
		private const double fontSizeRemark = 5;
		private const double fontSizeScaleOver = 5;
		private const double fontSizeBLength = 5;
		private const double fontSizeRuler = 5;



        /* FOLLOWING CONSTANTS ARE USED BY VERTICAL DIMENSION (Y-AXIS) */

        /// <summary>
        /// Represents standard vertical space between text lines.
        /// </summary>
		private const double generalRowSpace = 1;

        /// <summary>
        /// Height of ruler lines
        /// </summary>
		private const double rulerZheight = 0.1;

        /// <summary>
        /// Space between ruler lines
        /// </summary>
		private const double rulerZspace = 0.03;

        /// <summary>
        /// Offset of text from ruler line end
        /// </summary>
		private const double rulerTextZoffset = 0.08;

        /// <summary>
        /// Step (in meters) for each ruler marking
        /// </summary>
		private const double step = 20;


		/// <summary>
		/// The ground water line runs 2 × 40 = 80 units left of the hole and 40 units right of it.
		/// </summary>
		private const double groundWaterLineRadius = 40;
		private const double groundWaterLineSpace = 0.1;
		private const double groundWaterTextDistanceFromLine = 0;
		private const double groundWaterTextZoffset = 0.02;
		/// <summary>
		/// Length of the brokenness leader line, measured from x.
		/// </summary>
		private const double coreDrillingBrokennessTextLineLength = 21;
		


        /* CONSTANTS USED WITH GRAPH LABELS */
        /// <summary>
        /// Label for core drilling lugeon test graph
        /// </summary>
        private const string coreDrillingLugeonTestGraphLabel = "vm";

        /// <summary>
        /// Label for core drilling fracture frequency graph
        /// </summary>
        private const string coreDrillingFractureFrequencyGraphLabel = "r";

        /* CONSTANTS USED WITH TRIAL PIT DATA */
        /// <summary>
        /// Step for trial pit data
        /// </summary>
        private const double trialPitDataStep = -30;

        /// <summary>
        /// Value on vertical axis that defines the base for data amount
        /// </summary>
        private const double trialPitDataLeftBasePos = -100;

		/// <summary>
		/// Starts at rulerZheight, 0.1. SetRulerPosition rescales it, and the ruler, year, station
		/// and B-length texts are placed this far below the hole bottom.
		/// </summary>
		private double rulerZposition = rulerZheight;
        private double soilTypeHeightScale = 1.0;
        /// <summary>
        /// Placeholders only. The constructor sets both from the insertion point.
        /// </summary>
        private double xMaxValue = 100;
        private double xMinValue = -20;




        /// <summary>
		/// Initializes a new instance of the <see cref="GeoImage" /> class. 
		/// Sets necessary variables and initializes the HDirectory.
		/// 
		/// </summary>
		public GeoImage(GeoImageParameters p, string drillingType) : this(p, GeoImage.DrillingTypes.Undefined) { 
			// The chained constructor runs first with Undefined. An unknown table name is then
			// rejected, so no GeoImage with an Undefined type comes from a string.
			this.drillingType = TranslateToDrillingType(drillingType);
			if (this.drillingType == DrillingTypes.Undefined) throw new Exception("UndefinedDrillingType");
		}



        /// <summary>
        /// Initializes a new instance of the <see cref="GeoImage" /> class. 
        /// Sets necessary variables and initializes the HDirectory.
        /// 
        /// </summary>
        public GeoImage(GeoImageParameters p, GeoImage.DrillingTypes drillingType) {
            this.p = p;

            // XDataPacket is built from p.Srow once here, and Xdata can replace it later.
            xData = new XDataPacket(p.Srow);

            // defaultGt stays unrotated at the insertion point. Head crosses, labels and graphs
            // use it, so they stay upright when Gt is rotated for core drilling.
            GeoImageRotator r = new GeoImageRotator();
            r.BasePoint = new Point3d(x, y, z);
            defaultGt = r;
            translated = false;
						
            // The graph band is 120 units wide, from 20 units left of x to 100 units right of it.
            // For example, x = 500 gives xMaxValue 600 and xMinValue 480. xMaxValue already
            // includes x.
            xMaxValue = 100 + x;
            xMinValue = xMaxValue - 120;


            this.drillingType = drillingType;
            depthAxis = Axis.Z;
            // The head level text starts from the ground height. The DepthMarking setter can
            // change it later.
            depthMarking = p.Height;

            
			components = new ArrayList();
		}


        /// <summary>
        /// Adds a native GeoImage component to the internal GeoImageComponents collection.
        /// </summary>
        /// <param name="gic">A GeoImage component that can be handled internally.</param>
		public bool AddComponent(object gic) {
            // A NonContinuousPolyLine is not stored itself. Its pieces are added one by one, so
            // each of them is swapped and translated like any other component.
            if (gic is NonContinuousPolyLine) {
                foreach (GeoImagePolyLine gipl in ((NonContinuousPolyLine)gic).PolyLines) {
                    AddComponent(gipl);
                }
                return true;
            }
            else if (gic is NonContinuousPolyLine[]) {
                foreach (NonContinuousPolyLine ncplTableEntry in (NonContinuousPolyLine[])gic) {
                    AddComponent(ncplTableEntry);
                }
                return true;
            }
            else if (gic is GeoImageComponent) {
                // When depth runs along Y, new components are swapped on entry. Together with the
                // DepthAxis setter, this keeps every stored component in the same orientation.
                if (depthAxis == Axis.Y) {
                    components.Add(AxisSwapper.SwapZandY(gic));
                }
                else {
                    components.Add(gic);
                }
                return true;
            }
            else 
                return false;
            
		}


        /// <summary>
        /// Returns the internal GeoImageComponents collection.
        /// </summary>
		public ArrayList GetComponents() {
			return components;
		}
		

        /// <summary>
        /// A drilling hole head.
        /// The same as AddDrillHoleBase, except this method will draw the basic bore hole line with zero width.
        /// </summary>
        /// <returns></returns>		
        public bool AddDrillHoleBaseWithZeroBoreHole() {
            // Same parameters as AddDrillHoleBase. Only the zero-width flag differs, which leaves
            // boreRadius at 0 for most types.
            return AddDrillHoleBase(p.StartHole, p.StartType, p.Depth, p.DrillingDirection, p.MapDirection, p.PipeTop, p.PipeIntakeLength, p.RockSurface, true);
        }


        /// <summary>
        /// A drilling hole head.
        /// </summary>
        /// <returns></returns>		
		public bool AddDrillHoleBase() {
            return AddDrillHoleBase(p.StartHole, p.StartType, p.Depth, p.DrillingDirection, p.MapDirection, p.PipeTop, p.PipeIntakeLength, p.RockSurface, false);
		}


		/// <summary>
        /// A drilling hole head.
        /// </summary>
        /// <param name="StartHole">Start hole height</param>
        /// <param name="StartType">The type of start hole.</param>
        /// <param name="Depth">The depth of the drilling hole.</param>
        /// <param name="DrillingDirection">Theta angle for drilling hole</param>
        /// <param name="MapDirection">Phi angle for drillign hole</param>
        /// <param name="PipeTop">Pipe top height</param>
        /// <param name="PipeIntakeLength">The length of the pipe intake part</param>
        /// <param name="RockSurface">The rock surface height, in CoreDrilling and Percussion stages.</param>
        /// <param name="UseZeroBoreHoleDrawWidth">If set true, will draw a bore hole width zero width.</param>
		/// <returns></returns>		
		public bool AddDrillHoleBase(double StartHole, StartTypes StartType, double Depth, double DrillingDirection, 
            double MapDirection, double PipeTop, double PipeIntakeLength, double RockSurface, bool UseZeroBoreHoleDrawWidth) {
			
			depth = Depth;
			startHole = StartHole;
			// A RockSurface of -9999 or 9999 means no rock level is given, so the rock surface is
			// put at the final depth. AddDrillHoleBaseUntilRockSurfaceCommon then writes no rock
			// level text.
			if (NpConverter.Eq(RockSurface, -9999) || NpConverter.Eq(RockSurface, 9999)) {
				rockSurface = depth;
			} else {
				rockSurface = RockSurface;
			}
			// boreRadius is reset on every call, and each case below sets its own width. Later
			// metering, label and end type methods all read this value.
			boreRadius = 0;
			
			// Gt is rebuilt on every call, so rotations from an earlier call are dropped. Only the
			// CoreDrilling case rotates it again.
			GeoImageRotator rotator = new GeoImageRotator();
			rotator.BasePoint = new Point3d(x, y, z);
			Gt = rotator;

            switch (drillingType) {

                case DrillingTypes.WeightDrilling:
                    if (!UseZeroBoreHoleDrawWidth) boreRadius = 4;
                    AddDrillHoleBaseCommon(depth, startHole);
					AddDrillHoleBaseCommonStartHole(startHole, boreRadius, StartType);
                    break;

                case DrillingTypes.DynamicProbing:
                    if (!UseZeroBoreHoleDrawWidth) boreRadius = 4;
                    AddDrillHoleBaseCommon(depth, startHole);
					AddDrillHoleBaseCommonStartHole(startHole, boreRadius, StartType);
                    break;


                case DrillingTypes.CptuDrilling:
                    if (!UseZeroBoreHoleDrawWidth) boreRadius = 4;
                    AddDrillHoleBaseCommon(depth, startHole);
					AddDrillHoleBaseCommonStartHole(startHole, boreRadius, StartType);
                    break;

                case DrillingTypes.SdPenetration:
                    if (!UseZeroBoreHoleDrawWidth) boreRadius = 4;
                    AddDrillHoleBaseCommon(depth, startHole);
					AddDrillHoleBaseCommonStartHole(startHole, boreRadius, StartType);
                    break;

                case DrillingTypes.CoreDrilling:
                        if (!UseZeroBoreHoleDrawWidth) { 
						boreRadius = 4;
						// Core drilling rotates Gt by the drilling and map directions before the
						// hole is drawn, so the hole lines follow the inclination.
						Gt.SetRotations(DrillingDirection, MapDirection);
						AddDrillHoleBaseCoreDrilling(depth, rockSurface, baseHoleCoreDrillingMidLength);
						AddDrillHoleBaseCommonStartHole(startHole, baseHoleCoreDrillingMidLength, StartType);
                    } else {
						Gt.SetRotations(DrillingDirection, MapDirection);
						AddDrillHoleBaseCoreDrilling(depth, rockSurface, 0);
						AddDrillHoleBaseCommonStartHole(startHole, 0, StartType);
                    }
                    break;

				case DrillingTypes.GroundWater:
                    if (!UseZeroBoreHoleDrawWidth) boreRadius = 4;
					AddDrillHoleBaseWaterPipe(PipeTop, depth, PipeIntakeLength);
                    break;

				case DrillingTypes.PerchedWater:
                    if (!UseZeroBoreHoleDrawWidth) boreRadius = 4;
					AddDrillHoleBaseWaterPipe(PipeTop, depth, PipeIntakeLength);
                    break;

				case DrillingTypes.Vane:
                    if (!UseZeroBoreHoleDrawWidth) boreRadius = 4;
					AddDrillHoleBaseCommon(depth, startHole);
                    break;

				case DrillingTypes.CasingDrilling: 
                    if (!UseZeroBoreHoleDrawWidth) { 
						// The 6-unit radius applies only while the part above rock and the start
						// hole are drawn. The reset to 0 makes later metering use the single-line
						// hole below rock, and AddSoilTypesToDrillHole widens it again for its own
						// symbols.
						boreRadius = baseHoleCoreDrillingMidLength;
						AddDrillHoleBasePercussionOrCasingDrilling(depth, rockSurface, baseHoleCoreDrillingMidLength);
						AddDrillHoleBaseCommonStartHole(startHole, baseHoleCoreDrillingMidLength, StartType);
						boreRadius = 0;
					}
					else {
						AddDrillHoleBasePercussionOrCasingDrilling(depth, rockSurface, 0);
						AddDrillHoleBaseCommonStartHole(startHole, 0, StartType);
					}
                    break;

				case DrillingTypes.UndisturbedSample:
                    if (!UseZeroBoreHoleDrawWidth) boreRadius = 4;
					AddDrillHoleBaseCommon(depth, startHole);
                    break;

				case DrillingTypes.DisturbedSample: 
                    if (!UseZeroBoreHoleDrawWidth) boreRadius = 4;
					AddDrillHoleBaseCommon(depth, startHole);
                    break;

				case DrillingTypes.PercussionDrilling:
                    if (!UseZeroBoreHoleDrawWidth) { 
						boreRadius = 2;
						AddDrillHoleBasePercussionOrCasingDrilling(depth, rockSurface, 2);
						AddDrillHoleBaseCommonStartHole(startHole, 2, StartType);
						boreRadius = 0;
					}
					else {
						// Radius 2 is used only for the bottom tick drawn by
						// AddDrillHoleBasePercussionOrCasingDrilling. It is back to 0 before the
						// zero-width start hole is drawn.
						boreRadius = 2;
						AddDrillHoleBasePercussionOrCasingDrilling(depth, rockSurface, 0);
						boreRadius = 0;
						AddDrillHoleBaseCommonStartHole(startHole, 0, StartType);
					}
                    break;

				case DrillingTypes.TrialPit:
                    if (!UseZeroBoreHoleDrawWidth) boreRadius = 6;
					AddDrillHoleBaseCommon(depth, startHole);
					break;

				case DrillingTypes.ExploratoryDrilling:
					// Exploratory drilling is always drawn at zero width, whatever the flag says.
					boreRadius = 0;
					AddDrillHoleBaseCommon(depth, startHole);
					AddDrillHoleBaseCommonStartHole(startHole, boreRadius, StartType);
					break;


                default:
                    // Interpretation and Undefined draw nothing and return false.
                    return false;
            }
			return true;
		}


        /// <summary>
        /// Adds common drill hole components to bore hole
        /// </summary>
        /// <param name="depth">Depth of drillhole</param>
        /// <param name="startHole">Starting height of the drillhole</param>
        private void AddDrillHoleBaseCommon(double depth, double startHole) {
			// Sample and trial pit types get a zero-length line at the top instead of the head
			// cross and bottom tick.
			if (drillingType == DrillingTypes.UndisturbedSample || drillingType == DrillingTypes.DisturbedSample || drillingType == DrillingTypes.TrialPit)
				AddComponent(new GeoImageLine(x - boreRadius, y, z, x - boreRadius, y, z, layerBoreHole, p.regularLineType, defaultGt));
			else {
				// The head cross uses defaultGt so it stays unrotated. The bottom tick and the
				// walls use Gt.
				AddComponent(new GeoImageLine(x - baseHoleTopLength, y - baseHoleTopLength, z, x + baseHoleTopLength, y + baseHoleTopLength, z, layerBoreHole, p.regularLineType, defaultGt));
				AddComponent(new GeoImageLine(x - baseHoleTopLength, y + baseHoleTopLength, z, x + baseHoleTopLength, y - baseHoleTopLength, z, layerBoreHole, p.regularLineType, defaultGt));
				AddComponent(new GeoImageLine(x - baseHoleBottomLength, y, z - depth, x + baseHoleBottomLength, y, z - depth, layerBoreHole, p.regularLineType, Gt));
			}
			// The walls begin at the start hole depth, because the start hole methods draw the
			// part above it.
			AddComponent(new GeoImageLine(x + boreRadius, y, z - startHole, x + boreRadius, y, z - depth, layerBoreHole, p.regularLineType, this.Gt));
			AddComponent(new GeoImageLine(x - boreRadius, y, z - startHole, x - boreRadius, y, z - depth, layerBoreHole, p.regularLineType, this.Gt));
		}


        /// <summary>
        /// Adds specific start hole's markings into the drill hole.
        /// </summary>
        /// <param name="startHole">Start hole top height</param>
        /// <param name="baseBoreRadius">Width of area covered by start hole</param>
        /// <param name="type">Start hole type.</param>
		private void AddDrillHoleBaseCommonStartHole(double startHole, double baseBoreRadius, StartTypes type) {
			// A start hole of exactly 0 draws nothing. Start types not listed in the switch also
			// draw nothing.
			if (startHole == 0) return;
			switch (type) {
				case StartTypes.Water:
					AddStartHoleWater(startHole, baseBoreRadius);
					break;
				case StartTypes.ThruPipe:
					AddStartHoleRegular(startHole, baseBoreRadius);
					break;
				case StartTypes.Shovel:
					AddStartHoleRegular(startHole, baseBoreRadius);
					break;
				case StartTypes.Percussion:
					AddStartHolePercussion(startHole, baseBoreRadius);
					break;
				case StartTypes.Blown:
					AddStartHoleBlown(startHole, baseBoreRadius);
					break;
			}
		}


        /// <summary>
        /// Adds regular start hole to a drill hole
        /// </summary>
        /// <param name="startHole">Start hole top height</param>
        /// <param name="baseBoreRadius">Width of area covered by start hole</param>
		private void AddStartHoleRegular(double startHole, double baseBoreRadius) {
			// Inner walls stand at ±boreRadius and outer walls at ±(baseBoreRadius + 2), joined by
			// a bottom line. For example, boreRadius 4 with base 4 puts the outer walls at x ± 6.
			AddComponent(new GeoImageLine(x - boreRadius, y, z, x - boreRadius, y, z - startHole, layerBoreHole, p.regularLineType, Gt));
			AddComponent(new GeoImageLine(x + boreRadius, y, z, x + boreRadius, y, z - startHole, layerBoreHole, p.regularLineType, Gt));
			AddComponent(new GeoImageLine(x - baseBoreRadius - startHoleDistance, y, z, x - baseBoreRadius - startHoleDistance, y, z - startHole, layerBoreHole, p.regularLineType, Gt));
			AddComponent(new GeoImageLine(x + baseBoreRadius + startHoleDistance, y, z, x + baseBoreRadius + startHoleDistance, y, z - startHole, layerBoreHole, p.regularLineType, Gt));
			AddComponent(new GeoImageLine(x - baseBoreRadius - startHoleDistance, y, z - startHole, x + baseBoreRadius + startHoleDistance, y, z - startHole, layerBoreHole, p.regularLineType, Gt));
		}

        /// <summary>
        /// Adds ground water start hole to a drill hole
        /// </summary>
        /// <param name="startHole">Start hole top height</param>
        /// <param name="baseBoreRadius">Width of area covered by start hole</param>
		private void AddStartHoleWater(double startHole, double baseBoreRadius) {
			AddStartHoleRegular(startHole, baseBoreRadius);
			// startHoleDashedWaterLineDistance is negative, so the dashed line lies 0.05 above the
			// solid bottom line. For example, z 10 with startHole 1 gives the dashed line at 9.05
			// and the solid line at 9.
			AddComponent(new GeoImageLine(x - baseHoleTopLength, y, z - startHole - startHoleDashedWaterLineDistance, x + baseHoleTopLength, y, z - startHole - startHoleDashedWaterLineDistance, layerBoreHole, p.dashedLineType, Gt));
			AddComponent(new GeoImageLine(x - baseHoleTopLength, y, z - startHole, x + baseHoleTopLength, y, z - startHole, layerBoreHole, p.regularLineType, Gt));
		}

        /// <summary>
        /// Adds percussion start hole to a drill hole
        /// </summary>
        /// <param name="startHole">Start hole top height</param>
        /// <param name="baseBoreRadius">Width of area covered by start hole</param>
		private void AddStartHolePercussion(double startHole, double baseBoreRadius) {
			// The percussion start hole has a dashed left wall and a solid right wall, and no
			// outer walls.
			AddComponent(new GeoImageLine(x - boreRadius, y, z, x - boreRadius, y, z - startHole, layerBoreHole, p.dashedLineType, Gt));
			AddComponent(new GeoImageLine(x + boreRadius, y, z, x + boreRadius, y, z - startHole, layerBoreHole, p.regularLineType, Gt));
			AddComponent(new GeoImageLine(x - baseBoreRadius - startHoleDistance, y, z - startHole, x + baseBoreRadius + startHoleDistance, y, z - startHole, layerBoreHole, p.regularLineType, Gt));
		}

        /// <summary>
        /// Adds blown start hole to a drill hole
        /// </summary>
        /// <param name="startHole">Start hole top height</param>
        /// <param name="baseBoreRadius">Width of area covered by start hole</param>
		private void AddStartHoleBlown(double startHole, double baseBoreRadius) {
			// The blown start hole is one centre line plus the bottom line.
			AddComponent(new GeoImageLine(x, y, z, x, y, z - startHole, layerBoreHole, p.regularLineType, Gt));
			AddComponent(new GeoImageLine(x - baseBoreRadius - startHoleDistance, y, z - startHole, x + baseBoreRadius + startHoleDistance, y, z - startHole, layerBoreHole, p.regularLineType, Gt));
		}

        /// <summary>
        /// Adds and draws ground water surface into a drill hole
        /// </summary>
        /// <param name="DrawLine">Whether to draw the a line depicting ground water level.</param>
        /// <param name="DrawDate">Whether to draw the date text.</param>
        /// <param name="DrawValue">Whether to draw the value text.</param>
        public void AddGroundWaterSurface(bool DrawLine, bool DrawDate, bool DrawValue) {
			// GroundWaterSurface is used directly as a level, not as a depth below z. Exactly 0
			// means no water level, and none of the three parts is drawn.
			if (!NpConverter.Eq(p.GroundWaterSurface, 0)) {
				if (DrawLine) {
					AddComponent(new GeoImageLine(x - 2 * groundWaterLineRadius, y, p.GroundWaterSurface, x + groundWaterLineRadius, y, p.GroundWaterSurface, layerBoreHole, p.regularLineType, Gt));
					AddComponent(new GeoImageLine(x - 2 * groundWaterLineRadius, y, p.GroundWaterSurface - groundWaterLineSpace, x + groundWaterLineRadius, y, p.GroundWaterSurface - groundWaterLineSpace, layerBoreHole, p.dashedLineType, Gt));
				}
			}
			if (!NpConverter.Eq(p.GroundWaterSurface, 0)) {
				if (DrawValue) {
					// A positive level gets an explicit plus sign, e.g. 12.5 gives "GW +12.50". A
					// negative level keeps its own minus sign.
					if (p.GroundWaterSurface > 0)
						AddComponent(new GeoImageText(x - 2 * groundWaterLineRadius + groundWaterTextDistanceFromLine, y, p.GroundWaterSurface, "GW +" + p.GroundWaterSurface.ToString("F2", nfi), layerMarking, JustifyType.WorldBottomLeft, fontSizeGroundWater, Gt));
					else
						AddComponent(new GeoImageText(x - 2 * groundWaterLineRadius + groundWaterTextDistanceFromLine, y, p.GroundWaterSurface, "GW " + p.GroundWaterSurface.ToString("F2", nfi), layerMarking, JustifyType.WorldBottomLeft, fontSizeGroundWater, Gt));
				}
			}
			if (!NpConverter.Eq(p.GroundWaterSurface, 0)) {
				// The date sits below the dashed line, at level - 0.1 - 0.02.
				if (DrawDate) AddComponent(new GeoImageText(x - 2 * groundWaterLineRadius + groundWaterTextDistanceFromLine, y, p.GroundWaterSurface - groundWaterTextZoffset - groundWaterLineSpace, p.InspectionDate.ToShortDateString(), layerMarking, JustifyType.WorldTopLeft, fontSizeGroundWater, Gt));
			}
		}
		

        /// <summary>
        /// Drawing until rock surface info.
        /// </summary>
        /// <param name="rockSurface"></param>
        /// <param name="boreRadiusUntilRockSurface"></param>
		private void AddDrillHoleBaseUntilRockSurfaceCommon(double rockSurface, double boreRadiusUntilRockSurface) {
			
			// Core drilling gets a zero-length top line instead of the head cross.
			if(drillingType == DrillingTypes.CoreDrilling)
				AddComponent(new GeoImageLine(x - boreRadiusUntilRockSurface, y, z, x - boreRadiusUntilRockSurface, y, z, layerBoreHole, p.regularLineType, Gt));
			else {
				AddComponent(new GeoImageLine(x - baseHoleTopLength, y - baseHoleTopLength, z, x + baseHoleTopLength, y + baseHoleTopLength, z, layerBoreHole, p.regularLineType, defaultGt));
				AddComponent(new GeoImageLine(x - baseHoleTopLength, y + baseHoleTopLength, z, x + baseHoleTopLength, y - baseHoleTopLength, z, layerBoreHole, p.regularLineType, defaultGt));
			}

			// Above the rock, the right wall is solid and the left wall is dashed. The rock tick
			// reaches 6 units past the walls.
			AddComponent(new GeoImageLine(x + boreRadiusUntilRockSurface, y, z, x + boreRadiusUntilRockSurface, y, z - rockSurface, layerBoreHole, p.regularLineType, Gt));
			AddComponent(new GeoImageLine(x - boreRadiusUntilRockSurface, y, z, x - boreRadiusUntilRockSurface, y, z - rockSurface, layerBoreHole, p.dashedLineType, Gt));
			AddComponent(new GeoImageLine(x - boreRadiusUntilRockSurface - baseHoleRockSurfaceMidLength, y, z - rockSurface, x + boreRadiusUntilRockSurface + baseHoleRockSurfaceMidLength, y, z - rockSurface, layerBoreHole, p.regularLineType, Gt));
			// No rock level text is written for casing drilling, for rock at or above ground (0 or
			// less), or for rock at the final depth. The last case includes the ±9999 "not given"
			// value.
			if (drillingType != DrillingTypes.CasingDrilling && rockSurface > 0 && !NpConverter.Eq(rockSurface, depth)) {
				if(drillingType == DrillingTypes.CoreDrilling) {
					// The left text is the depth along the hole. The right text is the level, z -
					// rockSurface·cos((100 - DrillingDirection)/200·π), which reads the angle in
					// gon. For example, z 20, rock 10 and direction 50 give 20 - 7.07, so
					// "+12.93". A direction of 100 gives cos 0 = 1, the vertical case.
					AddComponent(new GeoImageText(x - boreRadiusUntilRockSurface - baseHoleRockSurfaceMidLength - 2, y, z - rockSurface, "+" + rockSurface.ToString("F2", nfi), layerMarking, JustifyType.WorldBottomRight, fontSizeRockLevelMarking, Gt));
					double rockRadiusMarking = z - rockSurface * Math.Cos((100 - p.DrillingDirection) / 200.0 * Math.PI);
					if (rockRadiusMarking > 0)
					AddComponent(new GeoImageText(x + boreRadiusUntilRockSurface + baseHoleRockSurfaceMidLength + 2, y, z - rockSurface, "+" + rockRadiusMarking.ToString("F2", nfi), layerMarking, JustifyType.WorldBottomLeft, fontSizeRockLevelMarking, Gt));
					else
					AddComponent(new GeoImageText(x + boreRadiusUntilRockSurface + baseHoleRockSurfaceMidLength + 2, y, z - rockSurface, rockRadiusMarking.ToString("F2", nfi), layerMarking, JustifyType.WorldBottomLeft, fontSizeRockLevelMarking, Gt));
				}
				else {
					// Other types show the level z - rockSurface, e.g. z 15.3 and rock 4.2 give
					// "+11.10".
					if (z - rockSurface > 0)
						AddComponent(new GeoImageText(x + boreRadiusUntilRockSurface + baseHoleRockSurfaceMidLength + 2, y, z - rockSurface, "+" + (z - rockSurface).ToString("F2", nfi), layerMarking, JustifyType.WorldBottomLeft, fontSizeRockLevelMarking, Gt));
					else
						AddComponent(new GeoImageText(x + boreRadiusUntilRockSurface + baseHoleRockSurfaceMidLength + 2, y, z - rockSurface, (z - rockSurface).ToString("F2", nfi), layerMarking, JustifyType.WorldBottomLeft, fontSizeRockLevelMarking, Gt));
				}
			}
		}


        /// <summary>
        /// Set new ruler position in the diagram created, from selected level. 
        /// </summary>
        /// <param name="HeightScale">Height scale in diagram currently being created.</param>
		public void SetRulerPosition(double HeightScale) {
            // The new value is 10 × current / HeightScale, so repeated calls compound. From 0.1
            // with HeightScale 0.5, one call gives 2 and a second call gives 40.
            rulerZposition = sampleSoilTypeDistance * rulerZposition / HeightScale;
        }

		
        /// <summary>
        /// Adds the rulers of the current drilling type below the drill hole.
        /// </summary>
        /// <returns></returns>
		public bool AddRuler() {
			// A positive step draws the ruler right of the hole and a negative step draws it left.
			// Each scale matches its graph factor, e.g. 6 ticks of 20 span 100 units, which is the
			// weight drilling band up to xMaxValue. Water, trial pit and exploratory types draw no
			// ruler but still return true.
			switch(drillingType) {
				case DrillingTypes.WeightDrilling: {
						AddRulerPart(step, 6, new string[] {"pk/0.2 m", "0", "20", "40", "60", "80", "100"}, null);
						AddRulerPart(-20, 2, new string[] {"kN", "0", "1"}, null);
						break;
				}
				case DrillingTypes.DynamicProbing: {
						AddRulerPart(step, 6, new string[] {"L/0.2 m", "0", "20", "40", "60", "80", "100"}, null);
						break;
				}
				case DrillingTypes.CptuDrilling: {
						AddRulerPart(step, 5, new string[] {"fs, kN/m^2", "0", "50", "100", "150", "200"}, new string[] {"qc, MN/m^2", "0", "5", "10", "15", "20"});
						// Empty labels leave ticks without text, so only every other pore pressure
						// tick is numbered.
						AddRulerPart(-20, 5, new string[] {"u kN/m^2", "0", "", "500", "", "1000"}, null);
						break;
				}
				case DrillingTypes.SdPenetration: {
						AddRulerPart(step, 6, new string[] {"L/0.2 m", "0", "20", "40", "60", "80", "100"}, new string[] {"MN/m^2", "0", "4", "8", "12", "16", "20"});
						AddRulerPart(-20, 3, new string[] {"Nm", "0", "100", "200" }, null);
						break;
				}
				case DrillingTypes.CoreDrilling: {
						AddRulerPart(step, 4, new string[] {"r, kpl/m", "0", "5", "10", "15"}, new string[] {coreDrillingLugeonTestGraphLabel, "0", "10", "20", "30"});
						AddRulerPart(-20, 6, new string[] {"RQD", "0", "20", "40", "60", "80", "100"}, null);
						break;
				}
				case DrillingTypes.GroundWater: {
						break;
				}
				case DrillingTypes.PerchedWater: {
						break;
				}
				case DrillingTypes.Vane: {
						AddRulerPart(step, 6, new string[] {"kN/m^2", "0", "10", "20", "30", "40", "50"}, null, vaneDistance);
						break;
				}
				case DrillingTypes.CasingDrilling: {
						AddRulerPart(-20, 5, new string[] {"s/m", "0", "120", "240", "360", "480"}, null);
						break;
				}
				case DrillingTypes.UndisturbedSample: {
						AddRulerPart(step, 4, new string[] {"St", "0", "20", "40", "60"}, new string[] {"Sk kN/m^2", "0", "10", "20", "30"}, sampleRightDistance);
						// The one-element upper label array gives a title but no tick labels.
						AddRulerPart(-20, 3, new string[] { "F", "0", "50", "100" }, new string[] { "W" }, sampleLeftDistance);
						break;
				}
				case DrillingTypes.DisturbedSample: {
						AddRulerPart(-20, 3, new string[] { "F", "0", "50", "100" }, new string[] { "W" }, sampleLeftDistance);
						break;
				}
				case DrillingTypes.PercussionDrilling: {
						AddRulerPart(-20, 5, new string[] {"s/m", "0", "120", "240", "360", "480"}, null);
						break;
				}
				case DrillingTypes.TrialPit: {
						break;
				}
				case DrillingTypes.ExploratoryDrilling: {
						break;
				}
				default: {
						return false;
				}
			}
			return true;
		}


        /// <summary>
        /// Adds one ruler with its tick marks and labels below the drill hole.
        /// </summary>
        /// <param name="stepLenght">Ruler marking step</param>
        /// <param name="count">How many ruler markings will be added</param>
        /// <param name="lowerLabels">Texts below the ruler line.</param>
        /// <param name="upperLabels">Texts above the ruler line.</param>
        /// <param name="dist">Distance from right side of the bore hole for ruler start</param>
        /// <returns></returns>
		public bool AddRulerPart(double stepLenght, int count, string[] lowerLabels, string[] upperLabels, double dist) {
			// A zero step or a zero count draws nothing and returns false.
			if(NpConverter.Eq(stepLenght, 0) || count == 0) return false;

			double rulerX = x;
			// The ruler lies rulerZposition below the hole bottom. Ticks reach half the ruler
			// height up and down, and texts sit a further rulerZspace plus rulerTextZoffset away.
			double lowerY = z - depth - rulerZposition;
			double lowerYhigh = lowerY + rulerZheight / 2;
			double lowerYlow = lowerY - rulerZheight / 2;
			double upperY = lowerY + rulerZheight / 2 + rulerZspace;
			double upperYlow = lowerY - rulerZheight / 2 - rulerZspace;

			// Right rulers start boreRadius + dist right of x, and left rulers mirror this.
			if (stepLenght > 0) rulerX = rulerX + boreRadius + dist;
			else rulerX = rulerX + -boreRadius - dist;

			AddComponent(new GeoImageLine(rulerX, y, lowerY, rulerX + (count - 1) * (stepLenght), y, lowerY, layerRuler, p.regularLineType, Gt));
			if (lowerLabels != null && lowerLabels.Length > 0) {
				JustifyType type = JustifyType.WorldTopLeft;
				if (stepLenght < 0) type = JustifyType.WorldTopRight;
				// Label 0 is the unit title, placed half a step past the last tick. For example,
				// count 6 with step 20 puts the ticks at 0 to 100 and the title at 110.
				AddComponent(new GeoImageText(rulerX + (count - 0.5) * (stepLenght), y, upperYlow - rulerTextZoffset, lowerLabels[0], layerRuler, type, fontSizeRuler, Gt));
			}
			if (upperLabels != null && upperLabels.Length > 0) {
				JustifyType type = JustifyType.WorldBottomLeft;
				if (stepLenght < 0) type = JustifyType.WorldBottomRight;
				AddComponent(new GeoImageText(rulerX + (count - 0.5) * (stepLenght), y, upperY + rulerTextZoffset, upperLabels[0], layerRuler, type, fontSizeRuler, Gt));
			}

			// Tick i takes label i. Extra labels are ignored, and missing ones leave the tick
			// bare.
			for (int counter = 1; counter <= count; counter++) {
				AddComponent(new GeoImageLine(rulerX + (counter - 1) * (stepLenght), y, lowerYlow, rulerX + (counter - 1) * (stepLenght), y, lowerYhigh, layerRuler, p.regularLineType, Gt));
				if (lowerLabels != null && lowerLabels.Length > counter)
					AddComponent(new GeoImageText(rulerX + (counter - 1) * (stepLenght), y, upperYlow - rulerTextZoffset, lowerLabels[counter], layerRuler, JustifyType.WorldTopCenter, fontSizeRuler, Gt));
				if (upperLabels != null && upperLabels.Length > counter)
					AddComponent(new GeoImageText(rulerX + (counter - 1) * (stepLenght), y, upperY + rulerTextZoffset, upperLabels[counter], layerRuler, JustifyType.WorldBottomCenter, fontSizeRuler, Gt));
			}
			return true;
		}

        /// <summary>
        /// Adds one ruler with its tick marks and labels below the drill hole, starting from the bore hole.
        /// </summary>
        /// <param name="stepLenght">Ruler marking step</param>
        /// <param name="count">How many ruler markings will be added</param>
        /// <param name="lowerLabels">Texts below the ruler line.</param>
        /// <param name="upperLabels">Texts above the ruler line.</param>
        /// <returns></returns>
		public bool AddRulerPart(double stepLenght, int count, string[] lowerLabels, string[] upperLabels) {
			return AddRulerPart(stepLenght, count, lowerLabels, upperLabels, 0);
		}


        /// <summary>
        /// Adds meterings to drill hole.
        /// </summary>
        /// <param name="dataTable">Meterings to be added</param>
        /// <returns></returns>
		public bool AddMeterings(DataTable dataTable) {
			//order by SYVYYS ascending
			if (!dataTable.Columns.Contains("SYVYYS")) return false;
			// The rows are copied in SYVYYS order into a clone of the schema. Every drawer walks
			// rows as increasing depth, and the water drawers take the first and last rows as
			// minimum and maximum.
			DataView dv = new DataView(dataTable);
			dv.Sort = "SYVYYS ASC";
			DataTable orderedTable = dv.Table.Clone();
			foreach (DataRowView drv in dv) {
				orderedTable.ImportRow(drv.Row);
			}
			
			// Each type checks its own required columns. A missing column returns false before
			// anything is drawn. Interpretation has no case and also returns false.
			switch(drillingType) {
				case DrillingTypes.WeightDrilling: {
						if (!orderedTable.Columns.Contains("KUORMA") || !orderedTable.Columns.Contains("PUOLIK"))
							return false;
						DrawWeightDrillingBase(orderedTable);
						break;
				}
				case DrillingTypes.DynamicProbing: {
						if (!orderedTable.Columns.Contains("LYONTI"))
							return false;
						DrawDynamicProbingBase(orderedTable);
						break;
				}
				case DrillingTypes.CptuDrilling: {
						if (!orderedTable.Columns.Contains("KARKIVASTUS") ||
							!orderedTable.Columns.Contains("VAIPPAVASTUS") ||
							!orderedTable.Columns.Contains("HUOKOSP"))
							return false;
						DrawCptuBase(orderedTable);
						break;
				}
				case DrillingTypes.SdPenetration: {
						if (!orderedTable.Columns.Contains("KTAPA") ||
							!orderedTable.Columns.Contains("PURISTUSVOIMA") ||
							!orderedTable.Columns.Contains("VAANTOMOMENTTI"))
							return false;
						DrawSdPenetrationBase(orderedTable);
						break;
				}
				case DrillingTypes.CoreDrilling: {
						if (!orderedTable.Columns.Contains("VESIMEN") ||
							!orderedTable.Columns.Contains("RAKOL"))
							return false;
						DrawCoreDrillingBase(orderedTable);
						break;
				}
				case DrillingTypes.CasingDrilling: {
						if (!orderedTable.Columns.Contains("AIKA"))
							return false;
						DrawPercussionOrCasingDrillingBase(orderedTable, p.RockSurface, baseHoleCoreDrillingMidLength);
						break;
				}
				case DrillingTypes.GroundWater: {
						if (!orderedTable.Columns.Contains("PVM"))
							return false;
						DrawGroundWaterBase(orderedTable);
						break;
				}
				case DrillingTypes.PerchedWater: {
						if (!orderedTable.Columns.Contains("PVM"))
							return false;
						DrawPerchedWaterBase(orderedTable);
						break;
				}
				case DrillingTypes.Vane: {
						if (!orderedTable.Columns.Contains("LEIKKLUJ") ||
							!orderedTable.Columns.Contains("LEIKKLUJH"))
							return false;
						DrawVaneBase(orderedTable);
						break;
				}
				case DrillingTypes.UndisturbedSample: {
						if (!orderedTable.Columns.Contains("LEIKKLUJ") ||
							!orderedTable.Columns.Contains("SENSIT") ||
							!orderedTable.Columns.Contains("VESIPIT") ||
							!orderedTable.Columns.Contains("HIENOUSL"))
							return false;
						DrawUndisturbedSampleBase(orderedTable);
						break;
				}
				case DrillingTypes.DisturbedSample: {
						if (!orderedTable.Columns.Contains("VESIPIT") ||
							!orderedTable.Columns.Contains("HIENOUSL"))
							return false;
						DrawDisturbedSampleBase(orderedTable);
						break;
				}
				case DrillingTypes.PercussionDrilling: {
						if (!orderedTable.Columns.Contains("AIKA"))
							return false;
						DrawPercussionOrCasingDrillingBase(orderedTable, p.RockSurface, 2);
						break;
				}
				case DrillingTypes.TrialPit: {
						if (!orderedTable.Columns.Contains("SYVYYS2"))
							return false;
						DrawTrialPitBase(orderedTable);
						break;
				}
				case DrillingTypes.ExploratoryDrilling: {
						if (!orderedTable.Columns.Contains("MAALAJI"))
							return false;
						DrawExploratoryDrillingBase(orderedTable);
						break;
				}
                default: {
                    return false;
                }
			}
			return true;

		}


        #region Interpretation-related

        /// <summary>
        /// Adds interpretation into drill hole's
        /// </summary>
        /// <param name="dt">Data from interpretation meterings table</param>
        public void AddInterpretation(DataTable dt) {
            #region param init			
            double d = z;
            String streng = "";
            // Nothing is drawn unless the InterpretatedSoilTypes option of the first diagram is
            // on.
            if (!p.npsods.Diagram[0].InterpretatedSoilTypes) return;
            if (dt == null || !dt.Columns.Contains("MAALAJI")) return;
            foreach (DataRow row in dt.Rows) {
                streng = row["MAALAJI"].ToString();
                // Here SYVYYS is used as an absolute level, not as a depth below z.
                d = NpConverter.StringToDouble(row["SYVYYS"].ToString());
                if (streng != "") DrawInterpretationSoilTypeLines(d, streng);
            }
            #endregion
        }

        /// <summary>
        /// Helper method
        /// </summary>
        private void DrawInterpretationSoilTypeLines(double d, string soilType) {
            if (soilType != "") {
                // A 20-unit leader is drawn to the left of the hole, with the soil type text at
                // its inner end.
                AddComponent(new GeoImageLine(x - boreRadius, y, d, x - boreRadius - 20, y, d, layerInterpretationMarking, p.regularLineType, defaultGt));
                AddComponent(new GeoImageText(x - boreRadius, y, d, soilType, layerInterpretationMarking, JustifyType.WorldBottomRight, fontSizeFirstStageHeader, defaultGt));
            }
        }

        #endregion

		/// <summary>
		/// Translates all GeoImage components into target format components.
		/// Uses generic interface for translation. Format must implement GeoImageTranslator.
		/// </summary>
		public void Translate() {
            // Translation happens once. A later call changes nothing, so components added
            // afterwards stay untranslated.
            if (translated) return;
			
            IEnumerator componentEnumerator = GetComponents().GetEnumerator();
			ArrayList translatedComponents = new ArrayList();

			while(componentEnumerator.MoveNext()) {
				object component = componentEnumerator.Current;
				object translation = null;
				
				if (component is GeoImageComponent) {
					translation = ((GeoImageComponent)component).GetTranslation();
				}

				// Text and block rotation come from TextAndBlockRotateAngle, which must be set
				// before this call.
				if (translation is GeoImageText) {
					((GeoImageText)translation).Rotation = textAndBlockRotateAngle;
				}

				if (translation is GeoImageBlock) {
					((GeoImageBlock)translation).RotRad = textAndBlockRotateAngle;
				}
				
				if (translation != null)
					translatedComponents.Add(translation);
				
            }
			
			// If nothing translated, the list keeps its untranslated components, and a later call
			// will try again.
			if(translatedComponents.Count > 0) {
				components = translatedComponents;
				translated = true;
			}
		}

        /// <summary>
        /// Draws a weight drilling component into drill hole.
        /// </summary>
        /// <param name="dt">Data to be used in drawing the drill hole component.</param>
		private void DrawWeightDrillingBase(DataTable dt) {
			// The first interval runs from the start hole depth to the first row. A KUORMA or
			// PUOLIK value that does not parse counts as 0.
			double d = startHole, weight = 0, halfTurns = 0, dLast = d, xLast = x;
			bool firstRow = true;

			NonContinuousPolyLine ncplBase = new NonContinuousPolyLine(layerMetering, p.regularLineType, defaultGt);

			foreach (DataRow dr in dt.Rows) {
				dLast = d;
				d = NpConverter.StringToDouble(dr["SYVYYS"].ToString());
				try { weight = NpConverter.StringToDouble(dr["KUORMA"].ToString(), true); }
				catch { weight = 0; }
				try { halfTurns = NpConverter.StringToDouble(dr["PUOLIK"].ToString(), true); }
				catch { halfTurns = 0; }
				DrawWeightDrillingLines(firstRow, ref xLast, d, dLast, weight, halfTurns, ncplBase);
				firstRow = false;
			}
			AddComponent(ncplBase);
			// A dashed line returns from the last curve position to the right wall at the final
			// depth.
			AddComponent(new GeoImageLine(xLast, y, z - d, x + boreRadius, y, z - d, layerBoreHole, p.dashedLineType, Gt));
		}

		/// <summary>
		/// Adds line for next row in weight drilling data to the drillhole 
		/// </summary>
		/// <param name="firstRow">If it's first row the method adapts to get the line drawn.</param>
		/// <param name="xLast">Last weight Y-value for previous row</param>
		/// <param name="d">The depth for this row in the data</param>
		/// <param name="dLast">The depth for the row preceeding this row.</param>
		/// <param name="weight">The weight for this row in the data.</param>
		/// <param name="halfTurns">The half turn amount.</param>
		/// <param name="ncpl">NonComtinuous polyline object where the visible line is to be appended.</param>
		private void DrawWeightDrillingLines(bool firstRow, ref double xLast, double d, double dLast, double weight, double halfTurns, NonContinuousPolyLine ncpl) {
			// Rows with half turns, or with KUORMA -1, are drawn right of the hole. Load-only rows
			// are drawn to the left.
			if (halfTurns > 0 || NpConverter.Eq(weight, -1)) {
				bool isBeingHit = false;
				double wightX = 9999, xThis;
				// The offset is half turns per 0.2 m, e.g. 30 half turns over 0.2 m give
				// 30/(5·0.2) = 30 units. A zero-length interval gives 9999, which always counts as
				// over scale.
				if (d - dLast != 0)
				wightX = halfTurns / (5.0 * (d - dLast));
				xThis = x + boreRadius + wightX;
				// The extra 0.00001 puts the point just past xMaxValue + boreRadius.
				// DrawWeightDrillingLinesAdd then skips the vertical line and may write the value
				// as text.
				if (wightX + x > xMaxValue)
					xThis = boreRadius + xMaxValue + 0.00001;
				if (NpConverter.Eq(weight, -1)) {
					xThis = boreRadius + xMaxValue + 0.00001;
					isBeingHit = true;
				}
				// KUORMA -6 only resets the previous position to the right wall, and the row draws
				// nothing.
				if (NpConverter.Eq(weight, -6)) {
					xLast = x + boreRadius;
					return;
				}
				if (firstRow) {
					xLast = x + boreRadius;
					firstRow = false;
				}
				DrawWeightDrillingLinesAdd(xLast, xThis, d, dLast, isBeingHit, wightX, ncpl);
				xLast = xThis;
			} else {
				if (firstRow) {
					xLast = x - boreRadius;
					firstRow = false;
				}
				// The load is drawn at a fifth of its value to the left, e.g. 50 gives 10 units.
				// It is never drawn inside the left wall.
				double xThis = x - boreRadius - weight / 5;
				if (xThis > x - boreRadius) xThis = x - boreRadius;
				DrawWeightDrillingLinesAdd(xLast, xThis, d, dLast, false, 0, ncpl);
				xLast = xThis;
			}
		}

        private void DrawWeightDrillingLinesAdd(double xLast, double xThis, double d, double dLast, bool isBeingHit, double halfTurnsPerUnit, NonContinuousPolyLine ncpl) {
            // A horizontal step that crosses the hole is split into two pieces, so it does not
            // pass through the hole between the walls.
            if ((xLast > x && xThis > x) || (xLast < x && xThis < x)) {
                ncpl.Append(new Line(xLast, y, z - dLast, xThis, y, z - dLast));
            }
            else if (xLast < xThis) {
                ncpl.Append(new Line(xLast, y, z - dLast, x - boreRadius, y, z - dLast));
                ncpl.Append(new Line(x + boreRadius, y, z - dLast, xThis, y, z - dLast));
            }
            else {
                ncpl.Append(new Line(xLast, y, z - dLast, x + boreRadius, y, z - dLast));
                ncpl.Append(new Line(x - boreRadius, y, z - dLast, xThis, y, z - dLast));
            }

            // A vertical line is drawn only inside the graph band widened by the radius. Outside
            // it, a hit row gets the "L" text instead.
            if (xThis <= xMaxValue + boreRadius && xThis >= xMinValue - boreRadius) {
                ncpl.Append(new Line(xThis, y, z - dLast, xThis, y, z - d));
            }
            else {
                if (isBeingHit)
                    AddComponent(new GeoImageText(xThis, y, z - dLast, isBeingHitString, layerMetering, JustifyType.WorldCenterLeft, fontSizeRuler, defaultGt));
            }
            // An over-scale value is written as a whole number, capped at 9999, and only when
            // ScaleOverNotation is on. Convert.ToInt32 rounds halves to even.
            if (halfTurnsPerUnit + x > xMaxValue && !isBeingHit) {
                int scaleOver;
                if (halfTurnsPerUnit > 9999 || halfTurnsPerUnit < -9999)
                    scaleOver = 9999;
                else
                    scaleOver = Convert.ToInt32(halfTurnsPerUnit);
                if (p.npsods.Diagram[0].ScaleOverNotation)
                    AddComponent(new GeoImageText(xThis, y, z - dLast, scaleOver.ToString(nfi), layerMetering, JustifyType.WorldBottomLeft, fontSizeScaleOver, defaultGt));
            }
        }

        /// <summary>
        /// Draws a dynamic probing component into drill hole.
        /// </summary>
        /// <param name="dt">Data to be used in drawing the drill hole component.</param>
		private void DrawDynamicProbingBase(DataTable dt) {
			
			double d = startHole;
			double blows = 0;
			double dLast = d;
			double xLast = x;
			bool firstRow = true;

			// The dynamic probing curve is dashed.
			NonContinuousPolyLine ncplBase = new NonContinuousPolyLine(layerMetering, p.dashedLineType, defaultGt);

			foreach (DataRow dr in dt.Rows) {
				dLast = d;
				d = NpConverter.StringToDouble(dr["SYVYYS"].ToString());
				try {blows = NpConverter.StringToDouble(dr["LYONTI"].ToString(), true);}
				catch {blows = 0;}
				DrawDynamicProbingLines(firstRow, ref xLast, d, dLast, blows, ncplBase);
				firstRow = false;
			}
			// The curve ends with a tick to x + 3·boreRadius at the final depth, e.g. x + 12 for
			// radius 4. It is a single point when the curve already ends at that depth.
			if (ncplBase.GetLastPoint() != null) {
				if (NpConverter.Eq(ncplBase.GetLastPoint().Z, z - d))
					ncplBase.Append(new Point3d(x + 3 * boreRadius, y, z - d));
				else
					ncplBase.Append(new Line(ncplBase.GetLastPoint().X, y, z - d, x + 3 * boreRadius, y, z - d));
			}
			AddComponent(ncplBase);
		}

		/// <summary>
		/// Adds line for next row in dynamic probing data to the drillhole 
		/// </summary>
		/// <param name="firstRow">If it's first row the method adapts to get the line drawn.</param>
		/// <param name="xLast">Last weight Y-value for previous row</param>
		/// <param name="d">The depth for this row in the data</param>
		/// <param name="dLast">The depth for the row preceeding this row.</param>
		/// <param name="blows">The amount of lyonti</param>
		/// <param name="ncpl">NonComtinuous polyline object where the visible line is to be appended.</param>
		private void DrawDynamicProbingLines(bool firstRow, ref double xLast, double d, double dLast, double blows, NonContinuousPolyLine ncpl) {
			// The first row anchors the curve at the right wall at the first depth.
			if (firstRow) {
				ncpl.Append(new Point3d(x + boreRadius, y, z - d));
				xLast = x + boreRadius;
			}
			// Negative blows are skipped and keep the previous position. Equal depths are skipped
			// as well, which avoids a division by zero.
			if (blows > 0 || NpConverter.Eq(blows, 0)) {
				if (!NpConverter.Eq(d, dLast)) {
					// The value is blows per 0.2 m, e.g. 10 blows over 0.2 m give 10 units.
					double wightX = blows / (5.0 * (d - dLast));
					double xThis = x + boreRadius + wightX;
					if (wightX + x > xMaxValue)
						xThis = boreRadius + xMaxValue + 0.00001;
					DrawDynamicProbingLinesAdd(xLast, xThis, d, dLast, wightX, ncpl);
					xLast = xThis;
				}
			}
		}

        private void DrawDynamicProbingLinesAdd(double xLast, double xThis, double d, double dLast, double blowsPerUnit, NonContinuousPolyLine ncpl) {
            ncpl.Append(new Line(xLast, y, z - dLast, xThis, y, z - dLast));
            // No vertical line is drawn for zero blows, because the point sits on the wall.
            if (xThis <= xMaxValue + boreRadius && xThis > x + boreRadius) {
                ncpl.Append(new Line(xThis, y, z - dLast, xThis, y, z - d));
            }
            if (blowsPerUnit + x > xMaxValue) {
                int scaleOver;
                if (blowsPerUnit > 9999 || blowsPerUnit < -9999)
                    scaleOver = 9999;
                else
                    scaleOver = Convert.ToInt32(blowsPerUnit);

                if (p.npsods.Diagram[0].ScaleOverNotation)
                    AddComponent(new GeoImageText(xThis, y, z - dLast, scaleOver.ToString(nfi), layerMetering, JustifyType.WorldBottomLeft, fontSizeScaleOver, defaultGt));
            }
        }

        /// <summary>
        /// Draws a CPTU drilling component into drill hole.
        /// </summary>
        /// <param name="dt">Data to be used in drawing the drill hole component.</param>
		private void DrawCptuBase(DataTable dt) {

            double d = startHole, coneResistance = 0, sleeveFriction = 0, porePressure = 0, dLast = d;
            double[] xLast;
            GeoImagePolyLine[] polyLines;
			
			// Three curves are built: cone resistance and sleeve friction to the right, pore
			// pressure to the left.
			double[] arrDouble = new double[3];
			arrDouble[0] = x; arrDouble[1] = x; arrDouble[2] = x;
			xLast = arrDouble;

			GeoImagePolyLine[] arrGIPL = new GeoImagePolyLine[3];
			arrGIPL[0] = new GeoImagePolyLine(layerMetering, p.regularLineType, defaultGt);
			arrGIPL[1] = new GeoImagePolyLine(layerMetering, p.regularLineType, defaultGt);
			arrGIPL[2] = new GeoImagePolyLine(layerMetering, p.regularLineType, defaultGt);
			polyLines = arrGIPL;

			bool firstRow = true;

			foreach (DataRow dr in dt.Rows) {
				dLast = d;
				d = NpConverter.StringToDouble(dr["SYVYYS"].ToString());
				// A value that does not parse keeps the previous row's value.
				try {coneResistance = NpConverter.StringToDouble(dr["KARKIVASTUS"].ToString(), true);}
				catch {}
				try {sleeveFriction = NpConverter.StringToDouble(dr["VAIPPAVASTUS"].ToString(), true);}
				catch {}
				try {porePressure = NpConverter.StringToDouble(dr["HUOKOSP"].ToString(), true);}
				catch {}
				DrawCptuLines(firstRow, ref xLast, d, dLast, coneResistance, sleeveFriction, porePressure, polyLines);
				firstRow = false;
			}

			for (int counter = 0; counter < polyLines.Length; counter++) {
				AddComponent(polyLines[counter]);
			}
		}

		/// <summary>
		/// Adds line for next row in CPTU drilling data to the drillhole 
		/// </summary>
		/// <param name="firstRow">If it's first row the method adapts to get the line drawn.</param>
		/// <param name="xLast">Last conr, sleeve, porepressure X-values for previous row</param>
		/// <param name="d">The depth for this row in the data</param>
		/// <param name="dLast">The depth for the row preceeding this row.</param>
		/// <param name="coneResistance"></param>
		/// <param name="sleeveFriction"></param>
		/// <param name="porePressure"></param>
		/// <param name="polyLines">GeoImagePolyLines object where the visible lines are appended.</param>
		private void DrawCptuLines(bool firstRow, ref double[] xLast, double d, double dLast, double coneResistance, double sleeveFriction, double porePressure, GeoImagePolyLine[] polyLines) {
			double[] xThis;

			double[] arrDouble = new double[3];
			// The divisors fit the CPTU rulers, each 80 units wide. Cone 20/0.25, sleeve 200/2.5
			// and pore pressure 1000/12.5 all give 80.
			arrDouble[0] = x + boreRadius + coneResistance / 0.25;
			arrDouble[1] = x + boreRadius + sleeveFriction / 2.5;
			arrDouble[2] = x - boreRadius - porePressure / 12.5;
			xThis = arrDouble;

			// The first row sets the start point at the walls. Later points are joined straight
			// from depth to depth, not as steps.
			if (firstRow) {
				polyLines[0].Move(new Point3d(x + boreRadius, y, z - d));
				polyLines[1].Move(new Point3d(x + boreRadius, y, z - d));
				polyLines[2].Move(new Point3d(x - boreRadius, y, z - d));
				polyLines[0].Append(new Point3d(x + boreRadius, y, z - d));
				polyLines[1].Append(new Point3d(x + boreRadius, y, z - d));
				polyLines[2].Append(new Point3d(x - boreRadius, y, z - d));
				dLast = d;
			}
			DrawCptuLinesAdd(xLast, xThis, d, dLast, coneResistance, sleeveFriction, porePressure, polyLines);
			xLast = xThis;
		}

        private void DrawCptuLinesAdd(double[] xLast, double[] xThis, double d, double dLast, double coneResistance, double sleeveFriction, double porePressure, GeoImagePolyLine[] polyLines) {
            
            // Points that would fall inside the hole are dropped, so negative values leave gaps in
            // the curve.
            if (xThis[0] > x + boreRadius || NpConverter.Eq(xThis[0],x + boreRadius))
                polyLines[0].Append(new Point3d(xThis[0], y, z - d));
            if (xThis[1] > x + boreRadius || NpConverter.Eq(xThis[1],x + boreRadius))
                polyLines[1].Append(new Point3d(xThis[1], y, z - d));
            if (xThis[2] < x - boreRadius || NpConverter.Eq(xThis[2],x - boreRadius))
                polyLines[2].Append(new Point3d(xThis[2], y, z - d));
        }

        /// <summary>
        /// Draws a SD penetration component into drill hole.
        /// </summary>
        /// <param name="dt">Data to be used in drawing the drill hole component.</param>
		private void DrawSdPenetrationBase(DataTable dt) {

			// A value that does not parse becomes -1, so that row is skipped and its curve returns
			// to the wall.
			double d = startHole, torque = 0, dLast = d, blowsOrConeResistance = 0;
			string phase;

			double[] xLast;
			NonContinuousPolyLine[] polyLines;

			double[] arrDouble = new double[2];
			arrDouble[0] = x + boreRadius; arrDouble[1] = x - boreRadius;
			xLast = arrDouble;
			NonContinuousPolyLine[] arrNCPL = new NonContinuousPolyLine[2];
			arrNCPL[0] = new NonContinuousPolyLine(layerMetering, p.regularLineType, defaultGt);
			arrNCPL[1] = new NonContinuousPolyLine(layerMetering, p.regularLineType, defaultGt);
			polyLines = arrNCPL;

			bool firstRow = true;

			foreach (DataRow dr in dt.Rows) {
				dLast = d;
				d = NpConverter.StringToDouble(dr["SYVYYS"].ToString());
				phase = dr["KTAPA"].ToString();
				try { blowsOrConeResistance = NpConverter.StringToDouble(dr["PURISTUSVOIMA"].ToString(), true);}
				catch {blowsOrConeResistance = -1; }
				try { torque = NpConverter.StringToDouble(dr["VAANTOMOMENTTI"].ToString(), true);}
				catch { torque = -1; }

				DrawSdPenetrationLines(firstRow, ref xLast, d, dLast, phase, blowsOrConeResistance, torque, polyLines);
				firstRow = false;
			}
			// Both curves return to their walls at the final depth.
			polyLines[0].Append(new Line(xLast[0], y, z - d, x + boreRadius, y, z - d));
			polyLines[1].Append(new Line(xLast[1], y, z - d, x - boreRadius, y, z - d));
			AddComponent(polyLines);
		}

		/// <summary>
		/// Adds line for next row in SD penetration data to the drillhole 
		/// </summary>
		/// <param name="firstRow">If it's first row the method adapts to get the line drawn.</param>
		/// <param name="xLast">Last conr, sleeve, porepressure X-values for previous row</param>
		/// <param name="d">The depth for this row in the data</param>
		/// <param name="dLast">The depth for the row preceeding this row.</param>
		/// <param name="phaseType">Indicates the phase type of this row's data</param>
		/// <param name="blowsOrConeResistance">Either the blow amount or cone resistance, based on the phase type.</param>
		/// <param name="torque"></param>
		/// <param name="ncpl">NonComtinuous polyline object where the visible lines are to be appended.</param>
		private void DrawSdPenetrationLines(bool firstRow, ref double[] xLast, double d, double dLast, string phaseType, double blowsOrConeResistance, double torque, NonContinuousPolyLine[] ncpl) {

			double[] xThis;
			double[] arrDouble = new double[2];
			xThis = arrDouble;


			// Phase "P" scales PURISTUSVOIMA by 5, so 20 gives 100 units. Phase "H" uses the raw
			// blow count, so 100 gives 100 units. Torque is divided by 5 to the left, so 200 gives
			// 40 units, matching the 0–200 ruler.
			if (phaseType == "P")
			{
				double[] arrDouble2 = new double[2];
				arrDouble2[0] = x + boreRadius + blowsOrConeResistance * 5;
				arrDouble2[1] = x - boreRadius - torque / 5;
			
				xThis = arrDouble2;
			}
			else if (phaseType == "H")
			{

				double[] arrDouble2 = new double[2];
				arrDouble2[0] = x + boreRadius + blowsOrConeResistance;
				arrDouble2[1] = x - boreRadius - torque / 5;
			
				xThis = arrDouble2;
			}

			// Values past the band are pinned just beyond the limit, so the over-scale text is
			// written. The left limit mirrors the right one about x, at x - 100 - boreRadius.
			if (xThis[0] > xMaxValue + boreRadius)
				xThis[0] = boreRadius + xMaxValue + 0.00001;
			if (xThis[1] < 2 * x - xMaxValue - boreRadius)
				xThis[1] = 2 * x - xMaxValue - boreRadius - 0.00001;

			if (blowsOrConeResistance > 0 || NpConverter.Eq(blowsOrConeResistance, 0)) {
				if (phaseType == "P")
					DrawSdPenetrationLinesAddP(xLast, xThis, d, dLast, blowsOrConeResistance, torque, ncpl[0]);
				else if (phaseType == "H")
					DrawSdPenetrationLinesAddH(xLast, xThis, d, dLast, blowsOrConeResistance, torque, ncpl[0]);
			} else
				xThis[0] = x + boreRadius;

			if (torque > 0 || NpConverter.Eq(torque, 0)) {
				if (xThis[1] < x - boreRadius || NpConverter.Eq(xThis[1], x - boreRadius)) {
					ncpl[1].Append(new Line(xLast[1], y, z - dLast, xThis[1], y, z - dLast));
					if (xThis[1] >= 2 * x - xMaxValue - boreRadius) {
						ncpl[1].Append(new Line(xThis[1], y, z - dLast, xThis[1], y, z - d));
					}
					if (xThis[1] < 2 * x - xMaxValue - boreRadius && p.npsods.Diagram[0].ScaleOverNotation) {
						AddComponent(new GeoImageText(xThis[1], y, z - dLast, torque.ToString("F0", nfi), layerMetering, JustifyType.WorldBottomRight, fontSizeScaleOver, defaultGt));
					}
				}
			} else
				xThis[1] = x - boreRadius;
			xLast = xThis;
		}

        
        /// <summary>
        /// In phase "P", points are joined straight from the previous depth to this one.
        /// </summary>
        private void DrawSdPenetrationLinesAddP(double[] xLast, double[] xThis, double d, double dLast, double coneResistance, double torque, NonContinuousPolyLine ncpl) {
            if (xThis[0] > x + boreRadius || NpConverter.Eq(xThis[0], x + boreRadius)) {
                ncpl.Append(new Line(xLast[0], y, z - dLast, xThis[0], y, z - d));
                if (xThis[0] > xMaxValue + boreRadius && p.npsods.Diagram[0].ScaleOverNotation)
                    AddComponent(new GeoImageText(xThis[0], y, z - dLast, coneResistance.ToString("F0", nfi), layerMetering, JustifyType.WorldBottomLeft, fontSizeScaleOver, defaultGt));
            }
        }

        /// <summary>
        /// In phase "H", each row is a box: out from the wall at the upper depth, down to the lower
        /// depth, and back to the wall.
        /// </summary>
        private void DrawSdPenetrationLinesAddH(double[] xLast, double[] xThis, double d, double dLast, double blows, double torque, NonContinuousPolyLine ncpl) {
            if (xThis[0] > x + boreRadius || NpConverter.Eq(xThis[0], x + boreRadius)) {
                if (ncpl.GetLastPoint() != null && ncpl.GetLastPoint().X > xThis[0])
                    ncpl.Append(new Point3d(x + boreRadius, y, z - dLast));
                ncpl.Append(new Line(x + boreRadius, y, z - dLast, xThis[0], y, z - dLast));
                if (xThis[0] <= xMaxValue + boreRadius)
                    ncpl.Append(new Line(xThis[0], y, z - dLast, xThis[0], y, z - d));
                ncpl.Append(new Line(xThis[0], y, z - d, x + boreRadius, y, z - d));
                if (xThis[0] > xMaxValue + boreRadius && p.npsods.Diagram[0].ScaleOverNotation)
                    AddComponent(new GeoImageText(xThis[0], y, z - dLast, blows.ToString("F0", nfi), layerMetering, JustifyType.WorldBottomLeft, fontSizeScaleOver, defaultGt));
            }
        }

		/// <summary>
		/// For core drilling until rock surface.
		/// </summary>
		/// <param name="depth"></param>
		/// <param name="rockSurface"></param>
		/// <param name="boreRadiusUntilRockSurface"></param>
		private void AddDrillHoleBaseCoreDrilling(double depth, double rockSurface, double boreRadiusUntilRockSurface) {

            AddDrillHoleBaseUntilRockSurfaceCommon(rockSurface, boreRadiusUntilRockSurface);

			// Below the rock the walls use boreRadius (4, or 0 at zero width), and the bottom tick
			// reaches 6 units past them.
			AddComponent(new GeoImageLine(x + boreRadius, y, z - rockSurface, x + boreRadius, y, z - depth, layerBoreHole, p.regularLineType, Gt));
			AddComponent(new GeoImageLine(x - boreRadius, y, z - rockSurface, x - boreRadius, y, z - depth, layerBoreHole, p.regularLineType, Gt));
			AddComponent(new GeoImageLine(x - boreRadius - baseHoleCoreDrillingMidLength, y, z - depth, x + boreRadius + baseHoleCoreDrillingMidLength, y, z - depth, layerBoreHole, p.regularLineType, Gt));
		}
		

        /// <summary>
        /// Adds inclined direction markings from core drill set.
        /// </summary>
        /// <param name="HeightScale"></param>
		public void AddCoreDrillingDirectionTexts(double HeightScale) {
			// The factor is 1/(2·HeightScale), e.g. HeightScale 0.1 gives 5, which puts the two
			// texts 15 and 10 units above z. Line diagrams use the rotated Gt; other diagram types
			// keep the texts upright.
			double heightScaleFactor = 1 / HeightScale / 2;
			GeoImageTranslator translator = defaultGt;
			if (p.DiagramType == SoundingsDiagramType.Line) translator = Gt;
			if (DrillingType == DrillingTypes.CoreDrilling) {
				AddComponent(new GeoImageText(x + 2 * boreRadius, y, z + heightScaleFactor * 3, "SUUNTA: " + p.MapDirection.ToString("F0", nfi) + "g", layerMetering, JustifyType.WorldBottomLeft, translator));
				AddComponent(new GeoImageText(x + 2 * boreRadius, y, z + heightScaleFactor * 2, "KAADE: " + p.DrillingDirection.ToString("F0", nfi) + "g", layerMetering, JustifyType.WorldBottomLeft, translator));
			}
		}

        /// <summary>
        /// Draws a core drilling component into drill hole.
        /// </summary>
        /// <param name="dt">Data to be used in drawing the drill hole component.</param>
		private void DrawCoreDrillingBase(DataTable dt) {

			double d = startHole, lugeonTest = 0, fractureFrequency = 0, rqd = 0;

			AttributeContinuityObject schistosities = new AttributeContinuityObject(new AttributeContinuityObject.AttributeContinuityDelegate(AddSchistosityLine));
			AttributeContinuityObject brokennesses = new AttributeContinuityObject(new AttributeContinuityObject.AttributeContinuityDelegate(AddBrokennessLine));

			double dLast = d;
			double[] xLast;
			bool firstRow = true;
			GeoImagePolyLine[] polyLines;

			double[] arrDouble = new double[3];
			arrDouble[0] = x; arrDouble[1] = x; arrDouble[2] = x;
			xLast = arrDouble;

			GeoImagePolyLine[] arrGIPL = new GeoImagePolyLine[3];
			arrGIPL[0] = new GeoImagePolyLine(layerMetering, p.regularLineType, Gt);
			arrGIPL[1] = new GeoImagePolyLine(layerMetering, p.dashedLineType, Gt);
			arrGIPL[2] = new GeoImagePolyLine(layerMetering, p.regularLineType, Gt);
			polyLines = arrGIPL;

			foreach (DataRow dr in dt.Rows) {
				dLast = d;
				d = NpConverter.StringToDouble(dr["SYVYYS"].ToString());
				try { lugeonTest = NpConverter.StringToDouble(dr["VESIMEN"].ToString(), true);}
				catch { lugeonTest = 0; }
				try { fractureFrequency = NpConverter.StringToDouble(dr["RAKOL"].ToString(), true);}
				catch { fractureFrequency = 0; }
				try { rqd = NpConverter.StringToDouble(dr["RQD"].ToString(), true);}
				catch { rqd = 0; }
				
				// A missing LIUSK or RIKKO column counts as "0", which AddSchistosityLine and
				// AddBrokennessLine ignore.
				try { schistosities.Evaluate(d, dr["LIUSK"].ToString()); }
				catch { schistosities.Evaluate(d, "0"); }

				try { brokennesses.Evaluate(d, dr["RIKKO"].ToString()); }
				catch { brokennesses.Evaluate(d, "0"); }

				DrawCoreDrillingLines(firstRow, ref xLast, d, dLast, lugeonTest, fractureFrequency, rqd, polyLines);
				firstRow = false;
			}
			// These extra Evaluate calls after the loop pass a value no row carries.
			schistosities.Evaluate(d, "fire_last_schistosity_insert");
			brokennesses.Evaluate(d, "fire_last_brokenness_insert");
			// The three curves are closed back to their walls at the final depth.
			polyLines[0].Append(new Point3d(x + boreRadius, y, z - d));
			polyLines[1].Append(new Point3d(x + boreRadius, y, z - d));
			polyLines[2].Append(new Point3d(x - boreRadius, y, z - d));

			// Only the lugeon and fracture curves get graph labels; RQD has none.
			DrawGraphLabels(polyLines[0], GetAllowedAreaRight(0), coreDrillingLugeonTestGraphLabel, true, Gt);
			DrawGraphLabels(polyLines[1], GetAllowedAreaRight(0), coreDrillingFractureFrequencyGraphLabel, true, Gt);

			foreach (GeoImagePolyLine polyLine in polyLines)
				AddComponent(polyLine);
		}


        /// <summary>
        /// Helper method.
        /// </summary>
		private void DrawCoreDrillingLines(bool firstRow, ref double[] xLast, double d, double dLast, double lugeonTest, double fractureFrequency, double rqd, GeoImagePolyLine[] polyLines) {

			double[] xThis,  basePos;

			double[] arrDouble = new double[3];
			// The divisors fit the rulers: lugeon 30/0.5 and fracture 15/0.25 both give 60 units,
			// and RQD 100/1 gives 100 units to the left.
			arrDouble[0] = x + boreRadius + lugeonTest / 0.5; arrDouble[1] = x + boreRadius + fractureFrequency / 0.25; arrDouble[2] = x - boreRadius - rqd / 1;
			xThis = arrDouble;
			double[] arrDouble2 = new double[3];
			arrDouble2[0] = x + boreRadius + 60; arrDouble2[1] = x + boreRadius + 60; arrDouble2[2] = x - boreRadius - rqd / 1;
			basePos = arrDouble2;

			// Values above the ruler maximum are drawn just past x + boreRadius + 60, with the
			// value written beside them.
			if (lugeonTest > 30) xThis[0] = basePos[0] + 0.00001;
			if (fractureFrequency > 15) xThis[1] = basePos[1] + 0.00001;
			if (rqd > 100) xThis[2] = basePos[2] - 0.00001;

			if (firstRow) {
				polyLines[0].Move(new Point3d(x + boreRadius, y, z - d));
				polyLines[1].Move(new Point3d(x + boreRadius, y, z - d));
				polyLines[2].Move(new Point3d(x - boreRadius, y, z - d));
				polyLines[0].Append(new Point3d(x + boreRadius, y, z - d));
				polyLines[1].Append(new Point3d(x + boreRadius, y, z - d));
				polyLines[2].Append(new Point3d(x - boreRadius, y, z - d));
			}
			// Each row adds a vertical step from the previous depth to this one. A negative value
			// is skipped, and the next row restarts from the wall.
			if (lugeonTest > 0 || NpConverter.Eq(lugeonTest, 0)) {
				if(!firstRow)
					polyLines[0].Append(new Point3d(xThis[0], y, z - dLast));
				polyLines[0].Append(new Point3d(xThis[0], y, z - d));
				if (lugeonTest > 30 && p.npsods.Diagram[0].ScaleOverNotation)
					AddComponent(new GeoImageText(basePos[0], y, z - dLast, lugeonTest.ToString("F0", nfi), layerMetering, JustifyType.WorldBottomLeft, fontSizeScaleOver, Gt));
			} else
				xThis[0] = x + boreRadius;

			if (fractureFrequency > 0 || NpConverter.Eq(fractureFrequency, 0)) {
				if (!firstRow)
					polyLines[1].Append(new Point3d(xThis[1], y, z - dLast));
				polyLines[1].Append(new Point3d(xThis[1], y, z - d));
				if (fractureFrequency > 15 && p.npsods.Diagram[0].ScaleOverNotation)
					AddComponent(new GeoImageText(basePos[1], y, z - dLast, fractureFrequency.ToString("F0", nfi), layerMetering, JustifyType.WorldBottomLeft, fontSizeScaleOver, Gt));
			} else
				xThis[1] = x + boreRadius;

			if (rqd > 0 || NpConverter.Eq(rqd, 0)) {
				if (!firstRow)
					polyLines[2].Append(new Point3d(xThis[2], y, z - dLast));
				polyLines[2].Append(new Point3d(xThis[2], y, z - d));
				if (rqd > 100 && p.npsods.Diagram[0].ScaleOverNotation)
					AddComponent(new GeoImageText(basePos[2], y, z - dLast, rqd.ToString("F0", nfi), layerMetering, JustifyType.WorldBottomLeft, fontSizeScaleOver, Gt));
			} else
				xThis[2] = x - boreRadius;

			xLast = xThis;
		}


		/// <summary>
		/// Adds schistosity lines to drill hole using core drill data.
		/// </summary>
		/// <param name="begin">Data for soil that has begun.</param>
		/// <param name="end">Data for soil that has ended.</param>
		/// <param name="schistosity">The schistosity value.</param>
		public void AddSchistosityLine(double begin, double end, string schistosity) {
			// The text is centred in the interval, e.g. 3 to 5 puts it at depth 4. Empty texts and
			// "0" are skipped.
			if (schistosity != "" && schistosity != "0") {
				AddComponent(new GeoImageText(x, y, z - (end + begin) / 2, schistosity, layerMetering, JustifyType.WorldCenterLeft, Gt));
			}
		}

        /// <summary>
        /// Adds brokenness lines to drill hole using core drill data.
        /// </summary>
        /// <param name="begin">Data for soil that has begun.</param>
        /// <param name="end">Data for soil that has ended.</param>
        /// <param name="brokenness">The brokenness value.</param>
		public void AddBrokennessLine(double begin, double end, string brokenness) {
            if (brokenness != "" && brokenness != "0") {
                // The text and the 21-unit leader mark the interval end. The hole between begin
                // and end is filled, except when the interval has zero height or the hole has zero
                // width.
                AddComponent(new GeoImageText(x - baseHoleBottomLength, y, z - end, brokenness, layerMetering, JustifyType.WorldBottomRight, Gt));
                AddComponent(new GeoImageLine(x - boreRadius, y, z - end, x - coreDrillingBrokennessTextLineLength, y, z - end, layerMetering, p.regularLineType, Gt));

                GeoImagePolyLine fractureQuality = new GeoImagePolyLine(layerMetering, p.regularLineType, Gt);
                fractureQuality.Move(new Point3d(x - boreRadius, y, z - begin));
                fractureQuality.Append(new Point3d(x - boreRadius, y, z - begin));
                fractureQuality.Append(new Point3d(x + boreRadius, y, z - begin));
                fractureQuality.Append(new Point3d(x + boreRadius, y, z - end));
                fractureQuality.Append(new Point3d(x - boreRadius, y, z - end));
                fractureQuality.Append(new Point3d(x - boreRadius, y, z - begin));
                fractureQuality.MakeClosed();
                if (!NpConverter.Eq(begin, end) && !NpConverter.Eq(boreRadius, 0))
                    fractureQuality.FillModeType = FillModeType.GARNOTRO_FILLMODE_SOLID;

                AddComponent(fractureQuality);
            }
		}


        /// <summary>
        /// Adds casings drilling base details to the diagram
        /// </summary>
        /// <param name="depth">Total depth of the drilling</param>
        /// <param name="rockSurface">How high or low the rock surface is for this drilling.</param>
        /// <param name="boreRadiusUntilRockSurface">Radius of the hole until the rock surface.</param>
		private void AddDrillHoleBasePercussionOrCasingDrilling(double depth, double rockSurface, double boreRadiusUntilRockSurface) {

            AddDrillHoleBaseUntilRockSurfaceCommon(rockSurface, boreRadiusUntilRockSurface);

			// Below the rock the hole is a single centre line. The bottom tick uses the radius
			// still set by AddDrillHoleBase, which is 6 or 2.
			AddComponent(new GeoImageLine(x, y, z - rockSurface, x, y, z -depth, layerBoreHole, p.regularLineType, Gt));
			AddComponent(new GeoImageLine(x - boreRadius, y, z - depth, x + boreRadius, y, z - depth, layerBoreHole, p.regularLineType, Gt));
		}

        /// <summary>
        /// Draws a casings drilling component into drill hole.
        /// </summary>
        /// <param name="dt">Data to be used in drawing the drill hole component.</param>
        /// <param name="rockSurface">How high or low the rock surface is in this drilling.</param>
        /// <param name="boreRadiusUntilRockSurface">Radius of the hole until the rock surface.</param>
		private void DrawPercussionOrCasingDrillingBase(DataTable dt, double rockSurface, double boreRadiusUntilRockSurface) {
            double d = startHole, time = 0, dLast = d, xLast = x, currentBoreRadius;

			NonContinuousPolyLine ncplBase = new NonContinuousPolyLine(layerMetering, p.regularLineType, Gt);

            bool firstRow = true;

            // Above the rock the graph keeps clear of the widened part of the hole. Once a row
            // lies below the rock, it uses boreRadius, which is 0 at this point.
            currentBoreRadius = boreRadiusUntilRockSurface;

			foreach (DataRow dr in dt.Rows) {
				dLast = d;
                d = NpConverter.StringToDouble(dr["SYVYYS"].ToString());
                
				if (d > rockSurface) {
					//we have passed rock surface, so we use boreRadius instead of boreRadiusUntilRockSurface for base width.
                    currentBoreRadius = boreRadius;
				}

				// A time that does not parse becomes -1, so the row is skipped and the position
				// returns to the wall.
				try { time = NpConverter.StringToDouble(dr["AIKA"].ToString(), true);}
				catch { time = -1;}
                
                DrawPercussionOrCasingDrillingLines(firstRow, ref xLast, d, dLast, time, currentBoreRadius, ncplBase);
				firstRow = false;
			}
			// The curve closes back to the left wall at the final depth.
			ncplBase.Append(new Line(xLast, y, z - d, x - boreRadius, y, z - d));
			AddComponent(ncplBase);
		}

		/// <summary>
		/// Adds line for next row in casings drilling data to the drillhole 
		/// </summary>
		/// <param name="firstRow">If it's first row the method adapts to get the line drawn.</param>
		/// <param name="xLast">Last time X-value for previous row</param>
		/// <param name="d">The depth for this row in the data</param>
		/// <param name="dLast">The depth for the row preceeding this row.</param>
		/// <param name="time">The amount of time for drilling.</param>
		/// <param name="currentBoreRadius"></param>
		/// <param name="ncpl">NonComtinuous polyline object where the visible line is to be appended.</param>
		private void DrawPercussionOrCasingDrillingLines(bool firstRow, ref double xLast, double d, double dLast, double time, double currentBoreRadius, NonContinuousPolyLine ncpl) {
			
			double xThis = x - boreRadius;
			
			// Time per metre is drawn at a sixth of its value to the left, e.g. 480 s/m gives 80
			// units, which is the full ruler. A zero-length interval still divides here, but the
			// result is not used.
			double timeX = time / (d - dLast);
			double gridX = x - boreRadius - 80; 

			if (d - dLast > 0) {
				// Anything above 480 is pinned just past x - boreRadius - 80, and the value is
				// written as text.
				if(timeX > 480) //8 min is a full line length.
					xThis = gridX - 0.00001;
				else
					xThis = x - boreRadius - timeX / 6;
			}


			// A point that falls inside the widened hole moves to its edge, e.g. x - 3 becomes x -
			// 6 for radius 6.
			if (xThis < x - boreRadius && xThis > x - currentBoreRadius)
				xThis = x - currentBoreRadius;
			if (time > 0 || NpConverter.Eq(time, 0)) {
				if (xThis < x - currentBoreRadius || xLast < x - currentBoreRadius || 
                    ((NpConverter.Eq(xThis, x - currentBoreRadius) && !NpConverter.Eq(currentBoreRadius, 0)) ||
                        (NpConverter.Eq(xLast, x - currentBoreRadius) && !NpConverter.Eq(currentBoreRadius, 0)))) {
					double boreDiameterThis = xThis;
					double boreDiameterLast = xLast;
					//Don't have lines get on top of rock surface.
					if (boreDiameterThis > x - currentBoreRadius)
						boreDiameterThis = x - currentBoreRadius;
					if (boreDiameterLast > x - currentBoreRadius)
						boreDiameterLast = x - currentBoreRadius;

                    ncpl.Append(new Line(boreDiameterLast, y, z - dLast, boreDiameterThis, y, z - dLast));
					if (xThis < x - currentBoreRadius || NpConverter.Eq(xThis, x - currentBoreRadius)) {
						if (xThis >= gridX)
							ncpl.Append(new Line(xThis, y, z - dLast, xThis, y, z - d));
						else {
							if (p.npsods.Diagram[0].ScaleOverNotation)
								AddComponent(new GeoImageText(xThis, y, z - dLast, timeX.ToString("F0", nfi), layerMetering, JustifyType.WorldBottomRight, fontSizeScaleOver, defaultGt));
						}
					}
				}
			} else
				xThis = x - boreRadius;

			xLast = xThis;
		}
		

        /// <summary>
        /// Draws a vane drilling component into drill hole.
        /// sample hole columns
        /// </summary>
        /// <param name="dt">Data to be used in drawing the drill hole component.</param>
		public void DrawVaneBase(DataTable dt) {
			double sample = 2, residual = 2;
			// Vane uses the general sample drawer with two right-side curves, both 20 units from
			// the hole and scaled by 2, so 50 kN/m² gives 100 units. The empty left field names
			// give factor 0, so no left areas are drawn.
			DrawSampleBase(dt, 
                "LEIKKLUJ",
                "LEIKKLUJH",
                "", 
                "", 
                sample, 
                residual,
                0, 
                0, 
                "Sv", 
                "Svr", 
                "", 
                "", 
                vaneDistance, 
                vaneDistance, 
                true, 
                false);
		}



		/// <summary>
		/// Universal samples drawing method. Other sample drawing methods are in fact this one with different parameters.
		/// </summary>
		/// <param name="dt">Data to be drawn.</param>
		/// <param name="fieldMainRight"></param>
		/// <param name="fieldSecondaryRight"></param>
		/// <param name="fieldMainLeft"></param>
		/// <param name="fieldSecondaryLeft"></param>
		/// <param name="xValueFactorMainRight"></param>
		/// <param name="xValueFactorSecondaryRight"></param>
		/// <param name="xValueFactorMainLeft"></param>
		/// <param name="xValueFactorSecondaryLeft"></param>
		/// <param name="labelMainRight"></param>
		/// <param name="labelSecondaryRight"></param>
		/// <param name="labelMainLeft"></param>
		/// <param name="labelSecondaryLeft"></param>
		/// <param name="rightDistance"></param>
		/// <param name="leftDistance"></param>
        /// <param name="clipLargeValues"></param>
        /// <param name="drawSoilTypes"></param>
		public void DrawSampleBase(DataTable dt, 
            string fieldMainRight,
            string fieldSecondaryRight,
            string fieldMainLeft,
            string fieldSecondaryLeft,
            double xValueFactorMainRight,
            double xValueFactorSecondaryRight,
            double xValueFactorMainLeft,
            double xValueFactorSecondaryLeft,
            string labelMainRight,
            string labelSecondaryRight,
            string labelMainLeft,
            string labelSecondaryLeft,
            double rightDistance,
            double leftDistance,
            bool clipLargeValues,
            bool drawSoilTypes) {

			double rd = rightDistance, ld = leftDistance;
			double d = startHole, d2, value = 0, valueSecondaryRight = 0, dLast = d, valueLeft = -1, valueSecondaryLeft = -1;
			bool nextIsBrokenLine = false;
			string soilType = "";
			// A NAYTENR that does not parse gives the previous number plus one.
			int nayteNr = 0;
			GeoImagePolyLine rightArea1 = null, rightArea2 = null, leftArea1 = null, leftArea2 = null;
			NonContinuousPolyLine nonContRightArea1Lines = new NonContinuousPolyLine(
																layerMetering,
																p.regularLineType,
																defaultGt);
			NonContinuousPolyLine nonContRightArea2Lines = new NonContinuousPolyLine(
																layerMetering,
																p.dashedLineType,
																defaultGt);
			NonContinuousPolyLine nonContLeftArea1Lines = new NonContinuousPolyLine(
																layerMetering,
																p.regularLineType,
																defaultGt);
			NonContinuousPolyLine nonContLeftArea2Lines = new NonContinuousPolyLine(
																layerMetering,
																p.dashedLineType,
																defaultGt);

			// An area is created only for a non-zero factor. These polylines are never added
			// themselves; their visible edges come from the NonContinuousPolyLines, and they also
			// place the graph labels.
			if(!NpConverter.Eq(xValueFactorMainRight, 0)) {
				rightArea1 = new GeoImagePolyLine("NotDrawn", p.regularLineType, defaultGt);
			}
			if(!NpConverter.Eq(xValueFactorSecondaryRight, 0)) {
				rightArea2 = new GeoImagePolyLine("NotDrawn", p.dashedLineType, defaultGt);
			}
			if(!NpConverter.Eq(xValueFactorMainLeft, 0)) {
				leftArea1 = new GeoImagePolyLine("NotDrawn", p.regularLineType, defaultGt);
			}
			if(!NpConverter.Eq(xValueFactorSecondaryLeft, 0)) {
				leftArea2 = new GeoImagePolyLine("NotDrawn", p.dashedLineType, defaultGt);
			}

			double[] xLast, xLeftLast;
			bool firstRow = true;
			xLast = new double[2] { x, x };
			xLeftLast = new double[2] { x, x };

			
			//First, create two special areas and create right areas upper base outlines.
			if(rightArea1 != null)
				rightArea1.Append(new Point3d(x + boreRadius + rd, y, z - depth));
			if(rightArea2 != null)
				rightArea2.Append(new Point3d(x + boreRadius + rd, y, z - depth));
			//Note the same for left side but from depth level.
			if(leftArea1 != null)
				leftArea1.Append(new Point3d(x - boreRadius - ld, y, z - depth));
			if(leftArea2 != null)
				leftArea2.Append(new Point3d(x - boreRadius - ld, y, z - depth));


			foreach (DataRow dr in dt.Rows) {
				dLast = d;
				d = NpConverter.StringToDouble(dr["SYVYYS"].ToString());
				d2 = d;
				// SYVYYS2 is used only when it lies below SYVYYS, and then only as the lower end
				// of the soil type marking.
				try {
					if(dr["SYVYYS2"].ToString() != "" && NpConverter.StringToDouble(dr["SYVYYS2"].ToString(), true) > d)
						d2 = NpConverter.StringToDouble(dr["SYVYYS2"].ToString(), true);
				}
				catch {}
				// Setting dLast to d makes the first interval zero length. leftArea1 gets no start
				// point here; its start is added on the first row whose left value parses.
				if (firstRow) {
					//At ground level the areas start with same vertices.
					dLast = d;
					if(rightArea1 != null)
						rightArea1.Append(new Point3d(x + boreRadius + rd, y, z - d));
					if(rightArea2 != null)
						rightArea2.Append(new Point3d(x + boreRadius + rd, y, z - d));
					if(leftArea2 != null)
						leftArea2.Append(new Point3d(x - boreRadius - ld, y, z - d));
				}
				// A field name of "" or a missing column makes the read throw, so right values
				// become 0 and left values -1.
				try { value = NpConverter.StringToDouble(dr[fieldMainRight].ToString(), true); }
				catch { value = 0; }
				try { valueSecondaryRight = NpConverter.StringToDouble(dr[fieldSecondaryRight].ToString(), true);}
				catch { valueSecondaryRight = 0; }
				try {
					valueLeft = NpConverter.StringToDouble(dr[fieldMainLeft].ToString(), true);
					if(!nextIsBrokenLine && leftArea1 != null) {
						leftArea1.Append(new Point3d(x - boreRadius - ld, y, z - d));
						nextIsBrokenLine = true;
					}
				}
				catch {valueLeft = -1;}
				try {valueSecondaryLeft = NpConverter.StringToDouble(dr[fieldSecondaryLeft].ToString(), true);}
				catch {valueSecondaryLeft = -1;}
				try {
					if(drawSoilTypes)
						soilType = dr["MAALAJI"].ToString();
				}
				catch {soilType = "";}
				try {nayteNr = NpConverter.StringToInt(dr["NAYTENR"].ToString());}
				catch {nayteNr++;}

				// These calls move the left and right curves one row at a time. The area polylines
				// are passed by reference.
				DrawSampleLinesRight(firstRow, ref xLast[0], d, dLast, value, ref rightArea1, rd, xValueFactorMainRight);
				DrawSampleLinesRight(firstRow, ref xLast[1], d, dLast, valueSecondaryRight, ref rightArea2, rd, xValueFactorSecondaryRight);
				DrawSampleLinesLeft(firstRow, ref xLeftLast[0], d, dLast, valueLeft, ref leftArea1, ld, xValueFactorMainLeft, false);
				DrawSampleLinesLeft(firstRow, ref xLeftLast[1], d, dLast, valueSecondaryLeft, ref leftArea2, ld, xValueFactorSecondaryLeft, true);
				if(drawSoilTypes)
					DrawSampleSoilType(d, d2, sampleSoilTypeDistance, sampleSoilTypeCircleRadius, nayteNr, soilType);
				firstRow = false;
			}
			
			//Then, close polylines and add to Translation component objects.
			if(rightArea1 != null) {
				rightArea1.Append(new Point3d(x + boreRadius + rd, y, z - depth));
				rightArea1.MakeClosed();
				DrawSampleLinesRight(rightArea1, rd, xValueFactorMainRight, clipLargeValues, true, nonContRightArea1Lines);
				AddComponent(nonContRightArea1Lines);
				DrawGraphLabels(rightArea1, GetAllowedAreaRight(rd), labelMainRight, true, defaultGt);
			}
			if(rightArea2 != null) {
				rightArea2.Append(new Point3d(x + boreRadius + rd, y, z - depth));
				rightArea2.MakeClosed();
				DrawSampleLinesRight(rightArea2, rd, xValueFactorSecondaryRight, clipLargeValues, false, nonContRightArea2Lines);
				AddComponent(nonContRightArea2Lines);
				DrawGraphLabels(rightArea2, GetAllowedAreaRight(rd), labelSecondaryRight, true, defaultGt);
			}
			//Note: on left side there is no need to close polylines.
			//In fact if they were closed the flipping the layout would produce incorrect graph information.
			if(leftArea1 != null) {
				DrawSampleLinesLeft(leftArea1, ld, xValueFactorMainLeft, true, false, nonContLeftArea1Lines);
				AddComponent(nonContLeftArea1Lines);
				DrawGraphLabels(leftArea1, GetAllowedAreaLeft(ld, xValueFactorMainLeft), labelMainLeft, false, defaultGt);
			}
			if(leftArea2 != null) {
				DrawSampleLinesLeft(leftArea2, ld, xValueFactorSecondaryLeft, false, true, nonContLeftArea2Lines);
				AddComponent(nonContLeftArea2Lines);
				DrawGraphLabels(leftArea2, GetAllowedAreaLeft(ld, xValueFactorSecondaryLeft), labelSecondaryLeft, false, defaultGt);
			}
		}

        private void DrawSampleLinesRight(bool firstRow, ref double xLast, double d, double dLast, double xValue, ref GeoImagePolyLine area, double dist, double xValueFactor) {
            // For example, a vane value 25 with factor 2, radius 4 and distance 20 puts the point
            // at x + 4 + 50 + 20 = x + 74.
            double xThis = x + boreRadius + xValue * xValueFactor;

            if (xValue > 0 || NpConverter.Eq(xValue, 0)) {
                //if we're outside, or we're to enter the area
                if ((xThis > x + boreRadius || xLast > x + boreRadius || NpConverter.Eq(xThis, x + boreRadius) || NpConverter.Eq(xLast, x + boreRadius)) && area != null)
                    area.Append(new Point3d(xThis + dist, y, z - d));
            } else //Snouding holes can't be to the left side of the bore hole, only in 0-level's case.
                xThis = x + boreRadius;

            xLast = xThis;
        }

        private void DrawSampleLinesLeft(bool firstRow, ref double xLast, double d, double dLast, double xValue, ref GeoImagePolyLine area, double dist, double xValueFactor, bool leftSecondary) {
            // The left side ignores values up to 0.00001. In the secondary left area, a missing
            // value adds a point at X 9999, which lineNumber 4 in DrawSampleLinesRightX treats as
            // a gap.
            double xThis = x - boreRadius - xValue * xValueFactor;

            if (xValue > 0.00001) {
                //if we're outside, or we're to enter the area
                if ((xThis < x - boreRadius || xLast < x - boreRadius) && area != null)
                    area.Append(new Point3d(xThis - dist, y, z - d));
            } else if(leftSecondary && area != null) //Snouding holes can't be to the left side of the bore hole, only in 0-level's case.
                area.Append(new Point3d(9999, y, z - d));
            xLast = xThis;
        }







        #region Right Side Functions

        /// <summary>
        /// The left side reuses the right-side drawer, with -2·boreRadius - dist as its distance.
        /// lineNumber 3 is the main left curve and 4 the secondary one with 9999 gaps.
        /// </summary>
        private void DrawSampleLinesLeft(GeoImagePolyLine area, double dist, double xValueFactor, bool hatched, bool leftSecondary, NonContinuousPolyLine ncpl) {
            LanvoVioNet.PolyLine allowedArea = GetAllowedAreaLeft(dist, xValueFactor);
            if (leftSecondary) {
                DrawSampleLinesRightX(area, -2 * boreRadius - dist, allowedArea, xValueFactor, hatched, 4, ncpl);
            }
            else {
                DrawSampleLinesRightX(area, -2 * boreRadius - dist, allowedArea, xValueFactor, hatched, 3, ncpl);
            }
        }

        /// <summary>
        /// This is the clip rectangle from x + boreRadius + dist out to xMaxValue + boreRadius +
        /// dist, between ground and hole depth. For example, x 0, radius 4 and distance 20 give 24
        /// to 124.
        /// </summary>
        private PolyLine GetAllowedAreaRight(double dist) {
            PolyLine allowedArea = new PolyLine();
            allowedArea.Move(new Point3d(x + boreRadius + dist, y, z - depth));
            allowedArea.Append(new Point3d(x + boreRadius + dist, y, z - depth));
            allowedArea.Append(new Point3d(x + boreRadius + dist, y, z));
            allowedArea.Append(new Point3d(boreRadius + xMaxValue + dist, y, z));
            allowedArea.Append(new Point3d(boreRadius + xMaxValue + dist, y, z - depth));
            allowedArea.Append(new Point3d(x + boreRadius + dist, y, z - depth));
            allowedArea.MakeClosed();
            return allowedArea;
        }

        /// <summary>
        /// The left rectangle is 100·factor wide, e.g. factor 0.4 gives 40 units from x -
        /// boreRadius - dist.
        /// </summary>
        private PolyLine GetAllowedAreaLeft(double dist, double xValueFactor) {
            PolyLine allowedArea = new PolyLine();
            allowedArea.Move(new Point3d(x - boreRadius - dist, y, z - depth));
            allowedArea.Append(new Point3d(x - boreRadius - dist, y, z - depth));
            allowedArea.Append(new Point3d(x - boreRadius - dist, y, z));
            allowedArea.Append(new Point3d(x - boreRadius - 100 * xValueFactor - dist, y, z));
            allowedArea.Append(new Point3d(x - boreRadius - 100 * xValueFactor - dist, y, z - depth));
            allowedArea.Append(new Point3d(x - boreRadius - dist, y, z - depth));
            allowedArea.MakeClosed();
            return allowedArea;
        }

        private void DrawSampleLinesRight(GeoImagePolyLine area, double dist, double xValueFactor, bool clipLargeValues, bool hatched, NonContinuousPolyLine ncpl) {
            LanvoVioNet.PolyLine allowedArea = GetAllowedAreaRight(dist);
            // Without clipping, every segment is drawn in full. Only a hatched area also gets
            // vertical hatching.
            if (clipLargeValues)
                DrawSampleLinesRightX(area, dist, allowedArea, xValueFactor, hatched, ncpl);
            else
                DrawSampleLinesRightX(area, dist, null, xValueFactor, hatched, ncpl);
            if (hatched) {
                DrawSampleLinesRightHatchedY(area, dist, xValueFactor);
                return;
            }
        }

        private void DrawSampleLinesRightX(GeoImagePolyLine area, double dist, PolyLine allowedArea, double xValueFactor, bool hatched, NonContinuousPolyLine ncpl) {
            DrawSampleLinesRightX(area, dist, allowedArea, xValueFactor, hatched, 1, ncpl);
        }


        
        private void DrawSampleLinesRightX(GeoImagePolyLine area, double dist, PolyLine allowedArea, double xValueFactor, bool hatched, int lineNumber, NonContinuousPolyLine ncpl) {
            string textKpsForRight = " kN/m^2";
            string textKpsPercentageForLeft = " %";

            // Each segment is either copied whole, cut at its first crossing with the allowed area
            // when it leaves or enters, or dropped when both ends are outside. Hatching and
            // over-scale texts still mark dropped points.
            for (int counter = 1; counter < area.Count; counter++) {
                Point3d p1 = area.get_VertexAt(counter - 1);
                Point3d p2 = area.get_VertexAt(counter);
                Line oldLine = area.get_LineAt(counter - 1);
                if (allowedArea == null || PointInside(p1, allowedArea)) {
                    if (allowedArea == null || PointInside(p2, allowedArea)) {
                        if (lineNumber != 4)
                            ncpl.Append(new Line(p1, p2));
                        else {
                            if (!NpConverter.Eq(p1.X, 9999) && !NpConverter.Eq(p2.X, 9999)) {
                                ncpl.Append(new Line(p1, p2));
                            }
                        }
                        if (hatched) {
                            AddComponent(
                                new GeoImageLine(
                                    new Point3d(x + boreRadius + dist, p2.Y, p2.Z), 
                                    p2, 
                                    layerMetering, 
                                    p.regularLineType, 
                                    defaultGt));
                        }
                    } else {
                        Point3d[] cp = allowedArea.CrossingPoints(oldLine);
                        if (cp.Length > 0) {
                            if (lineNumber != 4)
                                ncpl.Append(new Line(p1, cp[0]));
                            else {
                                if (!NpConverter.Eq(p1.X, 9999) && !NpConverter.Eq(p2.X, 9999)) {
                                    ncpl.Append(new Line(p1, cp[0]));
                                }
                            }
                            if (hatched) {
                                if (lineNumber == 1 || lineNumber == 2) {
                                    AddComponent(
                                        new GeoImageLine(
                                            new Point3d(x + boreRadius + dist, p2.Y, p2.Z), 
                                            new Point3d(boreRadius + xMaxValue + dist, p2.Y, p2.Z), 
                                            layerMetering, 
                                            p.regularLineType, 
                                            defaultGt));
                                } else if (lineNumber == 3 || lineNumber == 4) {
                                    AddComponent(
                                        new GeoImageLine(
                                            new Point3d(x + boreRadius + dist, p2.Y, p2.Z),
                                            new Point3d(x + boreRadius - 100 * xValueFactor + dist, p2.Y, p2.Z),
                                            layerMetering,
                                            p.regularLineType,
                                            defaultGt));
                                }
                            }
                            if (p.npsods.Diagram[0].ScaleOverNotation && !NpConverter.Eq(p1.X, 9999) && !NpConverter.Eq(p2.X, 9999)) {
                                if (lineNumber == 1 || lineNumber == 2) {
                                    AddComponent(
                                        new GeoImageText(
                                            new Point3d(
                                                boreRadius + xMaxValue + dist, 
                                                p2.Y, 
                                                p2.Z), 
                                            ((p2.X - x - boreRadius - dist) / xValueFactor).ToString("F1", nfi) + textKpsForRight,
                                            layerMetering,
                                            JustifyType.WorldCenterLeft));
                                } else if (lineNumber == 3 || lineNumber == 4) {
                                    AddComponent(
                                        new GeoImageText(
                                            new Point3d(
                                                x + boreRadius - 100 * xValueFactor + dist, 
                                                p2.Y,
                                                p2.Z), 
                                            (Math.Abs(p2.X - x + boreRadius + dist) / xValueFactor - 150).ToString("F1", nfi) + textKpsPercentageForLeft,
                                            layerMetering,
                                            JustifyType.WorldCenterRight));
                                }
                            }
                        }
                    }
                } else if (PointInside(p2, allowedArea)) {
                    Point3d[] cp = allowedArea.CrossingPoints(oldLine);
                    if (cp.Length > 0) {
                        if (lineNumber != 4)
                            ncpl.Append(new Line(cp[0], p2));
                        else {
                            if (p1.X != 9999 && p2.X != 9999) {
                                ncpl.Append(new Line(cp[0], p2));
                            }
                        }
                        if (hatched) {
                            AddComponent(
                                new GeoImageLine(
                                    new Point3d(x + boreRadius + dist, p2.Y, p2.Z),
                                    p2,
                                    layerMetering,
                                    p.regularLineType,
                                    defaultGt));
                        }
                    }
                } else {
                    if (hatched) {
                        if (lineNumber == 1 || lineNumber == 2) {
                            AddComponent(
                                new GeoImageLine(
                                    new Point3d(x + boreRadius + dist, p2.Y, p2.Z),
                                    new Point3d(boreRadius + xMaxValue + dist, p2.Y, p2.Z),
                                    layerMetering,
                                    p.regularLineType,
                                    defaultGt));
                        } else {
                            if (lineNumber == 3 || lineNumber == 4) {
                                AddComponent(
                                    new GeoImageLine(
                                        new Point3d(x + boreRadius + dist, p2.Y, p2.Z),
                                        new Point3d(x + boreRadius - 100 * xValueFactor + dist, p2.Y, p2.Z),
                                        layerMetering,
                                        p.regularLineType,
                                        defaultGt));
                            }
                        }
                    }
                    if(p.npsods.Diagram[0].ScaleOverNotation && !NpConverter.Eq(p1.X, 9999) && !NpConverter.Eq(p2.X, 9999)) {
                        if (lineNumber == 1 || lineNumber == 2) {
                            AddComponent(
                                new GeoImageText(
                                    new Point3d(p2.X + 2 * boreRadius + 15, p2.Y, p2.Z),
                                    ((p2.X - x - boreRadius - dist) / xValueFactor).ToString("F1", nfi) + textKpsForRight,
                                    layerMetering));
                        } else {
                            if (lineNumber == 3 || lineNumber == 4) {
                                AddComponent(
                                    new GeoImageText(
                                        new Point3d(
                                            x + boreRadius - 100 * xValueFactor + dist,
                                            p2.Y,
                                            p2.Z),
                                        (Math.Abs(p2.X - x + boreRadius + dist) / xValueFactor - 150).ToString("F1", nfi) + textKpsPercentageForLeft,
                                        layerMetering,
                                        JustifyType.WorldCenterRight));
                            }
                        }
                    }
                }
            }
        }

        private void DrawSampleLinesRightHatchedY(LanvoVioNet.PolyLine area, double dist, double xValueFactor) {
            // Five vertical hatch lines are drawn, 10·factor apart from the base line. Factor 2
            // puts them at 0, 20, 40, 60 and 80.
            for (int hatchingCounter = 0; hatchingCounter < 5; hatchingCounter++) {
                LanvoVioNet.Line downwardsLine = new LanvoVioNet.Line(new LanvoVioNet.Point3d(x + boreRadius + dist + sampleSoilTypeDistance * xValueFactor * hatchingCounter, y, z - depth), new LanvoVioNet.Point3d(x + boreRadius + dist + sampleSoilTypeDistance * xValueFactor * hatchingCounter, y, z));
                

                // A hatch line fully inside the area with no crossings is drawn whole. Otherwise
                // only the pieces between alternate crossings are drawn, chosen by whether each
                // end lies inside.
                if (PointInsideWithSwap(downwardsLine.Point1, area)
                    && PointInsideWithSwap(downwardsLine.Point2, area)
                    && area.CrossingPoints(downwardsLine, null, false, 0).Length == 0) {
                    AddComponent(new GeoImageLine(downwardsLine.Point1, downwardsLine.Point2, layerMetering, p.regularLineType, defaultGt));
                }
                else {
                    GeoImagePolyLine componentCopy = new GeoImagePolyLine(area, "", p.regularLineType);
                    componentCopy.SwapZandY();
                    LanvoVioNet.Point3d[] crosses = AxisSwapper.SwapZandY(componentCopy.CrossingPoints(AxisSwapper.SwapZandY(downwardsLine), null, false, 0));
                    
                    if (PointInsideWithSwap(downwardsLine.Point1, area)
                        && PointInsideWithSwap(downwardsLine.Point2, area)) {
                        //even number of crosses
                        DrawSampleLinesRightHatchedYCompareAndDraw(area, downwardsLine, dist, xValueFactor, 0, true, crosses);
                    }
                    else if (PointInsideWithSwap(downwardsLine.Point1, area)
                            && !PointInsideWithSwap(downwardsLine.Point2, area)) {
                        //odd, draw first line last uses line end as last cross's ending point.
                        DrawSampleLinesRightHatchedYCompareAndDraw(area, downwardsLine, dist, xValueFactor, 0, false, crosses);
                    }
                    else if(!PointInsideWithSwap(downwardsLine.Point1, area)
                            && PointInsideWithSwap(downwardsLine.Point2, area)) {
                        //odd, draw line last.
                        DrawSampleLinesRightHatchedYCompareAndDraw(area, downwardsLine, dist, xValueFactor, 1, true, crosses);
                    }
                    else if(!PointInsideWithSwap(downwardsLine.Point1, area)
                            && !PointInsideWithSwap(downwardsLine.Point2, area)
                            && crosses.Length > 0) {
                        //odd number of crosses
                        DrawSampleLinesRightHatchedYCompareAndDraw(area, downwardsLine, dist, xValueFactor, 1, false, crosses);
                    }
                }
            }
        }

        private void DrawSampleLinesRightHatchedYCompareAndDraw(LanvoVioNet.PolyLine area, LanvoVioNet.Line downwardsLine, double dist, double xValueFactor, int oddOrPaired, bool drawLast, LanvoVioNet.Point3d[] crosses) {
            LanvoVioNet.Point3d last = downwardsLine.Point1;
            LanvoVioNet.Point3d now = new LanvoVioNet.Point3d();

            for (int crossCounter = 0; crossCounter < crosses.Length; crossCounter++) {
                now = crosses[crossCounter];
                // oddOrPaired picks whether the pieces before even-numbered or odd-numbered
                // crossings are drawn. drawLast adds the piece from the last crossing to the line
                // end.
                if (crossCounter % 2 == oddOrPaired) {
                    AddComponent(new GeoImageLine(last, now, layerMetering, p.regularLineType, defaultGt));
                }
                last = crosses[crossCounter];
            }
            if (drawLast) {
                AddComponent(new GeoImageLine(last, downwardsLine.Point2, layerMetering, p.regularLineType, defaultGt));
            }

        }

        #endregion

        private void DrawSampleSoilType(double d, double d2, double sdist, double circleRadius, int number, string soilType) {
			// The sample circle is centred between SYVYYS and SYVYYS2, e.g. 2.0 and 2.5 give 2.25.
			double circleCentreDepth = (d + d2) / 2;
            // The leader stops 3.6228 units short per digit of the sample number, e.g. a two-digit
            // number ends 7.2456 units before the circle centre.
            AddComponent(new GeoImageLine(
                new Point3d(x + boreRadius, y, z - circleCentreDepth),
                new Point3d(x + boreRadius + sdist + circleRadius - number.ToString(nfi).Length * 3.6228, y, z - circleCentreDepth),
                layerMarking,
                p.regularLineType,
                defaultGt));

			// The circle is widened 10 units per digit. Its height scale depends on the diagram
			// type: Profile MarkingsScale/(2·YScale), CrossSection and Map 1/(10·YScale), anything
			// else 1/(2·YScale).
			switch(p.DiagramType) {
				case SoundingsDiagramType.Profile:
                    AddComponent(new GeoImageBlock(
                        new Point3d(x + boreRadius + sdist + circleRadius, y, z - circleCentreDepth), 
                        "NpSoSoilMarkingCircle", 
                        10 * number.ToString(nfi).Length,
                        1,
                        p.InitialScales.MarkingsScale / (2 * p.InitialScales.YScale),
                        0,
                        layerMarking,
                        defaultGt));
					break;
				case SoundingsDiagramType.CrossSection:
                    AddComponent(new GeoImageBlock(
                        new Point3d(x + boreRadius + sdist + circleRadius, y, z - circleCentreDepth),
                        "NpSoSoilMarkingCircle", 
                        10 * number.ToString(nfi).Length,
                        1,
                        1/(sampleSoilTypeDistance * p.InitialScales.YScale),
                        0,
                        layerMarking,
                        defaultGt));
					break;
				case SoundingsDiagramType.Map:
                    AddComponent(new GeoImageBlock(
                        new Point3d(x + boreRadius + sdist + circleRadius, y, z - circleCentreDepth),
                        "NpSoSoilMarkingCircle", 
                        10 * number.ToString(nfi).Length,
                        1,
                        1/(sampleSoilTypeDistance * p.InitialScales.YScale),
                        0,
                        layerMarking,
                        defaultGt));
					break;
				case SoundingsDiagramType.Line:
				default:
                    AddComponent(new GeoImageBlock(
                        new Point3d(x + boreRadius + sdist + circleRadius, y, z - circleCentreDepth), 
                        "NpSoSoilMarkingCircle", 
                        10 * number.ToString(nfi).Length,
                        1,
                        1 / (2 * p.InitialScales.YScale),
                        0,
                        layerMarking,
                        defaultGt));
					break;
			}



			AddComponent(new GeoImageText(new Point3d(x + boreRadius + sdist + circleRadius, y, z - circleCentreDepth), number.ToString(nfi), layerMarking, JustifyType.WorldCenterCenter, fontSizeSampleMarking, defaultGt));
			// The soil type text starts 2·7 + 6 = 20 units past sdist, just outside the circle.
			AddComponent(new GeoImageText(new Point3d(x + boreRadius + sdist + 2 * circleRadius + sampleSoilTypeMarkingDistance, y, z - circleCentreDepth), soilType, layerMarking, JustifyType.WorldCenterLeft, fontSizeSampleMarking, defaultGt));
		}

        /// <summary>
        /// Draws a undisturbed sample component into drill hole.
        /// </summary>
        /// <param name="dt">Data to be used in drawing the drill hole component.</param>
		private void DrawUndisturbedSampleBase(DataTable dt) {
			// The factors fit the rulers. LEIKKLUJ 30×2 and SENSIT 60×1 both give 60 units on the
			// right, and VESIPIT and HIENOUSL 100×0.4 give 40 units on the left. Only the main
			// right curve is hatched.
			double right = 2, residual = 1, left = 0.4;
			DrawSampleBase(dt,
                "LEIKKLUJ",
                "SENSIT", 
                "VESIPIT",
                "HIENOUSL",
                right, 
                residual, 
                left, 
                left,
                "Sk", 
                "St", 
                "W", 
                "F", 
                sampleRightDistance, 
                sampleLeftDistance,
                false,
                true);
		}

        /// <summary>
        /// Draws a disturbed sample component into drill hole.
        /// </summary>
        /// <param name="dt">Data to be used in drawing the drill hole component.</param>
		private void DrawDisturbedSampleBase(DataTable dt) {
			// Both right fields are empty with factor 0, so only the two left curves and the soil
			// markings are drawn.
			double left = 0.4;
			DrawSampleBase(dt,
                "",
                "", 
                "VESIPIT", 
                "HIENOUSL",
                0,
                0,
                left,
                left,
                "Sk",
                "St",
                "W",
                "F",
                sampleRightDistance,
                sampleLeftDistance,
                false,
                true);
		}

        /// <summary>
        /// Draws a trial pit component into drill hole.
        /// </summary>
        /// <param name="dt">Data to be used in drawing the drill hole component.</param>
		private void DrawTrialPitBase(DataTable dt) {
			double d = startHole;
			double d2 = d;
			double dLast = d;
			string soilType = "";
			bool firstRow = true, nextLineBroken = false;


			foreach (DataRow dr in dt.Rows) {
				dLast = d;
					d = NpConverter.StringToDouble(dr["SYVYYS"].ToString());
				if (nextLineBroken) {
					DrawTrialPitBaseLines(firstRow, d, dLast, soilType);
					nextLineBroken = false;
				}
				try { soilType = dr["MAALAJI"].ToString(); }
				catch { }
				try { d2 = NpConverter.StringToDouble(dr["SYVYYS2"].ToString(), true); }
				catch { nextLineBroken = true; }
				if (d2 == 0)
					nextLineBroken = true;
				DrawTrialPitBaseLines(firstRow, d, d2, soilType);
				firstRow = false;
			}
		}

		/// <summary>
		/// Helper method.
		/// </summary>
		/// <param name="firstRow"></param>
		/// <param name="d"></param>
		/// <param name="d2"></param>
		/// <param name="soilType"></param>
		private void DrawTrialPitBaseLines(bool firstRow, double d, double d2, string soilType) {
			// Each layer gets a line across the hole at its top and bottom depth, with the soil
			// type written at mid-depth.
			AddComponent(new GeoImageLine(
				x - boreRadius, y, z - d,
				x + boreRadius, y, z - d,
				layerMetering,
				p.regularLineType,
				defaultGt));
			AddComponent(new GeoImageLine(
				x - boreRadius, y, z - d2,
				x + boreRadius, y, z - d2,
				layerMetering,
				p.regularLineType,
				defaultGt));
			DrawTrialPitBaseSoilTypeLines(d, d2, soilType);
		}

        /// <summary>
        /// Helper method.
        /// </summary>
		private void DrawTrialPitBaseSoilTypeLines(double d, double d2, string soilType) {

			// Empty soil types leave only the two cross lines.
			if (soilType != "") {
				AddComponent(new GeoImageLine(
					x + boreRadius, y, z - (d + d2) / 2,
					x + boreRadius + sampleSoilTypeDistance, y, z - (d + d2) / 2,
					layerMetering,
					p.regularLineType,
					defaultGt));
				AddComponent(new GeoImageText(
					x + boreRadius + sampleSoilTypeDistance, y, z - (d + d2) / 2, 
					soilType,
					layerMarking,
					JustifyType.WorldCenterLeft,
					fontSizeSampleMarking,
					defaultGt));
			}
		}

		/// <summary>
		/// Adds trial pit data (trialPitDataPacket) details to specified parameters (Z increase and drawing height etc).
		/// </summary>
		/// <param name="HeightScale"></param>
		public void DrawTrialPitDataTexts(double HeightScale) {
            // Columns step 30 units leftwards from x - 100, so the second column sits at x - 130.
            // The headers sit one row space, scaled by 1/(2·HeightScale), above ground.
            double heightScaleFactor = GetHeightScaleFactor(HeightScale);
			TrialPitDataPacket trialPitDataPacket = p.TrialPitDataPacket;
			double step = trialPitDataStep; //steps from one data column to another.
			double left = x + trialPitDataLeftBasePos; //x marking of the left texts
			double topBaseText = z + generalRowSpace * heightScaleFactor; //z marking of the texts.
			int counter = 0; //how many alternatives are there so far. Used in defining x marking.

			foreach (KeyValuePair<string, List<TrialPitData> > trialPitList in trialPitDataPacket.GetData()) {
				double topText = left + counter * step;
				AddComponent(new GeoImageText(new Point3d(topText, y, topBaseText), trialPitList.Key, layerMetering, JustifyType.WorldBottomRight));

				foreach (TrialPitData tpd in trialPitList.Value) {
					double textZ = this.z - tpd.Depth;
					// With a second depth, the text sits at the middle of the two depths;
					// otherwise at Depth.
					if (tpd.Depth2.HasValue) {
						textZ = this.z - ((tpd.Depth + tpd.Depth2.Value) / 2);
					}
					AddComponent(new GeoImageText(topText, y, textZ, tpd.Text, layerMarking, JustifyType.WorldCenterRight, fontSizeSampleMarking, defaultGt));
				}
				counter++;
			}
		}
        
        /// <summary>
        /// Draws a exploratory drilling component into drill hole.
        /// </summary>
        /// <param name="dt">Data to be used in drawing the drill hole component.</param>
        private void DrawExploratoryDrillingBase(DataTable dt) {
			double d = startHole;
			double d2 = d;
			double dLast = d;
			//soilTypes
			string soilType = "";
			string lastSoilType = "";
			bool firstRow = true;

			// Nothing is drawn unless the ExploratoryText option is on and the table has MAALAJI.
			if (!p.npsods.Diagram[0].ExploratoryText) return;
			if (!dt.Columns.Contains("MAALAJI")) return;
			// Each run of equal soil types is labelled once, at the depth where it began. Rows
			// with an empty MAALAJI extend the current run. With a start hole of 0, the first run
			// starts at ground.
			foreach (DataRow dr in dt.Rows) {
				if (firstRow && dr["MAALAJI"].ToString() != "") {
					if (!NpConverter.Eq(startHole, 0))
						d = NpConverter.StringToDouble(dr["SYVYYS"].ToString());
					else
						d = 0;
					soilType = dr["MAALAJI"].ToString();
					lastSoilType = dr["MAALAJI"].ToString();
					d2 = NpConverter.StringToDouble(dr["SYVYYS"].ToString());
                    firstRow = false;
				}
				else {
					d2 = NpConverter.StringToDouble(dr["SYVYYS"].ToString());

					if (dr["MAALAJI"].ToString() != "") {
						lastSoilType = dr["MAALAJI"].ToString();
					}
					if (lastSoilType != soilType) {
						DrawExploratoryDrillingBaseSoilTypeLines(d, soilType);
						d = dLast;
						soilType = lastSoilType;
					}
				}
				dLast = d2;
			}
			if (d != d2)
				DrawExploratoryDrillingBaseSoilTypeLines(d, soilType);
		}

        /// <summary>
        /// Helper method.
        /// </summary>
        private void DrawExploratoryDrillingBaseSoilTypeLines(double d, string soilType) {
			if (soilType != "") {
				AddComponent(new GeoImageLine(
					x + boreRadius, y, z - d,
					x + boreRadius + sampleSoilTypeDistance, y, z - d,
					layerMetering,
					p.regularLineType,
					defaultGt));
				AddComponent(new GeoImageText(
					x + boreRadius + sampleSoilTypeDistance, y, z - d, 
					soilType,
					layerMarking,
					JustifyType.WorldCenterLeft,
					fontSizeSampleMarking,
					defaultGt));
			}
		}

        /// <summary>
        /// Adds water pipe data component to diagram.
        /// </summary>
        /// <param name="pipeTop">Highest height the water pipe extends to.</param>
        /// <param name="depth">Total depth of drilling.</param>
        /// <param name="pipeIntakeLength">Length of pipe's intake part.</param>
        private void AddDrillHoleBaseWaterPipe(double pipeTop, double depth, double pipeIntakeLength) {
            // pipeTop is an absolute level. The pipe rises from z to pipeTop and is drawn with
            // defaultGt, so an inclination never rotates it.
            AddComponent(new GeoImageLine(x - boreRadius - baseHoleTopLength, y - baseHoleTopLength, z, x + boreRadius + baseHoleTopLength, y + baseHoleTopLength, z, layerBoreHole, p.regularLineType, defaultGt));
			AddComponent(new GeoImageLine(x - boreRadius - baseHoleTopLength, y + baseHoleTopLength, z, x + boreRadius + baseHoleTopLength, y - baseHoleTopLength, z, layerBoreHole, p.regularLineType, defaultGt));
			AddComponent(new GeoImageLine(x - boreRadius - baseHoleTopLength, y, z, x + boreRadius + 16, y, z , layerBoreHole, p.regularLineType, defaultGt));
			AddComponent(new GeoImageLine(x - boreRadius, y, z, x - boreRadius, y, pipeTop, layerBoreHole, p.regularLineType, defaultGt));
			AddComponent(new GeoImageLine(x + boreRadius, y, z, x + boreRadius, y, pipeTop, layerBoreHole, p.regularLineType, defaultGt));
			AddComponent(new GeoImageLine(x - boreRadius, y, pipeTop, x + boreRadius, y, pipeTop, layerBoreHole, p.regularLineType, defaultGt));

			// A pipe top of exactly 0 gets no "Pp" text.
			if (!NpConverter.Eq(pipeTop, 0)) {
				if (pipeTop > 0)
					AddComponent(new GeoImageText(x + boreRadius + sampleSoilTypeDistance, y, pipeTop, "Pp +" + pipeTop.ToString("F2", nfi), layerBoreHole, JustifyType.WorldBottomLeft, fontSizeFirstStageHeader, defaultGt));
				else
					AddComponent(new GeoImageText(x + boreRadius + sampleSoilTypeDistance, y, pipeTop, "Pp " + pipeTop.ToString("F2", nfi), layerBoreHole, JustifyType.WorldBottomLeft, fontSizeFirstStageHeader, defaultGt));
			}


			// The dashed walls stop at the top of the intake. For example, z 10, depth 6 and
			// intake 2 put the filled intake between levels 6 and 4.
			AddComponent(new GeoImageLine(x - boreRadius, y, z, x - boreRadius, y, z - depth + pipeIntakeLength, layerBoreHole, p.dashedLineType, defaultGt));
			AddComponent(new GeoImageLine(x + boreRadius, y, z, x + boreRadius, y, z - depth + pipeIntakeLength, layerBoreHole, p.dashedLineType, defaultGt));


			GeoImagePolyLine polyLinePipeIntake = new GeoImagePolyLine(layerBoreHole, p.regularLineType, defaultGt);
			polyLinePipeIntake.Move(new Point3d(x - boreRadius, y, z - depth + pipeIntakeLength));
			polyLinePipeIntake.Append(new Point3d(x - boreRadius, y, z - depth + pipeIntakeLength));
			polyLinePipeIntake.Append(new Point3d(x + boreRadius, y, z - depth + pipeIntakeLength));
			polyLinePipeIntake.Append(new Point3d(x + boreRadius, y, z - depth));
			polyLinePipeIntake.Append(new Point3d(x - boreRadius, y, z - depth));
			polyLinePipeIntake.Append(new Point3d(x - boreRadius, y, z - depth + pipeIntakeLength));
			polyLinePipeIntake.MakeClosed();
			// The intake is filled only when it has both length and width.
			if (!NpConverter.Eq(pipeIntakeLength, 0) && !NpConverter.Eq(boreRadius, 0))
				polyLinePipeIntake.FillModeType = FillModeType.GARNOTRO_FILLMODE_PERCENTAGE;
			AddComponent(polyLinePipeIntake);
		}

        /// <summary>
        /// Add ground water or perched/upper water surface lines and texts.
        /// </summary>
        /// <param name="absoluteDepth">Amount by which the label is changed.</param>
        /// <param name="date">The date the information was collected</param>
        /// <param name="desc">Label description text.</param>
		public void DrawCommonWaterLine(double absoluteDepth, string date, string desc) {
			// absoluteDepth is a level. Exactly 0 means none and draws nothing. The text has one
			// decimal, e.g. 12.34 gives "Gw max +12.3", and the date sits just below it.
			if (!NpConverter.Eq(absoluteDepth, 0)) {
				AddComponent(new GeoImageLine(
					x + boreRadius, y, absoluteDepth,
					x + boreRadius + 50, y, absoluteDepth,
					layerBoreHole, p.dashedLineType, defaultGt));
				if (absoluteDepth > 0)
					AddComponent(new GeoImageText(
					x + boreRadius + sampleSoilTypeDistance, y, absoluteDepth,
					desc + " +" + absoluteDepth.ToString("F1", nfi),
					layerBoreHole, JustifyType.WorldBottomLeft, fontSizeWaterMarking, defaultGt));
				else
					AddComponent(new GeoImageText(
					x + boreRadius + sampleSoilTypeDistance, y, absoluteDepth,
					 desc + " " + absoluteDepth.ToString("F1", nfi),
					layerBoreHole, JustifyType.WorldBottomLeft, fontSizeWaterMarking, defaultGt));
				AddComponent(new GeoImageText(
					x + boreRadius + sampleSoilTypeDistance, y, absoluteDepth, date,
					layerBoreHole, JustifyType.WorldTopLeft, fontSizeWaterMarking, defaultGt));
			}
		}


        /// <summary>
        /// Adds common water component to drill hole.
        /// </summary>
        /// <param name="dt">Data to be handled</param>
        /// <param name="minDesc">Description text to be added for minimum water value.</param>
        /// <param name="maxDesc">Description text to be added for maximum water value.</param>
        public void DrawCommonWaterBase(DataTable dt, string minDesc, string maxDesc) {
			// AddMeterings sorts the rows by SYVYYS, so the first row is the minimum and the last
			// the maximum. An empty table leaves both at 0, and nothing is drawn. A single row
			// draws the same level twice.
			double minValue = 0, maxValue = 0;
			string minDate = "", maxDate = "";
			try {
				minValue = NpConverter.StringToDouble(dt.Rows[0]["SYVYYS"].ToString());
				if (dt.Rows[0]["PVM"] is DateTime) {
					DateTime dt1 = (DateTime)dt.Rows[0]["PVM"];
					minDate = dt1.ToShortDateString();
				}
				else
					minDate = dt.Rows[0]["PVM"].ToString();
			}
			catch { }
			try {
				maxValue = NpConverter.StringToDouble(dt.Rows[dt.Rows.Count - 1]["SYVYYS"].ToString());
				if (dt.Rows[dt.Rows.Count - 1]["PVM"] is DateTime)
					maxDate = ((DateTime)dt.Rows[dt.Rows.Count - 1]["PVM"]).ToShortDateString();
				else
					maxDate = dt.Rows[dt.Rows.Count - 1]["PVM"].ToString();
			}
			catch { }
			DrawCommonWaterLine(maxValue, maxDate, maxDesc);
			DrawCommonWaterLine(minValue, minDate, minDesc);
		}
		
        /// <summary>
        /// Draws a ground water component into drill hole.
        /// </summary>
        /// <param name="dt">Data to be used in drawing the drill hole component.</param>
        public void DrawGroundWaterBase(DataTable dt) {
			DrawCommonWaterBase(dt, "Gw min", "Gw max");
		}

        /// <summary>
        /// Draws a perched (or upper) water component into drill hole.
        /// </summary>
        /// <param name="dt">Data to be used in drawing the drill hole component.</param>
        public void DrawPerchedWaterBase(DataTable dt) {
			DrawCommonWaterBase(dt, "Gw0 min", "Gw0 max");
		}

        /// <summary>
        /// Adds soil types to a drill hole.
        /// </summary>
        /// <param name="meterings">Data to be used in determining the soil type markings in the diagram.</param>
        /// <param name="heightScale">Relative height of the diagram.</param>
        /// <returns></returns>
		public bool AddSoilTypesToDrillHole(DataTable meterings, double heightScale) {

            soilTypeHeightScale = heightScale;
            double d = 0;
            String soilType = "";
            AttributeContinuityObject continualInserts = new AttributeContinuityObject(new AttributeContinuityObject.AttributeContinuityDelegate(InsertSoilTypeFunction));

            // These types have no soil symbols in the hole, and return false.
            if (drillingType == DrillingTypes.UndisturbedSample || drillingType == DrillingTypes.DisturbedSample || drillingType == DrillingTypes.TrialPit || drillingType == DrillingTypes.ExploratoryDrilling || drillingType == DrillingTypes.Interpretation)
                return false;

            double originalBoreRadius = boreRadius;
            
			// Soil symbols are drawn at the width above the rock (6 or 2), while boreRadius is 0
			// by now. Both return paths restore the original radius.
			if(drillingType == DrillingTypes.CasingDrilling) {
				boreRadius = baseHoleCoreDrillingMidLength;
			}

			if(drillingType == DrillingTypes.PercussionDrilling) {
				boreRadius = 2;
			}

            if (!meterings.Columns.Contains("MAALAJI")) { boreRadius = originalBoreRadius; return false; }
			bool firstRow = true;

            foreach (DataRow dr in meterings.Rows) {
                d = NpConverter.StringToDouble(dr["SYVYYS"].ToString());
				// A start soil type fills from ground down to the first row.
				if (firstRow && p.StartSoilType != "") {
					InsertSoilTypeFunction(0, d, p.StartSoilType.ToUpper());
				}
				// An empty MAALAJI continues the previous type. After "LO", in casing and
				// percussion drilling only, it ends the run instead.
				if (dr["MAALAJI"].ToString() != "") {
                    soilType = dr["MAALAJI"].ToString().ToUpper();
                }
                else if (soilType == "Lo" || soilType == "LO") {
					if(drillingType == DrillingTypes.CasingDrilling || drillingType == DrillingTypes.PercussionDrilling) {
						soilType = "";
					}
                }
				continualInserts.Evaluate(d, soilType);
				firstRow = false;
            }
            // The final Evaluate call passes a value no row carries.
            continualInserts.Evaluate(d, "fire_last_soiltype_insert");
            if (originalBoreRadius != boreRadius) {
                boreRadius = originalBoreRadius;
            }
            return true;
        }

        /// <summary>
        /// Inserts soil type symbols into drill hole for the data area given as parameters.
        /// </summary>
        /// <param name="begin">Starting Depth of the soil type.</param>
        /// <param name="end">Ending depth of the soil type.</param>
        /// <param name="soilType">Soil type</param>
		public void InsertSoilTypeFunction(double begin, double end, string soilType) {
			// In casing and percussion drilling, "LO" is drawn as a cross over the interval
			// instead of symbols.
			if(soilType == "Lo" || soilType == "LO") {
				if(drillingType == DrillingTypes.CasingDrilling || drillingType == DrillingTypes.PercussionDrilling) {
					AddComponent(new GeoImageLine(new Point3d(x - boreRadius, y, z - begin), new Point3d(x + boreRadius, y, z - end), layerSoilTypeSymbols, p.regularLineType, Gt));
					AddComponent(new GeoImageLine(new Point3d(x - boreRadius, y, z - end), new Point3d(x + boreRadius, y, z - begin), layerSoilTypeSymbols, p.regularLineType, Gt));
					if(p.npsods.Diagram[0].SoilTypeBorder)
						AddComponent(new GeoImageLine(new Point3d(x - boreRadius, y, z - end), new Point3d(x + boreRadius, y, z - end), layerSoilTypeSymbols, p.regularLineType, Gt));
					return;
				}
			}
			// The arguments are passed end first, matching the parameter order of
			// InsertSoilTypeSymbols.
			InsertSoilTypeSymbols(end, begin, soilType, soilTypeHeightScale);
		}

        /// <summary>
        /// Method that inserts soil type symbols into drill hole for the data area given as parameters.
        /// </summary>
        /// <param name="soilTypeEndDepth">Ending depth of the soil type.</param>
        /// <param name="soilTypeBeginDepth">Starting depth of the soil type.</param>
        /// <param name="soilTypes">Soil type</param>
        /// <param name="heightScale">Relative heightscale of the diagram.</param>
        /// <returns></returns>
		private int InsertSoilTypeSymbols(double soilTypeEndDepth, double soilTypeBeginDepth, string soilTypes, double heightScale) {
			// The border line is drawn even when EstimatedSoilTypes is off.
			if (p.npsods.Diagram[0].SoilTypeBorder)
				AddComponent(new GeoImageLine(new Point3d(x - boreRadius, y, z - soilTypeEndDepth), new Point3d(x + boreRadius, y, z - soilTypeEndDepth), layerSoilTypeSymbols, p.regularLineType, Gt));

			if (!p.npsods.Diagram[0].EstimatedSoilTypes)
				return 0;
						
			// Symbol heights are per unit of GeoSymbolInfo.Height, e.g. heightScale 0.1 gives 4
			// for normal and 2 for thin.
			double heavyHeightScale = 0.2 / heightScale;
			double normalHeight = 0.4 / heightScale;
			double thinHeight = 0.2 / heightScale;
            double height = normalHeight;
			int symbolAreaDrawSymbols = 0;
			
			//soilTypeEndDepth and soilTypeBeginDepth are in different format than depth; 
			//depth is from ground level, soilTypedepths require calculation.
			double soilTypeAreaDepth = soilTypeEndDepth - soilTypeBeginDepth;
			string soilTypePicked = soilTypes;
			if (p.SoilTypeToSymbolMapping.ContainsKey(soilTypes))
				soilTypePicked = p.SoilTypeToSymbolMapping[soilTypes];
			List<GeoSymbolInfo> symbolList = SoilTypeHandler.GetSoilTypeSymbols(soilTypePicked);

			if (symbolList.Count < 1)
				return 0;

			double symbolDrawInLimitForThinTextHeight = 0;
			foreach (GeoSymbolInfo gsi in symbolList) {
				symbolDrawInLimitForThinTextHeight += gsi.Height;
			}
			
			// An interval too short for one normal set, but longer than one thin set, uses thin
			// symbols.
			if (soilTypeAreaDepth < symbolDrawInLimitForThinTextHeight * normalHeight &&
				soilTypeAreaDepth > symbolDrawInLimitForThinTextHeight * thinHeight)
                height = thinHeight;
			// When the first symbol is NpSoSoilTypeSpecialTa, the interval is drawn as a filled
			// rectangle instead of symbols, and 1 is returned.
			if (symbolList.Count > 0 && symbolList[0].Name == "NpSoSoilTypeSpecialTa") {
				GeoImagePolyLine polyLinePipeIntake = new GeoImagePolyLine(layerBoreHole, p.dashedLineType, Gt);
				polyLinePipeIntake.Move(new Point3d(x - boreRadius, y, z - soilTypeBeginDepth));
				polyLinePipeIntake.Append(new Point3d(x - boreRadius, y, z - soilTypeBeginDepth));
				polyLinePipeIntake.Append(new Point3d(x + boreRadius, y, z - soilTypeBeginDepth));
				polyLinePipeIntake.Append(new Point3d(x + boreRadius, y, z - soilTypeEndDepth));
				polyLinePipeIntake.Append(new Point3d(x - boreRadius, y, z - soilTypeEndDepth));
				polyLinePipeIntake.Append(new Point3d(x - boreRadius, y, z - soilTypeBeginDepth));
				polyLinePipeIntake.MakeClosed();
				if (!NpConverter.Eq(soilTypeBeginDepth, soilTypeEndDepth) && !NpConverter.Eq(boreRadius, 0))
					polyLinePipeIntake.FillModeType = FillModeType.GARNOTRO_FILLMODE_PERCENTAGE;					
				AddComponent(polyLinePipeIntake);
				return 1;
			}
            
			// An interval shorter than one thin set gets only as many thin symbols as fit, in list
			// order.
			if(soilTypeAreaDepth < symbolDrawInLimitForThinTextHeight * thinHeight) {
                double symbolDrawDepth = z - soilTypeBeginDepth;
				double symbolDrawWidth = 0;

				foreach (GeoSymbolInfo gsi in symbolList) {
					if (symbolDrawWidth + gsi.Height * thinHeight < soilTypeAreaDepth) {
						symbolDrawDepth -= (gsi.Height * thinHeight/2);
						AddComponent(new GeoImageBlock(
                            new Point3d(x, y, symbolDrawDepth),
							gsi.Name,
                            boreRadius/gsi.Width * 1.3,
							1,
							heavyHeightScale,
							0,
							layerSoilTypeSymbols,
							Gt));
						symbolAreaDrawSymbols++;
						symbolDrawDepth -= (gsi.Height * thinHeight / 2);
						symbolDrawWidth += gsi.Height * thinHeight;
					}
				}
			} else {
                double symbolAreaCoverBasicUnits = 0;
				//Soil type symbols that are used for reference.
				List<GeoSymbolInfo> soilTypeSymbolsForReference = new List<GeoSymbolInfo>();
                bool exitWhile = false;
                // The symbol list is repeated until the next symbol would reach the interval end.
                // A symbol of zero or negative height stops the loop, so it cannot repeat forever.
                while (!exitWhile) {
                    foreach (GeoSymbolInfo gsi in symbolList) {
                        if (symbolAreaCoverBasicUnits + gsi.Height * height < soilTypeAreaDepth) {
							if (gsi.Height * height <= 0) {
								exitWhile = true;
								break;
							}
							symbolAreaCoverBasicUnits += gsi.Height * height;
							soilTypeSymbolsForReference.Add(gsi);
                        }
                        else {
                            exitWhile = true;
                            break;
                        }
                    }
                }
                //Because soilTypeSymbolsForReference list is thinner or equal to the actual soil type area, we need to divide that extra middle.
                double singleSymbolMiddleMarking = (soilTypeAreaDepth - symbolAreaCoverBasicUnits) / (soilTypeSymbolsForReference.Count+1);
                double symbolDrawDepth = z - soilTypeBeginDepth - singleSymbolMiddleMarking;
                //Now that we know the space, draw the symbols.
				foreach (GeoSymbolInfo gsi in soilTypeSymbolsForReference) {
					symbolDrawDepth -= (gsi.Height * height / 2);
					AddComponent(new GeoImageBlock(
						new Point3d(x, y, symbolDrawDepth),
						gsi.Name,
						boreRadius / gsi.Width * 1.3,
						1,
						heavyHeightScale,
                        0,
						layerSoilTypeSymbols,
						Gt));
					symbolAreaDrawSymbols++;
					symbolDrawDepth -= (gsi.Height * height / 2);
                    symbolDrawDepth -= singleSymbolMiddleMarking;
                }
            }
			return symbolAreaDrawSymbols;
        }

        /// <summary>
        /// Adds end type symbols to a drill hole.
        /// </summary>
        /// <param name="endType">The end type name.</param>
        /// <param name="HeightScale">Relative height of the diagram.</param>
        /// <param name="WidthScale">Relative width of the diagram.</param>
		public void AddEndType(EndTypes endType, double HeightScale, double WidthScale) {
			// Casing and percussion drilling put the end symbol at the rock surface; all other
			// types put it at the final depth.
			switch(drillingType) {
				case DrillingTypes.CasingDrilling: {
						AddEndType(endType, HeightScale, WidthScale, rockSurface);
						break;
				}
				case DrillingTypes.PercussionDrilling: {
						AddEndType(endType, HeightScale, WidthScale, rockSurface);
						break;
				}
				default: {
						AddEndType(endType, HeightScale, WidthScale, depth);
						break;
				}
			}
			return;
		}


        /// <summary>
        /// Adds end type symbols to a drill hole.
        /// </summary>
        /// <param name="endType">The end type name.</param>
        /// <param name="HeightScale">Relative height of the diagram.</param>
        /// <param name="WidthScale">Relative width of the diagram.</param>
        /// <param name="symbolDrawDepth">Which depth this symbol is to be draw.</param>
        public void AddEndType(EndTypes endType, double HeightScale, double WidthScale, double symbolDrawDepth) {
			// End types not listed draw nothing.
			switch (endType) {
				case EndTypes.GivenDepth: {
						//Straight line
						InsertEndTypeSymbols(EndTypeSymbols.Line, EndTypeSymbols.None, EndTypeSymbols.Line, HeightScale, WidthScale, symbolDrawDepth);
						break;
				}
				case EndTypes.Boulder: {
						//triangle
						InsertEndTypeSymbols(EndTypeSymbols.None, EndTypeSymbols.Triangle, EndTypeSymbols.None, HeightScale, WidthScale, symbolDrawDepth);
						break;
				}
				case EndTypes.Wedging: {
						//triangles
						InsertEndTypeSymbols(EndTypeSymbols.Triangle, EndTypeSymbols.None, EndTypeSymbols.Triangle, HeightScale, WidthScale, symbolDrawDepth);
						break;
				}

				case EndTypes.BoulderOrBedrock: {
						//lambda triangle
						InsertEndTypeSymbols(EndTypeSymbols.Triangle, EndTypeSymbols.None, EndTypeSymbols.Lambda, HeightScale, WidthScale, symbolDrawDepth);
						break;
				}
				case EndTypes.VerifiedBedrock: {
						//double lambda
						InsertEndTypeSymbols(EndTypeSymbols.Lambda, EndTypeSymbols.None, EndTypeSymbols.Lambda, HeightScale, WidthScale, symbolDrawDepth);
						break;
				}
				default: {
						return;
				}
			}
		}

		/// <summary>
		/// Inserts symbol for ending drilling to drill hole
		/// </summary>
		/// <param name="left"></param>
		/// <param name="middle"></param>
		/// <param name="right"></param>
		/// <param name="HeightScale"></param>
		/// <param name="WidthScale"></param>
		/// <param name="symbolDrawDepth"></param>
		private void InsertEndTypeSymbols(EndTypeSymbols left, EndTypeSymbols middle, EndTypeSymbols right, double HeightScale, double WidthScale, double symbolDrawDepth) {
			// Left and right symbols sit 4 units from x. The block x scale is 2/WidthScale and the
			// y scale is 1/(10·HeightScale), e.g. WidthScale 0.5 gives 4 and HeightScale 0.1 gives
			// 1.
			double heightScaleFactor = 1 / WidthScale * 2;
			double wSf = 1 / HeightScale / sampleSoilTypeDistance;

			GeoSymbolInfo symbol = GetEndTypeSymbol(left);
			if (symbol != null)
				AddComponent(new GeoImageBlock(new Point3d(x - endTypeSymbolDistance, y, z - symbolDrawDepth), symbol.Name, 
							heightScaleFactor, 1.0, wSf, 0.0, layerEndTypeSymbols, Gt));
			symbol = GetEndTypeSymbol(middle);
			if (symbol != null)
				AddComponent(new GeoImageBlock(new Point3d(x, y, z - symbolDrawDepth), symbol.Name, 
							heightScaleFactor, 1.0, wSf, 0.0, layerEndTypeSymbols, Gt));
			symbol = GetEndTypeSymbol(right);
			if (symbol != null)
				AddComponent(new GeoImageBlock(new Point3d(x + endTypeSymbolDistance, y, z - symbolDrawDepth), symbol.Name,
							 heightScaleFactor, 1.0, wSf, 0.0, layerEndTypeSymbols, Gt));
		}

		/// <summary>
		/// Gets end type symbol by name.
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		private GeoSymbolInfo GetEndTypeSymbol(EndTypeSymbols s) {
			// None returns null, which leaves that position empty.
			switch (s) {
				case EndTypeSymbols.Triangle:
					return new GeoSymbolInfo("NpSoEndTypeTriangle", 2.0, 1);
				case EndTypeSymbols.Lambda:
					return new GeoSymbolInfo("NpSoEndTypeLambda", 2.0, 1);
				case EndTypeSymbols.Line:
					return new GeoSymbolInfo("NpSoEndTypeLine", 2.0, 1);
				default:
					return null;
			}
		}

		/// <summary>
		/// Marks a graph's title text at its middle, using parameter given.
		/// </summary>
		/// <param name="area">Area where graph was drawn.</param>
		/// <param name="allowedArea">Rectangular area where the graph titles are supposed to be scribed to. An imaginary line from the title to graph's middle shouldn't go outside it.</param>
		/// <param name="labelText">Text to be written.</param>
		/// <param name="rightSide">If it's true, text will be first to the right, false, the text will be on the left.</param>
		/// <param name="gt">Translator which is to be used for this label's upgrading.</param>
		private void DrawGraphLabels(GeoImagePolyLine area, LanvoVioNet.PolyLine allowedArea, string labelText, bool rightSide, GeoImageTranslator gt) {
			if (area == null)
				return;
			for (int i = 1; i < area.Count; i++) {
				Point3d lastPoint = area.get_VertexAt(i - 1);
				Point3d point = area.get_VertexAt(i);
				Point3d markingPoint = new Point3d((lastPoint.X + point.X)/2, (lastPoint.Y + point.Y)/2, (lastPoint.Z + point.Z)/2);
				// Only segments heading back toward the base get a label: leftwards on the right
				// side, rightwards on the left side. A graph can therefore be labelled more than
				// once.
				if((rightSide && point.X < lastPoint.X) || (!rightSide && lastPoint.X < point.X)) {
					Line hLine = new Line(lastPoint, point);
					PointContainment legalMarkingPoint = PointContainment.OutCritical;
					// The candidate positions along the segment are 0.5, 0.8, 0.89 and 0.9521. The
					// first one inside the allowed area is used. If none is inside, the label is
					// skipped.
					for(double d = 0.5; d < 1; d = d + (1 - d) * (1 - d) + 0.05) {
						markingPoint = hLine.Interpolate(d);
						legalMarkingPoint = allowedArea.PointInPoly(markingPoint);
						if(legalMarkingPoint != PointContainment.OutCritical) break;
					}
					Point3d depthPrependTextLine;
					JustifyType jt = JustifyType.WorldCenterLeft;
					if (rightSide) {
						depthPrependTextLine = new Point3d(3, 0, -0.30);
					} else {
						depthPrependTextLine = new Point3d(-3, 0, -0.30);
						jt = JustifyType.WorldCenterRight;
					}
					if(legalMarkingPoint != PointContainment.OutCritical) {
						AddComponent(new GeoImageLine(markingPoint, markingPoint + depthPrependTextLine, layerMarking, p.regularLineType, gt));
						AddComponent(new GeoImageText(markingPoint + depthPrependTextLine, labelText, layerMarking, jt, fontSizeRemark, gt));
					}
				}
			}
		}


		/// <summary>
		/// Adds height text to upper part of the drill hole.
		/// </summary>
		/// <param name="Pipe"></param>
		public void AddHeightText(bool Pipe) {
			// Sample and trial pit holes get no height text.
			if (drillingType == DrillingTypes.UndisturbedSample || drillingType == DrillingTypes.DisturbedSample || drillingType == DrillingTypes.TrialPit)
				return;

			// The plain text is tagged with layerDepthMarking, which the DepthMarking setter
			// rewrites. The pipe variant "Mp" sits right of the hole and stays upright.
			if (!Pipe) {
				if (DepthMarking > 0)
					AddComponent(new GeoImageText(x, y, z, "+" + DepthMarking.ToString("F2", nfi), layerDepthMarking, JustifyType.WorldBottomCenter, fontSizeFirstStageHeader, Gt));
				else
					AddComponent(new GeoImageText(x, y, z, DepthMarking.ToString("F2", nfi), layerDepthMarking, JustifyType.WorldBottomCenter, fontSizeFirstStageHeader, Gt));
			} else {
				if (DepthMarking > 0)
					AddComponent(new GeoImageText(x + boreRadius + sampleSoilTypeDistance, y, z, "Mp +" + DepthMarking.ToString("F2", nfi), 
                        layerDepthMarking, JustifyType.WorldBottomLeft, fontSizeFirstStageHeader, defaultGt));
				else
					AddComponent(new GeoImageText(x + boreRadius + sampleSoilTypeDistance, y, z, "Mp " + DepthMarking.ToString("F2", nfi), 
                        layerDepthMarking, JustifyType.WorldBottomLeft, fontSizeFirstStageHeader, defaultGt));
			}
		}


        /// <summary>
        /// Adds year text into left side of the drill hole.
        /// </summary>
		public void AddYearText() {
            // A default date writes nothing, and the year is prefixed with "v.".
            if (p.InspectionDate == default(DateTime))
                return;
            Point3d yearPosition = new Point3d(x, y, z - depth - rulerZposition / 1.25);
            string inspectionYearText = p.InspectionDate.Year.ToString();
            if (inspectionYearText != "") {
                inspectionYearText = "v." + inspectionYearText;
                GeoImageTranslator t = defaultGt;
                if (p.DiagramType == SoundingsDiagramType.Line)
                    t = Gt;
                AddComponent(new GeoImageText(yearPosition, inspectionYearText, layerYearTextMarking, JustifyType.WorldBaseLine, fontSizeFirstStageHeader, t));
            }
		}

        /// <summary>
        /// Adds station number into left side of the drill hole.
        /// </summary>
		public void AddStationNumber() {
			// For example, station 120 and distance 3.5 give "PL 123.5". Without a station, the
			// text is only "PL ".
			Point3d stationPosition = new Point3d(x - 25, y, z - depth - rulerZposition / 2);
			string stationNumberText = "PL ";
            if (p.StationNumber.HasValue) {
                stationNumberText += ((double)p.StationNumber.Value + p.DistanceFromCrossSectionLine).ToString("F1");
            }
            GeoImageTranslator t = defaultGt;

            if (p.DiagramType == SoundingsDiagramType.Line)
                t = Gt;
            AddComponent(new GeoImageText(stationPosition, stationNumberText, layerStationNumberMarking, JustifyType.WorldBaseLine, t));
		}

        /// <summary>
        /// Adds point id above the drill hole.
        /// </summary>
        /// <param name="HeightScale">Relative height of the diagram.</param>
		public void AddPointId(double HeightScale) {
			// Samples get a point id only when GeneralDataInSamples is on. Interpretation never
			// gets one.
			if (drillingType == DrillingTypes.UndisturbedSample || drillingType == DrillingTypes.DisturbedSample) {
				if (!p.npsods.Diagram[0].GeneralDataInSamples) return;
			}
			if (drillingType == DrillingTypes.Interpretation) return;
            double heightScaleFactor = GetHeightScaleFactor(HeightScale);
			
			GeoImageTranslator gt = defaultGt;
            if (p.DiagramType == SoundingsDiagramType.Line)
                gt = Gt;

			double calculatedPipeTop = 0;
			// A pipe top raises the id by its height above ground. For example, HeightScale 0.1
			// gives factor 5, so a pipe 1 above ground puts the id 10 above z.
			if (!NpConverter.Eq(p.PipeTop, 0))
				calculatedPipeTop = p.PipeTop - p.Height;

			AddComponent(new GeoImageText(x, y, z + (1 + calculatedPipeTop) * heightScaleFactor, p.PointId, layerPointIdMarking, JustifyType.WorldBottomRight, fontSizeFirstStageHeader, gt));
		}

        /// <summary>
        /// Adds remark texts into right side of the diagram.
        /// </summary>
        /// <param name="meteringsTable">Concerned metering's table</param>
        /// <returns></returns>
		public bool AddRemarkTexts(DataTable meteringsTable) {
			
			string syvyys = "SYVYYS";
            if (!meteringsTable.Columns.Contains(syvyys) || !meteringsTable.Columns.Contains("KOMMENTTI")) return false;
			// The presence of SYVYYS2 marks the table as a trial pit, and each remark is placed at
			// mid-layer. Remarks starting with "AL_" are never written.
			if (meteringsTable.Columns.Contains("SYVYYS2")) {//must be trial pit
				foreach (DataRow dr in meteringsTable.Rows) {
					double d = NpConverter.StringToDouble(dr[syvyys].ToString());
					double d2 = d;
					try {
						d2 = NpConverter.StringToDouble(dr["SYVYYS2"].ToString(), true);
					}
					catch {
					}
					string remark = dr["KOMMENTTI"].ToString();
					if (remark != "" && !remark.StartsWith("AL_"))
						AddComponent(new GeoImageText(x + xMaxValue, y, z - ((d + d2) / 2), remark, layerRemarkTextMarking, JustifyType.WorldCenterLeft, fontSizeRemark, Gt));
				}
			} else {
				foreach (DataRow dr in meteringsTable.Rows) {
					double d = NpConverter.StringToDouble(dr[syvyys].ToString());
					string remark = dr["KOMMENTTI"].ToString();
					if (remark != "" && !remark.StartsWith("AL_")) {
						double zinGIT = z - d;
						// These types store levels in SYVYYS, so the value is used as z directly.
						if(drillingType == DrillingTypes.Interpretation || drillingType == DrillingTypes.GroundWater || drillingType == DrillingTypes.PerchedWater)
							zinGIT = d;
						AddComponent(new GeoImageText(x + xMaxValue, y, zinGIT, remark, layerRemarkTextMarking, JustifyType.WorldCenterLeft, fontSizeRemark, Gt));
					}
				}
			}
			return true;
		}

        /// <summary>
        /// Adds distance from the cross section line's below the diagram.
        /// </summary>
		public void AddBLength() {
			//no distance from cross section line fields in data
			if (drillingType == DrillingTypes.UndisturbedSample || drillingType == DrillingTypes.DisturbedSample || drillingType == DrillingTypes.TrialPit)
				return;

			AddComponent(GetBLengthComponentLr(x, y, z - depth - rulerZposition / 2, JustifyType.WorldBaseLine));
		}

        /// <summary>
        /// Calculates and gets distance from the cross section line as GeoImage Text component (used in line diagram).
        /// </summary>
        /// <param name="xPos"></param>
        /// <param name="yPos"></param>
        /// <param name="zPos"></param>
        /// <param name="justify"></param>
        /// <returns></returns>
		public GeoImageComponent GetBLengthComponentLr(double xPos, double yPos, double zPos, JustifyType justify) {
			double bLength = DistanceFromCrossSectionLine;
			string bLengthDirection = "";
			// Zero and positive distances get "VAS". Negative distances get "OIK" with the sign
			// removed, e.g. -2.3 gives "OIK 2.3".
			if (bLength >= 0) {
				bLengthDirection = "VAS";
			} else {
				bLength = -bLength;
				bLengthDirection = "OIK";
			}
			return new GeoImageText(xPos, yPos, zPos, bLengthDirection + " " + bLength.ToString("F1", nfi), layerBLengthMarking, justify, fontSizeBLength, Gt);
		}

        /// <summary>
        /// Adds distance from the cross section line's below the diagram.
        /// </summary>
		public void AddBLengthCrossSection() {
			//no distance from cross section line fields in data
			if (drillingType == DrillingTypes.UndisturbedSample || drillingType == DrillingTypes.DisturbedSample || drillingType == DrillingTypes.TrialPit)
				return;

			AddComponent(GetBLengthComponentFb(x, y, z - depth - rulerZposition / 2, JustifyType.WorldBaseLine));
		}

        /// <summary>
        /// Calculates and gets distance from the cross section line as GeoImage Text component (used in cross section diagram).
        /// </summary>
        /// <param name="xPos"></param>
        /// <param name="yPos"></param>
        /// <param name="zPos"></param>
        /// <param name="justify"></param>
        /// <returns></returns>
		public GeoImageComponent GetBLengthComponentFb(double xPos, double yPos, double zPos, JustifyType justify) {
			double bLength = DistanceFromCrossSectionLine;
			string bLengthDirection = "";
			// Same sign rule as GetBLengthComponentLr, with the prefixes "ED." and "TAK.".
			if (bLength >= 0) {
				bLengthDirection = "ED.";
			} else {
				bLength = -bLength;
				bLengthDirection = "TAK.";
			}
			return new GeoImageText(xPos, yPos, zPos, bLengthDirection + " " + bLength.ToString("F1", nfi), layerBLengthMarking, justify, fontSizeBLength, Gt);
		}
		

        /// <summary>
        /// Adds termination level (Leikkaustaso) into left side of the drill hole.
        /// </summary>
		public void AddTerminationLevel() {
			if (drillingType == DrillingTypes.UndisturbedSample || drillingType == DrillingTypes.DisturbedSample || drillingType == DrillingTypes.TrialPit || drillingType == DrillingTypes.Interpretation)
				return;
			// The text goes left of the hole, except for casing and percussion drilling, where it
			// goes right.
			double xMod = x - baseHoleBottomLength;
			JustifyType justify = JustifyType.WorldBottomRight;
			if (drillingType == DrillingTypes.CasingDrilling || drillingType == DrillingTypes.PercussionDrilling) {
				xMod = x + baseHoleBottomLength;
				justify = JustifyType.WorldBottomLeft;
			}

			if(drillingType == DrillingTypes.CoreDrilling) {
				AddComponent(new GeoImageText(xMod, y, z - depth, "+" + depth.ToString("F2", nfi), layerTerminalLevelMarking, justify, fontSizeTerminalLevelMarking, Gt));
				// This uses the same gon formula as the rock text. Direction 100 gives the
				// vertical level z - depth.
				double depthRadiusMarking = z - depth * Math.Cos((100 - p.DrillingDirection) / 200.0 * Math.PI);
				if (depthRadiusMarking > 0)
				AddComponent(new GeoImageText(x + baseHoleBottomLength, y, z - depth, "+" + depthRadiusMarking.ToString("F2", nfi), layerTerminalLevelMarking, JustifyType.WorldBottomLeft, fontSizeTerminalLevelMarking, Gt));
				else
				AddComponent(new GeoImageText(x + baseHoleBottomLength, y, z - depth, depthRadiusMarking.ToString("F2", nfi), layerTerminalLevelMarking, JustifyType.WorldBottomLeft, fontSizeTerminalLevelMarking, Gt));
			}
			else {
				if (z - depth > 0)
					AddComponent(new GeoImageText(xMod, y, z - depth, "+" + (z - depth).ToString("F2", nfi), layerTerminalLevelMarking, justify, fontSizeTerminalLevelMarking, Gt));
				else
					AddComponent(new GeoImageText(xMod, y, z - depth, (z - depth).ToString("F2", nfi), layerTerminalLevelMarking, justify, fontSizeTerminalLevelMarking, Gt));
			}
		}
		

		#region Helper Functions


		/// <summary>
		/// Helper method.
		/// </summary>
		/// <param name="p"></param>
		/// <param name="pl"></param>
		/// <returns></returns>
		private bool PointInside(Point3d p, PolyLine pl) {
			// A point on the boundary counts as inside.
			PointContainment retcode = pl.PointInPoly(p, true, true);
			if (retcode == PointContainment.InStrict || retcode == PointContainment.InPoly || retcode == PointContainment.OnPoly) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Helper method.
		/// </summary>
		/// <param name="p"></param>
		/// <param name="pl"></param>
		/// <returns></returns>
		private bool PointInsideWithSwap(Point3d p, PolyLine pl) {
			// The test runs on copies with Z and Y swapped, and the passed polyline and point are
			// left unchanged.
			GeoImagePolyLine polLiCopy = new GeoImagePolyLine(pl, "", new LineType(LineTypeName.GARNOTRO_PNT_LINE));
			polLiCopy.SwapZandY();
			Point3d pCopy = AxisSwapper.SwapZandY(p);
			PointContainment retcode = polLiCopy.PointInPoly(pCopy, true, true);
			if (retcode == PointContainment.InStrict || retcode == PointContainment.InPoly || retcode == PointContainment.OnPoly) {
				return true;
			}
			return false;
		}

        /// <summary>
        /// Helper method.
        /// </summary>
        private void SwapZandY() {
            // Every stored component is swapped in place, so this must run only when the axis
            // actually changes.
            foreach (object component in components) {
                AxisSwapper.SwapZandY(component);
            }
        }

        /// <summary>
        /// Gets height scale factor.
        /// </summary>
        /// <param name="HeightScale">Height scale.</param>
        /// <returns></returns>
		private double GetHeightScaleFactor(double HeightScale) {
			// For example, HeightScale 0.1 gives 5.
			double heightScaleFactor = 1 / HeightScale / 2;
			return heightScaleFactor;
		}
    #endregion

        /// <summary>
        /// Gets or sets which axis is to be treated as Y axis, i.e. to direct the orientation of the depth.
        /// </summary>
        internal GeoImage.Axis DepthAxis
        {
			get { return depthAxis; }
			set { 
                // Swapping twice would undo itself, so an unchanged axis returns early. Components
                // added later are swapped by AddComponent.
                if(value == depthAxis) 
                    return;
                SwapZandY();
                depthAxis = value;
				
            }
        }


        /// <summary>
        /// Gets or sets the depth -value text that is drawn into the UI-text.
        /// </summary>
        public double DepthMarking
        {
            get { return depthMarking; }
            set
            {
                // Every text whose Description equals layerDepthMarking is rewritten in the same
                // sign format as AddHeightText.
                depthMarking = value;
                foreach (Object component in components)
                {
                    if (component is GeoImageText && ((GeoImageText)component).Description == layerDepthMarking)
                    {
                        if (value > 0)
                            ((GeoImageText)component).TextString = "+" + value.ToString("F2", nfi);
                        else
                            ((GeoImageText)component).TextString = value.ToString("F2", nfi);
                    }
                }
            }
        }

        /// <summary>
        /// Distance between the ruler and this diagram.
        /// 0 in 0-level diagram.
        /// </summary>
        public double PoleCountPosition { get { return p.PoleCountPosition; } }


        /// <summary>
        /// Distance from the original bore hole to diagram's cross section line.
        /// </summary>
        public double DistanceFromCrossSectionLine { get { return p.DistanceFromCrossSectionLine; } }


        /// <summary>
        /// The type of the drilling (or sample) done in the diagram.
        /// </summary>
        public GeoImage.DrillingTypes DrillingType { get { return this.drillingType; } }

        /// <summary>
        /// Xdata (from the database) of the bore hole picked during the creation of the diagram.
        /// </summary>
        public XDataPacket Xdata { 
            set { xData = value; }
            get { return xData; }
        }

        /// <summary>
        /// Parameters used in creation of the diagram.
        /// </summary>
        public GeoImageParameters Parameters { get { return p; } }

        /// <summary>
        /// The long distance of the bore hole in this diagram from the actual original bore hole.
        /// </summary>
        public double X { get { return x; } }

        /// <summary>
        /// The seldom used cross distance of the bore hole in this diagram from the actual original bore hole.
        /// </summary>
        public double Y { get { return y; } }

        /// <summary>
        /// The ground leveled height of the original diagram.
        /// </summary>
        public double Z { get { return z; } }

        /// <summary>
        /// In IDirectory(2) this is not used.
        /// </summary>
        public double TextAndBlockRotateAngle {
			get { return textAndBlockRotateAngle; }
			set { textAndBlockRotateAngle = value; }
		}


        /// <summary>
        /// Moves the bore hole.
        /// </summary>
        public void Move(Point3d moveVector) {
            // A zero vector is skipped.
            if (moveVector == new Point3d()) return;
            foreach (object component in components) {
                if (component is GeoImageComponent)
                    ((GeoImageComponent)component).Move(moveVector);
            }
        }

        /// <summary>
        /// Scales the bore hole.
        /// </summary>
        public void Scale(Point3d ScaleVector) {
            // Gt's base point is scaled along with the components, so rotations stay about the
            // scaled insertion point. The unit vector is skipped.
            if (ScaleVector == new Point3d(1, 1, 1)) return;
            if (Gt is GeoImageRotator) {
                ((GeoImageRotator)Gt).BasePoint.X *= ScaleVector.X;
                ((GeoImageRotator)Gt).BasePoint.Y *= ScaleVector.Y;
                ((GeoImageRotator)Gt).BasePoint.Z *= ScaleVector.Z;
            }
            foreach (object component in components) {
                if (component is GeoImageComponent)
                    ((GeoImageComponent)component).Scale(ScaleVector);
            }
        }


		/// <summary>
		/// Translates metering name to Image's DrillingType.
		/// </summary>
		/// <param name="meteringTableName">Metering table name.</param>
		/// <returns></returns>
		public static DrillingTypes TranslateToDrillingType(string meteringTableName) {
			// The match ignores case. A name not listed gives Undefined, which the string
			// constructor rejects.
			switch (meteringTableName.ToLower()) {
				case "painomittaus":
					return DrillingTypes.WeightDrilling;
				case "heijarimittaus":
					return DrillingTypes.DynamicProbing;
				case "cptumittaus":
					return DrillingTypes.CptuDrilling;
				case "purheijarimittaus":
					return DrillingTypes.SdPenetration;
				case "kallionaytemittaus":
					return DrillingTypes.CoreDrilling;
				case "pohjavesimittaus":
					return DrillingTypes.GroundWater;
				case "orsivesimittaus":
					return DrillingTypes.PerchedWater;
				case "siipimittaus":
					return DrillingTypes.Vane;
				case "putkimittaus":
					return DrillingTypes.CasingDrilling;
				case "hairiintymaton_mittaus":
					return DrillingTypes.UndisturbedSample;
				case "hairiintynyt_mittaus":
					return DrillingTypes.DisturbedSample;
				case "porakonemittaus":
					return DrillingTypes.PercussionDrilling;
				case "koekuoppa_mittaus":
					return DrillingTypes.TrialPit;
				case "tarymittaus":
					return DrillingTypes.ExploratoryDrilling;
				case "tulkintamittaus":
					return DrillingTypes.Interpretation;
				default:
					return DrillingTypes.Undefined;
			}
		}
	}


}
