// The XPS document model XpsPackageReader deserializes the package parts into (XmlSerializer) and XPSRenderer draws, written from the public XPS schema (ECMA-388 element and attribute names) with only the members the built code calls.
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace LanvoDex.Exporting.XPS.Schema
{
    // The XML namespaces of the fixed document markup, the document structure markup and the resource keys (ECMA-388).
    internal static class XpsNamespaces
    {
        internal const string Fixed = "http://schemas.microsoft.com/xps/2005/06";
        internal const string Structure = "http://schemas.microsoft.com/xps/2005/06/documentstructure";
        internal const string ResourceKey = "http://schemas.microsoft.com/xps/2005/06/resourcedictionary-key";
    }

    // <FixedDocumentSequence>: the documents of the package.
    [XmlType(Namespace = XpsNamespaces.Fixed)]
    [XmlRoot(Namespace = XpsNamespaces.Fixed, IsNullable = false)]
    public class FixedDocumentSequence
    {
        [XmlElement("DocumentReference", Namespace = XpsNamespaces.Fixed)]
        public DocumentReference[] DocumentReference;
    }

    // <DocumentReference Source="...">: the part name of a fixed document.
    [XmlType(Namespace = XpsNamespaces.Fixed)]
    public class DocumentReference
    {
        [XmlAttribute(DataType = "anyURI")]
        public string Source;
    }

    // <FixedDocument>: the pages of one document.
    [XmlType(Namespace = XpsNamespaces.Fixed)]
    [XmlRoot(Namespace = XpsNamespaces.Fixed, IsNullable = false)]
    public class FixedDocument
    {
        [XmlElement("PageContent", Namespace = XpsNamespaces.Fixed)]
        public PageContent[] PageContent;

        // The folder of the document's part name; the reader sets it to resolve the pages' relative names.
        [XmlIgnore]
        public string DocumentReferenceRoot;
    }

    // <PageContent Source="...">: the part name of a fixed page.
    [XmlType(Namespace = XpsNamespaces.Fixed)]
    public class PageContent
    {
        [XmlAttribute(DataType = "anyURI")]
        public string Source;
    }

    // <LinkTarget Name="...">: a named place of a page (the reader lists its type among the document's).
    [XmlType(Namespace = XpsNamespaces.Fixed)]
    public class LinkTarget
    {
    }

    // <FixedPage Width Height>: the page size in 1/96 inch and its canvases, glyph runs and paths in drawing order.
    [XmlType(Namespace = XpsNamespaces.Fixed)]
    [XmlRoot(Namespace = XpsNamespaces.Fixed, IsNullable = false)]
    public class FixedPage
    {
        [XmlElement("FixedPage.Resources", Namespace = XpsNamespaces.Fixed)]
        public Resources FixedPageResources;

        [XmlElement("Canvas", typeof(Canvas), Namespace = XpsNamespaces.Fixed)]
        [XmlElement("Glyphs", typeof(Glyphs), Namespace = XpsNamespaces.Fixed)]
        [XmlElement("Path", typeof(Path), Namespace = XpsNamespaces.Fixed)]
        public object[] Items;

        [XmlAttribute]
        public double Width;

        [XmlAttribute]
        public double Height;
    }

    // <Canvas>: a group of elements with a common transform, clip and opacity and its own resources.
    [XmlType(Namespace = XpsNamespaces.Fixed)]
    public class Canvas
    {
        [XmlElement("Canvas.Resources", Namespace = XpsNamespaces.Fixed)]
        public Resources CanvasResources;

        [XmlElement("Canvas.RenderTransform", Namespace = XpsNamespaces.Fixed)]
        public Transform CanvasRenderTransform;

        [XmlElement("Canvas", typeof(Canvas), Namespace = XpsNamespaces.Fixed)]
        [XmlElement("Glyphs", typeof(Glyphs), Namespace = XpsNamespaces.Fixed)]
        [XmlElement("Path", typeof(Path), Namespace = XpsNamespaces.Fixed)]
        public object[] Items;

        [XmlAttribute]
        public string RenderTransform;

        [XmlAttribute]
        public string Clip;

        [XmlAttribute]
        [DefaultValue(1D)]
        public double Opacity = 1D;

        [XmlAttribute]
        public string Name;

        // The canvas this one stands in while it is drawn (XPSRenderer.DrawCanvas sets it; resources are looked up
        // through the enclosing canvases).
        [XmlIgnore]
        public object ᜑ;
    }

    // <Glyphs>: a run of text in one font.
    [XmlType(Namespace = XpsNamespaces.Fixed)]
    public class Glyphs
    {
        [XmlElement("Glyphs.RenderTransform", Namespace = XpsNamespaces.Fixed)]
        public Transform GlyphsRenderTransform;

        [XmlElement("Glyphs.Fill", Namespace = XpsNamespaces.Fixed)]
        public Brush GlyphsFill;

        [XmlAttribute]
        public string Fill;

        [XmlAttribute]
        public double FontRenderingEmSize;

        [XmlAttribute(DataType = "anyURI")]
        public string FontUri;

        [XmlAttribute]
        public double OriginX;

        [XmlAttribute]
        public double OriginY;

        [XmlAttribute]
        [DefaultValue(false)]
        public bool IsSideways;

        [XmlAttribute]
        public string Indices;

        [XmlAttribute]
        public string UnicodeString;

        [XmlAttribute]
        [DefaultValue(StyleSimulations.None)]
        public StyleSimulations StyleSimulations = StyleSimulations.None;

        [XmlAttribute]
        public string RenderTransform;

        [XmlAttribute]
        public string Clip;

        [XmlAttribute]
        public string DeviceFontName;
    }

    // <Path>: a geometry filled and/or stroked.
    [XmlType(Namespace = XpsNamespaces.Fixed)]
    public class Path
    {
        [XmlElement("Path.Data", Namespace = XpsNamespaces.Fixed)]
        public Geometry PathData;

        [XmlElement("Path.Fill", Namespace = XpsNamespaces.Fixed)]
        public Brush PathFill;

        [XmlElement("Path.Stroke", Namespace = XpsNamespaces.Fixed)]
        public Brush PathStroke;

        [XmlAttribute]
        public string Data;

        [XmlAttribute]
        public string Fill;

        [XmlAttribute]
        public string RenderTransform;

        [XmlAttribute]
        public string Clip;

        [XmlAttribute]
        [DefaultValue(1D)]
        public double Opacity = 1D;

        [XmlAttribute]
        public string Stroke;

        [XmlAttribute]
        public string StrokeDashArray;

        [XmlAttribute]
        [DefaultValue(LineCap.Flat)]
        public LineCap StrokeStartLineCap = LineCap.Flat;

        [XmlAttribute]
        [DefaultValue(LineJoin.Miter)]
        public LineJoin StrokeLineJoin = LineJoin.Miter;

        [XmlAttribute]
        [DefaultValue(1D)]
        public double StrokeThickness = 1D;

        [XmlAttribute]
        public string Name;

        [XmlAttribute("FixedPage.NavigateUri", DataType = "anyURI")]
        public string FixedPageNavigateUri;
    }

    // A property element holding one brush (Path.Fill, Path.Stroke, Glyphs.Fill); also the holder a resource
    // brush is handed back in (XPSRenderer.FindResourceByKey).
    [XmlType(Namespace = XpsNamespaces.Fixed)]
    public class Brush
    {
        [XmlElement("ImageBrush", typeof(ImageBrush), Namespace = XpsNamespaces.Fixed)]
        [XmlElement("LinearGradientBrush", typeof(LinearGradientBrush), Namespace = XpsNamespaces.Fixed)]
        [XmlElement("RadialGradientBrush", typeof(RadialGradientBrush), Namespace = XpsNamespaces.Fixed)]
        [XmlElement("SolidColorBrush", typeof(SolidColorBrush), Namespace = XpsNamespaces.Fixed)]
        [XmlElement("VisualBrush", typeof(VisualBrush), Namespace = XpsNamespaces.Fixed)]
        public object Item;
    }

    // <SolidColorBrush Color>.
    [XmlType(Namespace = XpsNamespaces.Fixed)]
    public class SolidColorBrush
    {
        [XmlAttribute]
        public string Color;
    }

    // <ImageBrush>: an image tiled over the area.
    [XmlType(Namespace = XpsNamespaces.Fixed)]
    public class ImageBrush
    {
        [XmlAttribute("Key", Namespace = XpsNamespaces.ResourceKey)]
        public string Key;

        [XmlAttribute]
        public string Transform;

        [XmlAttribute]
        public string Viewbox;

        [XmlAttribute]
        public string Viewport;

        [XmlAttribute]
        [DefaultValue(TileMode.None)]
        public TileMode TileMode = TileMode.None;

        [XmlAttribute]
        public string ImageSource;
    }

    // <LinearGradientBrush>.
    [XmlType(Namespace = XpsNamespaces.Fixed)]
    public class LinearGradientBrush
    {
        [XmlArray("LinearGradientBrush.GradientStops", Namespace = XpsNamespaces.Fixed)]
        [XmlArrayItem("GradientStop", Namespace = XpsNamespaces.Fixed, IsNullable = false)]
        public GradientStop[] LinearGradientBrushGradientStops;

        [XmlAttribute("Key", Namespace = XpsNamespaces.ResourceKey)]
        public string Key;

        [XmlAttribute]
        [DefaultValue(SpreadMethod.Pad)]
        public SpreadMethod SpreadMethod = SpreadMethod.Pad;

        [XmlAttribute]
        public string StartPoint;

        [XmlAttribute]
        public string EndPoint;
    }

    // <RadialGradientBrush>.
    [XmlType(Namespace = XpsNamespaces.Fixed)]
    public class RadialGradientBrush
    {
        [XmlArray("RadialGradientBrush.GradientStops", Namespace = XpsNamespaces.Fixed)]
        [XmlArrayItem("GradientStop", Namespace = XpsNamespaces.Fixed, IsNullable = false)]
        public GradientStop[] RadialGradientBrushGradientStops;

        [XmlAttribute("Key", Namespace = XpsNamespaces.ResourceKey)]
        public string Key;

        [XmlAttribute]
        [DefaultValue(SpreadMethod.Pad)]
        public SpreadMethod SpreadMethod = SpreadMethod.Pad;

        [XmlAttribute]
        public string Center;

        [XmlAttribute]
        public string GradientOrigin;

        [XmlAttribute]
        public double RadiusX;

        [XmlAttribute]
        public double RadiusY;
    }

    // <GradientStop Color Offset>.
    [XmlType(Namespace = XpsNamespaces.Fixed)]
    public class GradientStop
    {
        [XmlAttribute]
        public string Color;

        [XmlAttribute]
        public double Offset;
    }

    // <VisualBrush>: a canvas, glyph run or path tiled over the area.
    [XmlType(Namespace = XpsNamespaces.Fixed)]
    public class VisualBrush
    {
        [XmlElement("VisualBrush.Visual", Namespace = XpsNamespaces.Fixed)]
        public Visual VisualBrushVisual;

        [XmlAttribute("Key", Namespace = XpsNamespaces.ResourceKey)]
        public string Key;

        [XmlAttribute]
        public string Transform;

        [XmlAttribute]
        public string Viewbox;

        [XmlAttribute]
        public string Viewport;

        [XmlAttribute]
        public string Visual;
    }

    // A property element holding one visual (VisualBrush.Visual).
    [XmlType(Namespace = XpsNamespaces.Fixed)]
    public class Visual
    {
        [XmlElement("Canvas", typeof(Canvas), Namespace = XpsNamespaces.Fixed)]
        [XmlElement("Glyphs", typeof(Glyphs), Namespace = XpsNamespaces.Fixed)]
        [XmlElement("Path", typeof(Path), Namespace = XpsNamespaces.Fixed)]
        public object Item;
    }

    // A property element holding one transform (Canvas.RenderTransform, Glyphs.RenderTransform).
    [XmlType(Namespace = XpsNamespaces.Fixed)]
    public class Transform
    {
        [XmlElement("MatrixTransform", Namespace = XpsNamespaces.Fixed)]
        public MatrixTransform MatrixTransform;
    }

    // <MatrixTransform Matrix="m11,m12,m21,m22,dx,dy">.
    [XmlType(Namespace = XpsNamespaces.Fixed)]
    public class MatrixTransform
    {
        [XmlAttribute("Key", Namespace = XpsNamespaces.ResourceKey)]
        public string Key;

        [XmlAttribute]
        public string Matrix;
    }

    // A property element holding one geometry (Path.Data).
    [XmlType(Namespace = XpsNamespaces.Fixed)]
    public class Geometry
    {
        [XmlElement("PathGeometry", Namespace = XpsNamespaces.Fixed)]
        public PathGeometry PathGeometry;
    }

    // <PathGeometry>: figures given as abbreviated syntax (Figures) or as PathFigure elements.
    [XmlType(Namespace = XpsNamespaces.Fixed)]
    public class PathGeometry
    {
        [XmlElement("PathFigure", Namespace = XpsNamespaces.Fixed)]
        public PathFigure[] PathFigure;

        [XmlAttribute]
        public string Figures;

        [XmlAttribute("Key", Namespace = XpsNamespaces.ResourceKey)]
        public string Key;
    }

    // <PathFigure StartPoint IsClosed IsFilled>: its segments in order.
    [XmlType(Namespace = XpsNamespaces.Fixed)]
    public class PathFigure
    {
        [XmlElement("ArcSegment", typeof(ArcSegment), Namespace = XpsNamespaces.Fixed)]
        [XmlElement("PolyBezierSegment", typeof(PolyBezierSegment), Namespace = XpsNamespaces.Fixed)]
        [XmlElement("PolyLineSegment", typeof(PolyLineSegment), Namespace = XpsNamespaces.Fixed)]
        [XmlElement("PolyQuadraticBezierSegment", typeof(PolyQuadraticBezierSegment), Namespace = XpsNamespaces.Fixed)]
        public object[] Items;

        [XmlAttribute]
        [DefaultValue(false)]
        public bool IsClosed;

        [XmlAttribute]
        public string StartPoint;

        [XmlAttribute]
        [DefaultValue(true)]
        public bool IsFilled = true;
    }

    // <ArcSegment Point Size RotationAngle IsLargeArc SweepDirection IsStroked>.
    [XmlType(Namespace = XpsNamespaces.Fixed)]
    public class ArcSegment
    {
        [XmlAttribute]
        public string Point;

        [XmlAttribute]
        public string Size;

        [XmlAttribute]
        public double RotationAngle;

        [XmlAttribute]
        public bool IsLargeArc;

        [XmlAttribute]
        public SweepDirection SweepDirection;

        [XmlAttribute]
        [DefaultValue(true)]
        public bool IsStroked = true;
    }

    // <PolyBezierSegment Points IsStroked>.
    [XmlType(Namespace = XpsNamespaces.Fixed)]
    public class PolyBezierSegment
    {
        [XmlAttribute]
        public string Points;

        [XmlAttribute]
        [DefaultValue(true)]
        public bool IsStroked = true;
    }

    // <PolyLineSegment Points>.
    [XmlType(Namespace = XpsNamespaces.Fixed)]
    public class PolyLineSegment
    {
        [XmlAttribute]
        public string Points;
    }

    // <PolyQuadraticBezierSegment>: read but not drawn by XPSRenderer.
    [XmlType(Namespace = XpsNamespaces.Fixed)]
    public class PolyQuadraticBezierSegment
    {
    }

    // A property element holding the resource dictionary (FixedPage.Resources, Canvas.Resources).
    [XmlType(Namespace = XpsNamespaces.Fixed)]
    public class Resources
    {
        [XmlElement("ResourceDictionary", Namespace = XpsNamespaces.Fixed)]
        public ResourceDictionary ResourceDictionary;
    }

    // <ResourceDictionary Source>: keyed brushes, geometries, transforms and visuals, inline or in a remote part.
    [XmlType(Namespace = XpsNamespaces.Fixed)]
    [XmlRoot(Namespace = XpsNamespaces.Fixed, IsNullable = false)]
    public class ResourceDictionary
    {
        [XmlElement("Canvas", typeof(Canvas), Namespace = XpsNamespaces.Fixed)]
        [XmlElement("Glyphs", typeof(Glyphs), Namespace = XpsNamespaces.Fixed)]
        [XmlElement("Path", typeof(Path), Namespace = XpsNamespaces.Fixed)]
        [XmlElement("ImageBrush", typeof(ImageBrush), Namespace = XpsNamespaces.Fixed)]
        [XmlElement("LinearGradientBrush", typeof(LinearGradientBrush), Namespace = XpsNamespaces.Fixed)]
        [XmlElement("RadialGradientBrush", typeof(RadialGradientBrush), Namespace = XpsNamespaces.Fixed)]
        [XmlElement("SolidColorBrush", typeof(SolidColorBrush), Namespace = XpsNamespaces.Fixed)]
        [XmlElement("VisualBrush", typeof(VisualBrush), Namespace = XpsNamespaces.Fixed)]
        [XmlElement("MatrixTransform", typeof(MatrixTransform), Namespace = XpsNamespaces.Fixed)]
        [XmlElement("PathGeometry", typeof(PathGeometry), Namespace = XpsNamespaces.Fixed)]
        public object[] Items;

        [XmlAttribute(DataType = "anyURI")]
        public string Source;
    }

    // <DocumentStructure>: the outline of the document (DocumentStructure.odx).
    [XmlType(Namespace = XpsNamespaces.Structure)]
    [XmlRoot(Namespace = XpsNamespaces.Structure, IsNullable = false)]
    public class DocumentStructure
    {
        [XmlElement("DocumentStructure.Outline", Namespace = XpsNamespaces.Structure)]
        public Outline DocumentStructureOutline;
    }

    // A property element holding the document outline (DocumentStructure.Outline).
    [XmlType(Namespace = XpsNamespaces.Structure)]
    public class Outline
    {
        [XmlElement("DocumentOutline", Namespace = XpsNamespaces.Structure)]
        public DocumentOutline DocumentOutline;
    }

    // <DocumentOutline>: the outline entries in order.
    [XmlType(Namespace = XpsNamespaces.Structure)]
    public class DocumentOutline
    {
        [XmlElement("OutlineEntry", Namespace = XpsNamespaces.Structure)]
        public OutlineEntry[] OutlineEntry;
    }

    // <OutlineEntry OutlineLevel OutlineTarget Description>: a bookmark (level 1 is the top).
    [XmlType(Namespace = XpsNamespaces.Structure)]
    public class OutlineEntry
    {
        [XmlAttribute]
        [DefaultValue(1)]
        public int OutlineLevel = 1;

        [XmlAttribute(DataType = "anyURI")]
        public string OutlineTarget;

        [XmlAttribute]
        public string Description;
    }

    // <Story> of the document structure (the reader lists its type among the structure's).
    [XmlType(Namespace = XpsNamespaces.Structure)]
    public class Story
    {
    }

    // <StoryFragmentReference> of a story (the reader lists its type among the structure's).
    [XmlType(Namespace = XpsNamespaces.Structure)]
    public class StoryFragmentReference
    {
    }
}
