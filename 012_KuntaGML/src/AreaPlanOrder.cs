/*
 * AreaPlanOrder gathers the data for one plan order: a code, a description, a text and
 * duplicate-free lists of usage-area and order-target ids. ToKuntaGmlObject turns it into a tree
 * of KuntaGmlObject nodes. AreaPlanOrderDataHandler builds these objects and merges repeated input
 * into them.
 */
using System;
using System.Collections.Generic;

namespace Cyvovo.Beldalio.KuntaGml {
  /// <summary>
  /// Equality against a string compares the description, not the code.
  /// </summary>
  public class AreaPlanOrder : IEquatable<string> {
    private string code;
    private string description;
    private string text;

    private List<string> usageIds;
    private List<string> orderIds;

    public AreaPlanOrder(string code, string description) {
      this.code=code;
      this.description=description;

      // Text starts empty so the handler can tell whether a text has already been set.
      this.text="";
      this.usageIds=new List<string>();
      this.orderIds=new List<string>();
    }

    public string Description {
      get { return description; }
    }

    public string Text {
      get { return text; }
      set { text=value; }
    }

    /// <summary>
    /// The Contains check is linear and skips duplicates, and the first-seen order is kept for
    /// output.
    /// </summary>
    public void AddUsageId(string id) {
      if (!usageIds.Contains(id)) usageIds.Add(id);
    }

    public void AddOrderId(string id) {
      if (!orderIds.Contains(id)) orderIds.Add(id);
    }

    /// <summary>
    /// A Kaavamaarays node always gets tunnus (code), kaavamerkinta (text) and
    /// maaraysteksti_primaari (description), each value under the "[this]" key. A link container is
    /// added only when its list is non-empty. For example, usage ids A1 and A2 give one
    /// kayttotarkoitusaluelinkit holding two KayttotarkoitusalueLinkki nodes, each with a tunnus.
    /// </summary>
    public KuntaGmlObject ToKuntaGmlObject() {
      KuntaGmlObject kuntaGmlObject = new KuntaGmlObject("", "akaava:Kaavamaarays");

      KuntaGmlObject subTunnus = new KuntaGmlObject("", "akaava:tunnus");
      subTunnus.AddProperty("[this]", code);

      KuntaGmlObject subKaavamerkinta = new KuntaGmlObject("", "akaava:kaavamerkinta");
      subKaavamerkinta.AddProperty("[this]", text);

      KuntaGmlObject subMaaraysteksti_primaari = new KuntaGmlObject("", "akaava:maaraysteksti_primaari");
      subMaaraysteksti_primaari.AddProperty("[this]", description);

      kuntaGmlObject.AddSubObject(subTunnus);
      kuntaGmlObject.AddSubObject(subKaavamerkinta);
      kuntaGmlObject.AddSubObject(subMaaraysteksti_primaari);

      if (usageIds.Count>0) {
        KuntaGmlObject subKayttotarkoitusalueLinkit = new KuntaGmlObject("", "akaava:kayttotarkoitusaluelinkit");

        foreach (string id in usageIds) {
          KuntaGmlObject subKayttotarkoitusalueLinkki = new KuntaGmlObject("", "akaava:KayttotarkoitusalueLinkki");
          
          KuntaGmlObject subTunnus2 = new KuntaGmlObject("", "akaava:tunnus");
          subTunnus2.AddProperty("[this]", id);

          subKayttotarkoitusalueLinkki.AddSubObject(subTunnus2);
          subKayttotarkoitusalueLinkit.AddSubObject(subKayttotarkoitusalueLinkki);
        }

        kuntaGmlObject.AddSubObject(subKayttotarkoitusalueLinkit);
      }

      if (orderIds.Count>0) {
        KuntaGmlObject subMaarayskohdelinkit = new KuntaGmlObject("", "akaava:maarayskohdelinkit");

        foreach (string id in orderIds) {
          KuntaGmlObject subKayttotarkoitusalueLinkki = new KuntaGmlObject("", "akaava:MaarayskohdeLinkki");

          KuntaGmlObject subTunnus3 = new KuntaGmlObject("", "akaava:tunnus");
          subTunnus3.AddProperty("[this]", id);

          subKayttotarkoitusalueLinkki.AddSubObject(subTunnus3);
          subMaarayskohdelinkit.AddSubObject(subKayttotarkoitusalueLinkki);
        }

        kuntaGmlObject.AddSubObject(subMaarayskohdelinkit);
      }

      return kuntaGmlObject;
    }

    /// <summary>
    /// Matches when the description equals the given string exactly, including null with null.
    /// </summary>
    public bool Equals(string other) {
      return description==other;
    }
  }
}
