/*
 * Extends MappingObject with a reverse layer, line and general purposes, a free-text element and
 * two link mode flags, all empty or No when built from a name. Setting ReverseLayer redirects
 * Layer, which is how LayerReverseMapper gives each reverse layer of an element its own entry.
 */
using System;

namespace Cyvovo.Beldalio.KuntaGml
{
	public class ReverseMappingObject : MappingObject, ICloneable
	{
        public enum MapIdAsLinkState { No = 0, OrderArea = 1, UsageArea = 2, LinkIdOrderArea = 3, LinkIdUsageArea = 4 }
        public enum MapLinkAsIdState { No = 0, Yes = 1 }

        private string reverseLayer;
        private string linePurpose;
        private string purpose;
        private string freeTextElement;
        private MapIdAsLinkState mapIdAsLink;
        private MapLinkAsIdState mapLinkAsId;

		
		public ReverseMappingObject (string name) : base(name)
		{
			reverseLayer = "";
			linePurpose = "";
			purpose = "";
			freeTextElement = "";
			mapIdAsLink = MapIdAsLinkState.No;
            MapLinkAsId = MapLinkAsIdState.No;
		}
		
		public ReverseMappingObject(ReverseMappingObject rmo) : base(rmo)
		{
			reverseLayer = rmo.reverseLayer;
			linePurpose = rmo.linePurpose;
			purpose = rmo.purpose;
			freeTextElement = rmo.freeTextElement;
			mapIdAsLink = rmo.mapIdAsLink;
			mapLinkAsId = rmo.mapLinkAsId;
		}
		
		/// <summary>
		/// Reads the reverse layer when one is set, else the base layer; the setter only writes the
		/// base layer, so while ReverseLayer is set, assigning Layer does not change what is read.
		/// </summary>
		public override string Layer
		{
			get
			{
				if (reverseLayer == "")
					return layer;
				else
					return reverseLayer;
			}

			set
			{
				layer = value;
			}
		}
		
		public string ReverseLayer
		{
			get { return reverseLayer; }
			set { reverseLayer = value; }
		}

		public string LinePurpose
		{
			get { return linePurpose; }
			set { linePurpose = value; }
		}
		
		public string Purpose
		{
			get { return purpose; }
			set { purpose = value; }
		}
		
		public string FreeTextElement
		{
			get { return freeTextElement; }
			set { freeTextElement = value; }
		}
	
		public MapIdAsLinkState MapIdAsLink
		{
			get { return mapIdAsLink; }
			set { mapIdAsLink = value; }
		}

        public MapLinkAsIdState MapLinkAsId
		{
			get { return mapLinkAsId; }
			set { mapLinkAsId = value; }
		}

        #region ICloneable Members

        /// <summary>
        /// Hides the base Clone; because this class lists ICloneable again, calls through
        /// ICloneable reach this version, while a call through a MappingObject reference returns a
        /// plain MappingObject.
        /// </summary>
        public new object Clone()
        {
            ReverseMappingObject rmo = new ReverseMappingObject(this);
            return rmo;
        }

        #endregion

    }
}
