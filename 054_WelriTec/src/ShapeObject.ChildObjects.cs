// Written from its callers (WordMlWriter.VisitShapeObject/LeaveShapeObject, which write the shape's children inside its text box
// content element; TextConverter and TextFinder, which read a shape's text from InternerTextbox.Body).
internal partial class ShapeObject
{
	/// <summary>
	/// The children of the shape: the paragraphs and tables of its text box (InternerTextbox, the story the readers fill);
	/// null for a shape without text, so the model walk (DocumentObject.Accept) goes through a text box's content between
	/// VisitShapeObject and LeaveShapeObject. A group shape has its child shapes instead (GroupShape).
	/// </summary>
	public override WelriTec.Collections.DocumentObjectCollection ChildObjects
	{
		get { return HasInternalTextbox ? InternerTextbox.Body.ChildObjects : null; }
	}
}
