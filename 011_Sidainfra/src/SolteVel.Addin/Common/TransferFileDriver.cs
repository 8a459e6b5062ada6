/*
 * Keeps a list of dropped transfer-file lines, each with a reason, a type and the line number read
 * from TransferFileChecker.lineN when it is created. CheckLastErrorLine adds a generic entry only
 * if the newest entry is not already that line, so it belongs after any specific AddLine call.
 */
using System;
using System.Collections.Generic;

namespace Cyvovo.Beldalio.SolteVel.Common
{
    public class TransferFileDroppedLine
    {
        public TransferFileDroppedLine(string Line, string Reason, string Type)
        {
            this.Line = Line;
            this.Reason = Reason;
            this.Type = Type;
            // Copies the checker's static line counter at construction time, so AddLine must run
            // while the checker still points at the dropped line.
            this.Number = TransferFileChecker.lineN;
        }
        public string Line;
        public string Reason;
        public string Type;
        public int? Number;
    }

    public class TransferFileDroppedLineHandler
    {
        public List<TransferFileDroppedLine> DroppedLines
        {
            get
            {
                return droppedLines;
            }
        }

        public List<TransferFileDroppedLine> droppedLines = new List<TransferFileDroppedLine>();


        public TransferFileDroppedLineHandler()
        {
        }

        //Adds dropped transfer fil line
        public void AddLine(string Line, string Reason, string Type)
        {
            droppedLines.Add(new TransferFileDroppedLine(Line, Reason, Type));
        }

        public void Clear()
        {
            // This makes a new list instead of emptying the old one, so a list taken earlier from
            // DroppedLines keeps its entries.
            droppedLines = new List<TransferFileDroppedLine>();
        }


        public void CheckLastErrorLine(string line)
        {
            // The new line is compared only after its whitespace is collapsed, so an earlier entry
            // matches only if it was stored in that collapsed form. An empty list always gets the
            // generic entry.
            if (droppedLines.Count == 0 || droppedLines[droppedLines.Count - 1].Line != TransferFileChecker.RemoveMultipleWhitespaces(line))
            {
                AddLine(line, "Virheellinen rivi poistettiin tuntemattomasta syystä", "Virhe");

            }
        }


    }


}
