using System.Collections.Generic;

namespace GARNOTRO.Soundings.InfraFileReader
{
    /// <summary>
    /// Represents a block of related lines in the file. These are separated by the '-1' lines in the infra format.
    /// </summary>
    public class InfraFileBlock : IEnumerable<InfraFileRow>
    {
        public List<InfraFileRow> Lines { get; set; }

        public InfraFileBlock()
        {
            Lines = new List<InfraFileRow>();
        }

        public void Add(InfraFileRow line)
        {
            Lines.Add(line);
        }

        public IEnumerator<InfraFileRow> GetEnumerator()
        {
            return Lines.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return Lines.GetEnumerator();
        }

        public InfraFileRow this[int i] => Lines[i];
        public int Count => Lines.Count;
    }
}
