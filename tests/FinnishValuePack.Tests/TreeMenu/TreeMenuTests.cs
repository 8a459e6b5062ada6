/*
 * Loads a code page 1252 menu file into the pelsanor window, picks items from the tree and from a
 * search, and checks through a Lisp variable which item commands ran.
 */
using System.Text;
using FinnishValuePack.Tests.AcadHost;
using Xunit;

namespace FinnishValuePack.Tests.TreeMenu
{
    public class TreeMenuTests
    {
        [Fact]
        public void PelsanorShowsTheMenuAndAChosenOrSearchedItemRunsItsCommandButADisabledOneNone()
        {
            var run = new HostRun();
            // Header lines start with a bar; each item line is a backslash path followed by
            // bar-separated settings, and one item is marked mode=disabled.
            run.File("valikko.mn6", "|windowTitle=Testivalikko\r\n|searchText=Hae...\r\n" +
                "Kaavoitus\\Merkinnät\\Rakennusala|icon=0|command=(setq valittu \"ra\")|tooltip=Rakennusalan raja\r\n" +
                "Kaavoitus\\Viivat|icon=0|command=(setq valittu \"viiva\")|tooltip=x\r\n" +
                "Kaavoitus\\Pois|icon=0|mode=disabled|command=(setq valittu \"pois\")|tooltip=x\r\n", Encoding.GetEncoding(1252));
            run.Run("answer valikko.mn6", "command pelsanor",
                    "control tvMain Kaavoitus\\Merkinnät\\Rakennusala", "control tvMain Kaavoitus\\Pois", "lisp (list valittu)",
                    "control tbSearch viiv", "control tvSearchResults Kaavoitus -> Viivat", "lisp (list valittu)");
            Assert.True(run.ExitCode == 0, run.Output);
            // Picking the disabled item after Rakennusala leaves valittu at ra.
            Assert.Contains("(list valittu)\n(\"ra\")", run.Output);
            Assert.EndsWith("(list valittu)\n(\"viiva\")\n", run.Output);
        }
    }
}
