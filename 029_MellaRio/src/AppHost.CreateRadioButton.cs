// Written from its callers (RadioButtonShapeParser.ParseShapeType, the VML reader of an option button; the
// out rendering RadioButtonShapeParser.2 names it CreateRadioButton): a new option button of a shape collection, as
// CreateComment makes a comment (ExcelObjectFactory may make more of it).
internal partial class AppHost
{
    internal virtual MellaRio.RadioButton CreateRadioButton(object owner)
    {
        return new MellaRio.RadioButton(this, owner);
    }
}
