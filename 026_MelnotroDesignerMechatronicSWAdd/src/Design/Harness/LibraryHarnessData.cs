/*
 * Plain data holders for harness library items. Wires and cables share the same identifying,
 * descriptive and physical fields, all kept as strings, and a cable also holds the list of wires
 * it contains. No logic or validation lives here.
 */
using System.Collections.Generic;

namespace Melnotro.Designer.Mechatronic.SWAddIn.Design.Harness
{
    public abstract class LibraryEntityBase
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public string PartNumber { get; set; }
        public string Description { get; set; }
        public string OuterDia { get; set; }
        public string Color { get; set; }
        public string SWColor { get; set; }
        public string MinBendRadius { get; set; }
        public string MassPerUnitLength { get; set; }
    }
    public class LibraryWire : LibraryEntityBase
    {
        public string Size { get; set; }
        public string Seal { get; set; }
    }
    public class LibraryCable : LibraryEntityBase {
        public List<LibraryWire> Wires{ get; set; }
    }
}
