/*
 * Describes one section heading for ExcelReportHelper.GetCurrentSection. It holds the text to look
 * for, the column to look in, the sections during which the heading is ignored, exact or substring
 * matching, and whether to return the cell text itself. The defaults look in column 1 with
 * substring matching and no exclusions.
 */
namespace Brinotro.Service.CalriRiaor.Domain.Excels
{
    public class SectionMapping
    {
        public SectionMapping(string section, int sectionLocation = 1, ICollection<string> ifNotCurrentSections = null, StringComparingMode stringComparingMode = Brinotro.Service.CalriRiaor.Domain.Excels.StringComparingMode.Contains, bool useOriginalSection = false, bool IsListItem = false)
        {
            Section = section;
            SectionLocation = sectionLocation;
            IfNotCurrentSections = ifNotCurrentSections;
            StringComparingMode = stringComparingMode;
            UseOriginalSection = useOriginalSection;
            this.IsListItem = IsListItem;
        }
        public string Section { get; set; }
        public int SectionLocation { get; set; }
        public ICollection<string> IfNotCurrentSections { get; set; }
        public StringComparingMode StringComparingMode { get; set; }
        public bool UseOriginalSection { get; set; }
        public bool IsListItem { get; set; }
    }
}
