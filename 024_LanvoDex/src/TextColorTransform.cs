/*
 * Turns the Text string into a graphics state through NamedColors.FromName whenever the base asks
 * for a result. Duplicate copies the text and then the base-class settings into a fresh instance.
 */
using System;
using System.Collections.Generic;

internal class TextColorTransform : ColorTransformBase
{
    private string text;

    public TextColorTransform()
    {
    }

    public TextColorTransform(string text) => this.text = text;

    public string Text
    {
        get
        {
            // A null text is replaced by an empty string and stored, so Text never returns null.
            if (this.text == null)
                this.text = string.Empty;
            return this.text;
        }
        set => this.text = value;
    }

    protected override GraphicsState CreateResult(ColorContext context) => NamedColors.FromName(this.Text);

    public override BrushState Duplicate()
    {
        TextColorTransform instance = new TextColorTransform();
        instance.Text = this.Text;
        this.CopyTo((ColorTransformBase) instance);
        return instance;
    }
}
