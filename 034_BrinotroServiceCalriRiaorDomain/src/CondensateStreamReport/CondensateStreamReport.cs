/*
 * Describes a condensate stream report as a file path, an identifier and two row lists that start
 * empty. The Column attributes on the properties carry the mapping arguments, all with Contains
 * matching, for each property.
 */
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.Excels;

namespace Brinotro.Service.CalriRiaor.Domain.CondensateStreamReport
{
    public class CalculatedC1C4
    {
        [Column("", 0, 1, 0, StringComparingMode.Contains)]
        public string? Date { get; set; }
        [Column("", 0, 7, 0, StringComparingMode.Contains)]
        public string? Volume2 { get; set; }
        [Column("", 0, 11, 0, StringComparingMode.Contains)]
        public string? Energy5 { get; set;}
    }

    public class CalculatedC1C5P
    {
        [Column("", 0, 1, 0, StringComparingMode.Contains)]
        public string? Date { get; set; }

        [Column("", 0, 8, 0, StringComparingMode.Contains)]
        public string? Volume3 { get; set; }
    }

    public class CondensateStreamReport
    {
        public string? FilePath { get; set; }

        /// <summary>
        /// This is the only attribute here with non-empty text, and its other arguments also differ
        /// from those on the row classes.
        /// </summary>
        [Column("C1-C4 Condensate Streams Calculation", 1, 4, 0, StringComparingMode.Contains)]
        public string? MessageIdentifier { get; set; }
        public List<CalculatedC1C4> CalculatedC1C4List { get; set; } = [];
        public List<CalculatedC1C5P> CalculatedC1C5PList { get; set; } = [];

    }
}
