/*
 * Builds the content generators for an action drawn inside a template. It saves the graphics state
 * for the template, builds content from the action plus an optional form field, applies the
 * graphics state and restores it even if a step throws. A set field's widget is drawn relative to
 * the template's origin.
 */
using System;
using LanvoDex.Actions;
using System.Drawing;

/// <summary>
/// the intermediate action method.
/// </summary>
internal class TemplateActionIMP : ActionIMPBase
{
    private FormFieldIMP field;

    public FormFieldIMP Field
    {
        get { return field; }
        set { field = value; }
    }

    /// <summary>
    /// override the base method.
    /// </summary>
    /// <param name="actionContext">the action context.</param>
    /// <returns>the generator collection.</returns>
    public override GeneratorCollection Execute(PdfActionContext actionContext)
    {
        GeneratorCollection generators;
        actionContext.Graphics.Save(Template);
        try
        {
            ResourceContext resources = CreateResources(actionContext);
            ContentBuilder builder = Action.CreateBuilder(resources);
            if (this.Field != null)
            {
                RectangleF templateBounds = Template.Bounds;
                RectangleF drawBounds = new RectangleF(0, 0, templateBounds.Width, templateBounds.Height);
                RectangleF widgetBounds = this.Field.Widget.Bounds;
                // An empty widget rectangle keeps the template's full size at the origin;
                // otherwise the widget is shifted by the template's offset, e.g. widget at
                // (120,80) in a template at (100,50) draws at (20,30).
                if (widgetBounds.IsEmpty == false)
                {
                    drawBounds = new RectangleF(widgetBounds.X - templateBounds.X, widgetBounds.Y - templateBounds.Y, widgetBounds.Width, widgetBounds.Height);
                }

                builder.Append(this.Field.Render(actionContext, drawBounds, resources, true));
            }

            ApplyGraphicsState(actionContext.Graphics, builder);
            generators = GeneratorFactory.Create(builder, actionContext.Settings);
        }
        finally
        {
            // Pairs with the Save above, keeping the graphics stack balanced on exceptions.
            actionContext.Graphics.Restore();
        }

        return generators;
    }

    /// <summary>
    /// True only when the action's type exactly equals one specific named action type.
    /// </summary>
    protected override bool AcroFirist()
    {
        return Action.ActionType == PdfNamedAction.DecodeString("إޜߎw獥罧ꄩ", 9);
    }
}
