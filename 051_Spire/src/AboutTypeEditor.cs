/*
 * A design-time property editor that opens the about dialog instead of editing anything; both
 * members act only when the context and its instance are present, otherwise falling back to
 * default behaviour.
 */
using System;
using System.Drawing.Design;
using System.ComponentModel;
using Spire.DataExport.Forms;

internal class AboutTypeEditor : UITypeEditor
{
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
        if (context == null || context.Instance == null)
        {
            return base.GetEditStyle(context);
        }
        return UITypeEditorEditStyle.Modal;
    }
    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
        if (context != null && context.Instance != null)
        {
            AboutDataExport.ShowAbout(true);
        }
        // The value is always returned unchanged, so using the editor never alters the property.
        return value;
    }
}
