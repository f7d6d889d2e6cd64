using System;
using System.Text;
using System.Text.RegularExpressions;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

// Moved unchanged from RubyText.cs (out of the build: a rendering of RubyAnnotation.cs); built code names MarkerState.
internal class MarkerState
{
    private int width;
    private float scale;
    private char marker;
    private bool visible;
    private DocElement style;

    internal int Width()
    {
        return width;
    }

    internal void SetWidth(int value)
    {
        width = value;
    }

    internal float Scale()
    {
        return scale;
    }

    internal void SetScale(float value)
    {
        scale = value;
    }

    internal char Marker()
    {
        return marker;
    }

    internal void SetMarker(char value)
    {
        marker = value;
    }

    internal bool Visible()
    {
        return visible;
    }

    internal void SetVisible(bool value)
    {
        visible = value;
    }

    internal DocElement Style()
    {
        return style;
    }

    internal void SetStyle(DocElement value)
    {
        style = value;
    }

    internal MarkerState(int width, char marker, bool visible)
    {
        this.width = width;
        this.marker = marker;
        this.visible = visible;
    }
}
