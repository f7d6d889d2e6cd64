// Written from its caller (ShapeSerializerMap, the VML writer of the form controls, shape type 201, picks it
// for a check box, CommentShape): the check box's VML shape over the text-holding shape writer it shares with the
// other form controls; the ClientData object type is ECMA-376 Part 4's (ST_ObjectType "Checkbox").
internal class GenericShapeSerializer : ShapeXmlSerializer
{
    protected override int ShapeType()
    {
        return 201;
    }

    protected override string ShapeName()
    {
        return "Checkbox";
    }
}
