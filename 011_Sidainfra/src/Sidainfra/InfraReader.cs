using System;
using System.IO;
using System.Text.RegularExpressions;
using Cyvovo.Beldalio.SolteVel.Common;
using GARNOTRO.Soundings;

namespace GARNOTRO.Soundings.InfraFileReader
{
    /// <summary>
    /// A simple reader and parser of infra files. Reads and preformats the file with a filechecker and then passes the content to the actual parser.
    /// </summary>
    public class InfraReader
    {
        public InfraReader()
        {
            mdo = new MissingDataOptions();
        }

        public InfraReader(MissingDataOptions mdo) : this()
        {
            this.mdo = mdo;
        }

        public InfraFile Read(String filename)
        {
            fo  = new FileInfo(filename);
            tfc = new TransferFileChecker(new SoundingTypeSelector(), fo, mdo.IdPrefix, mdo.IdCounterStart, mdo.Date, mdo.AutogenerateSecondaryPointId);

            string preformattedFileContent = tfc.CheckEverything();
            
            return ReadChecked(preformattedFileContent);
        }
        
        private FileInfo fo;
        private TransferFileChecker tfc;
        private MissingDataOptions mdo;


        /// <summary>
        /// Read and parse the cleaned and preformatted filecontent.
        /// </summary>
        private InfraFile ReadChecked(string content)
        {
            using (StringReader sr = new StringReader(content))
            {
                InfraFile infra     = new InfraFile();
                InfraConverter conv = new InfraConverter();

                String line;
                while ((line = sr.ReadLine()) != null)
                {
                    line = line.Trim();
                    // ignore comment lines and empty lines
                    if (!line.StartsWith("!") && !String.IsNullOrEmpty(line))
                    {
                        InfraFileRow row = ParseLine(line, conv);
                        InsertRow(row, infra);
                    }
                }
                return infra;
            }
        }

        /// <summary>
        /// Determines where each line belongs (a new block or the previous one)
        /// </summary>
        private void InsertRow(InfraFileRow row, InfraFile file)
        {
            if (row.TryGetString(0) == "FO" || row.TryGetString(0) == "KJ")
            {
                file.Headers.Add(row); // the headers may be in wrong order, usually FO or KJ must be added first
            }
            else
            {
                file.Add(row); // others are added in sequence
            }
            if (row.TryGetString(0) == "-1")
            {
                file.EndBlock(); // certain identifiers signify the end of a block
            }
        }

        /// <summary>
        /// Read in rows one at a time and split them at whitespace characters. 
        /// Convert them into a row containing a list of pre-typed values and the strings used to do it.
        /// </summary>
        private InfraFileRow ParseLine(string line, InfraConverter converter)
        {
            string[] bits = Regex.Split(line, @"\s+");
            return new InfraFileRow(converter.ConvertRow(bits), bits);
        }
    }
}
