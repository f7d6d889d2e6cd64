using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;

partial class BodyLayouter : LayoutBase
{
 protected ElementList Elements => jeq as ElementList;

 protected DocumentItem Current
 {
  get
  {
   bool inRange = jfp > -1 && jfp < Elements.__n5feceb66ffc86f38d952786c();
   DocumentItem item = inRange ? Elements.__n5feceb66ffc86f38d952786c(jfp) : null;
   if (item is Field field && field.Type == FieldType.FieldUnknown && !string.IsNullOrEmpty(field.Code) && !(field.NextSibling is FieldMark))
   {
    TextRange fieldCodeText = new TextRange(field.Document);
    fieldCodeText.Text = field.Code;
    fieldCodeText.ApplyCharacterFormat(field.CharacterFormat);
    fieldCodeText.IsFieldToTextRange = true;
    fieldCodeText.FieldOwner = field.Owner;
    if (field.kg != null)
    {
     fieldCodeText.kg = field.kg;
    }
    return fieldCodeText;
   }
   FieldMark fieldMark = item as FieldMark;
   if (fieldMark == null || fieldMark.Type != default(FieldMarkType) || fieldMark.PreviousSibling is Field)
   {
    return item;
   }
   TextRange nextText = fieldMark.NextSibling as TextRange;
   if (nextText == null || nextText.DocumentObjectType != DocumentObjectType.TextRange || nextText.kg == null || !nextText.kg.__n4e07408562bedb8b60ce05c1())
   {
    return item;
   }
   int end = jfp + 1;
   int count = Elements.__n5feceb66ffc86f38d952786c();
   FieldMark s = null;
   while (end < count)
   {
    if (Elements.__n5feceb66ffc86f38d952786c(end) is FieldMark)
    {
     s = Elements.__n5feceb66ffc86f38d952786c(end) as FieldMark;
     break;
    }
    end++;
   }
   if (s == null)
   {
    return item;
   }
   if (s.Type != FieldMarkType.FieldEnd)
   {
    return item;
   }
   jfp = end + 1;
   if (jfp >= count)
   {
    return null;
   }
   return Elements.__n5feceb66ffc86f38d952786c(jfp);
  }
 }

 private DocumentItem PeekNext()
 {
  int next = jfp + 1;
  bool inRange = next > -1 && next < Elements.__n5feceb66ffc86f38d952786c();
  return inRange ? Elements.__n5feceb66ffc86f38d952786c(next) : null;
 }

 internal int Position
 {
  get
  {
   return jfp;
  }
  set
  {
   jfp = value;
  }
 }

 public BodyLayouter(ElementList elements, DocumentContext context)
  : base(elements, context)
 {
 }
}
