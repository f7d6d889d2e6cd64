/*
 * Gathers link annotations and a table of named destination points, then writes every annotation
 * to an XrefWriter. Named destinations live in a case-insensitive hashtable, so names that differ
 * only in case share one entry, and a later AddNamedDestination replaces an earlier one. WriteAll
 * must run after all destinations are added. For each annotation flagged as structured, it swaps
 * in the table's point for that annotation's DestinationName before the annotation writes itself.
 */
using System.Collections;
using System.Collections.Specialized;
using System.Drawing;
using LanvoDex.Actions;

class PdfAnnotationCollection2
{
        /// <summary>
        /// Holds only PdfLinkAnnotation items; WriteAll casts each entry back and writes them in
        /// insertion order.
        /// </summary>
        internal ArrayList Annotations;
        internal Hashtable NamedDestinations;

        internal PdfAnnotationCollection2()
        {
                Annotations = new ArrayList();
                // Case-insensitive keys, so "Top" and "top" resolve to the same point.
                NamedDestinations = System.Collections.Specialized.CollectionsUtil.CreateCaseInsensitiveHashtable();
        }

        internal void Add(PdfLinkAnnotation annotation)
        {
                // Any exception from the add is caught and dropped, so this call does not throw to
                // its caller.
                try
                {
                     Annotations.Add(annotation);
                }
                catch
                {
                }
        }

        internal void AddNamedDestination(string name, AnnotationPoint point)
        {
                try
                {
                      // Indexer assignment overwrites an existing key where Hashtable.Add would
                      // throw; a null name throws inside the try and is swallowed, so nothing is
                      // stored.
                      NamedDestinations[name] = point;
                }
                catch
                {
                }
        }

        internal void WriteAll(XrefWriter writer)
        {
                for (int index = 0; index < this.Annotations.Count; index++)
                {
                        PdfLinkAnnotation annotation = (PdfLinkAnnotation)this.Annotations[index];
                        if (annotation.UsesStructuredDestination)
                        {
                                // A name with no entry yields null here, and WriteTo then omits
                                // the destination; this assignment also replaces the point the
                                // constructor parsed.
                                annotation.Destination = (AnnotationPoint)this.NamedDestinations[annotation.DestinationName];
                        }
                        annotation.WriteTo(writer);
                }
        }
}

/// <summary>
/// Link annotation that targets either a named destination, written as an inner dictionary carrying
/// the name, or a page point written through its marker.
/// </summary>
class PdfLinkAnnotation : NamedResource
{
        private RectangleF bounds;
        private bool usesStructuredDestination;
        private string destinationName;
        private AnnotationPoint destination;

        internal PdfLinkAnnotation(RenderContext renderContext, RectangleF bounds, string destinationName, bool usesStructuredDestination) : base(renderContext)
        {
                this.bounds = bounds;
                int pageIndex = 0;
                float x = 0f;
                float y = 0f;
                if (usesStructuredDestination)
                {
                        // A structured name has the form page_x_y: "3_10.5_20" gives page 3 at
                        // (10.5, 20). The parsing uses the current culture's number format.
                        string[] parts = destinationName.Split(new char[] { '_' });
                        // Parsing stops at the first failing part and leaves the rest at 0:
                        // "3_abc" yields page 3 at (0, 0), and a name with fewer than three parts
                        // fails the same way; no exception escapes.
                        try
                        {
                                pageIndex = int.Parse(parts[0]);
                                x = float.Parse(parts[1]);
                                y = float.Parse(parts[2]);
                        }
                        catch
                        {
                        }
                        // A point is built even after a parse failure, so a structured annotation
                        // holds a non-null destination until WriteAll replaces it.
                        this.destination = new AnnotationPoint(pageIndex, new PointF(x, y));
                }
                this.destinationName = destinationName;
                this.usesStructuredDestination = usesStructuredDestination;
        }

        public override void WriteTo(XrefWriter writer)
        {
                writer.RecordObject(this);
                writer.WriteStartObject();
                // When a fallback exists, it is keyed for this object and set as the writer's text
                // encoder before any dictionary entries are written.
                if (context.Fallback != null)
                {
                        context.Fallback.InitializeObjectKey(this);
                        writer.TextEncoder = context.Fallback;
                }
                writer.WriteRaw(PdfNamedAction.b(string.Empty, 3));
                writer.WriteRaw(PdfNamedAction.b(string.Empty, 3));
                writer.WriteRectangle(PdfNamedAction.b(string.Empty, 3), bounds);
                // This entry is written only when the primary output is not incremental.
                if (!context.Primary.Incremental)
                {
                        writer.WriteNamedValue(PdfNamedAction.b(string.Empty, 3), PdfNamedAction.b(string.Empty, 3));
                }
                // Non-structured links write a nested dictionary that holds destinationName.
                // Structured links write the point marker instead, or nothing when no point was
                // resolved.
                if (!usesStructuredDestination)
                {
                        writer.WriteRaw(PdfNamedAction.b(string.Empty, 3));
                        writer.WriteStartObject();
                        writer.WriteRaw(PdfNamedAction.b(string.Empty, 3));
                        writer.WriteRaw(PdfNamedAction.b(string.Empty, 3));
                        writer.WriteEncodedValue(PdfNamedAction.b(string.Empty, 3), destinationName);
                        writer.WriteEndObject();
                }
                else if (destination != null)
                {
                        writer.WriteRaw(PdfNamedAction.b(string.Empty, 3));
                        destination.WriteMarker(writer);
                }
                writer.WriteEndObject();
                // Closes the outer dictionary, then ends the object as a whole.
                writer.WriteEnd();
        }

        internal AnnotationPoint Destination
        {
                get { return this.destination; }
                set { this.destination = value; }
        }

        internal string DestinationName
        {
                get { return this.destinationName; }
                set { this.destinationName = value; }
        }

        internal bool UsesStructuredDestination
        {
                get { return this.usesStructuredDestination; }
        }
}
