/*
 * Three static factories each build a fresh DataBaseStructure that lists table keys, a second
 * label and the ordered column names for one group of tables: the work header tables, the
 * measurement-row tables and the reference tables. The measurement group links back to the header
 * group, because every measurement entry's second argument is a key registered in
 * GetSoundingTypeDefinition. Renaming a header key therefore means changing the matching
 * measurement entry too. Nothing is cached, so each call rebuilds its whole structure from the
 * literals below.
 */
namespace Cyvovo.Beldalio.SolteVel.Common
{
    /// <summary>
    /// Luokka määrää tietokannan taulujen sarakkeet, jotka voidaan määritellä kokonaiset taulut
    /// </summary>
    public class DataBaseStructureDefinitions
    {
        /// <summary>
        /// Tietokannan taulut, joihin auki ajettu työ poraus tallentaa tulok
        /// Avaint on taulun nimi ja arvo string[] taulun sarakenimilistalle. Sarake nimät tässa
        /// määritellään samoiksi, kuin tietokannassa.
        /// Huomaa, että sarakenimet asetettuina ABS-malleihin on aina samassa järjestyksessä kuin
        /// tietokannan sarakkeet.
        /// </summary>
        public static DataBaseStructure GetSoundingTypeDefinition()
        {
            // Each call creates a new instance, so one caller's edits to the returned structure
            // never show up in another call's result.
            DataBaseStructure list = new DataBaseStructure();
            // Each Add takes the table key, a display label and the column array. The drilling
            // tables share the first seven columns, projekti through lahdetyo, and only
            // painokairaus carries tankopaks before pohjavpinta.
            list.Add("painokairaus", "Painokairaus", new string[] { "projekti", "snr", "ptunnus", "kalusto", "henkilo", "tutkpvm", "lahdetyo", "tankopaks", "pohjavpinta", "paattymistapa", "paattymissyv", "loper", "ldate" });
            list.Add("heijarikairaus", "Heijarikairaus", new string[] { "projekti", "snr", "ptunnus", "kalusto", "henkilo", "tutkpvm", "lahdetyo", "pohjavpinta", "paattymistapa", "paattymissyv", "loper", "ldate" });
            list.Add("tarykairaus", "Tärykairaus", new string[] { "projekti", "snr", "ptunnus", "kalusto", "henkilo", "tutkpvm", "lahdetyo", "pohjavpinta", "paattymistapa", "paattymissyv", "loper", "ldate" });
            // putkikairaus, porakonekairaus and kallionaytekairaus add kalliopinta between
            // pohjavpinta and paattymistapa. Because columns follow the database order, it cannot
            // simply be appended at the end.
            list.Add("putkikairaus", "Putkikairaus", new string[] { "projekti", "snr", "ptunnus", "kalusto", "henkilo", "tutkpvm", "lahdetyo", "pohjavpinta", "kalliopinta", "paattymistapa", "paattymissyv", "loper", "ldate" });
            // siipikairaus inserts four extra columns after lahdetyo. This moves pohjavpinta and
            // every later column four places further on than in the other drilling tables.
            list.Add("siipikairaus", "Siipikairaus", new string[] { "projekti", "snr", "ptunnus", "kalusto", "henkilo", "tutkpvm", "lahdetyo", "aikakerr", "kalibkerr", "siipilev", "siipikrk", "pohjavpinta", "paattymistapa", "paattymissyv", "loper", "ldate" });
            list.Add("porakonekairaus", "Porakonekairaus", new string[] { "projekti", "snr", "ptunnus", "kalusto", "henkilo", "tutkpvm", "lahdetyo", "pohjavpinta", "kalliopinta", "paattymistapa", "paattymissyv", "loper", "ldate" });
            list.Add("cptukairaus", "CPTU-kairaus", new string[] { "projekti", "snr", "ptunnus", "kalusto", "henkilo", "tutkpvm", "lahdetyo", "pohjavpinta", "paattymistapa", "paattymissyv", "loper", "ldate" });
            list.Add("purheijarikairaus", "Puristinheijarikairaus", new string[] { "projekti", "snr", "ptunnus", "kalusto", "henkilo", "tutkpvm", "lahdetyo", "pohjavpinta", "paattymistapa", "paattymissyv", "loper", "ldate" });
            list.Add("kallionaytekairaus", "Kallionäytekairaus", new string[] { "projekti", "snr", "ptunnus", "kalusto", "henkilo", "tutkpvm", "lahdetyo", "karttasuunta", "poraussuunta", "pohjavpinta", "kalliopinta", "paattymistapa", "paattymissyv", "loper", "ldate" });
            // The two sample tables drop the termination columns and list ptunnus seventh, after
            // lahdetyo, instead of third as in the drilling tables. Code that maps columns by
            // position cannot assume a shared prefix across all header tables.
            list.Add("hairiintynyt_nayte", "Häiriintynyt näyte", new string[] { "projekti", "snr", "kalusto", "henkilo", "tutkpvm", "lahdetyo", "ptunnus", "ottotapa", "loper", "ldate" });
            list.Add("hairiintymaton_nayte", "Häiriintymätön näyte", new string[] { "projekti", "snr", "kalusto", "henkilo", "tutkpvm", "lahdetyo", "ptunnus", "ottotapa", "loper", "ldate" });
            // orsivesi and pohjavesi have identical column lists, and neither has kalusto or
            // henkilo.
            list.Add("orsivesi", "Orsivesi", new string[] { "projekti", "snr", "ptunnus", "tutkpvm", "lahdetyo", "putkenylapkorko", "putkenalapkorko", "siivilaosanpit", "loper", "ldate" });
            list.Add("pohjavesi", "Pohjavesi", new string[] { "projekti", "snr", "ptunnus", "tutkpvm", "lahdetyo", "putkenylapkorko", "putkenalapkorko", "siivilaosanpit", "loper", "ldate" });
            // The spare columns of koekuoppa are named datas1 to datas9, while its measurement
            // table koekuoppa_mittaus uses data1 to data9.
            list.Add("koekuoppa", "Koekuoppa", new string[] { "projekti", "snr", "ptunnus", "ottotapa", "kalusto", "henkilo", "tutkpvm", "lahdetyo", "datas1", "datas2", "datas3", "datas4", "datas5", "datas6", "datas7", "datas8", "datas9", "loper", "ldate" });
            // tulkinta uses tulkpvm where the other tables use tutkpvm, and it has no loper or
            // ldate columns.
            list.Add("tulkinta", "Tulkinta", new string[] { "projekti", "snr", "henkilo", "tulkpvm", "peruste", "huomautus" });
            // rakeisuus is registered with the same key and columns here and in
            // GetMeteringTableDefinition, so both lists have to change together to stay alike.
            list.Add("rakeisuus", "rakeisuus", new string[] { "projekti", "labor", "seulakoko", "lapaisy" });

            return list;
        }

        /// <summary>
        /// Tietokannan taulut empiiristen mittauksien tallentamista varten
        /// </summary>
        public static DataBaseStructure GetMeteringTableDefinition()
        {
            DataBaseStructure list = new DataBaseStructure();
            // The second argument is the key of the matching header table rather than a display
            // label. For example, painomittaus points to painokairaus, whose columns are built in
            // GetSoundingTypeDefinition. Drilling measurement rows start with projekti, snr and
            // ptunnus, which are also the first three columns of their header.
            list.Add("painomittaus", "painokairaus", new string[] { "projekti", "snr", "ptunnus", "syvyys", "kuorma", "puolik", "maalaji", "kommentti" });
            list.Add("heijarimittaus", "heijarikairaus", new string[] { "projekti", "snr", "ptunnus", "syvyys", "lyonti", "maalaji", "kommentti" });
            list.Add("tarymittaus", "tarykairaus", new string[] { "projekti", "snr", "ptunnus", "syvyys", "maalaji", "kommentti" });
            list.Add("putkimittaus", "putkikairaus", new string[] { "projekti", "snr", "ptunnus", "syvyys", "aika", "maalaji", "kommentti" });
            // Unlike the other drilling measurement tables, siipimittaus has no maalaji column.
            list.Add("siipimittaus", "siipikairaus", new string[] { "projekti", "snr", "ptunnus", "syvyys", "leikkluj", "leikklujh", "jaannosl", "sensit", "kommentti" });
            list.Add("porakonemittaus", "porakonekairaus", new string[] { "projekti", "snr", "ptunnus", "syvyys", "aika", "maalaji", "kommentti" });
            list.Add("cptumittaus", "cptukairaus", new string[] { "projekti", "snr", "ptunnus", "syvyys", "kokvastus", "vaippavastus", "karkivastus", "huokosp", "maalaji", "kommentti" });
            list.Add("purheijarimittaus", "purheijarikairaus", new string[] { "projekti", "snr", "ptunnus", "syvyys", "ktapa", "puristusvoima", "vaantomomentti", "maalaji", "kommentti" });
            list.Add("kallionaytemittaus", "kallionaytekairaus", new string[] { "projekti", "snr", "ptunnus", "syvyys", "rqd", "rikko", "liusk", "rakol", "vesimen", "maalaji", "kommentti" });
            // Sample measurement tables identify rows by labor and naytenr instead of ptunnus and
            // place syvyys2 last. koekuoppa_mittaus lists syvyys2 sixth, right after syvyys.
            list.Add("hairiintynyt_mittaus", "hairiintynyt_nayte", new string[] { "projekti", "snr", "labor", "naytenr", "syvyys", "humuspit", "vesipit", "hienousl", "juoksur", "kieritysr", "vedenlap", "routivuus", "kantavuusl", "tilavpainok", "tilavpainom", "ominaispaino", "maalaji", "kommentti", "syvyys2" });
            // hairiintymaton_mittaus matches hairiintynyt_mittaus except for leikkluj, leikklujh
            // and sensit inserted after vedenlap. As a result, routivuus and every later column
            // sit three places further on.
            list.Add("hairiintymaton_mittaus", "hairiintymaton_nayte", new string[] { "projekti", "snr", "labor", "naytenr", "syvyys", "humuspit", "vesipit", "hienousl", "juoksur", "kieritysr", "vedenlap", "leikkluj", "leikklujh", "sensit", "routivuus", "kantavuusl", "tilavpainok", "tilavpainom", "ominaispaino", "maalaji", "kommentti", "syvyys2" });
            list.Add("orsivesimittaus", "orsivesi", new string[] { "projekti", "snr", "ptunnus", "pvm", "syvyys", "kommentti" });
            list.Add("pohjavesimittaus", "pohjavesi", new string[] { "projekti", "snr", "ptunnus", "pvm", "syvyys", "kommentti" });
            list.Add("koekuoppa_mittaus", "koekuoppa", new string[] { "projekti", "snr", "labor", "naytenr", "syvyys", "syvyys2", "humuspit", "vesipit", "hienousl", "juoksur", "kieritysr", "vedenlap", "routivuus", "kantavuusl", "tilavpainok", "tilavpainom", "ominaispaino", "data1", "data2", "data3", "data4", "data5", "data6", "data7", "data8", "data9", "maalaji", "kommentti" });
            // tulkintamittaus has no ptunnus and relies on projekti, snr and the two depth
            // columns.
            list.Add("tulkintamittaus", "tulkinta", new string[] { "projekti", "snr", "suht_syvyys", "syvyys", "maalaji", "paramt", "litofasies", "vedenjohtluokka", "kommentti" });            
            list.Add("rakeisuus", "rakeisuus", new string[] { "projekti", "labor", "seulakoko", "lapaisy" });

            return list;
        }

        /// <summary>
        /// Tietokannan taulut, jotka sisältävät pohjatiedot (viitetiedot)
        /// </summary>
        public static DataBaseStructure GetBaseInfoDefinition()
        {
            DataBaseStructure list = new DataBaseStructure();
            // Reference table keys are upper case, unlike the lower-case keys of the other two
            // factories, and the second argument is again a display label.
            list.Add("HENKILOT", "Henkilöt",new string[]{"henkilo", "nimi"});
            list.Add("MAALAJIT", "Maalajit", new string[] { "maalnimi", "maalsymb" });
            list.Add("KALUSTOT", "Kalustot", new string[] {"kalusto", "nimi"});
            // VIDTYONIMI holds lahdetyo and ptunnus, two columns that also appear in the header
            // tables.
            list.Add("VIDTYONIMI", "Työnimet", new string[] { "lahdetyo", "ptunnus", "tyonimi" });
            // GEOMAALAJIT, LITOFASIES and VEDENJOHTAVUUS share the same three-column layout of nr,
            // koodi and selitys.
            list.Add("GEOMAALAJIT", "Geomaalajit", new string[] { "nr", "koodi", "selitys" });
            list.Add("LITOFASIES", "Litofaasit", new string[] { "nr", "koodi", "selitys" });
            list.Add("VEDENJOHTAVUUS", "Vedenjohtavuus", new string[] { "nr", "koodi", "selitys" });
            // PARAMETRI rows carry projekti and paramt, and both names are also columns of
            // tulkintamittaus.
            list.Add("PARAMETRI", "Parametri", new string[] { "projekti", "paramt", "tilavpaino", "vesipit", "koheesio", "kitkak", "mod1", "mod2", "jannityse1", "jannityse2", "esikpaine", "kimmomod", "suljleikkl", "kaivulk", "kayttolk" });
            // COORDCONVCOEFFS holds a from_srid and to_srid pair with offsets x0, y0 and z0, six
            // coefficients a to f, and a separate final_srid.
            list.Add("COORDCONVCOEFFS", "Koordinaatistomuunnokset", new string[] { "coordsystem", "from_srid", "x0", "y0", "z0", "a", "b", "c", "d", "e", "f", "to_srid", "final_srid" });
            
            return list;
        }
    }
}
