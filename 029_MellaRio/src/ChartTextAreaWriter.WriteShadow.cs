internal partial class ChartTextAreaWriter
{
  /// <summary>
  /// Writes one shadow as three nested elements. The attributes of the middle element come from the
  /// shadow's own values when isCustom is true and from row presetIndex of LinePatternLabelsB
  /// otherwise. That row is read in both cases (entries 5 and 6 are always used), so presetIndex
  /// must be a valid row index even for custom shadows.
  /// </summary>
  internal static void WriteShadow(
    System.Xml.XmlWriter writer,
    int presetIndex,
    bool isCustom,
    MellaRio.Core.Interfaces.IShadow shadow)
  {
    // Every name and value lookup in this method passes this key, so changing it changes the
    // argument of every lookup below.
    int key = 14;
    // The two elements opened here and the one opened after the attributes stay open until the
    // three WriteEndElement calls at the end, so the attributes written next belong to the second
    // element.
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
    // In the custom branch the shadow's Blur, Size, Distance and Angle feed five attributes, and
    // no preset table entry 0 to 4 is read.
    if (isCustom)
    {
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), shadow.Blur.ToString());
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), shadow.Size.ToString());
      // The same Size value is written under a second attribute name, so those two attributes
      // always carry equal numbers.
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), shadow.Size.ToString());
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), shadow.Distance.ToString());
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), shadow.Angle.ToString());
    }
    else
    {
      // Entry 0 of the preset row is written unconditionally. Entries 1 to 4 are each written only
      // when they differ from the marker string returned by the lookup they are compared with, so
      // a preset can leave out any of those attributes.
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), ChartTextAreaWriter.LinePatternLabelsB[presetIndex][0].ToString());
      if (!ChartTextAreaWriter.LinePatternLabelsB[presetIndex][1].Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)))
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), ChartTextAreaWriter.LinePatternLabelsB[presetIndex][1].ToString());
      if (!ChartTextAreaWriter.LinePatternLabelsB[presetIndex][2].Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)))
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), ChartTextAreaWriter.LinePatternLabelsB[presetIndex][2].ToString());
      if (!ChartTextAreaWriter.LinePatternLabelsB[presetIndex][3].Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)))
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), ChartTextAreaWriter.LinePatternLabelsB[presetIndex][3].ToString());
      if (!ChartTextAreaWriter.LinePatternLabelsB[presetIndex][4].Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)))
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), ChartTextAreaWriter.LinePatternLabelsB[presetIndex][4].ToString());
    }
    // Entries 5 and 6 are applied after either branch, so custom shadows still take these two
    // attributes from the preset row; entry 5 is optional in the same way as entries 1 to 4, and
    // entry 6 is always written.
    if (!ChartTextAreaWriter.LinePatternLabelsB[presetIndex][5].Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)))
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), ChartTextAreaWriter.LinePatternLabelsB[presetIndex][5].ToString());
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), ChartTextAreaWriter.LinePatternLabelsB[presetIndex][6].ToString());
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
    string colorName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
    System.Drawing.Color color = shadow.Color;
    // Masking with 16777215 (0xFFFFFF) drops the alpha byte and keeps only red, green and blue;
    // for example opaque red, ARGB 0xFFFF0000, becomes 0xFF0000, which is 16711680 before it is
    // formatted.
    int rgb = color.ToArgb() & 16777215;
    writer.WriteAttributeString(colorName, rgb.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)));
    // A preset writes a fixed child element with a fixed attribute value. A custom shadow writes
    // its transparency child only when Transparency is non-zero, so a zero transparency produces
    // no child at all.
    if (!isCustom)
    {
      writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
      writer.WriteEndElement();
    }
    else if (shadow.Transparency != 0)
    {
      writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), shadow.Transparency.ToString());
      writer.WriteEndElement();
    }
    // These three calls close, in order, the element opened before the colour, the
    // attribute-holding element and the outermost element.
    writer.WriteEndElement();
    writer.WriteEndElement();
    writer.WriteEndElement();
  }

  /// <summary>
  /// Same shape as WriteShadow, but the preset values come from EffectValues, whose rows hold eight
  /// entries (0 to 7). The custom branch writes Blur, Angle, Distance and Size in a different
  /// attribute order, again with Size written twice.
  /// </summary>
  internal static void WriteEffect(
    System.Xml.XmlWriter writer,
    int presetIndex,
    bool isCustom,
    MellaRio.Core.Interfaces.IShadow shadow)
  {
    // Like WriteShadow, this key is passed to every lookup in the method.
    int key = 14;
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
    if (isCustom)
    {
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), shadow.Blur.ToString());
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), shadow.Angle.ToString());
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), shadow.Distance.ToString());
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), shadow.Size.ToString());
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), shadow.Size.ToString());
    }
    else
    {
      // Preset entries 0 and 1 are written unconditionally here, while entries 2 to 4 are skipped
      // when they equal the compared marker string.
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), ChartTextAreaWriter.EffectValues[presetIndex][0].ToString());
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), ChartTextAreaWriter.EffectValues[presetIndex][1].ToString());
      if (!ChartTextAreaWriter.EffectValues[presetIndex][2].Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)))
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), ChartTextAreaWriter.EffectValues[presetIndex][2].ToString());
      if (!ChartTextAreaWriter.EffectValues[presetIndex][3].Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)))
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), ChartTextAreaWriter.EffectValues[presetIndex][3].ToString());
      if (!ChartTextAreaWriter.EffectValues[presetIndex][4].Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)))
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), ChartTextAreaWriter.EffectValues[presetIndex][4].ToString());
    }
    // Entries 5 and 6 are optional and entry 7 is mandatory, and all three are read for custom
    // effects too, so presetIndex must index a valid EffectValues row in both cases.
    if (!ChartTextAreaWriter.EffectValues[presetIndex][5].Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)))
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), ChartTextAreaWriter.EffectValues[presetIndex][5].ToString());
    if (!ChartTextAreaWriter.EffectValues[presetIndex][6].Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)))
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), ChartTextAreaWriter.EffectValues[presetIndex][6].ToString());
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), ChartTextAreaWriter.EffectValues[presetIndex][7].ToString());
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
    string colorName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
    System.Drawing.Color color = shadow.Color;
    int rgb = color.ToArgb() & 16777215;
    writer.WriteAttributeString(colorName, rgb.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)));
    if (!isCustom)
    {
      writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
      // Preset 4 is the only preset that gets a different attribute value on the fixed child
      // element; every other preset shares the else value.
      if (presetIndex == 4)
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
      else
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
      writer.WriteEndElement();
    }
    else if (shadow.Transparency != 0)
    {
      writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), shadow.Transparency.ToString());
      writer.WriteEndElement();
    }
    // Closes the colour element, the attribute-holding element and the outer element opened at the
    // start, in that order.
    writer.WriteEndElement();
    writer.WriteEndElement();
    writer.WriteEndElement();
  }

  /// <summary>
  /// Writes the 3D formatting only when at least one of the bottom bevel, top bevel or material is
  /// set. Lighting alone never triggers output, because the early return ignores LightingType.
  /// </summary>
  internal static void Write3D(
    System.Xml.XmlWriter writer,
    MellaRio.Core.Interfaces.IFormat3D format)
  {
    // This key is used for every lookup written directly in this method. The lighting and material
    // attributes written through helpers use those helpers' own keys.
    int key = 9;
    bool noBevelBottom = format.BevelBottomType == MellaRio.XLSXChartBevelType.None;
    bool noBevelTop = format.BevelTopType == MellaRio.XLSXChartBevelType.None;
    bool noMaterial = format.MaterialType == MellaRio.XLSXChartMaterialType.None;
    if (noBevelBottom && noBevelTop && noMaterial)
      return;
    // The outer element opened here holds two children: one with a single fixed attribute, and a
    // lighting element. It is closed at the second WriteEndElement after the lighting attributes.
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
    writer.WriteEndElement();
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
    // A zero LightingType reads row 0 of LightingNames using this method's key for the attribute
    // name. Any other value is passed unchanged as the row index to WriteLightingType, which looks
    // up the attribute name with its own key.
    if (format.LightingType == 0)
    {
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), ChartTextAreaWriter.LightingNames[0][0].ToString());
    }
    else
    {
      int lighting = (int) format.LightingType;
      ChartTextAreaWriter.WriteLightingType(writer, lighting);
    }
    // A fixed attribute is added to the lighting element after the lighting name, whichever branch
    // ran.
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
    writer.WriteEndElement();
    writer.WriteEndElement();
    // The element opened in either branch stays open until the final WriteEndElement, so any bevel
    // output from the two helper calls below is nested inside it.
    if (format.MaterialType == 0)
    {
      writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
    }
    else
    {
      writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
      // MaterialType is shifted down by one because the zero value takes the other branch; for
      // example MaterialType 1 reads row 0 of LinePatternLabelsF.
      int material = (int) format.MaterialType - 1;
      ChartTextAreaWriter.WriteMaterialType(writer, material);
    }
    if (format.BevelTopType != 0)
    {
      // Bevel values are passed as their raw enum integers, without the minus-one shift used for
      // material.
      int bevelTop = (int) format.BevelTopType;
      ChartTextAreaWriter.WriteCellElement(writer, bevelTop);
    }
    if (format.BevelBottomType != 0)
    {
      int bevelBottom = (int) format.BevelBottomType;
      ChartTextAreaWriter.WriteRecordElement(writer, bevelBottom);
    }
    // Closes the material element opened in either branch above; when both bevels are zero it
    // contains at most the material attribute.
    writer.WriteEndElement();
  }

  /// <summary>
  /// Adds one attribute to the element the writer currently has open, so it must be called after a
  /// start element and before any child content. The value is column 0 of row index in
  /// LightingNames.
  /// </summary>
  internal static void WriteLightingType(System.Xml.XmlWriter writer, int index)
  {
    int key = 16;
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), ChartTextAreaWriter.LightingNames[index][0].ToString());
  }

  /// <summary>
  /// Adds one attribute to the currently open element from column 0 of row index in
  /// LinePatternLabelsF. Write3D passes MaterialType minus one, so row 0 corresponds to
  /// MaterialType 1.
  /// </summary>
  internal static void WriteMaterialType(System.Xml.XmlWriter writer, int index)
  {
    int key = 4;
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), ChartTextAreaWriter.LinePatternLabelsF[index][0].ToString());
  }
}
