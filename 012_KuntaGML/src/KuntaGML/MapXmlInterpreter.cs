/*
 * Reads a base-map GML XML element tree into KuntaGmlObject objects. Interpret hands the root to
 * GeneralXmlInterpreter, which is given HandleElement as a callback. HandleElement takes over
 * kanta:sijainnit and kanta:siirtymasijainti elements and turns them into geometry lists on the
 * current object. Those lists come from a descent through sijainnit, Sijainti and the area,
 * reference-point, middle-line and side-line elements, with GmlXmlInterpreter parsing the GML
 * geometry itself. The exporter uses some of the public tag constants too.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Cyvovo.Beldalio.GmlXmlToGarnotro;

namespace Cyvovo.Beldalio.KuntaGml
{
	public class MapXmlInterpreter : IXmlInterpreter
	{
		public const string XmlTagRootName = "kanta:KantakarttaAineisto";
		public const string XmlTagLocations = "kanta:sijainnit";
		public const string XmlTagLocation = "kanta:Sijainti";
		public const string XmlTagArea = "kanta:alue";
		public const string XmlTagReferencePoint = "kanta:referenssipiste";
		public const string XmlTagMiddleLine = "kanta:keskilinja";
		public const string XmlTagSideLine = "kanta:reunaviiva";
        public const string XmlTagUnclassifieds = "kanta:luokittelemattomatkohteet";
		public const string XmlTagMapPrefix = "kanta:";
        public const string XmlTagLabel = XmlTagMapPrefix + "Label";
        public const string XmlTagLabels = XmlTagMapPrefix + "labelit";
        public const string XmlTagLabelDirection = XmlTagMapPrefix + "suunta";
        public const string XmlTagLabelJustification = XmlTagMapPrefix + "kohta";
        public const string XmlTagLabelKeyElement = XmlTagMapPrefix + "ilmentymaElementinNimi";
        public const string XmlTagLabelLocation = XmlTagMapPrefix + "siirtymasijainti";
        public const string XmlTagDirection = XmlTagMapPrefix + "Suunta";
        public const string XmlTagDirectionSub = XmlTagMapPrefix + "suuntakulma";
		
		
		private GeneralXmlInterpreter gxi;
		
		
		public MapXmlInterpreter()
		{
			gxi = new GeneralXmlInterpreter(new GeneralXmlInterpreter.HandleElementDelegate(HandleElement));
		}
		
		public KuntaGmlObject Interpret(XmlElement rootNode)
		{
			KuntaGmlObject ret = gxi.GetSubObject(null, rootNode);
			return ret;
		}

        public string GetXmlTagLabels()
        {
            return XmlTagLabels;
        }

        public string GetXmlTagLabel()
        {
            return XmlTagLabel;
        }

        public string GetXmlTagLabelKeyElement()
        {
            return XmlTagLabelKeyElement;
        }

		/// <summary>
		/// Returns true only for the two location tags, after adding their geometries to o; every
		/// other element name returns false and is left to the caller.
		/// </summary>
		private static bool HandleElement(XmlElement e, ref KuntaGmlObject o)
		{
			switch (e.Name)
			{
				case XmlTagLocations:
					o.AddGeometry(GetLocations(e));
					return true;

                case XmlTagLabelLocation:
                    o.AddGeometry(GetReferencePoint(e));
                    return true;

				default:
					return false;
			}
		}
		
		private static List<IGmlGeometry> GetLocations(XmlElement locations)
		{
			List<IGmlGeometry> ret = new List<IGmlGeometry>();
			if (locations.Name != XmlTagLocations)
				return ret;
			
			// Non-element children such as comments or whitespace are skipped here; each element
			// child is read as one Sijainti.
			foreach (XmlNode n in locations.ChildNodes)
			{
				XmlElement e = n as XmlElement;
				if (e == null)
					continue;
				ret.AddRange(GetLocation(e));
			}

			return ret;
		}
		
		private static List<IGmlGeometry> GetLocation(XmlElement location)
		{
			List<IGmlGeometry> ret = new List<IGmlGeometry>();
			// The name test ignores case, so both Sijainti and sijainti are accepted; unknown
			// child tags are ignored below.
			if (location.Name.ToLower() != XmlTagLocation.ToLower())
				return ret;
			
			// The foreach casts every child node to XmlElement, so a text or comment node here
			// throws; the same holds in GetArea and GetReferencePoint.
			foreach (XmlElement e in location.ChildNodes)
			{
				switch (e.Name)
				{
					case XmlTagArea:			ret.AddRange(GetArea(e));			break;
					case XmlTagReferencePoint:	ret.AddRange(GetReferencePoint(e));	break;
					case XmlTagMiddleLine:		ret.AddRange(GetMiddleLine(e));		break;
					case XmlTagSideLine:		ret.AddRange(GetSideLine(e));		break;
					default:
						break;
				}
			}

			return ret;
		}
		
		private static List<IGmlGeometry> GetArea(XmlElement loc)
		{
			List<IGmlGeometry> ret = new List<IGmlGeometry>();
			if (loc.Name != XmlTagArea)
				return ret;
			
			foreach (XmlElement e in loc.ChildNodes)
			{
				// Only polygon and polyhedral surface children are read, each passed the area tag
				// name.
				switch (e.Name)
				{
					case "gml:Polygon":
						ret.AddRange(GmlXmlInterpreter.GetPolygon(e, XmlTagArea));
						break;
					
					case "gml:PolyhedralSurface":
						ret.AddRange(GmlXmlInterpreter.GetPolyhedralSurface(e, XmlTagArea));
						break;

					default:
						break;
				}
			}
	
			return ret;	
		}
		
		/// <summary>
		/// Serves both reference points and label offset locations; only the reference-point form
		/// attaches a direction.
		/// </summary>
		private static List<IGmlGeometry> GetReferencePoint(XmlElement loc)
		{
			List<IGmlGeometry> ret = new List<IGmlGeometry>();
            if (loc.Name != XmlTagReferencePoint && loc.Name != XmlTagLabelLocation) 
                return ret;

			foreach (XmlElement e in loc.ChildNodes)
			{
                if (loc.Name == XmlTagReferencePoint)
                {
                    List<IGmlGeometry> test = new List<IGmlGeometry>();
                    if (e.Name == "gml:Point")
                        test.AddRange(GmlXmlInterpreter.GetPoint(e, XmlTagReferencePoint));

                    // The direction is read from the enclosing reference-point element and set on
                    // the first parsed point only when it is a GmlPoint3d.
                    if (test.Count > 0 && test[0] is GmlPoint3d)
                    {
                        ((GmlPoint3d)test[0]).SetAttributes(GeneralXmlInterpreter.GetDirectionFromReferencePoint(loc, XmlTagDirection, XmlTagDirectionSub));
                    }

                    ret.AddRange(test);
                }

				if (loc.Name == XmlTagLabelLocation)
				{
					if (e.Name == "gml:Point")
						ret.AddRange(GmlXmlInterpreter.GetPoint(e, XmlTagLabelLocation));
				}
			}
	
			return ret;	
		}
		
		private static List<IGmlGeometry> GetMiddleLine(XmlElement loc)
		{
			List<IGmlGeometry> ret = new List<IGmlGeometry>();
			if (loc.Name != XmlTagMiddleLine)
				return ret;

            // GetLine appends the line geometry to ret by ref with the middle-line tag as its
            // argument; GetSideLine does the same with the side-line tag.
            GmlXmlInterpreter.GetLine(ref ret, loc, XmlTagMiddleLine);
			
			return ret;
		}
		
		private static List<IGmlGeometry> GetSideLine(XmlElement loc)
		{
			List<IGmlGeometry> ret = new List<IGmlGeometry>();
			if (loc.Name != XmlTagSideLine)
				return ret;

            GmlXmlInterpreter.GetLine(ref ret, loc, XmlTagSideLine);

			return ret;
		}
	}
}
