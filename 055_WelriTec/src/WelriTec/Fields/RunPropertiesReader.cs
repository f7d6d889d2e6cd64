/*
 * Reads character-level formatting through a reader taken from the context and stores it in a
 * CharacterFormat, mostly as numbered attributes set with SetAttr. ReadRunProperties calls
 * ReadProperty repeatedly, and each call handles the element that the reader's name call returns.
 * ReadProperty turns that name into an integer through a table built on first use and stored in
 * the static field ajk.ᢡ, and a switch then picks the attribute key and how the value is
 * converted. Elements with several attributes go to helper methods, which loop over those
 * attributes and can set several keys. Null or unknown names go to TrySkipElement, or the reader
 * skips them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using WelriTec.Collections;
using WelriTec.Formatting;

namespace WelriTec.Fields
{

  internal class RunPropertiesReader
  {
    private RunPropertiesReader()
    {
    }

    internal static void ReadRunProperties(sprᶬ context, CharacterFormat format)
    {
      // The reader comes from the context on every call, so this loop and ReadProperty work on the
      // same reader.
      vd reader = context.ᜍ();
      // The loop ends only when this reader call returns false, and each pass hands the element to
      // ReadProperty.
      while (reader.ᜃ(ColumnCollection.b("", 12)))
      {
        ReadProperty(context, format);
      }
    }

    internal static void ReadProperty(sprᶬ context, CharacterFormat format)
    {
      vd reader = context.ᜍ();
      string name = reader.ᜭ();
      int id;
      if (name != null)
      {
        // The table is built once and shared by every later call, so its ids must stay in step
        // with the case numbers below.
        if (ajk.ᢡ == null)
        {
          ajk.ᢡ = CreatePropertyIds();
        }
        // Each known id returns from its case, so control reaches the skip logic at the end only
        // for a null name or a name missing from the table.
        if (ajk.ᢡ.TryGetValue(name, out id))
        {
          switch (id)
          {
            case 0:
              {
                string styleId = reader.jiv();
                // A style id that is not in StyleNameIds is ignored, and CharStyleName keeps its
                // current value.
                if (context.__ne22aa5195d3e052c35b9387e().StyleNameIds.ContainsKey(styleId))
                {
                  format.CharStyleName = context.__ne22aa5195d3e052c35b9387e().StyleNameIds[styleId];
                }
                return;
              }
            case 1:
              ReadFonts(format, reader);
              return;
            case 2:
              // Key 230 is also written by ReadFonts, and this guard never overwrites an existing
              // value. If the fonts element comes first, this value is dropped. If it comes later,
              // ReadFonts overwrites this one whenever its value passes the fa.ᜋ check.
              if (!format.ᜈ(230))
              {
                format.SetAttr(230, reader.jiv());
              }
              return;
            case 3:
              format.SetAttr(60, reader.ᜠ());
              return;
            case 4:
              format.SetAttr(250, reader.ᜠ());
              return;
            case 5:
              format.SetAttr(70, reader.ᜠ());
              return;
            case 6:
              format.SetAttr(260, reader.ᜠ());
              return;
            case 7:
              format.SetAttr(120, reader.ᜠ());
              return;
            case 8:
              format.SetAttr(110, reader.ᜠ());
              return;
            case 9:
              format.SetAttr(80, reader.ᜠ());
              return;
            case 10:
              format.SetAttr(300, reader.ᜠ());
              return;
            case 11:
              format.SetAttr(90, reader.ᜠ());
              return;
            case 12:
              format.SetAttr(100, reader.ᜠ());
              return;
            case 13:
              format.SetAttr(170, reader.ᜠ());
              return;
            case 14:
              format.SetAttr(180, reader.ᜠ());
              return;
            case 15:
              format.SetAttr(440, reader.ᜠ());
              return;
            case 16:
              format.SetAttr(130, reader.ᜠ());
              return;
            case 17:
              format.SetAttr(330, reader.ᜠ());
              return;
            case 18:
              format.SetAttr(132, reader.ᜠ());
              return;
            case 19:
              {
                string color = reader.jiv();
                if (color != null)
                {
                  // A missing colour leaves key 160 unset. Any other string is converted by abb.ᜄ,
                  // which ReadUnderline also uses for key 450.
                  format.SetAttr(160, abb.ᜄ(color));
                }
                return;
              }
            case 20:
              {
                float spacing = reader.jiw();
                // float.MaxValue is the reader's value for "nothing read", so nothing is stored.
                // Any other value is divided by 20. For example, 40 becomes 2.
                if (spacing != float.MaxValue)
                {
                  format.SetAttr(150, spacing / 20f);
                }
                return;
              }
            case 21:
              {
                string value = reader.jiv();
                // The substring is removed before parsing. A value that is still not an integer
                // makes short.Parse throw FormatException, and one outside the short range makes
                // it throw OverflowException. Both propagate to the caller.
                if (!string.IsNullOrEmpty(value))
                {
                  short number = short.Parse(value.Replace(ColumnCollection.b("", 0), string.Empty), NumberStyles.Integer, CultureInfo.InvariantCulture);
                  format.SetAttr(290, number);
                }
                return;
              }
            case 22:
              {
                int halfPoints = reader.jiw();
                // The int is turned into text and parsed back as a float only to be halved. For
                // example, 24 becomes 12, and an odd value keeps the half, so 21 becomes 10.5.
                format.SetAttr(220, float.Parse(halfPoints.ToString(), NumberStyles.Number, CultureInfo.InvariantCulture) / 2f);
                return;
              }
            case 23:
              // Float division keeps the half, so 21 becomes 10.5, the same result as case 22
              // without the round trip through a string.
              format.SetAttr(200, reader.jiw() / 2f);
              return;
            case 24:
              {
                string size = reader.jiv();
                if (size != null)
                {
                  // The text is parsed with the invariant culture and halved, so "23" becomes
                  // 11.5. A null value is skipped, but non-numeric text throws FormatException.
                  format.SetAttr(190, float.Parse(size, NumberStyles.Number, CultureInfo.InvariantCulture) / 2f);
                }
                return;
              }
            case 25:
              {
                string size = reader.jiv();
                if (size != null)
                {
                  format.SetAttr(350, float.Parse(size, NumberStyles.Number, CultureInfo.InvariantCulture) / 2f);
                }
                return;
              }
            case 26:
              format.SetAttr(20, pr.ᜂ(reader.jiv()));
              return;
            case 27:
              ReadUnderline(format, reader);
              return;
            case 28:
              format.SetAttr(310, pr.ᜄ(reader.jiv()));
              return;
            case 29:
              // No attribute is set here. The reader fills the format's existing Border object in
              // place.
              reader.ᜁ(format.Border);
              return;
            case 30:
              format.SetAttr(370, reader.jix());
              return;
            case 31:
              // Only the reader is advanced, and the format is left as it is.
              reader.ᜂ();
              return;
            case 32:
              format.SetAttr(210, pr.ᜁ(reader.jiv()));
              return;
            case 33:
              format.SetAttr(265, reader.ᜠ());
              return;
            case 34:
              format.SetAttr(268, reader.ᜠ());
              return;
            case 35:
              format.SetAttr(770, pr.ᜊ(reader.jiv()));
              return;
            case 36:
              ReadMarkAttributes(format, reader);
              return;
            case 37:
              ReadLanguages(format, reader);
              return;
            case 38:
              ReadEastAsianLayout(format, reader);
              return;
            case 39:
              format.SetAttr(10, reader.ᜠ());
              return;
            case 40:
              reader.ᜇ();
              return;
            case 41:
              // The whole context is passed on, not just the reader, and what mt.ᜁ changes is
              // decided there.
              mt.ᜁ(format, context);
              return;
            case 42:
              {
                // GridSpan is written only when the run's parent object is a TableCell. For any
                // other parent the value is not read at all.
                TableCell cell = context.ksw().ParentObject as TableCell;
                if (cell != null)
                {
                  cell.CellFormat.GridSpan = (short)reader.jiw();
                }
                return;
              }
          }
        }
      }
      // The reader's skip call ᜂ runs exactly once on this path. TrySkipElement first makes an
      // extra ᜭ call when the context is a sprὛ and its check passes.
      if (!TrySkipElement(context, format))
      {
        reader.ᜂ();
      }
    }

    private static Dictionary<string, int> CreatePropertyIds()
    {
      // The capacity of 43 matches the 43 entries. The values 0 to 42 are the case labels in
      // ReadProperty, and Dictionary.Add throws ArgumentException if a key repeats.
      Dictionary<string, int> ids = new Dictionary<string, int>(43);
      ids.Add(ColumnCollection.b("", 0), 0);
      ids.Add(ColumnCollection.b("", 0), 1);
      ids.Add(ColumnCollection.b("", 0), 2);
      ids.Add(ColumnCollection.b("", 0), 3);
      ids.Add(ColumnCollection.b("", 0), 4);
      ids.Add(ColumnCollection.b("", 0), 5);
      ids.Add(ColumnCollection.b("", 0), 6);
      ids.Add(ColumnCollection.b("", 0), 7);
      ids.Add(ColumnCollection.b("", 0), 8);
      ids.Add(ColumnCollection.b("", 0), 9);
      ids.Add(ColumnCollection.b("", 0), 10);
      ids.Add(ColumnCollection.b("", 0), 11);
      ids.Add(ColumnCollection.b("", 0), 12);
      ids.Add(ColumnCollection.b("", 0), 13);
      ids.Add(ColumnCollection.b("", 0), 14);
      ids.Add(ColumnCollection.b("", 0), 15);
      ids.Add(ColumnCollection.b("", 0), 16);
      ids.Add(ColumnCollection.b("", 0), 17);
      ids.Add(ColumnCollection.b("", 0), 18);
      ids.Add(ColumnCollection.b("", 0), 19);
      ids.Add(ColumnCollection.b("", 0), 20);
      ids.Add(ColumnCollection.b("", 0), 21);
      ids.Add(ColumnCollection.b("", 0), 22);
      ids.Add(ColumnCollection.b("", 0), 23);
      ids.Add(ColumnCollection.b("", 0), 24);
      ids.Add(ColumnCollection.b("", 0), 25);
      ids.Add(ColumnCollection.b("", 0), 26);
      ids.Add(ColumnCollection.b("", 0), 27);
      ids.Add(ColumnCollection.b("", 0), 28);
      ids.Add(ColumnCollection.b("", 0), 29);
      ids.Add(ColumnCollection.b("", 0), 30);
      ids.Add(ColumnCollection.b("", 0), 31);
      ids.Add(ColumnCollection.b("", 0), 32);
      ids.Add(ColumnCollection.b("", 0), 33);
      ids.Add(ColumnCollection.b("", 0), 34);
      ids.Add(ColumnCollection.b("", 0), 35);
      ids.Add(ColumnCollection.b("", 0), 36);
      ids.Add(ColumnCollection.b("", 0), 37);
      ids.Add(ColumnCollection.b("", 0), 38);
      ids.Add(ColumnCollection.b("", 0), 39);
      ids.Add(ColumnCollection.b("", 0), 40);
      ids.Add(ColumnCollection.b("", 0), 41);
      ids.Add(ColumnCollection.b("", 0), 42);
      return ids;
    }

    private static bool TrySkipElement(sprᶬ context, CharacterFormat format)
    {
      sprὛ source = context as sprὛ;
      // Returning false leaves the skipping to the caller.
      if (source == null || !source.ᜌ())
      {
        return false;
      }
      vd reader = context.ᜍ();
      reader.ᜭ();
      reader.ᜂ();
      return true;
    }

    private static void ReadEastAsianLayout(CharacterFormat format, vd reader)
    {
      // A fresh layout object is always assigned at the end, even if no attribute matched. Any
      // earlier FarEastLayout is replaced, not merged.
      bs layout = new bs();
      // This loop and those in the other helpers go on while ᜧ returns true. An attribute with a
      // null name is passed over, and an unmatched name is simply ignored.
      while (reader.ᜧ())
      {
        string name = reader.ᜭ();
        if (name == null)
        {
          continue;
        }
        if (name == ColumnCollection.b("", 17))
        {
          layout.ᜀ(reader.ᜩ());
        }
        else if (name == ColumnCollection.b("", 17))
        {
          layout.ᜀ(reader.ᜃ());
        }
        else if (name == ColumnCollection.b("", 17))
        {
          layout.ᜂ(reader.ᜃ());
        }
        else if (name == ColumnCollection.b("", 17))
        {
          layout.ᜁ(reader.ᜃ());
        }
        else if (name == ColumnCollection.b("", 17))
        {
          layout.ᜀ(pr.ᜉ(reader.ᜪ()));
        }
      }
      format.FarEastLayout = layout;
    }

    private static void ReadFonts(CharacterFormat format, vd reader)
    {
      while (reader.ᜧ())
      {
        string name = reader.ᜭ();
        if (name == null)
        {
          continue;
        }
        if (name == ColumnCollection.b("", 15))
        {
          // Each of the first four font keys is set only when fa.ᜋ accepts the value. The last
          // branch converts its value through pr.ᜇ without that check.
          if (fa.ᜋ(reader.ᜪ()))
          {
            format.SetAttr(230, reader.ᜪ());
          }
        }
        else if (name == ColumnCollection.b("", 15))
        {
          if (fa.ᜋ(reader.ᜪ()))
          {
            format.SetAttr(240, reader.ᜪ());
          }
        }
        else if (name == ColumnCollection.b("", 15))
        {
          if (fa.ᜋ(reader.ᜪ()))
          {
            format.SetAttr(235, reader.ᜪ());
          }
        }
        else if (name == ColumnCollection.b("", 15))
        {
          if (fa.ᜋ(reader.ᜪ()))
          {
            format.SetAttr(270, reader.ᜪ());
          }
        }
        else if (name == ColumnCollection.b("", 15))
        {
          format.SetAttr(400, pr.ᜇ(reader.ᜪ()));
        }
      }
    }

    private static void ReadUnderline(CharacterFormat format, vd reader)
    {
      while (reader.ᜧ())
      {
        string name = reader.ᜭ();
        if (name == null)
        {
          continue;
        }
        if (name == ColumnCollection.b("", 11))
        {
          format.SetAttr(140, pr.ᜃ(reader.ᜪ()));
        }
        else if (name == ColumnCollection.b("", 11))
        {
          format.SetAttr(450, abb.ᜄ(reader.ᜪ()));
        }
      }
    }

    private static void ReadMarkAttributes(CharacterFormat format, vd reader)
    {
      while (reader.ᜧ())
      {
        string name = reader.ᜭ();
        if (name == null)
        {
          continue;
        }
        if (name == ColumnCollection.b("", 4))
        {
          if (fa.ᜋ(reader.ᜪ()))
          {
            // Only the first character of the accepted value is stored, and any further characters
            // are dropped.
            format.SetAttr(470, reader.ᜪ()[0]);
          }
        }
        else if (name == ColumnCollection.b("", 4))
        {
          format.SetAttr(460, pr.ᜀ(reader.ᜪ()));
        }
      }
    }

    private static void ReadLanguages(CharacterFormat format, vd reader)
    {
      bool languageSet = false;
      while (reader.ᜧ())
      {
        string name = reader.ᜭ();
        if (name == null)
        {
          continue;
        }
        if (name == ColumnCollection.b("", 14))
        {
          format.SetAttr(380, (short)pr.ᜀ(reader.ᜪ(), false));
          languageSet = true;
        }
        else if (name == ColumnCollection.b("", 14))
        {
          format.SetAttr(390, (short)pr.ᜀ(reader.ᜪ(), false));
          languageSet = true;
        }
        else if (name == ColumnCollection.b("", 14))
        {
          format.SetAttr(340, (short)pr.ᜀ(reader.ᜪ(), false));
          languageSet = true;
        }
      }
      // If none of the three names matched, key 380 is set to 0, so it always has a value after
      // this call. Keys 390 and 340 get no such default.
      if (!languageSet)
      {
        format.SetAttr(380, (short)0);
      }
    }
  }
}
