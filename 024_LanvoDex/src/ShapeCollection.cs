/*
 * Reads a fixed number of Shape records from a binary stream, then reads one section body for each
 * flagged shape, in the same order. For each shape whose aplp().tnf() is true and aplo() is
 * positive, it chooses a section type from the property that aplp().tnc() returns and attaches it
 * before reading it. WriteTo writes the same layout: every shape first, then the sections. Data
 * and SetData hold a byte array that neither ReadFrom nor WriteTo touches.
 */
using System;
using System.Collections;
using System.IO;

internal class ShapeCollection : RecordBase
{
    public ArrayList Items()
    {
        return agfk;
    }

    public byte[] Data()
    {
        return agfl;
    }

    public void SetData(byte[] data)
    {
        agfl = data;
    }

    public ShapeCollection(int id, int count)
    {
        agfk = new ArrayList();
        // agfm sets how many shapes ReadFrom reads, so a count of 3 reads three Shape records
        // before any section data.
        agfm = count;
    }

    /// <summary>
    /// agfm stays 0 here, so ReadFrom reads no shapes and no sections.
    /// </summary>
    public ShapeCollection() { agfk = new ArrayList(); }

    protected override void ReadFrom(BinaryReader reader)
    {
        for (int index = 0; index < agfm; index++)
        {
            Shape shape = new Shape();
            shape.__n5feceb66ffc86f38d952786c(reader);
            Items().Add(shape);
        }
        // Section bodies come after all shape records in the stream, so they can only be read in
        // this second pass.
        IEnumerator enumerator = Items().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                Shape shape = (Shape)enumerator.Current;
                if (!shape.aplp().tnf())
                {
                    continue;
                }
                // A flagged shape with aplo() of zero or less gets no section and takes no bytes.
                if (shape.aplo() <= 0L)
                {
                    continue;
                }
                ShapeSheet.Properties property = shape.aplp().tnc();
                if (property == ShapeSheet.Properties.pVertices)
                {
                    shape.aplp().tnc(new VerticesSection());
                }
                else if (property == ShapeSheet.Properties.pSegmentInfo)
                {
                    shape.aplp().tnc(new SegmentInfoSection());
                }
                else if (property == ShapeSheet.Properties.pConnectionSites)
                {
                    shape.aplp().tnc(new ConnectionSitesSection());
                }
                else if (property == ShapeSheet.Properties.pGuides)
                {
                    shape.aplp().tnc(new GuidesSection());
                }
                else
                {
                    // Any other property gets a section sized by aplo(), so aplo() of 12 gives
                    // CountedSection(12).
                    shape.aplp().tnc(new CountedSection((int)shape.aplo()));
                }
                // Reads into the section attached just above.
                shape.aplp().tne().__n5feceb66ffc86f38d952786c(reader);
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }

    protected override void WriteTo(BinaryWriter writer)
    {
        Shape shape;
        IEnumerator shapeEnumerator = Items().GetEnumerator();
        try
        {
            while (shapeEnumerator.MoveNext())
            {
                shape = (Shape)shapeEnumerator.Current;
                shape.__n06de973bb45531d52cdbd483(writer);
            }
        }
        finally
        {
            IDisposable disposable = shapeEnumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        // Sections go after every shape, matching ReadFrom's order; shapes with a null section are
        // skipped.
        IEnumerator sectionEnumerator = Items().GetEnumerator();
        try
        {
            while (sectionEnumerator.MoveNext())
            {
                shape = (Shape)sectionEnumerator.Current;
                if (shape.aplp().tnf() && shape.aplp().tne() != null)
                {
                    shape.aplp().tne().__n06de973bb45531d52cdbd483(writer);
                }
            }
        }
        finally
        {
            IDisposable disposable = sectionEnumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }
}
