/*
 * Maps each RTF control word the parser reads onto the objects it changes. method_74 takes the
 * keyword from token.method_7() and, in one large switch, writes to one of these: the character
 * format (state.method_4()), the paragraph format (state.method_6()), the cell format
 * (state.method_8()), the row format (state.method_10()), the section format at
 * method_31().method_22(), or a picture, shape, form field or footnote found among the open
 * elements. Destination words such as header, footer, shptxt, shpgrp and stylesheet work in three
 * steps: they repoint the shared fields bex and beu, run method_73 over the group, then restore
 * those fields. The order of those assignments therefore matters. Table words (intbl, trowd, itap,
 * cellx, cell, row) build and close Row and Cell elements and keep the current row in bev.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using WelriTec;
using WelriTec.Documents;

internal partial class RtfParser : ElementBase2
{
  /// <summary>
  /// Handles one control-word token against the given parse state. Many cases start with a guard
  /// and return early when it fails, leaving both state and parser fields untouched. The rest write
  /// one value and break. Numeric values come from token.method_9() as an int, so each case does
  /// its own conversion to float, short, byte or an enum.
  /// </summary>
  private void method_74(RtfToken token, RtfParseState state)
  {
    string keyword = token.method_7();
    switch (keyword)
    {
      case "abslock":
        // Every frame keyword written through state.method_6().method_14() needs both
        // method_40().method_0() and method_42().method_3() to be true. This covers abslock,
        // dfrmtxtx/y, the posx/posy family, absw/absh, phcol/phmrg/phpg, pvmrg/pvpg/pvpara and
        // nowrap. If either check is false, the frame value is dropped.
        if (!method_40().method_0() || !method_42().method_3())
          return;
        // The flag is true only for the value 1. Any other value, including 0 or 2, stores false
        // rather than leaving it unset.
        state.method_6().method_14().method_17(new bool?(token.method_9() == 1));
        break;
      case "marglsxn":
        // The section-only words (marglsxn, margrsxn, margtsxn, margbsxn, pgwsxn, pghsxn,
        // guttersxn, headery, footery, facingp, titlepg, lndscpsxn, sectd) act only when
        // bex.method_0() equals RtfSectionContext.const_4. Whenever bex is in some other context,
        // they are ignored.
        if (bex.method_0() != RtfSectionContext.const_4)
          return;
        method_31().method_22().method_9(new int?(token.method_9()));
        break;
      case "shpright":
      {
        // method_60 gives null when no RtfShape is available. Every shape-property case returns
        // then, so shape words outside a shape are dropped.
        RtfShape shape = (RtfShape) method_60(typeof (RtfShape));
        if (shape == null)
          return;
        shape.method_33().method_7(new int?(token.method_9()));
        break;
      }
      case "clbgvert":
      case "rawclbgvert":
        // Each texture keyword has a plain form and a "raw" form that set the same TextureStyle on
        // the cell format being built.
        state.method_8().TextureStyle = TextureStyle.TextureVertical;
        break;
      case "trftsWidth":
        state.method_10().method_45(token.method_9());
        break;
      case "footery":
        if (bex.method_0() != RtfSectionContext.const_4)
          return;
        method_31().method_22().method_19(new int?(token.method_9()));
        break;
      case "sbkcol":
        method_31().method_22().method_23(SectionBreakType.NewColumn);
        break;
      case "tphcol":
        state.method_10().method_43().method_11(new HorizontalRelation?(HorizontalRelation.Column));
        break;
      case "tposyt":
        state.method_10().method_43().method_3(new VerticalPosition?(VerticalPosition.Top));
        break;
      case "clmgf":
        state.method_8().VerticalMerge = CellMerge.Start;
        break;
      case "tposxi":
        state.method_10().method_43().method_1(new HorizontalPosition?(HorizontalPosition.Inside));
        break;
      case "trpaddr":
        // The four row-padding sides map to these setters: l to method_1, r to method_3, t to
        // method_5, b to method_7. This matches the side order the border setters use further
        // down.
        state.method_10().method_42().method_3(new int?(token.method_9()));
        break;
      case "trpaddt":
        state.method_10().method_42().method_5(new int?(token.method_9()));
        break;
      case "trpaddb":
        state.method_10().method_42().method_7(new int?(token.method_9()));
        break;
      case "trpaddl":
        state.method_10().method_42().method_1(new int?(token.method_9()));
        break;
      case "cltxlrtbv":
        state.method_8().TextDirection = TextDirection.TopToBottomRotated;
        break;
      case "cltxtbrlv":
        state.method_8().TextDirection = TextDirection.RightToLeftRotated;
        break;
      case "cltxlrtb":
        state.method_8().TextDirection = TextDirection.TopToBottom;
        break;
      case "cltxbtlr":
        state.method_8().TextDirection = TextDirection.LeftToRight;
        break;
      case "cltxtbrl":
        state.method_8().TextDirection = TextDirection.RightToLeft;
        break;
      case "picw":
      {
        // Each picture-property case from picw to dibitmap first looks up the open RtfPicture and
        // drops the word when there is none. The numeric ones write fields of picture.method_41():
        // picw to int_2, pich to int_3, picwgoal to int_7, pichgoal to int_8, picscalex to int_1,
        // picscaley to int_0.
        RtfPicture picture = (RtfPicture) method_60(typeof (RtfPicture));
        if (picture == null)
          return;
        picture.method_41().int_2 = token.method_9();
        break;
      }
      case "pich":
      {
        RtfPicture picture = (RtfPicture) method_60(typeof (RtfPicture));
        if (picture == null)
          return;
        picture.method_41().int_3 = token.method_9();
        break;
      }
      case "wbmbitspixel":
      {
        RtfPicture picture = (RtfPicture) method_60(typeof (RtfPicture));
        if (picture == null)
          return;
        picture.method_41().int_4 = token.method_9();
        break;
      }
      case "wbmplanes":
      {
        RtfPicture picture = (RtfPicture) method_60(typeof (RtfPicture));
        if (picture == null)
          return;
        picture.method_41().int_5 = 1;
        break;
      }
      case "wbmwidthbytes":
      {
        RtfPicture picture = (RtfPicture) method_60(typeof (RtfPicture));
        if (picture == null)
          return;
        picture.method_41().int_6 = token.method_9();
        break;
      }
      case "picwgoal":
      {
        RtfPicture picture = (RtfPicture) method_60(typeof (RtfPicture));
        if (picture == null)
          return;
        picture.method_41().int_7 = token.method_9();
        break;
      }
      case "pichgoal":
      {
        RtfPicture picture = (RtfPicture) method_60(typeof (RtfPicture));
        if (picture == null)
          return;
        picture.method_41().int_8 = token.method_9();
        break;
      }
      case "picscaley":
      {
        RtfPicture picture = (RtfPicture) method_60(typeof (RtfPicture));
        if (picture == null)
          return;
        picture.method_41().int_0 = token.method_9();
        break;
      }
      case "picscalex":
      {
        RtfPicture picture = (RtfPicture) method_60(typeof (RtfPicture));
        if (picture == null)
          return;
        picture.method_41().int_1 = token.method_9();
        break;
      }
      case "piccropt":
      {
        RtfPicture picture = (RtfPicture) method_60(typeof (RtfPicture));
        if (picture == null)
          return;
        // The four crop values are wrapped in int?, so their fields stay null until a crop word is
        // seen. The size and scale fields above take a plain int.
        picture.method_41().nullable_0 = new int?(token.method_9());
        break;
      }
      case "piccropb":
      {
        RtfPicture picture = (RtfPicture) method_60(typeof (RtfPicture));
        if (picture == null)
          return;
        picture.method_41().nullable_1 = new int?(token.method_9());
        break;
      }
      case "piccropl":
      {
        RtfPicture picture = (RtfPicture) method_60(typeof (RtfPicture));
        if (picture == null)
          return;
        picture.method_41().nullable_2 = new int?(token.method_9());
        break;
      }
      case "piccropr":
      {
        RtfPicture picture = (RtfPicture) method_60(typeof (RtfPicture));
        if (picture == null)
          return;
        picture.method_41().nullable_3 = new int?(token.method_9());
        break;
      }
      case "blipuid":
      {
        RtfPicture picture = (RtfPicture) method_60(typeof (RtfPicture));
        if (picture == null)
          return;
        // blipuid stores a string produced by method_101(token, true) rather than the numeric
        // parameter.
        picture.method_36(method_101(token, true));
        break;
      }
      case "bliptag":
      {
        RtfPicture picture = (RtfPicture) method_60(typeof (RtfPicture));
        if (picture == null)
          return;
        // bliptag reads token.method_10() as a long instead of the int from method_9, and wraps it
        // in long?.
        picture.method_34(new long?(token.method_10()));
        break;
      }
      case "emfblip":
      {
        RtfPicture picture = (RtfPicture) method_60(typeof (RtfPicture));
        if (picture == null)
          return;
        // The format words emfblip through dibitmap map onto RtfImageKind.const_0 to const_6 in
        // the order listed. If a picture carries more than one, the last one seen wins.
        picture.method_46(RtfImageKind.const_0);
        break;
      }
      case "pngblip":
      {
        RtfPicture picture = (RtfPicture) method_60(typeof (RtfPicture));
        if (picture == null)
          return;
        picture.method_46(RtfImageKind.const_1);
        break;
      }
      case "jpegblip":
      {
        RtfPicture picture = (RtfPicture) method_60(typeof (RtfPicture));
        if (picture == null)
          return;
        picture.method_46(RtfImageKind.const_2);
        break;
      }
      case "macpict":
      {
        RtfPicture picture = (RtfPicture) method_60(typeof (RtfPicture));
        if (picture == null)
          return;
        picture.method_46(RtfImageKind.const_3);
        break;
      }
      case "pmmetafile":
      {
        RtfPicture picture = (RtfPicture) method_60(typeof (RtfPicture));
        if (picture == null)
          return;
        picture.method_46(RtfImageKind.const_4);
        break;
      }
      case "wmetafile":
      {
        RtfPicture picture = (RtfPicture) method_60(typeof (RtfPicture));
        if (picture == null)
          return;
        picture.method_46(RtfImageKind.const_5);
        break;
      }
      case "dibitmap":
      {
        RtfPicture picture = (RtfPicture) method_60(typeof (RtfPicture));
        if (picture == null)
          return;
        picture.method_46(RtfImageKind.const_6);
        break;
      }
      case "brdrthtnmg":
      case "brdrengrave":
      case "brdrth":
      case "brdrdashdd":
      case "brdrdashsm":
      case "brdrdashd":
      case "brdrnil":
      case "brdrnone":
      case "brdrs":
      case "brdrtnthsg":
      case "brdrtnthlg":
      case "brdrtbl":
      case "brdrtnthmg":
      case "brdrdash":
      case "brdrdot":
      case "brdrtnthtnmg":
      case "brdrtnthtnsg":
      case "brdrthtnsg":
      case "brdrthtnlg":
      case "brdrdb":
      case "brdremboss":
        // All 21 border-style keywords pass their own name, unchanged, to method_30().method_8.
        // The brdrb, brdrl, brdrr and brdrt cases attach that same method_30() object to the
        // paragraph borders.
        method_30().method_8(token.method_7());
        break;
      case "brdrw":
        // brdrw is ignored when token.method_8() is false. Otherwise the int value is widened to
        // float for method_5.
        if (!token.method_8())
          return;
        method_30().method_5(new float?((float) token.method_9()));
        break;
      case "brsp":
        method_30().method_7(new float?((float) token.method_9()));
        break;
      case "brdrcf":
        // Colour words here and below all resolve the token's index through method_38().method_1,
        // with Color.Empty as the second argument.
        method_30().method_3(new Color?(method_38().method_1(token.method_9(), Color.Empty)));
        break;
      case "gutterprl":
        // Document-level words such as gutterprl, gutter, landscape, deftab, paperw/h and
        // margl/r/t/b write their value into both bes and the current section format. sectd later
        // hands bes to method_31().method_29.
        bes.method_21(new int?(token.method_9()));
        method_31().method_22().method_25(true);
        break;
      case "gutter":
        bes.method_21(new int?(token.method_9()));
        method_31().method_22().method_21(new int?(token.method_9()));
        break;
      case "jcompress":
      case "jexpand":
        // Both justification words go to method_2().method_4 with their keyword and value, so one
        // call site serves both.
        method_2().method_4(token.method_7(), token.method_9());
        break;
      case "dfrmtxtx":
        if (!method_40().method_0() || !method_42().method_3())
          return;
        state.method_6().method_14().method_21(new int?(token.method_9()));
        break;
      case "dfrmtxty":
        if (!method_40().method_0() || !method_42().method_3())
          return;
        state.method_6().method_14().method_23(new int?(token.method_9()));
        break;
      case "tposxl":
        state.method_10().method_43().method_1(new HorizontalPosition?(HorizontalPosition.Left));
        break;
      case "tposxo":
        state.method_10().method_43().method_1(new HorizontalPosition?(HorizontalPosition.Outside));
        break;
      case "tposxr":
        state.method_10().method_43().method_1(new HorizontalPosition?(HorizontalPosition.Right));
        // tposxr and tposxc also set the row alignment to match. tposxl, tposxo and tposxi change
        // only the horizontal position and leave row alignment as it was.
        state.method_10().method_14(new RowAlignment?(RowAlignment.Right));
        break;
      case "tposxc":
        state.method_10().method_43().method_1(new HorizontalPosition?(HorizontalPosition.Center));
        state.method_10().method_14(new RowAlignment?(RowAlignment.Center));
        break;
      case "pict":
      {
        // pict reuses an RtfPicture already found by method_61 (for example one opened by
        // shppict). Only when none is found does it create one and add it with method_67. In
        // either case method_73 runs over the group before the picture is marked with
        // method_17(true).
        RtfPicture picture = (RtfPicture) method_61(typeof (RtfPicture), false);
        if (picture == null)
        {
          picture = new RtfPicture();
          picture.int_0 = token.method_16();
          method_67(picture, state);
        }
        method_73(token, state);
        picture.method_17(true);
        break;
      }
      case "shppict":
      {
        // shppict always starts a new picture and sets method_30(true) on it before adding it.
        RtfPicture picture = new RtfPicture();
        picture.int_0 = token.method_16();
        picture.method_30(true);
        method_67(picture, state);
        break;
      }
      case "nonshppict":
      {
        RtfPicture picture = null;
        // nonshppict looks only at the innermost open element. If that element is an RtfPicture
        // whose method_29() is true, the token goes to method_81 and the existing picture is kept.
        // Otherwise a new picture is created and added.
        ElementBase2[] openElements = method_59(false);
        if (openElements.Length != 0 && openElements[openElements.Length - 1] is RtfPicture)
          picture = openElements[openElements.Length - 1] as RtfPicture;
        if (picture != null && picture.method_29())
        {
          method_81(token);
          // The picture gets method_17(true) only if method_16() is not already true, so a picture
          // already marked is left alone.
          if (picture.method_16())
            return;
          picture.method_17(true);
          return;
        }
        picture = new RtfPicture();
        picture.int_0 = token.method_16();
        method_67(picture, state);
        break;
      }
      // These keywords are accepted with no effect. Listing them keeps them out of the default
      // case, which would send some tokens to method_81.
      case "cldglu":
      case "ffownhelp":
      case "cldgll":
      case "clcbpatraw":
      case "dxfrtext":
      case "insrsid":
      case "tposyil":
      case "lastrow":
      case "clcfpatraw":
      case "irowband":
      case "ud":
      case "uc":
      case "picprop":
      case "xmlopen":
      case "cufi":
      case "nesttableprops":
      case "curi":
      case "ffownstat":
      case "shpinst":
      case "rtlrow":
      case "cfpat":
      case "trkeepfollow":
      case "ltrrow":
      case "clshdrawnil":
        break;
      case "shpbymargin":
      {
        RtfShape shape = (RtfShape) method_60(typeof (RtfShape));
        if (shape == null)
          return;
        shape.method_33().method_17(new VerticalOrigin?(VerticalOrigin.Margin));
        break;
      }
      case "shpbypage":
      {
        RtfShape shape = (RtfShape) method_60(typeof (RtfShape));
        if (shape == null)
          return;
        shape.method_33().method_17(new VerticalOrigin?(VerticalOrigin.Page));
        break;
      }
      case "shpbypara":
      {
        RtfShape shape = (RtfShape) method_60(typeof (RtfShape));
        if (shape == null)
          return;
        shape.method_33().method_17(new VerticalOrigin?(VerticalOrigin.Paragraph));
        break;
      }
      case "shpbyignore":
      {
        RtfShape shape = (RtfShape) method_60(typeof (RtfShape));
        // When method_33().method_16() already holds a value, such as one set by
        // shpbymargin/shpbypage/shpbypara, shpbyignore changes nothing. Otherwise it sets the
        // vertical origin to Page.
        if (shape == null || shape.method_33().method_16().HasValue)
          return;
        shape.method_33().method_17(new VerticalOrigin?(VerticalOrigin.Page));
        break;
      }
      case "shpbxpage":
      {
        RtfShape shape = (RtfShape) method_60(typeof (RtfShape));
        if (shape == null)
          return;
        shape.method_33().method_15(new HorizontalOrigin?(HorizontalOrigin.Page));
        break;
      }
      case "shpbxmargin":
      {
        RtfShape shape = (RtfShape) method_60(typeof (RtfShape));
        if (shape == null)
          return;
        shape.method_33().method_15(new HorizontalOrigin?(HorizontalOrigin.Margin));
        break;
      }
      case "shpbxcolumn":
      {
        RtfShape shape = (RtfShape) method_60(typeof (RtfShape));
        if (shape == null)
          return;
        shape.method_33().method_15(new HorizontalOrigin?(HorizontalOrigin.Column));
        break;
      }
      case "shpbxignore":
      {
        RtfShape shape = (RtfShape) method_60(typeof (RtfShape));
        // shpbxignore follows the same rule on the horizontal side: it sets Page only while
        // method_33().method_14() has no value.
        if (shape == null || shape.method_33().method_14().HasValue)
          return;
        shape.method_33().method_15(new HorizontalOrigin?(HorizontalOrigin.Page));
        break;
      }
      case "shpleft":
      {
        RtfShape shape = (RtfShape) method_60(typeof (RtfShape));
        if (shape == null)
          return;
        // The shape coordinates use these setters on method_33(): left method_1, top method_3,
        // bottom method_5, right method_7 (from shpright earlier in the switch).
        shape.method_33().method_1(new int?(token.method_9()));
        break;
      }
      case "shptop":
      {
        RtfShape shape = (RtfShape) method_60(typeof (RtfShape));
        if (shape == null)
          return;
        shape.method_33().method_3(new int?(token.method_9()));
        break;
      }
      case "shpbottom":
      {
        RtfShape shape = (RtfShape) method_60(typeof (RtfShape));
        if (shape == null)
          return;
        shape.method_33().method_5(new int?(token.method_9()));
        break;
      }
      case "shpz":
      {
        RtfShape shape = (RtfShape) method_60(typeof (RtfShape));
        if (shape == null)
          return;
        shape.method_33().method_9(new int?(token.method_9()));
        break;
      }
      case "shpwr":
      {
        RtfShape shape = (RtfShape) method_60(typeof (RtfShape));
        if (shape == null)
          return;
        // The integer is cast straight to TextWrappingStyle with no range check. A value outside
        // the enum's defined members is stored as it is. shpwrk treats TextWrappingType the same
        // way.
        shape.method_33().method_19(new TextWrappingStyle?((TextWrappingStyle) token.method_9()));
        break;
      }
      case "shpwrk":
      {
        RtfShape shape = (RtfShape) method_60(typeof (RtfShape));
        if (shape == null)
          return;
        shape.method_33().method_21(new TextWrappingType?((TextWrappingType) token.method_9()));
        break;
      }
      case "shpfblwtxt":
      {
        RtfShape shape = (RtfShape) method_60(typeof (RtfShape));
        // shpfblwtxt needs token.method_8() to be true. The stored flag is then true only for the
        // value 1.
        if (shape == null || !token.method_8())
          return;
        shape.method_33().method_23(new bool?(token.method_9() == 1));
        break;
      }
      case "shplid":
      {
        RtfShape shape = (RtfShape) method_60(typeof (RtfShape));
        if (shape == null)
          return;
        // shplid passes the raw int to shape.method_32, not through method_33() like the position
        // words.
        shape.method_32(token.method_9());
        break;
      }
      case "shp":
      {
        // The shape is added before its group is read. beu is cleared both before and after
        // method_73, so the paragraph held in beu before the shape is not reused inside it, and no
        // paragraph from inside it stays in beu afterwards.
        RtfShape shape = new RtfShape();
        shape.int_0 = token.method_16();
        method_67(shape, state);
        beu = null;
        method_73(token, state);
        shape.method_17(true);
        beu = null;
        break;
      }
      case "shpgrp":
      {
        // The group is tagged with sprサ.const_3 and made the current bex for the length of
        // method_73. The previous bex is saved in a local and restored afterwards, which is what
        // lets groups nest.
        RtfShape group = new RtfShape();
        group.int_0 = token.method_16();
        method_67(group, state);
        group.method_22(sprサ.const_3);
        ElementBase2 previous = bex;
        bex = group;
        beu = null;
        method_73(token, state);
        group.method_17(true);
        beu = null;
        bex = previous;
        break;
      }
      case "shptxt":
      {
        // shptxt attaches a new RtfTextBoxContext to the shape, tags that context
        // RtfSectionContext.const_3, and makes it bex while the group is read. Because const_3 is
        // none of const_2, const_6 or const_7, a pard inside the text box passes the check in the
        // pard case and can create a paragraph there.
        RtfShape shape = (RtfShape) method_60(typeof (RtfShape));
        if (shape == null)
          return;
        shape.method_22(sprサ.const_1);
        shape.method_35(new RtfTextBoxContext(shape));
        shape.method_34().method_1(RtfSectionContext.const_3);
        ElementBase2 previous = bex;
        bex = shape.method_34();
        beu = null;
        method_73(token, state);
        shape.method_34().method_17(true);
        beu = null;
        bex = previous;
        break;
      }
      case "footer":
      {
        // The four footer words differ only in the ChannelKind given: const_0 for footer, const_1
        // for footerl, const_2 for footerr, const_3 for footerf. The group is read with a new
        // RtfParseState, so formatting words inside go to that object rather than to the caller's
        // state. Afterwards bex is reset to method_31().method_21(), not to a saved value.
        RtfFooter footer = new RtfFooter();
        footer.method_22(ChannelKind.const_0);
        method_31().method_12(footer);
        bex = footer;
        beu = null;
        method_73(token, new RtfParseState(this));
        bex = method_31().method_21();
        beu = null;
        // The footer cases also clear bew after the group. The header cases below clear only bex's
        // paragraph field beu.
        bew = null;
        footer.method_17(true);
        break;
      }
      case "footerl":
      {
        RtfFooter footer = new RtfFooter();
        footer.method_22(ChannelKind.const_1);
        method_31().method_12(footer);
        bex = footer;
        beu = null;
        method_73(token, new RtfParseState(this));
        bex = method_31().method_21();
        beu = null;
        bew = null;
        footer.method_17(true);
        break;
      }
      case "footerr":
      {
        RtfFooter footer = new RtfFooter();
        footer.method_22(ChannelKind.const_2);
        method_31().method_12(footer);
        bex = footer;
        beu = null;
        method_73(token, new RtfParseState(this));
        bex = method_31().method_21();
        beu = null;
        bew = null;
        footer.method_17(true);
        break;
      }
      case "footerf":
      {
        RtfFooter footer = new RtfFooter();
        footer.method_22(ChannelKind.const_3);
        method_31().method_12(footer);
        bex = footer;
        beu = null;
        method_73(token, new RtfParseState(this));
        bex = method_31().method_21();
        beu = null;
        bew = null;
        footer.method_17(true);
        break;
      }
      case "header":
      {
        // The header variants follow the footer pattern: method_12 registers the element with the
        // section, bex points to it for the group, then bex returns to method_31().method_21().
        RtfHeader header = new RtfHeader();
        header.method_22(ChannelKind.const_0);
        method_31().method_12(header);
        bex = header;
        beu = null;
        method_73(token, new RtfParseState(this));
        bex = method_31().method_21();
        beu = null;
        header.method_17(true);
        break;
      }
      case "headerl":
      {
        RtfHeader header = new RtfHeader();
        header.method_22(ChannelKind.const_1);
        method_31().method_12(header);
        bex = header;
        beu = null;
        method_73(token, new RtfParseState(this));
        bex = method_31().method_21();
        beu = null;
        header.method_17(true);
        break;
      }
      case "headerr":
      {
        RtfHeader header = new RtfHeader();
        header.method_22(ChannelKind.const_2);
        method_31().method_12(header);
        bex = header;
        beu = null;
        method_73(token, new RtfParseState(this));
        bex = method_31().method_21();
        beu = null;
        header.method_17(true);
        break;
      }
      case "headerf":
      {
        RtfHeader header = new RtfHeader();
        header.method_22(ChannelKind.const_3);
        method_31().method_12(header);
        bex = header;
        beu = null;
        method_73(token, new RtfParseState(this));
        bex = method_31().method_21();
        beu = null;
        header.method_17(true);
        break;
      }
      case "uldb":
      case "ulthdashdd":
      case "ululdbwave":
      case "ulldash":
      case "ulthd":
      case "uld":
      case "ulthdashd":
      case "ulwave":
      case "ulthldash":
      case "uldash":
      case "ulhwave":
      case "uldashd":
      case "ulthdash":
      case "ulth":
      case "uldashdd":
        // Every underline variant switches underline on and also passes its own keyword to
        // method_59, so the variant name is kept beside the flag.
        state.method_4().method_14(new bool?(true));
        state.method_4().method_59(token.method_7());
        break;
      case "trspdb":
      case "trspdt":
      case "trspdr":
      case "trspdl":
        // The four trspd sides share one setter: method_18(true) and then the value. If several
        // appear, the last one's value remains.
        state.method_10().method_18(true);
        state.method_10().method_20(new int?(token.method_9()));
        break;
      case "trspdft":
      case "trspdfr":
      case "trspdfl":
      case "trspdfb":
        state.method_10().method_18(true);
        // For the trspdf words only the value 0 writes anything beyond the flag: it stores spacing
        // 0. Any other value sets only method_18(true).
        if (token.method_9() != 0)
          return;
        state.method_10().method_20(new int?(0));
        break;
      case "filetbl":
      case "revtbl":
      case "nonesttables":
      case "xmlns":
      case "shprslt":
      case "pnseclvl":
        // These group words are handed to method_81 with no other handling here.
        method_81(token);
        break;
      case "pgbrdropt":
        method_31().method_22().method_53(new int?(token.method_9()));
        break;
      case "ffstattext":
      {
        // The form-field words act on the open RtfFormField from method_62<RtfFormField>(false).
        // All except datafield and formfield also need method_32() to be non-null. That object is
        // created by the formfield case, so any of these words seen before formfield in a field is
        // dropped.
        RtfFormField formField = this.method_62<RtfFormField>(false);
        if (formField == null || formField.method_32() == null)
          return;
        formField.method_32().method_29(method_101(token, true));
        break;
      }
      case "datafield":
      {
        RtfFormField formField = this.method_62<RtfFormField>(false);
        if (formField == null)
          return;
        formField.method_31(method_101(token, true));
        break;
      }
      case "formfield":
      {
        RtfFormField formField = this.method_62<RtfFormField>(false);
        if (formField == null)
          return;
        // formfield replaces any existing data object with a new RtfFormFieldData. Values set
        // earlier in the same field are therefore lost.
        formField.method_33(new RtfFormFieldData());
        break;
      }
      case "ffprot":
      {
        RtfFormField formField = this.method_62<RtfFormField>(false);
        // ffprot acts only on the value 1, which calls method_17(false). Any other value, or no
        // value, changes nothing.
        if (formField == null || formField.method_32() == null || token.method_9() != 1)
          return;
        formField.method_32().method_17(false);
        break;
      }
      case "ffmaxlen":
      {
        RtfFormField formField = this.method_62<RtfFormField>(false);
        if (formField == null || formField.method_32() == null)
          return;
        formField.method_32().method_5(token.method_9());
        break;
      }
      case "fftype":
      {
        RtfFormField formField = this.method_62<RtfFormField>(false);
        if (formField == null || formField.method_32() == null)
          return;
        // fftype is cast directly to FormFieldType. ffdefres later checks that value, so fftype
        // must come first for the check-box branch to apply.
        formField.method_32().method_31((FormFieldType) token.method_9());
        break;
      }
      case "fftypetxt":
      {
        RtfFormField formField = this.method_62<RtfFormField>(false);
        if (formField == null || formField.method_32() == null)
          return;
        formField.method_32().method_11((TextFormFieldType) token.method_9());
        break;
      }
      case "ffdeftext":
      {
        RtfFormField formField = this.method_62<RtfFormField>(false);
        if (formField == null || formField.method_32() == null)
          return;
        formField.method_32().method_9(method_101(token, true));
        break;
      }
      case "ffformat":
      {
        RtfFormField formField = this.method_62<RtfFormField>(false);
        if (formField == null || formField.method_32() == null)
          return;
        formField.method_32().method_7(method_101(token, true));
        break;
      }
      case "ffentrymcr":
      {
        RtfFormField formField = this.method_62<RtfFormField>(false);
        if (formField == null || formField.method_32() == null)
          return;
        formField.method_32().method_21(method_101(token, true));
        break;
      }
      case "ffexitmcr":
      {
        RtfFormField formField = this.method_62<RtfFormField>(false);
        if (formField == null || formField.method_32() == null)
          return;
        formField.method_32().method_19(method_101(token, true));
        break;
      }
      case "ffhelptext":
      {
        RtfFormField formField = this.method_62<RtfFormField>(false);
        if (formField == null || formField.method_32() == null)
          return;
        formField.method_32().method_25(method_101(token, true));
        break;
      }
      case "ffl":
      {
        RtfFormField formField = this.method_62<RtfFormField>(false);
        if (formField == null || formField.method_32() == null)
          return;
        // ffl adds one entry to list_0 per keyword. ffhaslistbox replaces list_0 with an empty
        // list, so entries added before it are discarded.
        formField.method_32().list_0.Add(method_101(token, true));
        break;
      }
      case "ffdefres":
      {
        RtfFormField formField = this.method_62<RtfFormField>(false);
        // ffdefres needs token.method_8() to be true. For a field whose method_30() is CheckBox, 0
        // calls method_1(false), 1 calls method_1(true), and other values such as 2 are ignored.
        // For other field types the raw value goes into int_3.
        if (formField == null || formField.method_32() == null || !token.method_8())
          return;
        if (formField.method_32().method_30() == FormFieldType.CheckBox)
        {
          if (token.method_9() == 0)
          {
            formField.method_32().method_1(false);
            return;
          }
          if (token.method_9() != 1)
            return;
          formField.method_32().method_1(true);
          return;
        }
        formField.method_32().int_3 = token.method_9();
        break;
      }
      case "ffres":
      {
        RtfFormField formField = this.method_62<RtfFormField>(false);
        if (formField == null || formField.method_32() == null || !token.method_8())
          return;
        // ffres stores the raw value in int_2 only when token.method_8() is true. It has no
        // type-specific branch like ffdefres.
        formField.method_32().int_2 = token.method_9();
        break;
      }
      case "ffhps":
      {
        RtfFormField formField = this.method_62<RtfFormField>(false);
        // ffhps applies only when method_12() is already CheckBoxSizeType.Exactly. That value is
        // set by ffsize, so ffsize must come first.
        if (formField == null || formField.method_32() == null || !token.method_8() || formField.method_32().method_12() != CheckBoxSizeType.Exactly)
          return;
        formField.method_32().method_15(token.method_9());
        break;
      }
      case "ffhaslistbox":
      {
        RtfFormField formField = this.method_62<RtfFormField>(false);
        if (formField == null || formField.method_32() == null)
          return;
        // When token.method_8() is true and the value is not 1, the flag is cleared and the list
        // is kept. Otherwise the flag is set and list_0 is replaced by an empty list.
        if (token.method_8() && token.method_9() != 1)
        {
          formField.method_32().method_3(false);
          return;
        }
        formField.method_32().method_3(true);
        formField.method_32().list_0 = new List<string>();
        break;
      }
      case "ffrecalc":
      {
        RtfFormField formField = this.method_62<RtfFormField>(false);
        if (formField == null || formField.method_32() == null)
          return;
        // ffrecalc uses the same truth rule: it is false only when token.method_8() is true and
        // the value is not 1. A bare keyword or a value of 1 gives true.
        formField.method_32().method_27(!(token.method_8() && token.method_9() != 1));
        break;
      }
      case "ffsize":
      {
        RtfFormField formField = this.method_62<RtfFormField>(false);
        if (formField == null || formField.method_32() == null)
          return;
        // Trace: ffsize0 gives Auto. ffsize1 gives Exactly. A bare ffsize, where method_8() is
        // false, also gives Exactly.
        formField.method_32().method_13(token.method_8() && token.method_9() != 1 ? CheckBoxSizeType.Auto : CheckBoxSizeType.Exactly);
        break;
      }
      case "ffname":
      {
        RtfFormField formField = this.method_62<RtfFormField>(false);
        string name = method_101(token, true);
        // A null or empty name from method_101 is not stored, so an existing name is kept.
        if (formField == null || formField.method_32() == null || string.IsNullOrEmpty(name))
          return;
        formField.method_32().method_23(name);
        break;
      }
      case "field":
      {
        // method_99 handles the field group with the paragraph format from state.method_16(). For
        // a FieldTOC, method_25 receives method_70() of the paragraph format from field.method_8()
        // cast to RtfParagraph.
        RtfFormField field = method_99(token, state.method_16());
        if (field.method_34() == FieldType.FieldTOC)
          field.method_25((field.method_8() as RtfParagraph).method_22().method_70());
        break;
      }
      case "swpbdr":
      case "donotshowcomments":
      case "lytcalctblwd":
      case "transmf":
      case "msmcap":
      case "oldas":
      case "oldlinewrap":
      case "ApplyBrkRules":
      case "nolnhtadjtbl":
      case "dntblnsbdb":
      case "sprsbsp":
      case "donotshowprops":
      case "viewnobound":
      case "noextrasprl":
      case "rempersonalinfo":
      case "sprsspbf":
      case "notvatxbx":
      case "nolead":
      case "nojkernpunct":
      case "nocolbal":
      case "donotshowmarkup":
      case "alntblind":
      case "nocompatoptions":
      case "wpsp":
      case "noultrlspc":
      case "ftnlytwnine":
      case "notbrkcnstfrctbl":
      case "usenormstyforlist":
      case "sprstsp":
      case "toplinepunct":
      case "nogrowautofit":
      case "sprstsm":
      case "sprslnsp":
      case "wpjst":
      case "htmautsp":
      case "expshrtn":
      case "indrlsweleven":
      case "noafcnsttbl":
      case "noindnmbrts":
      case "lyttblrtgr":
      case "cvmme":
      case "useltbaln":
      case "bdbfhdr":
      case "subfontbysize":
      case "utinl":
      case "snapgridtocell":
      case "wrppunct":
      case "truncatefontheight":
      case "prcolbl":
      case "donotshowinsdel":
      case "allowfieldendsel":
      case "newtblstyruls":
      case "truncex":
      case "nocxsptable":
      case "lytprtmet":
      case "nospaceforul":
      case "brkfrm":
      case "krnprsnet":
      case "lytexcttp":
      case "wraptrsp":
      case "snaptogridincell":
      case "wptab":
      case "asianbrkrule":
      case "splytwnine":
      case "afelev":
      case "notcvasp":
      case "bdrrlswsix":
      case "nobrkwrptbl":
      case "notabind":
      case "otblrul":
      case "cachedcolbal":
      case "lnbrkrule":
      case "hwelev":
      case "spltpgpar":
      case "noxlattoyen":
      case "felnbrelev":
      case "formshade":
      case "allprot":
      case "printdata":
      case "formdisp":
      case "formprot":
      case "viewzk":
      case "viewscale":
      case "private":
      case "viewkind":
        // Each compatibility and view word is recorded by name through method_2().method_2. The
        // value is the token's int when token.method_8() is true and int.MinValue when it is
        // false.
        method_2().method_2(token.method_7(), token.method_8() ? token.method_9() : int.MinValue);
        break;
      case "\n":
      case "par":
      {
        // If bex has no children yet and is a zh, RtfHeader or RtfFooter, a paragraph is first
        // created from the current formats and added. This gives a break at the very start of such
        // an area a paragraph to end.
        if (bex.method_6().Count == 0 && (bex is zh || bex is RtfHeader || bex is RtfFooter))
        {
          beu = new RtfParagraph();
          beu.method_23(state.method_6());
          beu.method_22().method_9(state.method_4());
          method_67(beu, state);
        }
        ElementBase2[] openElements = method_59(true);
        // A second paragraph is added when the innermost open element is a Cell or a Row. This
        // keeps the paragraph that follows from being added straight into the row or cell.
        if (openElements != null && openElements.Length != 0 && (openElements[openElements.Length - 1] is Cell || openElements[openElements.Length - 1] is Row))
        {
          beu = new RtfParagraph();
          beu.method_23(state.method_6());
          beu.method_22().method_9(state.method_4());
          method_67(beu, state);
        }
        // method_80 runs on beu only when method_66() is true, before beu is replaced by the new
        // paragraph below.
        if (method_66())
          method_80(beu, state, true);
        // The new paragraph takes method_70() of the paragraph format and method_60() of the
        // character format instead of the state objects themselves.
        RtfParagraph paragraph = new RtfParagraph();
        paragraph.int_0 = token.method_16();
        paragraph.method_23(state.method_6().method_70());
        paragraph.method_22().method_9(state.method_4().method_60());
        // state is then given the new paragraph's method_22() and its method_8(), before method_67
        // adds the paragraph and beu points at it.
        state.method_7(paragraph.method_22());
        state.method_5(paragraph.method_22().method_8());
        beu = paragraph;
        method_67(paragraph, state);
        break;
      }
      case "info":
        method_94(token);
        break;
      case "clpadft":
        state.method_8().Shaded = token.method_9() == 3;
        break;
      case "clpadfr":
        state.method_8().Locked = token.method_9() == 3;
        break;
      case "clpadfb":
        state.method_8().Selected = token.method_9() == 3;
        break;
      case "clpadfl":
        state.method_8().Protected = token.method_9() == 3;
        break;
      case "tlhyph":
      case "tleq":
        // Tab words need method_42().method_3(). Leaders and justification go into
        // state.method_6().method_16() and are finished only when tx or tb calls method_65. So tl*
        // and tq* words must come before their tx.
        if (!method_42().method_3())
          return;
        state.method_6().method_16().method_7(TabLeader.Hyphenated);
        break;
      case "tldot":
      case "tlmdot":
        if (!method_42().method_3())
          return;
        state.method_6().method_16().method_7(TabLeader.Dotted);
        break;
      case "tlth":
        if (!method_42().method_3())
          return;
        state.method_6().method_16().method_7(TabLeader.Heavy);
        break;
      case "tlul":
        if (!method_42().method_3())
          return;
        state.method_6().method_16().method_7(TabLeader.Single);
        break;
      case "tqr":
        if (!method_42().method_3())
          return;
        state.method_6().method_16().method_5(TabJustification.Right);
        break;
      case "tqc":
        if (!method_42().method_3())
          return;
        state.method_6().method_16().method_5(TabJustification.Centered);
        break;
      case "tqdec":
        if (!method_42().method_3())
          return;
        state.method_6().method_16().method_5(TabJustification.Decimal);
        break;
      case "tb":
        if (!method_42().method_3())
          return;
        state.method_6().method_16().method_5(TabJustification.Bar);
        state.method_6().method_16().method_3(new int?(token.method_9()));
        state.method_6().method_16().method_1(new int?(token.method_16()));
        // tb sets Bar justification, then the position from method_9 and token.method_16(), and
        // commits through method_65 like tx.
        state.method_6().method_65();
        break;
      case "tx":
        if (!method_42().method_3())
          return;
        // tx commits whatever leader and justification were set before it, together with its
        // position, through method_65.
        state.method_6().method_16().method_3(new int?(token.method_9()));
        state.method_6().method_16().method_1(new int?(token.method_16()));
        state.method_6().method_65();
        break;
      case "tposyb":
        state.method_10().method_43().method_3(new VerticalPosition?(VerticalPosition.Bottom));
        break;
      case "tposyc":
        state.method_10().method_43().method_3(new VerticalPosition?(VerticalPosition.Center));
        break;
      case "tposyout":
        state.method_10().method_43().method_3(new VerticalPosition?(VerticalPosition.Outside));
        break;
      case "tposyin":
        state.method_10().method_43().method_3(new VerticalPosition?(VerticalPosition.Inside));
        break;
      case "tposy":
      case "tposnegy":
        // The positive and negative position words write the same setter with the token value
        // unchanged.
        state.method_10().method_43().method_17(new int?(token.method_9()));
        break;
      case "tposx":
      case "tposnegx":
        state.method_10().method_43().method_15(new int?(token.method_9()));
        break;
      case "tblind":
        state.method_10().method_26(new int?(token.method_9()));
        break;
      case "tblindtype":
        // tblindtype and the trpaddf words store true only for the value 3. Every other value
        // gives false.
        state.method_10().method_24(token.method_9() == 3);
        break;
      case "clwWidth":
        // PreferredWidth takes the raw value. clftsWidth passes its value to SetWidthType, which
        // decides how the width is read.
        state.method_8().PreferredWidth = token.method_9();
        break;
      case "clftsWidth":
        state.method_8().SetWidthType(token.method_9());
        break;
      case "shading":
        // shading passes the raw int to method_67 of the paragraph format. The bg* pattern words
        // further down pass their keyword text to method_68 instead.
        state.method_6().method_67(token.method_9());
        break;
      case "tdfrmtxtBottom":
        state.method_10().method_43().method_21(new int?(token.method_9()));
        break;
      case "tdfrmtxtLeft":
        state.method_10().method_43().method_23(new int?(token.method_9()));
        break;
      case "tdfrmtxtRight":
        state.method_10().method_43().method_25(new int?(token.method_9()));
        break;
      case "tdfrmtxtTop":
        state.method_10().method_43().method_19(new int?(token.method_9()));
        break;
      case "tabsnoovrlp":
        // tabsnoovrlp stores false for the value 1 and true for any other value, including 0.
        state.method_10().method_43().method_27(token.method_9() != 1);
        break;
      case "line":
      {
        // Several character words need state.method_4().bool_1 to be true and are dropped
        // otherwise: line, highlight, cf, chcbpat, strike, the bookmark words, ul, b, i, v, caps,
        // sub, super and fs. Others such as scaps, shad, lang and ulnone apply regardless.
        if (!state.method_4().bool_1)
          return;
        RtfLine line = new RtfLine();
        line.int_0 = token.method_16();
        line.method_22(state.method_4().method_60());
        // state.method_14() is passed to the line element. The lbr case further down writes
        // through state.method_15.
        line.method_24(state.method_14());
        method_67(line, state);
        break;
      }
      case "posyin":
        if (!method_40().method_0() || !method_42().method_3())
          return;
        state.method_6().method_14().method_15(new VerticalPosition?(VerticalPosition.Inside));
        break;
      case "posyil":
        if (!method_40().method_0() || !method_42().method_3())
          return;
        state.method_6().method_14().method_15(new VerticalPosition?(VerticalPosition.Inline));
        break;
      case "posyout":
        if (!method_40().method_0() || !method_42().method_3())
          return;
        state.method_6().method_14().method_15(new VerticalPosition?(VerticalPosition.Outside));
        break;
      case "posyt":
        if (!method_40().method_0() || !method_42().method_3())
          return;
        state.method_6().method_14().method_15(new VerticalPosition?(VerticalPosition.Top));
        break;
      case "posyb":
        if (!method_40().method_0() || !method_42().method_3())
          return;
        state.method_6().method_14().method_15(new VerticalPosition?(VerticalPosition.Bottom));
        break;
      case "posyc":
        if (!method_40().method_0() || !method_42().method_3())
          return;
        state.method_6().method_14().method_15(new VerticalPosition?(VerticalPosition.Center));
        break;
      case "posxc":
        if (!method_40().method_0() || !method_42().method_3())
          return;
        state.method_6().method_14().method_13(new HorizontalPosition?(HorizontalPosition.Center));
        break;
      case "posxl":
        if (!method_40().method_0() || !method_42().method_3())
          return;
        state.method_6().method_14().method_13(new HorizontalPosition?(HorizontalPosition.Left));
        break;
      case "posxr":
        if (!method_40().method_0() || !method_42().method_3())
          return;
        state.method_6().method_14().method_13(new HorizontalPosition?(HorizontalPosition.Right));
        break;
      case "posy":
      case "posnegy":
        if (!method_40().method_0() || !method_42().method_3())
          return;
        state.method_6().method_14().method_3(new int?(token.method_9()));
        break;
      case "posx":
      case "posnegx":
        if (!method_40().method_0() || !method_42().method_3())
          return;
        state.method_6().method_14().method_1(new int?(token.method_9()));
        break;
      case "absw":
        if (!method_40().method_0() || !method_42().method_3())
          return;
        state.method_6().method_14().method_5(new int?(token.method_9()));
        break;
      case "absh":
        if (!method_40().method_0() || !method_42().method_3())
          return;
        state.method_6().method_14().method_7(new int?(token.method_9()));
        break;
      case "phcol":
        if (!method_40().method_0() || !method_42().method_3())
          return;
        // The horizontal frame words store bytes 0, 1, 2 for phcol, phmrg, phpg. The vertical ones
        // store 0, 1, 2 for pvmrg, pvpg, pvpara.
        state.method_6().method_14().method_9(new byte?((byte) 0));
        break;
      case "phmrg":
        if (!method_40().method_0() || !method_42().method_3())
          return;
        state.method_6().method_14().method_9(new byte?((byte) 1));
        break;
      case "phpg":
        if (!method_40().method_0() || !method_42().method_3())
          return;
        state.method_6().method_14().method_9(new byte?((byte) 2));
        break;
      case "pvmrg":
        if (!method_40().method_0() || !method_42().method_3())
          return;
        state.method_6().method_14().method_11(new byte?((byte) 0));
        break;
      case "pvpg":
        if (!method_40().method_0() || !method_42().method_3())
          return;
        state.method_6().method_14().method_11(new byte?((byte) 1));
        break;
      case "pvpara":
        if (!method_40().method_0() || !method_42().method_3())
          return;
        state.method_6().method_14().method_11(new byte?((byte) 2));
        break;
      case "nowrap":
        if (!method_40().method_0() || !method_42().method_3())
          return;
        state.method_6().method_14().method_19(new TabLeader2?(TabLeader2.Value2));
        break;
      case "bgfdiag":
      case "bgdkdcross":
      case "bgcross":
      case "bgdkhoriz":
      case "bgdkbdiag":
      case "bgdkvert":
      case "bgdcross":
      case "bgvert":
      case "bgdkfdiag":
      case "bgbdiag":
      case "bghoriz":
      case "bgdkcross":
        // All 12 paragraph-pattern keywords pass their name to method_68.
        state.method_6().method_68(token.method_7());
        break;
      case "highlight":
        // highlight and cf also need token.method_8(), so a bare highlight or cf with no value
        // changes nothing.
        if (!state.method_4().bool_1 || !token.method_8())
          return;
        state.method_4().method_22(new Color?(method_38().method_1(token.method_9(), Color.Empty)));
        break;
      case "cf":
        if (!state.method_4().bool_1 || !token.method_8())
          return;
        state.method_4().method_18(new Color?(method_38().method_1(token.method_9(), Color.Empty)));
        break;
      case "chcbpat":
        // chcbpat also drops an index larger than method_38().method_8(). For example, if that
        // returns 5, chcbpat6 is ignored and chcbpat5 is applied.
        if (!state.method_4().bool_1 || !token.method_8() || token.method_9() > method_38().method_8())
          return;
        state.method_4().method_20(new Color?(method_38().method_1(token.method_9(), Color.Empty)));
        break;
      case "cbpat":
        // cbpat checks only token.method_8(), not bool_1, and writes to the paragraph format.
        if (!token.method_8())
          return;
        state.method_6().method_60(new Color?(method_38().method_1(token.method_9(), Color.Empty)));
        break;
      case "clcbpat":
        // The cell colour words set the cell format directly, with no check on the token value.
        state.method_8().BackColor = method_38().method_1(token.method_9(), Color.Empty);
        break;
      case "clcfpat":
        state.method_8().ForegroundColor = method_38().method_1(token.method_9(), Color.Empty);
        break;
      case "tphmrg":
        state.method_10().method_43().method_11(new HorizontalRelation?(HorizontalRelation.Margin));
        break;
      case "tphpg":
        state.method_10().method_43().method_11(new HorizontalRelation?(HorizontalRelation.Page));
        break;
      case "tpvmrg":
        state.method_10().method_43().method_13(new VerticalRelation?(VerticalRelation.Margin));
        break;
      case "tpvpg":
        state.method_10().method_43().method_13(new VerticalRelation?(VerticalRelation.Page));
        break;
      case "tpvpara":
        state.method_10().method_43().method_13(new VerticalRelation?(VerticalRelation.Paragraph));
        break;
      case "landscape":
        // landscape writes both bes and the section. lndscpsxn writes only the section, and only
        // in the const_4 context.
        bes.method_29(true);
        method_31().method_22().method_29(true);
        break;
      case "lndscpsxn":
        if (bex.method_0() != RtfSectionContext.const_4)
          return;
        method_31().method_22().method_29(true);
        break;
      case "cell":
      case "nestcell":
      {
        // The cell and nestcell words walk the open elements from innermost to outermost.
        ElementBase2[] openElements = method_59(true);
        for (int index = openElements.Length - 1; index >= 0; --index)
        {
          // A Row reached before any Cell is closed means no cell is open. The row then gets a new
          // Cell holding an empty paragraph, both are closed at once, and the walk stops. This
          // test comes before the method_16 check, so it stops at a Row whether or not the Row is
          // closed.
          if (openElements[index] is Row)
          {
            Cell cell = new Cell();
            openElements[index].method_12(cell);
            RtfParagraph paragraph = new RtfParagraph();
            paragraph.method_23(state.method_6().method_71(true));
            paragraph.method_22().method_9(state.method_4().method_60());
            cell.method_12(paragraph);
            paragraph.method_17(true);
            cell.method_17(true);
            break;
          }
          // Elements already closed (method_16() true) are skipped. A paragraph is closed through
          // method_65(state), any other element through method_17(true). The walk stops after
          // closing a Cell, so the Row stays open. Trace: with [section, Row, Cell, paragraph]
          // open, the paragraph and Cell close and the Row remains. With [Row, closed Cell], the
          // walk reaches the Row and adds an empty cell.
          if (!openElements[index].method_16())
          {
            if (openElements[index] is RtfParagraph)
              method_65(state);
            else
              openElements[index].method_17(true);
            if (openElements[index] is Cell)
              break;
          }
        }
        // After the walk, state gets method_71(true) of the paragraph format and beu is cleared.
        // The next text therefore starts a new paragraph.
        state.method_7(state.method_6().method_71(true));
        beu = null;
        break;
      }
      case "row":
      case "nestrow":
      {
        // For row and nestrow, the walk runs outward from the innermost element, closing elements
        // up to and including the first Row.
        ElementBase2[] openElements = method_59(true);
        for (int index = openElements.Length - 1; index >= 0; --index)
        {
          // An open Cell is not closed. It is passed to method_5 on its parent's method_6()
          // collection.
          if (openElements[index] is Cell && !openElements[index].method_16())
          {
            openElements[index].method_14().method_6().method_5(openElements[index]);
          }
          else
          {
            openElements[index].method_17(true);
            if (openElements[index] is Row)
              break;
          }
        }
        // After the row ends, a new paragraph built from the current state formats becomes beu and
        // is added. Text that follows the row has somewhere to go.
        RtfParagraph paragraph = new RtfParagraph();
        paragraph.method_23(state.method_6());
        paragraph.method_22().method_9(state.method_4());
        beu = paragraph;
        method_67(paragraph, state);
        break;
      }
      case "sbkodd":
        method_31().method_22().method_23(SectionBreakType.Oddpage);
        break;
      case "sbkeven":
        method_31().method_22().method_23(SectionBreakType.EvenPage);
        break;
      case "sbkpage":
        method_31().method_22().method_23(SectionBreakType.NewPage);
        break;
      case "sbknone":
        method_31().method_22().method_23(SectionBreakType.NoBreak);
        break;
      case "contextualspace":
        state.method_6().method_18(true);
        break;
      case "strike":
        if (!state.method_4().bool_1)
          return;
        // The flag is false only when token.method_8() is true and the value is 0. The same rule
        // applies to ul, b, i, v, caps and scaps, so a bare keyword switches the property on.
        state.method_4().method_52(new bool?(!token.method_8() || token.method_9() != 0));
        break;
      case "bkmkstart":
      {
        if (!state.method_4().bool_1)
          return;
        // Start and end bookmarks differ only in ToggleKind const_0 or const_1. Both take their
        // name from method_101 and are closed before being added.
        RtfBookmark bookmark = new RtfBookmark(ToggleKind.const_0);
        bookmark.method_24(method_101(token, true));
        bookmark.method_17(true);
        method_67(bookmark, state);
        break;
      }
      case "bkmkend":
      {
        if (!state.method_4().bool_1)
          return;
        RtfBookmark bookmark = new RtfBookmark(ToggleKind.const_1);
        bookmark.method_24(method_101(token, true));
        bookmark.method_17(true);
        method_67(bookmark, state);
        break;
      }
      case "ftnalt":
      {
        // ftnalt changes the type of the enclosing RtfFootnoteContext to Endnote. It does nothing
        // outside one.
        RtfFootnoteContext footnote = this.method_62<RtfFootnoteContext>(false);
        if (footnote == null)
          return;
        footnote.method_22(FootnoteType.Endnote);
        break;
      }
      case "chftn":
        // Inside a footnote context, chftn adds a closed RtfFootnote whose text is the single
        // character U+0002 and whose character format comes from method_60().
        if (this.method_62<RtfFootnoteContext>(false) != null)
        {
          RtfFootnote footnote = new RtfFootnote();
          footnote.method_24('\u0002'.ToString());
          footnote.method_22(state.method_4().method_60());
          footnote.method_17(true);
          method_67(footnote, state);
          return;
        }
        // Outside a footnote context, chftn only sets state.bool_0.
        state.bool_0 = true;
        break;
      case "colno":
        // colno and cols pass the raw int to method_65 and method_66 of the section format.
        method_31().method_22().method_65(token.method_9());
        break;
      case "cols":
        method_31().method_22().method_66(token.method_9());
        break;
      case "colsr":
      case "colsx":
        // colsr and colsx write the same float setter on method_63(). colw writes method_1 on the
        // same object.
        method_31().method_22().method_63().method_3(new float?((float) token.method_9()));
        break;
      case "colw":
        method_31().method_22().method_63().method_1(new float?((float) token.method_9()));
        break;
      case "clvmgf":
        state.method_8().HorizontalMerge = CellMerge.Start;
        break;
      case "clvmrg":
        state.method_8().HorizontalMerge = CellMerge.Continue;
        break;
      case "clmrg":
        state.method_8().VerticalMerge = CellMerge.Continue;
        break;
      case "brdrb":
      {
        // The paragraph border sides use method_61 to look for an open picture. Inside one, a new
        // border is attached to that side of picture.method_41().method_0() and becomes bew. Later
        // brdrw, brdrcf and style words then apply to it.
        RtfPicture picture = (RtfPicture) method_61(typeof (RtfPicture), false);
        if (picture != null)
        {
          RtfBorder border = new RtfBorder();
          picture.method_41().method_0().method_7(border);
          bew = border;
          return;
        }
        // Outside a picture, bew gets a new border and the method_30() object is attached to that
        // side of the paragraph borders.
        bew = new RtfBorder();
        state.method_6().method_31().method_7(method_30());
        break;
      }
      case "brdrl":
      {
        RtfPicture picture = (RtfPicture) method_61(typeof (RtfPicture), false);
        if (picture != null)
        {
          RtfBorder border = new RtfBorder();
          picture.method_41().method_0().method_1(border);
          bew = border;
          return;
        }
        bew = new RtfBorder();
        state.method_6().method_31().method_1(method_30());
        break;
      }
      case "brdrr":
      {
        RtfPicture picture = (RtfPicture) method_61(typeof (RtfPicture), false);
        if (picture != null)
        {
          RtfBorder border = new RtfBorder();
          picture.method_41().method_0().method_3(border);
          bew = border;
          return;
        }
        bew = new RtfBorder();
        state.method_6().method_31().method_3(method_30());
        break;
      }
      case "brdrt":
      {
        RtfPicture picture = (RtfPicture) method_61(typeof (RtfPicture), false);
        if (picture != null)
        {
          RtfBorder border = new RtfBorder();
          picture.method_41().method_0().method_5(border);
          bew = border;
          return;
        }
        bew = new RtfBorder();
        state.method_6().method_31().method_5(method_30());
        break;
      }
      case "trbrdrb":
      {
        // The row-border words attach a new border to the matching side of method_44() and make it
        // bew. trbrdrv and trbrdrh use method_9 and method_11.
        RtfBorder border = new RtfBorder();
        state.method_10().method_44().method_7(border);
        bew = border;
        break;
      }
      case "trbrdrl":
      {
        RtfBorder border = new RtfBorder();
        state.method_10().method_44().method_1(border);
        bew = border;
        break;
      }
      case "trbrdrr":
      {
        RtfBorder border = new RtfBorder();
        state.method_10().method_44().method_3(border);
        bew = border;
        break;
      }
      case "trbrdrt":
      {
        RtfBorder border = new RtfBorder();
        state.method_10().method_44().method_5(border);
        bew = border;
        break;
      }
      case "trbrdrv":
      {
        RtfBorder border = new RtfBorder();
        state.method_10().method_44().method_9(border);
        bew = border;
        break;
      }
      case "trbrdrh":
      {
        RtfBorder border = new RtfBorder();
        state.method_10().method_44().method_11(border);
        bew = border;
        break;
      }
      case "clbrdrb":
      {
        // The cell-border words follow the same pattern on state.method_8().Borders, using the
        // side setters method_1, method_3, method_5 and method_7.
        RtfBorder border = new RtfBorder();
        state.method_8().Borders.method_7(border);
        bew = border;
        break;
      }
      case "clbrdrl":
      {
        RtfBorder border = new RtfBorder();
        state.method_8().Borders.method_1(border);
        bew = border;
        break;
      }
      case "clbrdrr":
      {
        RtfBorder border = new RtfBorder();
        state.method_8().Borders.method_3(border);
        bew = border;
        break;
      }
      case "clbrdrt":
      {
        RtfBorder border = new RtfBorder();
        state.method_8().Borders.method_5(border);
        bew = border;
        break;
      }
      case "chbrdr":
        // chbrdr replaces the character format's border and makes bew the object read back through
        // method_23().
        state.method_4().method_24(new RtfBorder());
        bew = state.method_4().method_23();
        break;
      case "pgbrdrb":
        // The page-border sides put a new border in bew and attach method_30() to the section's
        // method_50() borders, as the paragraph sides do.
        bew = new RtfBorder();
        method_31().method_22().method_50().method_7(method_30());
        break;
      case "pgbrdrl":
        bew = new RtfBorder();
        method_31().method_22().method_50().method_1(method_30());
        break;
      case "pgbrdrr":
        bew = new RtfBorder();
        method_31().method_22().method_50().method_3(method_30());
        break;
      case "pgbrdrt":
        bew = new RtfBorder();
        method_31().method_22().method_50().method_5(method_30());
        break;
      case "pgbrdrhead":
        // pgbrdrhead and pgbrdrfoot only ever set true. Nothing in this switch sets them back to
        // false.
        method_31().method_22().method_57(new bool?(true));
        break;
      case "pgbrdrfoot":
        method_31().method_22().method_55(new bool?(true));
        break;
      case "margbsxn":
        if (bex.method_0() != RtfSectionContext.const_4)
          return;
        method_31().method_22().method_15(new int?(token.method_9()));
        break;
      case "margtsxn":
        if (bex.method_0() != RtfSectionContext.const_4)
          return;
        method_31().method_22().method_13(new int?(token.method_9()));
        break;
      case "margrsxn":
        if (bex.method_0() != RtfSectionContext.const_4)
          return;
        method_31().method_22().method_11(new int?(token.method_9()));
        break;
      case "pgwsxn":
        if (bex.method_0() != RtfSectionContext.const_4)
          return;
        method_31().method_22().method_5(new int?(token.method_9()));
        break;
      case "pghsxn":
        if (bex.method_0() != RtfSectionContext.const_4)
          return;
        method_31().method_22().method_7(new int?(token.method_9()));
        break;
      case "guttersxn":
        if (bex.method_0() != RtfSectionContext.const_4)
          return;
        method_31().method_22().method_21(new int?(token.method_9()));
        break;
      case "headery":
        if (bex.method_0() != RtfSectionContext.const_4)
          return;
        method_31().method_22().method_17(new int?(token.method_9()));
        break;
      case "facingp":
        if (bex.method_0() != RtfSectionContext.const_4)
          return;
        method_31().method_22().method_59(new bool?(true));
        break;
      case "titlepg":
        if (bex.method_0() != RtfSectionContext.const_4)
          return;
        method_31().method_22().method_27(new bool?(true));
        break;
      case "sectd":
        if (bex.method_0() != RtfSectionContext.const_4)
          return;
        // sectd passes bes to method_31().method_29, but only in the const_4 context.
        method_31().method_29(bes);
        break;
      case "clbgdkdcross":
      case "rawclbgdkdcross":
        state.method_8().TextureStyle = TextureStyle.TextureDarkDiagonalCross;
        break;
      case "clbgdkcross":
      case "rawclbgdkcross":
        state.method_8().TextureStyle = TextureStyle.TextureDarkCross;
        break;
      case "clbgdcross":
      case "rawclbgdcross":
        state.method_8().TextureStyle = TextureStyle.TextureDiagonalCross;
        break;
      case "clbgcross":
      case "rawclbgcross":
        state.method_8().TextureStyle = TextureStyle.TextureCross;
        break;
      case "clbgfdiag":
      case "rawclbgfdiag":
        state.method_8().TextureStyle = TextureStyle.TextureDiagonalDown;
        break;
      case "clbgdkfdiag":
      case "rawclbgdkfdiag":
        state.method_8().TextureStyle = TextureStyle.TextureDarkDiagonalDown;
        break;
      case "clbgbdiag":
      case "rawclbgbdiag":
        state.method_8().TextureStyle = TextureStyle.TextureDiagonalUp;
        break;
      case "clbgdkbdiag":
      case "rawclbgdkbdiag":
        state.method_8().TextureStyle = TextureStyle.TextureDarkDiagonalUp;
        break;
      case "clbghoriz":
      case "rawclbghoriz":
        state.method_8().TextureStyle = TextureStyle.TextureHorizontal;
        break;
      case "clbgdkhor":
      case "rawclbgdkhor":
        state.method_8().TextureStyle = TextureStyle.TextureDarkHorizontal;
        break;
      case "clbgdkvert":
      case "rawclbgdkvert":
        state.method_8().TextureStyle = TextureStyle.TextureDarkVertical;
        break;
      case "clshdng":
      case "clshdngraw":
        // Both shading keywords pass the value to SetTexture.
        state.method_8().SetTexture(token.method_9());
        break;
      case "irow":
        bev.RowIndex = token.method_9();
        break;
      case "trhdr":
        bev.IsCantSplit = true;
        break;
      case "linebetcol":
        method_31().method_22().method_31(true);
        break;
      case "linecont":
        // Line numbering values go to the section format. linecont and lineppage choose the
        // restart mode, while linerestart, linestarts, linemod and linex store their own values.
        method_31().method_22().method_41(new LineNumberingRestartMode?(LineNumberingRestartMode.Continuous));
        break;
      case "lineppage":
        method_31().method_22().method_41(new LineNumberingRestartMode?(LineNumberingRestartMode.RestartPage));
        break;
      case "linerestart":
        method_31().method_22().method_39(new bool?(true));
        break;
      case "linestarts":
        method_31().method_22().method_37(new int?(token.method_9()));
        break;
      case "linemod":
        method_31().method_22().method_33(new int?(token.method_9()));
        break;
      case "linex":
        method_31().method_22().method_35(new float?((float) token.method_9()));
        break;
      case "ilvl":
        // The paragraph's list level and list override index are stored as they come, with no
        // check against the list tables.
        state.method_6().method_5(new int?(token.method_9()));
        break;
      case "ls":
        state.method_6().method_3(new int?(token.method_9()));
        break;
      case "sb":
        state.method_6().method_52(new int?(token.method_9()));
        break;
      case "sa":
        state.method_6().method_54(new int?(token.method_9()));
        break;
      case "saauto":
        // saauto and sbauto store true only for the value 1.
        state.method_6().method_50(new bool?(token.method_9() == 1));
        break;
      case "sbauto":
        state.method_6().method_48(new bool?(token.method_9() == 1));
        break;
      case "lin":
        state.method_6().method_38(new int?(token.method_9()));
        break;
      case "rin":
        state.method_6().method_40(new int?(token.method_9()));
        break;
      case "fi":
        state.method_6().method_36(new int?(token.method_9()));
        break;
      case "li":
        // li and ri swap targets when method_57() is true. In that case li goes to method_40, the
        // rin setter, and ri to method_38, the lin setter. lin and rin never swap.
        if (state.method_6().method_57() == true)
        {
          state.method_6().method_40(new int?(token.method_9()));
          return;
        }
        state.method_6().method_38(new int?(token.method_9()));
        break;
      case "ri":
        if (state.method_6().method_57() == true)
        {
          state.method_6().method_38(new int?(token.method_9()));
          return;
        }
        state.method_6().method_40(new int?(token.method_9()));
        break;
      case "ansicpg":
        // Encoding.GetEncoding throws for a code page it does not support, and this case does not
        // catch it.
        encoding_2 = Encoding.GetEncoding(token.method_9());
        break;
      case "ansi":
        // Each charset keyword sets encoding_2 to one fixed code page passed to
        // Encoding.GetEncoding.
        encoding_2 = Encoding.GetEncoding(1252);
        break;
      case "pca":
        encoding_2 = Encoding.GetEncoding(850);
        break;
      case "pc":
        encoding_2 = Encoding.GetEncoding(437);
        break;
      case "mac":
        encoding_2 = Encoding.GetEncoding(10000);
        break;
      case "af":
        // af calls method_104 and ignores its result. It then sets encoding_1 from method_105 and
        // hands it to state.method_3.
        method_104(token.method_9());
        encoding_1 = method_105(token.method_9());
        state.method_3(encoding_1);
        break;
      case "f":
      {
        // The string from method_104 is applied only when bool_1 is true. encoding_0 and
        // state.method_1 are updated either way.
        string fontName = method_104(token.method_9());
        if (state.method_4().bool_1)
          state.method_4().method_2(fontName);
        encoding_0 = method_105(token.method_9());
        state.method_1(encoding_0);
        break;
      }
      case "clvertalb":
        state.method_8().VerticalAlignment = VerticalAlignment.Bottom;
        break;
      case "clvertalc":
        state.method_8().VerticalAlignment = VerticalAlignment.Middle;
        break;
      case "clvertalt":
        state.method_8().VerticalAlignment = VerticalAlignment.Top;
        break;
      case "lchars":
        // lchars and fchars pass the string from method_101 to method_24 and method_22 of the
        // parser.
        method_24(method_101(token, true));
        break;
      case "fchars":
        method_22(method_101(token, true));
        break;
      case "sl":
        // sl sets the spacing and clears the multiple flag. A later slmult sets that flag again.
        // For example, sl360 then slmult1 gives 360 with the flag true. In the reverse order,
        // slmult1 then sl360, the flag ends up false.
        state.method_6().method_44(new int?(token.method_9()));
        state.method_6().method_46(false);
        break;
      case "slmult":
        state.method_6().method_46(token.method_9() == 1);
        break;
      case "pn":
        // pn goes to method_76. pntext and listtext share method_77.
        method_76(token, state);
        break;
      case "pntext":
      case "listtext":
        method_77(token, state);
        break;
      case "up":
        // up, dn, expnd and expndtw are dropped when token.method_8() is false. Otherwise the
        // value is stored as int?.
        if (!token.method_8())
          return;
        state.method_4().method_36(new int?(token.method_9()));
        break;
      case "dn":
        if (!token.method_8())
          return;
        state.method_4().method_34(new int?(token.method_9()));
        break;
      case "expnd":
        if (!token.method_8())
          return;
        state.method_4().method_38(new int?(token.method_9()));
        break;
      case "expndtw":
        if (!token.method_8())
          return;
        state.method_4().method_40(new int?(token.method_9()));
        break;
      case "ulnone":
        // ulnone clears the underline flag without the bool_1 check and without touching the value
        // method_59 stored.
        state.method_4().method_14(new bool?(false));
        break;
      case "ul":
        if (!state.method_4().bool_1)
          return;
        state.method_4().method_14(new bool?(!token.method_8() || token.method_9() != 0));
        break;
      case "b":
        if (!state.method_4().bool_1)
          return;
        state.method_4().method_10(new bool?(!token.method_8() || token.method_9() != 0));
        break;
      case "i":
        if (!state.method_4().bool_1)
          return;
        state.method_4().method_8(new bool?(!token.method_8() || token.method_9() != 0));
        break;
      case "v":
        if (!state.method_4().bool_1)
          return;
        state.method_4().method_12(new bool?(!token.method_8() || token.method_9() != 0));
        break;
      case "caps":
        if (!state.method_4().bool_1)
          return;
        state.method_4().method_26(new bool?(!token.method_8() || token.method_9() != 0));
        break;
      case "scaps":
        // scaps applies even when bool_1 is false, unlike caps just above.
        state.method_4().method_48(new bool?(!token.method_8() || token.method_9() != 0));
        break;
      case "sub":
        if (!state.method_4().bool_1)
          return;
        state.method_4().method_54(new SubSuperScript?(SubSuperScript.SubScript));
        break;
      case "super":
        if (!state.method_4().bool_1)
          return;
        state.method_4().method_54(new SubSuperScript?(SubSuperScript.SuperScript));
        break;
      case "nosupersub":
        state.method_4().method_54(new SubSuperScript?(SubSuperScript.None));
        break;
      case "fs":
        if (!state.method_4().bool_1 || !token.method_8())
          return;
        state.method_4().method_6(token.method_9());
        break;
      case "shad":
        // shad always passes true, whatever the token's value.
        state.method_4().method_50(true);
        break;
      case "rtlch":
        state.method_4().method_46(new bool?(true));
        break;
      case "ltrch":
        state.method_4().method_46(new bool?(false));
        break;
      case "lang":
        state.method_4().method_42(new int?(token.method_9()));
        break;
      case "langnp":
        state.method_4().method_44(new int?(token.method_9()));
        break;
      case "charscalex":
        // The cast to short keeps only the low 16 bits in an unchecked context. For example, 70000
        // becomes 4464.
        state.method_4().method_28(new short?((short) token.method_9()));
        break;
      case "deleted":
        // deleted is skipped when method_31() is already true. revised is skipped when method_29()
        // is already true.
        if (state.method_4().method_31())
          return;
        state.method_4().method_30(true);
        break;
      case "revised":
        if (state.method_4().method_29())
          return;
        state.method_4().method_32(true);
        break;
      case "plain":
        // plain calls method_58 on the character format, then passes method_32() to method_57.
        state.method_4().method_58();
        state.method_4().method_57(method_32());
        break;
      case "cs":
        // When method_42().method_3() is false, cs builds a character style reference from the
        // index and the current character format and passes it to method_42().method_10. Otherwise
        // cs only sets the style index on the current character format.
        if (!method_42().method_3())
        {
          RtfCharStyleRef charStyle = new RtfCharStyleRef();
          charStyle.method_5(token.method_9());
          charStyle.method_9(state.method_4());
          method_42().method_10(charStyle);
          return;
        }
        state.method_4().method_4(new int?(token.method_9()));
        break;
      case "s":
        // s follows the same split: it makes a style through method_75 when the check is false,
        // and otherwise sets the paragraph style index.
        if (!method_42().method_3())
        {
          RtfStyleBase paragraphStyle = method_75(token.method_9(), state);
          method_42().method_10(paragraphStyle);
          return;
        }
        state.method_6().method_1(new int?(token.method_9()));
        break;
      case "ts":
        // ts does the same for table styles, giving the new TableFormat the current row format as
        // its RowFormat.
        if (!method_42().method_3())
        {
          TableFormat tableStyle = new TableFormat();
          tableStyle.method_5(token.method_9());
          tableStyle.RowFormat = state.method_10();
          method_42().method_10(tableStyle);
          return;
        }
        state.method_10().method_4(new int?(token.method_9()));
        break;
      case "sbasedon":
        // When method_42().method_5() is 0, a style from method_75(-1, state) is registered first,
        // so method_1() has a style to receive the based-on index.
        if (method_42().method_5() == 0)
        {
          RtfStyleBase baseStyle = method_75(-1, state);
          method_42().method_10(baseStyle);
        }
        method_42().method_1().method_7(new int?(token.method_9()));
        break;
      case "stylesheet":
        // method_42().method_4(false) comes before the stylesheet group is read with a new
        // RtfParseState, and method_4(true) after it.
        method_42().method_11();
        method_42().method_4(false);
        method_73(token, new RtfParseState(this));
        method_42().method_4(true);
        break;
      case "sp":
        method_93(token, state);
        break;
      case "listoverridetable":
        // listoverridetable goes to method_83, using the named argument e.
        method_83(e: token);
        break;
      case "listtable":
        // bep.method_1 is false only while method_87 reads the list table.
        bep.method_1(false);
        method_87(token);
        bep.method_1(true);
        break;
      case "trleft":
        state.method_10().method_30(new int?(token.method_9()));
        break;
      case "trgaph":
        state.method_10().method_28(new int?(token.method_9()));
        break;
      case "trrh":
        state.method_10().method_16(new int?(token.method_9()));
        break;
      case "trkeep":
        state.method_10().method_12(true);
        break;
      case "taprtl":
        state.method_10().method_8(true);
        break;
      case "trftsWidthA":
        state.method_10().method_47(token.method_9());
        break;
      case "trftsWidthB":
        state.method_10().method_46(token.method_9());
        break;
      case "trwWidth":
        state.method_10().method_41().method_1(new int?(token.method_9()));
        break;
      case "trwWidthA":
        state.method_10().method_40().method_1(new int?(token.method_9()));
        break;
      case "trwWidthB":
        state.method_10().method_39().method_1(new int?(token.method_9()));
        break;
      case "trpaddfb":
        state.method_10().method_32(token.method_9() == 3);
        break;
      case "trpaddft":
        state.method_10().method_34(token.method_9() == 3);
        break;
      case "trpaddfr":
        state.method_10().method_36(token.method_9() == 3);
        break;
      case "trpaddfl":
        state.method_10().method_38(token.method_9() == 3);
        break;
      case "trqr":
        state.method_10().method_14(new RowAlignment?(RowAlignment.Right));
        break;
      case "trqc":
        state.method_10().method_14(new RowAlignment?(RowAlignment.Center));
        break;
      case "trql":
        state.method_10().method_14(new RowAlignment?(RowAlignment.Left));
        break;
      case "trautofit":
        // Fixed is chosen only for an explicit 0. A bare trautofit, or any nonzero value, gives
        // AutoFit.
        if (token.method_8() && token.method_9() == 0)
        {
          state.method_10().method_10(LayoutType.Fixed);
          return;
        }
        state.method_10().method_10(LayoutType.AutoFit);
        break;
      case "intbl":
      case "trowd":
      {
        // intbl with an explicit 0 is ignored. Every other intbl, and every trowd, runs the code
        // below.
        if (token.method_7() == "intbl" && token.method_8() && token.method_9() == 0)
          return;
        bool created = false;
        // method_106(false, null) runs before the open elements are read.
        method_106(false, null);
        ElementBase2[] openElements = method_59(true);
        ElementBase2 container = null;
        ElementBase2 tableElement = null;
        Row row = null;
        // The loop scans unclosed elements from the innermost outward. The first non-paragraph
        // element becomes container. The first Row or Cell becomes tableElement and ends the scan.
        for (int index = openElements.Length - 1; index >= 0; --index)
        {
          ElementBase2 element = openElements[index];
          if (!element.method_16())
          {
            if (container == null && !(element is RtfParagraph))
              container = element;
            if (element is Row || element is Cell)
            {
              tableElement = element;
              break;
            }
          }
        }
        if (token.method_7() == "intbl")
        {
          // intbl creates a row only when no Row or Cell is open. The new row is added to
          // container and has IsHeader set. If a table element is already open, row stays null and
          // the method returns below.
          if (tableElement == null)
          {
            Row newRow = new Row();
            created = true;
            newRow.int_0 = token.method_16();
            container.method_12(newRow);
            newRow.IsHeader = true;
            row = newRow;
          }
        }
        else if (token.method_7() == "trowd")
        {
          Row currentRow;
          // trowd with no open table element creates a Row in container. For example, with
          // [section, paragraph] open, the section is the container.
          if (tableElement == null)
          {
            currentRow = new Row();
            currentRow.int_0 = token.method_16();
            container.method_12(currentRow);
            created = true;
          }
          else
          {
            // If trowd meets an open Cell, its parent from method_14() is taken as the row. The
            // existing row's format is reset through method_0 and its Cells list is emptied, ready
            // for new cellx words.
            currentRow = tableElement as Row;
            if (currentRow == null)
              currentRow = (Row) tableElement.method_14();
            currentRow.RowFormat.method_0();
            currentRow.Cells.Clear();
          }
          currentRow.IsHeader = false;
          row = currentRow;
        }
        // A null row here means intbl found a table already open, so nothing changes.
        if (row == null)
          return;
        bev = row;
        // Only a row created by intbl takes its format from state.method_10().method_49(). A trowd
        // row keeps its own.
        if (row.IsHeader)
          bev.RowFormat = state.method_10().method_49();
        state.method_11(bev.RowFormat);
        // method_79 runs only for newly created rows. A reused row is just made current in bev and
        // state.
        if (!created)
          return;
        method_79(row, state);
        break;
      }
      case "itap":
      {
        // itap0 changes nothing. For larger values, GridSpan holds a row's nesting depth.
        if (token.method_9() == 0)
          return;
        bool created = false;
        Row result = null;
        Row row = null;
        int level = token.method_9() - 1;
        // For level n above 1, the code looks for a row with method_63(n-1), then n-2, down to 1,
        // and stops at the first row found. For level 1 it uses method_60(typeof(Row)).
        if (token.method_9() > 1)
        {
          while (level >= 1 && row == null)
            row = method_63(level--);
        }
        else if (token.method_9() == 1)
          row = (Row) method_60(typeof (Row));
        // When no row is found, a new Row is added and becomes both the result and the starting
        // point for descent.
        if (row == null)
        {
          Row newRow = new Row();
          method_67(newRow, state);
          result = row = newRow;
          created = true;
        }
        // The code descends until the depth reaches the token value. Each step gets a cell in the
        // current row, then a nested row inside it whose GridSpan is one more than the last.
        // Trace: a row with GridSpan 1 and itap2 makes one cell and a nested row with GridSpan 2,
        // which becomes the result.
        if (token.method_9() > row.GridSpan)
        {
          Row nestedRow = null;
          Cell cell = null;
          int depth = row.GridSpan;
          while (token.method_9() > depth)
          {
            // The cell from row.method_7() is reused if it is still open. Otherwise a new Cell is
            // added to the row.
            if (row.method_7() != null && !row.method_7().method_16())
            {
              cell = row.method_7() as Cell;
            }
            else
            {
              cell = new Cell();
              row.method_12(cell);
            }
            // If the cell's method_7() is already a Row, that row becomes the result and the
            // descent stops without creating anything.
            if (cell.method_7() != null && cell.method_7() is Row)
            {
              result = cell.method_7() as Row;
              break;
            }
            nestedRow = new Row();
            cell.method_12(nestedRow);
            nestedRow.GridSpan = ++depth;
            row = nestedRow;
            created = true;
          }
          // If the loop ran but stopped early, result was set inside it. Otherwise it is the
          // deepest row just created.
          if (result == null)
            result = nestedRow;
        }
        // When a row is found with GridSpan at or above the token value, and nothing was created,
        // result stays null and bev is not changed.
        if (result == null)
          return;
        bev = result;
        state.method_11(bev.RowFormat);
        // method_79 runs only when something was created and the result has no children, or its
        // method_7() child is already closed.
        if (!created || result.method_6().Count != 0 && (result.method_6().Count <= 0 || !result.method_7().method_16()))
          return;
        method_79(result, state);
        break;
      }
      case "cellx":
      {
        // cellx does nothing until bev holds a row.
        if (bev == null)
          return;
        int lastEdge = -1;
        if (bev.Cells.Count >= 1)
          lastEdge = bev.Cells[bev.Cells.Count - 1].Angle;
        // Cell edges never decrease. If the last cell's Angle is positive and the new value is
        // smaller, the new cell repeats the last value. Trace: last 2000, cellx1500 stores 2000
        // and cellx2500 stores 2500.
        if (lastEdge > 0 && token.method_9() < lastEdge)
          state.method_8().Angle = lastEdge;
        else
          state.method_8().Angle = token.method_9();
        // The state's cell-format object itself goes into Cells. state then needs a new
        // CellFormat2, otherwise the next cell's words would edit the cell just added.
        bev.Cells.Add(state.method_8());
        state.method_9(new CellFormat2());
        break;
      }
      case "tcelld":
        // tcelld resets the cell format under construction, not any cell already added by cellx.
        state.method_8().Reset();
        break;
      case "clFitText":
        state.method_8().NoWrap = true;
        break;
      case "clNoWrap":
        state.method_8().HideMark = false;
        break;
      case "clpadl":
        state.method_8().FitText = false;
        state.method_8().Shading.method_5(new int?(token.method_9()));
        break;
      case "clpadb":
        state.method_8().FitText = false;
        state.method_8().Shading.method_7(new int?(token.method_9()));
        break;
      case "clpadr":
        state.method_8().FitText = false;
        state.method_8().Shading.method_3(new int?(token.method_9()));
        break;
      case "clpadt":
        state.method_8().FitText = false;
        state.method_8().Shading.method_1(new int?(token.method_9()));
        break;
      case "lbr":
        // Values 1, 2 and 3 map to sprヿ.const_1, const_2 and const_3. Any other value, including 0
        // or a negative, maps to const_0.
        switch (token.method_9())
        {
          case 1:
            state.method_15(sprヿ.const_1);
            break;
          case 2:
            state.method_15(sprヿ.const_2);
            break;
          case 3:
            state.method_15(sprヿ.const_3);
            break;
          default:
            state.method_15(sprヿ.const_0);
            break;
        }
        break;
      case "background":
        method_95(token, state);
        break;
      case "qr":
      {
        RtfParagraphFormat format = state.method_6();
        // When method_57() is true, qr stores Left and ql stores Right. Otherwise each stores its
        // own side. qc, qj and qd are never swapped.
        format.method_56(new HorizontalAlignment?(state.method_6().method_57() == true ? HorizontalAlignment.Left : HorizontalAlignment.Right));
        break;
      }
      case "ql":
      {
        RtfParagraphFormat format = state.method_6();
        format.method_56(new HorizontalAlignment?(state.method_6().method_57() == true ? HorizontalAlignment.Right : HorizontalAlignment.Left));
        break;
      }
      case "qc":
        state.method_6().method_56(new HorizontalAlignment?(HorizontalAlignment.Center));
        break;
      case "qj":
        state.method_6().method_56(new HorizontalAlignment?(HorizontalAlignment.Justify));
        break;
      case "qd":
        state.method_6().method_56(new HorizontalAlignment?(HorizontalAlignment.Distribute));
        break;
      case "qk":
        // Only 0, 10 and 20 map to a kashida alignment. Any other value leaves the alignment
        // unchanged.
        switch (token.method_9())
        {
          case 20:
            state.method_6().method_56(new HorizontalAlignment?(HorizontalAlignment.HightKashida));
            break;
          case 10:
            state.method_6().method_56(new HorizontalAlignment?(HorizontalAlignment.MediumKashida));
            break;
          case 0:
            state.method_6().method_56(new HorizontalAlignment?(HorizontalAlignment.LowKashida));
            break;
        }
        break;
      case "pagebb":
        state.method_6().method_30(new bool?(true));
        break;
      case "keepn":
        state.method_6().method_24(new bool?(true));
        break;
      case "keep":
        state.method_6().method_22(new bool?(true));
        break;
      case "widctlpar":
        state.method_6().method_28(new bool?(true));
        break;
      case "nowidctlpar":
        state.method_6().method_28(new bool?(false));
        break;
      case "rtlpar":
        state.method_6().method_58(new bool?(true));
        break;
      case "ltrpar":
        state.method_6().method_58(new bool?(false));
        break;
      case "wraparound":
        state.method_6().method_20(true);
        break;
      case "level":
      case "outlinelevel":
        // level and outlinelevel share the method_66 setter.
        state.method_6().method_66(token.method_9());
        break;
      case "sect":
      {
        // The section break is built from method_67() of the current section format and added
        // through method_6(). bex then moves to the break's method_21(), so later section words
        // act on the new section.
        RtfSectionBreak sectionBreak = new RtfSectionBreak(method_31().method_22().method_67());
        method_6().method_2(sectionBreak);
        bex = sectionBreak.method_21();
        // The pending paragraph in beu is finished through method_80 only when method_66() is
        // true. beu is then cleared either way.
        if (method_66())
          method_80(beu, state, true);
        beu = null;
        break;
      }
      case "pard":
        // pard first calls method_106(false, null).
        method_106(false, null);
        // Inside a text box context whose method_0() is not const_2, const_6 or const_7, and with
        // no paragraph in beu, a paragraph is created from the current formats. method_80 then has
        // a paragraph to work on.
        if (beu == null && bex is RtfTextBoxContext && bex.method_0() != RtfSectionContext.const_6 && bex.method_0() != RtfSectionContext.const_7 && bex.method_0() != RtfSectionContext.const_2)
        {
          beu = new RtfParagraph();
          beu.method_23(state.method_6());
          beu.method_22().method_9(state.method_4());
          method_67(beu, state);
        }
        // method_80 receives beu, which may be null, with false as its third argument. Only after
        // that does method_63 run on the paragraph format.
        method_80(beu, state, false);
        state.method_6().method_63();
        break;
      case "generator":
        method_49(method_101(token, true));
        break;
      case "page":
        method_67(new RtfPageBreak(), state);
        break;
      case "column":
        method_67(new RtfColumnBreak(), state);
        break;
      case "deftab":
        // deftab, like the paper and margin words, writes both bes and the current section.
        bes.method_61(new int?(token.method_9()));
        method_31().method_22().method_61(new int?(token.method_9()));
        break;
      case "deff":
        // deff stores the value in nullable_0, which stays null until a deff word is read.
        nullable_0 = new int?(token.method_9());
        break;
      case "vertalj":
        method_31().method_22().method_49(new PageAlignment?(PageAlignment.Justified));
        break;
      case "vertalc":
        method_31().method_22().method_49(new PageAlignment?(PageAlignment.Middle));
        break;
      case "vertal":
      case "vertalb":
        // vertal and vertalb both give Bottom.
        method_31().method_22().method_49(new PageAlignment?(PageAlignment.Bottom));
        break;
      case "vertalt":
        method_31().method_22().method_49(new PageAlignment?(PageAlignment.Top));
        break;
      case "paperw":
        // Each paper and document margin word writes bes first and then the current section
        // format, with the same value in both.
        bes.method_5(new int?(token.method_9()));
        method_31().method_22().method_5(new int?(token.method_9()));
        break;
      case "paperh":
        bes.method_7(new int?(token.method_9()));
        method_31().method_22().method_7(new int?(token.method_9()));
        break;
      case "margl":
        bes.method_9(new int?(token.method_9()));
        method_31().method_22().method_9(new int?(token.method_9()));
        break;
      case "margr":
        bes.method_11(new int?(token.method_9()));
        method_31().method_22().method_11(new int?(token.method_9()));
        break;
      case "margt":
        bes.method_13(new int?(token.method_9()));
        method_31().method_22().method_13(new int?(token.method_9()));
        break;
      case "margb":
        bes.method_15(new int?(token.method_9()));
        method_31().method_22().method_15(new int?(token.method_9()));
        break;
      case "chpgn":
      {
        // chpgn and bullet add an RtfNamedField named after the keyword, carrying method_60() of
        // the current character format.
        RtfNamedField pageNumber = new RtfNamedField("chpgn", state.method_4().method_60());
        method_67(pageNumber, state);
        break;
      }
      case "bullet":
      {
        RtfNamedField bullet = new RtfNamedField("bullet", state.method_4().method_60());
        method_67(bullet, state);
        break;
      }
      case "fonttbl":
        // The font, colour, object, fromhtml and footnote groups are handed whole to their own
        // methods.
        method_91(token);
        break;
      case "colortbl":
        method_92(token);
        break;
      case "object":
        method_98(token, state);
        break;
      case "fromhtml":
        method_86(token);
        break;
      case "footnote":
        method_82(token, state);
        break;
      default:
        // An unmatched keyword goes to method_81 only when token.method_6() is sprゴ.const_2 and
        // token.method_14() is true. Any other unknown word is dropped without effect.
        if (token.method_6() == sprゴ.const_2 && token.method_14())
          method_81(token);
        break;
    }
  }
}
