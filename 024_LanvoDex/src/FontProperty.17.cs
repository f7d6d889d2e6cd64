/*
 * Parses the CSS font shorthand into a list of components. ApplyFontValues first checks whether
 * the first token names a system font. If so, it copies that font's family, point size, italic and
 * bold flags into the list; otherwise it hands all tokens to the nested FontValueBuilder. The
 * builder walks the tokens once with a small state machine, reading style, variant, weight and
 * size in any order until a size is found, then gathering the rest as a comma-separated family
 * list. CreateDefaultValues supplies family, size, style and weight defaults.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;
using System.Collections.Generic;
using System.Drawing;

internal partial class FontProperty : CssPropertyBase
{
    internal FontProperty(ComponentValue token, global::System.Collections.Generic.IList<ComponentValue> tokens)
      : base(LanvoDex.General.Paper.Css.Model.PropertyType.Font, token, tokens)
    {
    }

    private FontProperty()
    {
    }

    protected override ComponentList ApplyFontValues(global::System.Collections.Generic.IList<ComponentValue> tokens, ComponentList values)
    {
      // An empty shorthand has nothing to read, so it is rejected with the property's own token as
      // the error location.
      if (tokens.Count == 0)
        throw new CssSyntaxException(this.GetToken());
      ComponentValue first = tokens[0];
      ReferToSystemFont systemFont;
      // Only the first token is checked for a system font keyword. When it does not parse, every
      // token, including that first one, goes to the builder, and its results are appended to
      // values in order.
      if (!new EnumParser<ReferToSystemFont>().TryParse(first, out systemFont))
      {
        List<IComponent>.Enumerator enumerator = new FontProperty.FontValueBuilder(this.GetToken(), tokens).BuildValues().GetEnumerator();
        try
        {
          while (enumerator.MoveNext())
          {
            IComponent current = enumerator.Current;
            values.Add(current);
          }
        }
        finally
        {
          enumerator.Dispose();
        }
        return values;
      }
      Font font = null;
      // Each recognised keyword maps to the matching SystemFonts property; everything added below
      // is read from whichever font was chosen.
      switch (systemFont)
      {
        case ReferToSystemFont.StatusBar:
          font = SystemFonts.StatusFont;
          break;
        case ReferToSystemFont.MessageBox:
          font = SystemFonts.MessageBoxFont;
          break;
        case ReferToSystemFont.Menu:
          font = SystemFonts.MenuFont;
          break;
        case ReferToSystemFont.Caption:
          font = SystemFonts.CaptionFont;
          break;
        case ReferToSystemFont.SmallCaption:
          font = SystemFonts.SmallCaptionFont;
          break;
        case ReferToSystemFont.Icon:
          font = SystemFonts.IconTitleFont;
          break;
      }
      // The system font contributes a single family name, taken from its FontFamily, as a
      // one-entry list.
      values.Add((IComponent) new FontFamilyNameList(new StringValueList((IList<string>) new string[1]
      {
        font.FontFamily.Name
      })));
      // The size becomes a pt length built from Font.Size, tied to the first token for error
      // reporting.
      values.Add((IComponent) new FontSizeValue(new FontSizeComponent(first, new CssLength(font.Size, CssUnitType.Pt))));
      // Italic and bold are tested as flags, so a bold italic font adds both a style and a weight
      // entry, and a regular font adds neither.
      if ((font.Style & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic)
        values.Add((IComponent) new FontStyleValue(LanvoDex.General.Paper.Css.Model.FontStyle.Italic));
      if ((font.Style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold)
        values.Add((IComponent) new FontWeightValue(new FontWeightComponent(first, FontWeight.Bold)));
      // Only copied numbers and strings are kept in the list, so the font is disposed once they
      // have been read.
      font.Dispose();
      return values;
    }

    protected override ComponentList CreateDefaultValues()
    {
      // The default order is family, size, style, weight; no variant entry is added.
      ComponentList componentList = new ComponentList();
      componentList.Add((IComponent) FontFamilyNameList.CreateDefault());
      componentList.Add((IComponent) FontSizeValue.CreateDefault());
      componentList.Add((IComponent) FontStyleValue.CreateDefault());
      componentList.Add((IComponent) FontWeightValue.CreateDefault());
      return componentList;
    }

    protected override CssProperty<BackgroundStyle> CreateEmpty()
    {
      return (CssProperty<BackgroundStyle>) new FontProperty();
    }

    private partial class FontValueBuilder
    {
      /// <summary>
      /// Keeps the property token, used as the error location and owner token of built values, and
      /// the raw tokens to read.
      /// </summary>
      public FontValueBuilder(ComponentValue token, global::System.Collections.Generic.IList<ComponentValue> tokens)
      {
        this.token = token;
        this.tokens = tokens;
      }

      public global::System.Collections.Generic.List<IComponent> BuildValues()
      {
        // States are recreated on each call, so HasState only sees parts matched during this
        // build.
        this.states = new List<FontProperty.State>();
        List<IComponent> list = new List<IComponent>();
        // state tracks what the next token may be, while states records the parts already taken,
        // so each of style, variant, weight and size is accepted at most once.
        FontProperty.State state = FontProperty.State.None;
        List<ComponentValue> source = new List<ComponentValue>();
        using (global::System.Collections.Generic.IEnumerator<ComponentValue> enumerator1 = this.tokens.GetEnumerator())
        {
          while (enumerator1.MoveNext())
          {
            ComponentValue current = enumerator1.Current;
            // A divide operator switches to Line state, so the single token after it is handled
            // apart from the family names.
            if (current.GetTokenType() == TokenType.OperatorDevide)
            {
              state = FontProperty.State.Line;
              continue;
            }
            FontStyleValue style;
            FontVariantValue variant;
            FontWeightValue weight;
            FontSizeValue size;
            switch (state)
            {
              case FontProperty.State.None:
              case FontProperty.State.Style:
              case FontProperty.State.Weight:
              case FontProperty.State.Variant:
                // Candidates are tried in the fixed order style, variant, weight, size; a token
                // goes to the first one that is not yet taken and accepts it.
                if (!this.HasState(FontProperty.State.Style) && this.TryParse(current, out style))
                {
                  this.states.Add(FontProperty.State.Style);
                  list.Add((IComponent) style);
                  state = FontProperty.State.Style;
                }
                else if (!this.HasState(FontProperty.State.Variant) && this.TryParse(current, out variant))
                {
                  this.states.Add(FontProperty.State.Variant);
                  list.Add((IComponent) variant);
                  state = FontProperty.State.Variant;
                }
                else if (!this.HasState(FontProperty.State.Weight) && this.TryParse(current, out weight))
                {
                  this.states.Add(FontProperty.State.Weight);
                  list.Add((IComponent) weight);
                  state = FontProperty.State.Weight;
                }
                else if (!this.HasState(FontProperty.State.Size) && this.TryParse(current, out size))
                {
                  this.states.Add(FontProperty.State.Size);
                  list.Add((IComponent) size);
                  // Finding the size ends the prefix: all later tokens, apart from a divide
                  // operator, are gathered as family tokens.
                  state = FontProperty.State.Family;
                }
                else if (state == FontProperty.State.None)
                  throw new CssSyntaxException(current);
                continue;
              case FontProperty.State.Line:
                // The token right after the divide operator is wrapped on its own as a
                // FontFamilyValue and added to the list; state then moves to Family.
                list.Add((IComponent) new FontFamilyValue(this.token, (IList<ComponentValue>) new ComponentValue[1]
                {
                  current
                }));
                state = FontProperty.State.Family;
                continue;
              case FontProperty.State.Family:
                source.Add(current);
                continue;
            }
          }
        }
        // With no family tokens the list ends after the prefix parts, and no FontFamilyNameList is
        // added.
        if (source.Count == 0)
          return list;
        List<string> stringList = new List<string>();
        // flag is true when a new family name must start: at the beginning and after each comma.
        bool flag = true;
        using (List<ComponentValue>.Enumerator enumerator = source.GetEnumerator())
        {
          // Consecutive non-comma tokens join the current name using the separator from
          // PdfNamedAction.b. For example Times, New, Roman, comma, serif gives two entries:
          // Times, New and Roman joined into one, then serif.
          while (enumerator.MoveNext())
          {
            ComponentValue current = enumerator.Current;
            if (flag)
            {
              // A comma where a name should start, at the beginning or straight after another
              // comma, is a syntax error.
              if (current.GetTokenType() == TokenType.Comma)
                throw new CssSyntaxException(current);
              stringList.Add(current.GetText());
              flag = false;
            }
            else if (current.GetTokenType() == TokenType.Comma)
              flag = true;
            else
              stringList[stringList.Count - 1] = string.Concat(stringList[stringList.Count - 1], LanvoDex.Actions.PdfNamedAction.b("⌂", 14), current.GetText());
          }
        }
        // A trailing comma leaves the flag set, so it is rejected like a leading one.
        if (flag)
          throw new CssSyntaxException(this.token);
        // The family list is appended last, after any style, variant, weight, size or slash
        // entries.
        list.Add((IComponent) new FontFamilyNameList(this.token, new StringValueList((IList<string>) stringList)));
        return list;
      }

      private bool HasState(FontProperty.State state)
      {
        return this.states.Contains(state);
      }

      /// <summary>
      /// Each TryParse overload tries to build its value from this one token. A CssSyntaxException
      /// is logged and turned into false with a null result, so a rejected candidate never stops
      /// the loop.
      /// </summary>
      private bool TryParse(ComponentValue value, out FontStyleValue result)
      {
        bool flag;
        try
        {
          result = new FontStyleValue(this.token, (IList<ComponentValue>) new ComponentValue[1]
          {
            value
          });
          flag = true;
        }
        catch (CssSyntaxException ex)
        {
          ErrorLogger.Log(ex);
          result = null;
          flag = false;
        }
        return flag;
      }

      private bool TryParse(ComponentValue value, out FontVariantValue result)
      {
        bool flag;
        try
        {
          result = new FontVariantValue(this.token, (IList<ComponentValue>) new ComponentValue[1]
          {
            value
          });
          flag = true;
        }
        catch (CssSyntaxException ex)
        {
          ErrorLogger.Log(ex);
          result = null;
          flag = false;
        }
        return flag;
      }

      private bool TryParse(ComponentValue value, out FontWeightValue result)
      {
        bool flag;
        try
        {
          result = new FontWeightValue(this.token, (IList<ComponentValue>) new ComponentValue[1]
          {
            value
          });
          flag = true;
        }
        catch (CssSyntaxException ex)
        {
          ErrorLogger.Log(ex);
          result = null;
          flag = false;
        }
        return flag;
      }

      private bool TryParse(ComponentValue value, out FontSizeValue result)
      {
        bool flag;
        try
        {
          result = new FontSizeValue(this.token, (IList<ComponentValue>) new ComponentValue[1]
          {
            value
          });
          flag = true;
        }
        catch (CssSyntaxException ex)
        {
          ErrorLogger.Log(ex);
          result = null;
          flag = false;
        }
        return flag;
      }
    }
}
