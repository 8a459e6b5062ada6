/*
 * Supplies fallback values and placeholder objects for KuntaGML elements, keyed by their qualified
 * element name (akaava:, kanta:, gml:). GetConverted passes through non-empty input, rewrites
 * kanta:maaraalatunnus into a fixed-width form, and falls back to GetDefault for empty input or
 * any exception. GetDefaultObject either builds an empty gml surface or curve skeleton or wraps a
 * GetDefault value in a new object. GetDefaultLocationObject builds a nested location tree from
 * the first geometry's purpose path, or from the parent's type when there is none. All members are
 * static, so the number formatter and the Incrementer are shared by every caller.
 */
using System;
using System.Linq;

using Cyvovo.Beldalio.OracleToGarnotro;
using Cyvovo.Beldalio.GmlXmlToGarnotro;
using LanvoVioNet;
using System.Xml;
using System.Globalization;
using System.Text.RegularExpressions;


using GARNOTRO.Base.Drawing;
using GARNOTRO.Base.Drawing.Entity;

namespace Cyvovo.Beldalio.KuntaGml
{
    class DefaultValueHandler
        {
            /// <summary>
            /// Invariant formatting keeps '.' as the decimal separator for heights whatever the
            /// current culture is.
            /// </summary>
            static NumberFormatInfo nfi = NumberFormatInfo.InvariantInfo;
            /// <summary>
            /// One shared instance supplies the numeric suffix for every generated akaava:tunnus
            /// value.
            /// </summary>
            static Incrementer inc = new Incrementer();

            /// <summary>
            /// Returns the default text for an element name. Names not listed return an empty
            /// string, which GetConverted and GetDefaultObject pass on unchanged. Date elements use
            /// the local date of the call.
            /// </summary>
            public static string GetDefault(string elementName, KuntaGmlObject parent)
            {
               
                switch (elementName)
                {

                    case "akaava:toimitusPvm":
                        DateTime now = DateTime.Now;
                        return XmlConvert.ToString(now.Date, "yyyy-MM-dd");
                    case "akaava:kieli1":
                        return "fi-FI";
                    case "akaava:muuKaavatunnus":
                        return "0";
                    case "akaava:kaavanvaihe":
                        return "ei tiedossa";
                    case "akaava:kaavatyyppi":
                        return "ei tiedossa";
                    case "akaava:kaavatunnus":
                        return "kaava";
                    case "akaava:kohteenvaihe":
                        return "ei tiedossa";
                    case "akaava:sitova":
                        return "ei tiedossa";
                    case "akaava:poistettava":
                        return "false";
                    case "akaava:maanalainen":
                        return "false";
                    case "akaava:tunnus":
                        // The parent's own or inherited id wins. Only when that is empty is a name
                        // built from the counter, such as "kaava_" followed by its next value.
                        if (parent.GetIdOrInheritedId() == "")
                        {
                            return "kaava_" + inc.Next().ToString();
                        }
                        else
                            return parent.GetIdOrInheritedId();
                    case "akaava:kaavamaarayskirjasto":
                        return "31.3.2000 Ympäristöministeriön asetus MRL:n mukaisista kaavamerkinnöistä";
                    case "kanta:toimitusPvm":
                        DateTime no = DateTime.Now;
                        return XmlConvert.ToString(no.Date, "yyyy-MM-dd");
                    case "kanta:alkuPvm":
                        // Unlike toimitusPvm, this keeps the full time of day, and RoundtripKind
                        // writes it with its local offset.
                        return XmlConvert.ToString(DateTime.Now, XmlDateTimeSerializationMode.RoundtripKind);
                    case "kanta:kieli":
                        return "fi-FI";
                    case "kanta:korkeus":
                        // The height comes from the first geometry that can give a Z: the first
                        // vertex of a non-empty GmlPolyArc, a GmlPoint3d, or a GmlText insertion
                        // point. Empty polyarcs and other geometry types are skipped. The value is
                        // written with four decimals, so 12.5 becomes "12.5000". If nothing
                        // matches, the result is "0".
                        if (parent.Geometries.Count > 0)
                        {
                            foreach (IGmlGeometry gml in parent.Geometries)
                            {

                                if (gml is GmlPolyArc)
                                {
                                    GmlPolyArc geom = (GmlPolyArc)gml;
                                    if (geom.Count > 0)
                                    {
                                        return geom.get_VertexAt(0).Z.ToString("F4", nfi);                                    
                                    }
                            
                                }
                                if (gml is GmlPoint3d)
                                {
                                    GmlPoint3d geom = (GmlPoint3d)gml;
                                    return geom.Z.ToString("F4", nfi);  
                                }
                                if (gml is GmlText)
                                {
                                    GmlText geom = (GmlText)gml;
                                    return geom.InsertionPoint.Z.ToString("F4", nfi);  
                                }
                            }
                        }
                        return "0";
                    case "kanta:kiinteistotunnus":
                        return "00000000000000";
                    case "kanta:maaraalatunnus":
                        return "00000000000000M0000";
                    case "kanta:raideliikenteentyyppi":
                        return "muu";
                    default:
                        return "";

                }

            }

            


            /// <summary>
            /// Returns the value to write for an element, using the incoming text where possible
            /// and the element's default otherwise.
            /// </summary>
            public static string GetConverted(string original, string elementName, KuntaGmlObject parent)
            {
               
                 try
                 {
   
                    switch (elementName)
                    {
                        case "kanta:maaraalatunnus":
                            // The pattern is 3+3+4+4 digits, then M and 4 more digits. It is not
                            // anchored, so it matches anywhere in the string. Input that already
                            // matches is returned unchanged.
                            Regex reg = new Regex("([0-9]{3}){2}([0-9]{4}){2}M[0-9]{4}");
                            if( reg.IsMatch(original) )
                            {
                                    return original;
                            }
                            else{
                                // Otherwise the input is read as five dash-separated parts. They
                                // are left-padded to widths 3, 3, 4 and 4, and the last part loses
                                // any 'M', is padded to 4 and gets 'M' put back in front. For
                                // example, "91-1-2-3-M5" becomes "09100100020003M0005". With fewer
                                // than five parts, the indexing throws and the catch below returns
                                // the default.
                                string[] parts = original.Split('-');
                                string newString = parts[0].PadLeft(3,'0')+
                                            parts[1].PadLeft(3,'0')+
                                            parts[2].PadLeft(4,'0')+
                                            parts[3].PadLeft(4,'0')+
                                            "M"+parts[4].Replace("M","").PadLeft(4,'0');
                                return newString;
                               
                                
                            }
                        default:
                            // Null or empty input falls through to the element default. Any other
                            // text is kept as it is.
                            if (!string.IsNullOrEmpty(original))
                            {
                                return original;
                            }
                        
                            return GetDefault(elementName, parent);

                    }
                }
                catch
                {
                    // Any exception raised during conversion yields the element default instead of
                    // reaching the caller.
                    return GetDefault(elementName, parent);
                }
            }

            /// <summary>
            /// The abstract gml:_Surface and gml:_Curve are replaced by an empty concrete
            /// gml:Polygon, or by a gml:Curve with an empty gml:segments child. Every other name
            /// gets an object whose "[this]" property holds the GetDefault text, which may be
            /// empty.
            /// </summary>
            public static KuntaGmlObject GetDefaultObject(string elementName, KuntaGmlObject parent)
            {

                KuntaGmlObject gmlObject = new KuntaGmlObject("", elementName);
                KuntaGmlObject geom;
                switch (elementName)
                {
                    case "gml:_Surface":
                        return new KuntaGmlObject("", "gml:Polygon");
                    case "gml:_Curve":
                        geom = new KuntaGmlObject("", "gml:Curve");
                        geom.AddSubObject(new KuntaGmlObject("", "gml:segments"));
                        return geom;
                }

                string gv = GetDefault(elementName, parent);
                gmlObject.AddProperty( "[this]", gv );

                return gmlObject;
            }

            public static KuntaGmlObject GetDefaultLocationObject(KuntaGmlObject parent, string locationTag)
            {
                string tmp = "";
                if (parent.Geometries.Count > 0)
                {
                    // The purpose of the first geometry decides the shape of the tree. With no
                    // geometries, it stays empty and the parent type decides below.
                    tmp = parent.Geometries[0].GetPurpose();

                }

                KuntaGmlObject geom = new KuntaGmlObject("", locationTag);
                geom.AddSubObject(new KuntaGmlObject("", "gml:Polygon"));

                // A purpose with a slash is read as a path. If its second segment is empty, as in
                // "x/", the result is fixed: akaava:sijainti containing akaava:alue. Otherwise
                // each segment nests inside the previous one, so "a/b/c" gives a containing b
                // containing c.
                if (tmp.Contains("/"))
                {
                    if (tmp.Split('/')[1].Length == 0)
                    {
                        geom = new KuntaGmlObject("", "akaava:sijainti");
                        geom.AddSubObject(new KuntaGmlObject("", "akaava:alue"));
                    }
                    else
                    {
                        geom = new KuntaGmlObject("", tmp.Split('/')[0]);
                        KuntaGmlObject curr = geom;
                        KuntaGmlObject subObj = geom;
                        for (int i = 1; i < tmp.Split('/').Length; i++)
                        {
                            subObj = new KuntaGmlObject("", tmp.Split('/')[i]);
                            curr.AddSubObject(subObj);
                            curr = subObj;
                        }
                    }
                }
                else
                {
                    // A plain purpose name replaces locationTag as the outer element, with a
                    // gml:Polygon child.
                    if (tmp != "")
                    {
                        geom = new KuntaGmlObject("", tmp);
                        geom.AddSubObject(new KuntaGmlObject("", "gml:Polygon"));
                    }
                }

                // Without a purpose, the parent type chooses the tree. akaava:kunnanosa and
                // akaava:Tontti get locationTag/akaava:alue. The listed area types get
                // locationTag/akaava:AlueSijainti/akaava:alue. Any other type keeps the
                // locationTag with the gml:Polygon child built above.
                if (tmp == "")
                {
                    switch (parent.Type)
                    {
                        case "akaava:kunnanosa":
                            KuntaGmlObject t = new KuntaGmlObject("", locationTag);
                            t.AddSubObject(new KuntaGmlObject("", "akaava:alue"));
                            return t;

                        case "akaava:Rakennusala":
                            return GetEmptyAreaPlanSijainti_AlueSijainti_Alue(locationTag);
                        case "akaava:Suojelualuemaarays":
                            return GetEmptyAreaPlanSijainti_AlueSijainti_Alue(locationTag);
                        case "akaava:Muualue":
                            return GetEmptyAreaPlanSijainti_AlueSijainti_Alue(locationTag);
                        case "akaava:Kaavamaaraysalue":
                            return GetEmptyAreaPlanSijainti_AlueSijainti_Alue(locationTag);
                        case "akaava:Maisema-alue":
                            return GetEmptyAreaPlanSijainti_AlueSijainti_Alue(locationTag);
                        case "akaava:Johdoillevarattualue":
                            return GetEmptyAreaPlanSijainti_AlueSijainti_Alue(locationTag);
                        case "akaava:Liikennointi":
                            return GetEmptyAreaPlanSijainti_AlueSijainti_Alue(locationTag);
                        case "akaava:Tontti":
                            return GetEmptyAreaPlanSijainti_Alue(locationTag);
                        default:
                            return geom;
                    }
                }
                    
                return geom;

            }

            /// <summary>
            /// Always returns "1900-01-01", a fixed placeholder date.
            /// </summary>
            public static string GetDefaultDateTime()
            {
                return XmlConvert.ToString(new DateTime(1900, 1, 1).Date, "yyyy-MM-dd");
            }

            /// <summary>
            /// Builds name/akaava:AlueSijainti/akaava:alue with no geometry inside.
            /// </summary>
            private static KuntaGmlObject GetEmptyAreaPlanSijainti_AlueSijainti_Alue(string name)
            {
                KuntaGmlObject geom = new KuntaGmlObject("", name);
                KuntaGmlObject geom2 = new KuntaGmlObject("", "akaava:AlueSijainti");
                geom2.AddSubObject(new KuntaGmlObject("", "akaava:alue"));
                geom.AddSubObject(geom2);
                return geom;
            }


            /// <summary>
            /// Builds name/akaava:alue with no intermediate AlueSijainti level.
            /// </summary>
            private static KuntaGmlObject GetEmptyAreaPlanSijainti_Alue(string name)
            {
                KuntaGmlObject geom = new KuntaGmlObject("", name);
                geom.AddSubObject(new KuntaGmlObject("", "akaava:alue"));
                return geom;
            }

        }
}
