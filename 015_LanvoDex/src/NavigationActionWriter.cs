/*
 * Writes this resource as one dictionary object whose names come from
 * PdfNamedAction.DecryptString. The dictionary refers to the primary action list by key and
 * includes the secondary list's key only when that list is not empty. After the dictionary is
 * closed, both lists are written, so their objects follow this one in the output.
 */
using LanvoDex.Actions;

class NavigationActionWriter : NamedResource {

      private ResourceList primaryAction;
      private ResourceList3 secondaryAction;

      /// <summary>
      /// Both action lists are created with the same render context as this resource.
      /// </summary>
      internal NavigationActionWriter(RenderContext renderContext) : base(renderContext)
      {
            context = renderContext;
            this.primaryAction = new ResourceList(renderContext);
            this.secondaryAction = new ResourceList3(renderContext);
      }

      // Methods
      public override void WriteTo(XrefWriter writer) 
      {
            int stringKey = 15;
            // The object is recorded before its body is written, so the writer knows about it when
            // output begins.
            writer.RecordObject(this);
            writer.WriteStartObject();
            writer.WriteNamedValue(PdfNamedAction.DecryptString(null, stringKey),
PdfNamedAction.DecryptString(null, stringKey));
            writer.WriteNamedValue(PdfNamedAction.DecryptString(null, stringKey),
this.primaryAction.Key());
            // The two secondary entries are written only for a non-empty list, but the list itself
            // is still written below either way.
            if (!this.secondaryAction.IsEmpty()) 
            {
                  writer.WriteNamedValue(PdfNamedAction.DecryptString(null, stringKey),
PdfNamedAction.DecryptString(null, stringKey));
                  writer.WriteNamedValue(PdfNamedAction.DecryptString(null, stringKey),
this.secondaryAction.CurrentKey());
            }
            writer.WriteEndObject();
            writer.WriteEnd();
            // The lists are written only after WriteEnd closes this object, so their objects come
            // after it instead of inside it.
            this.primaryAction.WriteTo(writer);
            this.secondaryAction.WriteTo(writer);
      }

      // Properties
      internal ResourceList PrimaryAction 
      {  get 
         {  return this.primaryAction; }
      }
      internal ResourceList3 SecondaryAction 
      {  get 
         {  return this.secondaryAction; }
      }
}
