/*
 * Design-time property editor that, when a real component instance is being edited, reports a
 * modal edit style and opens the about box. The edited value is always returned unchanged, so the
 * property itself is never altered.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using Spire.DataExport.Forms;

/// <summary>
/// Design-time editor that shows the about box.
/// </summary>
internal class AboutBoxEditor : UITypeEditor
{
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
        if (context != null && context.Instance != null)
        {
            return UITypeEditorEditStyle.Modal;
        }
        return base.GetEditStyle(context);
    }

    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
        if (context != null && context.Instance != null)
        {
            AboutDataExport.ShowAbout(true);
        }
        return value;
    }

    public AboutBoxEditor()
    {
    }
}
