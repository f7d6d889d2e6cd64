/// <summary>
/// Builds a shape object from the reader's current element and attaches it to an owner. InsertShape
/// seeds one properties set with Ellipse as its shape type, lets ReadShapeProperties fill it from
/// the reader, and has ReadShapeContent read child elements while jht accepts the element name
/// taken at entry.
/// </summary>
internal class ShapeInserter
{
		#region 构造函数
		private ShapeInserter()
		{
		}
		#endregion

		#region 方法
		internal static void InsertShape(DocumentContext8 context, WelriTec.DocumentObject owner, WelriTec.Formatting.CharacterFormat characterFormat )
		{
			// The name is read before any other reader call because it is the loop test in
			// ReadShapeContent.
			string elementName = context.wxa().jhl();
			WelriTec.Fields.ShapeObject shapeObject = new WelriTec.Fields.ShapeObject(context.wwy());
			if (characterFormat != null )
			{
				characterFormat.dcn(shapeObject.CharacterFormat);
			}
			ShapeProperties shapeProperties = new ShapeProperties();
			ShapeProperties shapeProperties2 = new ShapeProperties();
			// Ellipse stays the shape type unless later reading replaces key 4155.
			shapeProperties2.SetAttr(4155, WelriTec.Documents.ShapeType.Ellipse);
			ShapeInserter.ReadShapeProperties(context, shapeProperties2);
			ShapeFormatter.ApplyStyleToRange(context, shapeProperties);
			ShapeInserter.ReadShapeContent(context, elementName, shapeObject, shapeProperties2);
			shapeObject.ShapePr = shapeProperties;
			// The styled set is attached first, so dcn receives it as its argument.
			shapeProperties2.dcn(shapeObject.ShapePr);
			owner.apl(shapeObject);
		}
		#endregion 方法

		#region 方法
		private static void ReadShapeContent(DocumentContext8 context, string elementName, WelriTec.Fields.ShapeObject shape, ShapeProperties properties )
		{
			while (context.wxa().jht(elementName))
			{
				if (!context.wwv(properties))
				{
					DocumentContext8.wwv(context, shape);
				}
			}
		}
		#endregion 方法

		#region 方法
		private static void ReadShapeProperties(DocumentContext8 context, ShapeProperties properties )
		{
			context.wwx(null);
			StreamDocumentReader reader = context.wxa();
			while (reader.jhw())
			{
				if (!DocumentContext8.wwv(context, properties) && !DocumentContext8.wwx(context, properties))
				{
					context.www(reader, properties);
				}
			}
		}
		#endregion 方法
}
