/*
 * Groups order info by a code cut from the layer name and merges repeated calls into one
 * AreaPlanOrder per code. It can then append all of them under a KuntaGmlObject root.
 */
using System.Collections.Generic;

namespace Cyvovo.Beldalio.KuntaGml {
  public class AreaPlanOrderDataHandler {
    private Dictionary<string, AreaPlanOrder> db;

    public AreaPlanOrderDataHandler() {
      db=new Dictionary<string, AreaPlanOrder>();
    }

    public void AddOrderInfo(string layer, string description, string text, string usageId, string orderId) {
      AreaPlanOrder apo;
      string code="";

      // Example: "ABCDEFGHIJKLM_XY" has 16 characters, so the first rule is skipped.
      // "ABCDEFGHIJKLM_XYZ" has 17 with "_" at index 13, giving "XYZ". "ABCDEFGHIA_XYZ" matches
      // "A_" at index 9, also giving "XYZ". If neither rule fits, the code stays "", and all such
      // layers share that one order.
      if (layer.Length>=17 && layer.Substring(13, 1)=="_") code=layer.Substring(14);
      else if (layer.Length>=14 && layer.Substring(9, 2)=="A_") code=layer.Substring(11);

      // On a repeated code the description from the first call is kept and later ones are ignored.
      if (!db.ContainsKey(code)) {
        apo=new AreaPlanOrder(code, description);
        db.Add(code, apo);
      } else {
        apo=db[code];
      }

      // The first non-empty text wins.
      if (text!="" && apo.Text=="") apo.Text=text;

      if (usageId!="") apo.AddUsageId(usageId);
      if (orderId!="") apo.AddOrderId(orderId);
    }

    public KuntaGmlObject AddOrdersToRoot(ref KuntaGmlObject root) {
      // Finds or creates the kaavat, Kaava and kaavamaaraykset path, then returns the
      // kaavamaaraykset node that received the orders.
      KuntaGmlObject subKaavat=root.GetOrAddSubObjectByType("akaava:kaavat");
      KuntaGmlObject subKaava=subKaavat.GetOrAddSubObjectByType("akaava:Kaava");
      KuntaGmlObject subKaavamaaraykset=subKaava.GetOrAddSubObjectByType("akaava:kaavamaaraykset");

      AddOrdersToKuntaGmlObject(ref subKaavamaaraykset);

      return subKaavamaaraykset;
    }

    public void AddOrdersToKuntaGmlObject(ref KuntaGmlObject kgo) {
      foreach (KeyValuePair<string, AreaPlanOrder> kvp in db) {
        AddOrderToKuntaGmlObject(kvp.Value, ref kgo);
      }
    }

    public void AddOrderToKuntaGmlObject(AreaPlanOrder apo, ref KuntaGmlObject kgo) {
      KuntaGmlObject subKaavamaarays=apo.ToKuntaGmlObject();

      kgo.AddSubObject(subKaavamaarays);
    }

    public int Count {
      get { return db.Count; }
    }
  }
}
