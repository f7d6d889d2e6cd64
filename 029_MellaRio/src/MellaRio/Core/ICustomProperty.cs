// Written from its implementation (WorksheetCustomProperty) and callers (the xlsx sheet writer and reader of
// customPr parts): a worksheet custom property, its name and its text value.
namespace MellaRio.Core
{
    public interface ICustomProperty
    {
        string Name { get; }
        string Value { get; set; }
    }
}
