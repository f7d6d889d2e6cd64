/*
 * Runs a program of named operators against a stack of double operands and turns the operands into
 * glyph path segments. ᜀ(string) looks each name up in a table shared through bfp.ᡴ and dispatches
 * to one of 48 handlers. Path handlers read operands through base.ᜃ(), build segments with the
 * sprἳ factories and pass them to jpa. Most of them finish with base.ᜃ().ᜅ(). Handlers that take a
 * variable number of operands first copy the whole stack into jpe with DrainStack, so they can
 * walk the operands from bottom to top. jpz and jqa run a nested program taken from an indexed
 * table through the shared jpb buffer.
 */
using LanvoDex.Actions;
using System;
using System.Collections.Generic;
using System.Windows;

internal partial class sprᮧ : spr᷋
{
    /// <summary>
    /// Stores the font, private data and glyph before calling ᜄ. ᜄ builds jpa from jpk, so jpk must
    /// already be assigned when ᜄ runs.
    /// </summary>
    public sprᮧ(lm owner, avd font, sprᰪ privateData, sprᠬ glyph) : base(owner)
    {
        jpb = new aov();
        jpc = font;
        jpd = privateData;
        jpk = glyph;
        ᜄ();
    }

    /// <summary>
    /// Resets the state used for one run. jpe holds up to 48 drained operands and jpf holds 32
    /// stored values. jph counts the operand pairs consumed by the pair-counting handlers, and jpi
    /// is rebuilt over the current base.ᜃ(). Only this method resets jph, so its count carries
    /// across every handler in one run.
    /// </summary>
    public void ᜄ()
    {
        base.ᜂ().ᜀ().ᜀ(new sprᳫ(0d, 0d));
        jpa = new spr᱀(jpk);
        // DrainStack writes jpe at index count - 1, so the stack must hold no more than 48 values
        // when any draining handler runs.
        jpe = new double[48];
        jpf = new double[32];
        jph = 0;
        jpi = new ws(base.ᜃ());
    }

    /// <summary>
    /// jpj is shared by every instance and is filled once. jpm indexes it with the two codes, cast
    /// to ushort.
    /// </summary>
    static sprᮧ()
    {
        jpj = new sprᯕ();
        jpj.ᜀ();
    }

    public sprᠬ jpl()
    {
        return jpk;
    }

    /// <summary>
    /// A null name is ignored. A name missing from the table also has no effect, because
    /// TryGetValue fails and nothing is dispatched.
    /// </summary>
    public override void ᜀ(string name)
    {
        if (name != null)
        {
            // The name table is built on first use and then kept for later calls and instances.
            // Its integer values must stay in step with the case labels below, because each index
            // selects one handler.
            if (bfp.ᡴ == null)
            {
                var dictionary = new Dictionary<string, int>(48)
                {
                    {PdfNamedAction.b("", 13), 0},
                    {PdfNamedAction.b("", 13), 1},
                    {PdfNamedAction.b("", 13), 2},
                    {PdfNamedAction.b("", 13), 3},
                    {PdfNamedAction.b("", 13), 4},
                    {PdfNamedAction.b("", 13), 5},
                    {PdfNamedAction.b("", 13), 6},
                    {PdfNamedAction.b("", 13), 7},
                    {PdfNamedAction.b("", 13), 8},
                    {PdfNamedAction.b("", 13), 9},
                    {PdfNamedAction.b("", 13), 10},
                    {PdfNamedAction.b("", 13), 11},
                    {PdfNamedAction.b("", 13), 12},
                    {PdfNamedAction.b("", 13), 13},
                    {PdfNamedAction.b("", 13), 14},
                    {PdfNamedAction.b("", 13), 15},
                    {PdfNamedAction.b("", 13), 16},
                    {PdfNamedAction.b("", 13), 17},
                    {PdfNamedAction.b("", 13), 18},
                    {PdfNamedAction.b("", 13), 19},
                    {PdfNamedAction.b("", 13), 20},
                    {PdfNamedAction.b("", 13), 21},
                    {PdfNamedAction.b("", 13), 22},
                    {PdfNamedAction.b("", 13), 23},
                    {PdfNamedAction.b("", 13), 24},
                    {PdfNamedAction.b("", 13), 25},
                    {PdfNamedAction.b("", 13), 26},
                    {PdfNamedAction.b("", 13), 27},
                    {PdfNamedAction.b("", 13), 28},
                    {PdfNamedAction.b("", 13), 29},
                    {PdfNamedAction.b("", 13), 30},
                    {PdfNamedAction.b("", 13), 31},
                    {PdfNamedAction.b("", 13), 32},
                    {PdfNamedAction.b("", 13), 33},
                    {PdfNamedAction.b("", 13), 34},
                    {PdfNamedAction.b("", 13), 35},
                    {PdfNamedAction.b("", 13), 36},
                    {PdfNamedAction.b("", 13), 37},
                    {PdfNamedAction.b("", 13), 38},
                    {PdfNamedAction.b("", 13), 39},
                    {PdfNamedAction.b("", 13), 40},
                    {PdfNamedAction.b("", 13), 41},
                    {PdfNamedAction.b("", 13), 42},
                    {PdfNamedAction.b("", 13), 43},
                    {PdfNamedAction.b("", 13), 44},
                    {PdfNamedAction.b("", 13), 45},
                    {PdfNamedAction.b("", 13), 46},
                    {PdfNamedAction.b("", 13), 47}
                };
                bfp.ᡴ = dictionary;
            }

            // The switch covers every index from 0 to 47 that the table can produce. Each case
            // calls exactly one handler and does nothing else.
            if (bfp.ᡴ.TryGetValue(name, out var value))
            {
                switch (value)
                {
                    case 0:
                        ᜥ();
                        break;
                    case 1:
                        jpq();
                        break;
                    case 2:
                        ᜨ();
                        break;
                    case 3:
                        ᜏ();
                        break;
                    case 4:
                        ᜈ();
                        break;
                    case 5:
                        jpn();
                        break;
                    case 6:
                        ᜟ();
                        break;
                    case 7:
                        jpz();
                        break;
                    case 8:
                        ᜡ();
                        break;
                    case 9:
                        ᜅ();
                        break;
                    case 10:
                        jpr();
                        break;
                    case 11:
                        ᜤ();
                        break;
                    case 12:
                        ᜃ();
                        break;
                    case 13:
                        ᜊ();
                        break;
                    case 14:
                        ᜂ();
                        break;
                    case 15:
                        ᜬ();
                        break;
                    case 16:
                        ᜠ();
                        break;
                    case 17:
                        ᜭ();
                        break;
                    case 18:
                        ᜧ();
                        break;
                    case 19:
                        ᜩ();
                        break;
                    case 20:
                        jqa();
                        break;
                    case 21:
                        ᜌ();
                        break;
                    case 22:
                        ᜐ();
                        break;
                    case 23:
                        ᜋ();
                        break;
                    case 24:
                        ᜫ();
                        break;
                    case 25:
                        ᜇ();
                        break;
                    case 26:
                        jps();
                        break;
                    case 27:
                        ᜑ();
                        break;
                    case 28:
                        jpt();
                        break;
                    case 29:
                        ᜉ();
                        break;
                    case 30:
                        ᜍ();
                        break;
                    case 31:
                        ᜰ();
                        break;
                    case 32:
                        jpv();
                        break;
                    case 33:
                        jpy();
                        break;
                    case 34:
                        ᜢ();
                        break;
                    case 35:
                        ᜮ();
                        break;
                    case 36:
                        ᜎ();
                        break;
                    case 37:
                        ᜆ();
                        break;
                    case 38:
                        jpu();
                        break;
                    case 39:
                        ᜪ();
                        break;
                    case 40:
                        jpw();
                        break;
                    case 41:
                        jpx();
                        break;
                    case 42:
                        ᜦ();
                        break;
                    case 43:
                        jpo();
                        break;
                    case 44:
                        ᜁ();
                        break;
                    case 45:
                        jpp();
                        break;
                    case 46:
                        ᜣ();
                        break;
                    case 47:
                        ᜱ();
                        break;
                }
            }
        }
    }

    /// <summary>
    /// First hands any pending segment to jpa. With four or more operands, jpm consumes the top
    /// four as a two-glyph composite. If exactly one value is left after that, it is taken as the
    /// width delta. For example, with [w, dx, dy, b, a] from bottom to top, jpm takes a, b, dy and
    /// dx, and then w goes to SetWidth.
    /// </summary>
    public void ᜅ()
    {
        ᜯ();
        if (base.ᜃ().ᜇ() >= 4)
        {
            jpm();
        }

        if (base.ᜃ().ᜇ() == 1)
        {
            SetWidth(base.ᜃ().ᜄ());
        }

        jpa.ᜀ();
    }

    /// <summary>
    /// The top value is the accent code, followed by the base code, then the y and x offsets. The
    /// double-to-int casts truncate toward zero.
    /// </summary>
    public void jpm()
    {
        var accentCode = (int) base.ᜃ().ᜄ();
        var baseCode = (int) base.ᜃ().ᜄ();
        var offsetY = base.ᜃ().ᜄ();
        var offsetX = base.ᜃ().ᜄ();
        // jpc.ᜋ() acts as an in-progress set. If either code is already being composed further up
        // the call chain, the method draws nothing, which stops a glyph from composing itself.
        if (jpc.ᜋ().Contains(accentCode))
        {
            return;
        }

        if (jpc.ᜋ().Contains(baseCode))
        {
            return;
        }

        jpc.ᜋ().Add(accentCode);
        jpc.ᜋ().Add(baseCode);
        // The finally block removes both codes even if a lookup or a draw throws, so a failure
        // cannot leave them marked as in progress.
        try
        {
            sprᨰ accentKey = new sprᾄ(jpj[(ushort) accentCode]);
            var accentGlyph = jpc.ᜁ(accentKey);
            sprᨰ baseKey = new sprᾄ(jpj[(ushort) baseCode]);
            var baseGlyph = jpc.ᜁ(baseKey);
            var x = 0d;
            var y = 0d;
            // The offsets are added to the glyph position from jpl() only when the base glyph is
            // found. Otherwise the accent is passed at (0, 0).
            if (baseGlyph != null)
            {
                x = jpl().ᜈ() + offsetX;
                y = jpl().ᜇ() + offsetY;
            }

            // The accent goes to jpa with the computed x and y. The base glyph goes through the
            // single-argument overload, with no offset.
            if (accentGlyph != null)
            {
                jpa.ᜀ(accentGlyph.ᜀ(), x, y);
            }

            if (baseGlyph != null)
            {
                jpa.ᜀ(baseGlyph.ᜀ());
            }
        }
        finally
        {
            jpc.ᜋ().Remove(accentCode);
            jpc.ᜋ().Remove(baseCode);
        }
    }

    /// <summary>
    /// The top value is dy and the value below it is dx. When one more value remains after these
    /// two, it is the width delta. When jpi.ᜀ() fails, the handler reports through base.ᜅ() instead
    /// of moving.
    /// </summary>
    public void ᜊ()
    {
        ᜯ();
        if (!jpi.ᜀ())
        {
            base.ᜅ().ᜀ(PdfNamedAction.b("سقو", 5));
        }
        else
        {
            var dy = base.ᜃ().ᜄ();
            var dx = base.ᜃ().ᜄ();
            if (base.ᜃ().ᜇ() == 1)
            {
                SetWidth(base.ᜃ().ᜄ());
            }

            var move = sprἳ.ᜂ(this, dx, dy);
            jpa.ᜀ(move);
        }

        base.ᜃ().ᜅ();
    }

    /// <summary>
    /// Uses a single horizontal delta with dy fixed at 0. It follows the same width and
    /// pending-segment rules as ᜊ.
    /// </summary>
    public void ᜂ()
    {
        ᜯ();
        if (!jpi.ᜁ())
        {
            base.ᜅ().ᜀ(PdfNamedAction.b("سقو", 6));
        }
        else
        {
            var dx = base.ᜃ().ᜄ();
            if (base.ᜃ().ᜇ() == 1)
            {
                SetWidth(base.ᜃ().ᜄ());
            }

            var move = sprἳ.ᜂ(this, dx, 0d);
            jpa.ᜀ(move);
        }

        base.ᜃ().ᜅ();
    }

    /// <summary>
    /// The delta is relative to jpd.ᜁ().ᜁ, so a delta of 0 gives that base value unchanged. The
    /// width goes to jpa with a second argument of 0.
    /// </summary>
    private void SetWidth(double delta)
    {
        var width = jpd.ᜁ().ᜁ + delta;
        jpa.ᜀ(width, 0d);
    }

    /// <summary>
    /// Uses a single vertical delta with dx fixed at 0. It follows the same width and
    /// pending-segment rules as ᜊ.
    /// </summary>
    public void ᜨ()
    {
        ᜯ();
        if (!jpi.ᜁ())
        {
            base.ᜅ().ᜀ(PdfNamedAction.b("سقو", 8));
        }
        else
        {
            var dy = base.ᜃ().ᜄ();
            if (base.ᜃ().ᜇ() == 1)
            {
                SetWidth(base.ᜃ().ᜄ());
            }

            var move = sprἳ.ᜂ(this, 0d, dy);
            jpa.ᜀ(move);
        }

        base.ᜃ().ᜅ();
    }

    public void ᜏ()
    {
        ᜁ(0);
        base.ᜃ().ᜅ();
    }

    /// <summary>
    /// Builds line segments from operand pairs, first to last, and stops before the last trailing
    /// operands. Those are pushed back in their original order so a following curve handler can use
    /// them. For example, with 8 operands and trailing 6, one line uses jpe[0] and jpe[1], and
    /// jpe[2] to jpe[7] go back onto the stack.
    /// </summary>
    public void ᜁ(int trailing)
    {
        var count = DrainStack();
        var index = 0;
        while (index < count - trailing)
        {
            var dx = jpe[index++];
            var dy = jpe[index++];
            var line = sprἳ.ᜀ((lm) this, dx, dy);
            jpa.ᜀ(line);
        }

        for (var remaining = trailing; remaining > 0; remaining--)
        {
            // The bounds test skips any trailing slot that would fall below index 0 when fewer
            // than trailing operands are present.
            if (count - remaining >= 0)
            {
                base.ᜃ().ᜀ(jpe[count - remaining]);
            }
        }
    }

    public void ᜈ()
    {
        AddAlternatingLines(true);
        base.ᜃ().ᜅ();
    }

    public void jpn()
    {
        AddAlternatingLines(false);
        base.ᜃ().ᜅ();
    }

    /// <summary>
    /// Each operand becomes one line, and the axis flips after every line. Starting horizontally
    /// with [10, 20, 30] gives the lines (10, 0), (0, 20) and (30, 0). ᜈ starts horizontal and jpn
    /// starts vertical.
    /// </summary>
    private void AddAlternatingLines(bool horizontal)
    {
        var count = DrainStack();
        var index = 0;
        while (index < count)
        {
            var delta = jpe[index++];
            var line = horizontal
                ? sprἳ.ᜀ((lm) this, delta, 0d)
                : sprἳ.ᜀ((lm) this, 0d, delta);
            jpa.ᜀ(line);
            horizontal = !horizontal;
        }
    }

    public void ᜟ()
    {
        ᜀ(0);
        base.ᜃ().ᜅ();
    }

    /// <summary>
    /// Builds one curve from each group of six operands, first to last, and leaves the last
    /// trailing operands for a following line handler. ᜠ relies on this with trailing 2. For 8
    /// operands, jpe[0] to jpe[5] become a curve, and jpe[6] and jpe[7] are pushed back for ᜁ(0).
    /// </summary>
    public void ᜀ(int trailing)
    {
        var count = DrainStack();
        var index = 0;
        while (index < count - trailing)
        {
            var dx1 = jpe[index++];
            var dy1 = jpe[index++];
            var dx2 = jpe[index++];
            var dy2 = jpe[index++];
            var dx3 = jpe[index++];
            var dy3 = jpe[index++];
            var curve = sprἳ.ᜀ((lm) this, dx1, dy1, dx2, dy2, dx3, dy3);
            jpa.ᜀ(curve);
        }

        for (var remaining = trailing; remaining > 0; remaining--)
        {
            if (count - remaining >= 0)
            {
                base.ᜃ().ᜀ(jpe[count - remaining]);
            }
        }
    }

    /// <summary>
    /// Each curve starts with dy1 = 0 and ends with dy3 = 0, unless one extra operand exists. When
    /// the count is not a multiple of 4, the first operand becomes dy1 of the first curve only. For
    /// example, [a, b, c, d, e] gives a curve with dx1 = b, dy1 = a, dx2 = c, dy2 = d and dx3 = e.
    /// </summary>
    public void ᜩ()
    {
        var count = DrainStack();
        var index = 0;
        while (index < count)
        {
            var dy1 = 0d;
            if (index == 0 && count % 4 > 0)
            {
                dy1 = jpe[index++];
            }

            var dx1 = jpe[index++];
            var dx2 = jpe[index++];
            var dy2 = jpe[index++];
            var dx3 = jpe[index++];
            var curve = sprἳ.ᜀ((lm) this, dx1, dy1, dx2, dy2, dx3, 0d);
            jpa.ᜀ(curve);
        }

        base.ᜃ().ᜅ();
    }

    public void ᜐ()
    {
        ᜁ(true);
        base.ᜃ().ᜅ();
    }

    /// <summary>
    /// Builds curves from groups of four operands, and the direction of each curve's first leg
    /// alternates. index / 4 % 2 flips every group, and horizontalFirst inverts the starting
    /// direction, so ᜐ starts horizontal and ᜌ starts vertical. A vertical group ends horizontally
    /// and a horizontal group ends vertically.
    /// </summary>
    public void ᜁ(bool horizontalFirst)
    {
        if (base.ᜃ().ᜇ() == 6)
        {
            var saved = new double[5];
            for (var i = 0; i < saved.Length; i++)
            {
                saved[i] = base.ᜃ().ᜄ();
            }

            base.ᜃ().ᜄ();
            for (var i = 0; i < saved.Length; i++)
            {
                base.ᜃ().ᜀ(saved[i]);
            }
        }

        var count = DrainStack();
        var index = 0;
        while (index < count)
        {
            var vertical = index / 4 % 2 == 0;
            if (horizontalFirst)
            {
                vertical = !vertical;
            }

            double dx1, dy1, dx2, dy2, dx3, dy3;
            if (vertical)
            {
                dx1 = 0d;
                dy3 = 0d;
                dy1 = jpe[index++];
                dx2 = jpe[index++];
                dy2 = jpe[index++];
                dx3 = jpe[index++];
                // A fifth operand is read only when it is the single remaining value and the count
                // is not a multiple of 4. It becomes the final cross-axis delta of the last curve.
                if (index == count - 1 && count % 4 > 0)
                {
                    dy3 = jpe[index++];
                }
            }
            else
            {
                dy1 = 0d;
                dx3 = 0d;
                dx1 = jpe[index++];
                dx2 = jpe[index++];
                dy2 = jpe[index++];
                dy3 = jpe[index++];
                if (index == count - 1 && count % 4 > 0)
                {
                    dx3 = jpe[index++];
                }
            }

            var curve = sprἳ.ᜀ((lm) this, dx1, dy1, dx2, dy2, dx3, dy3);
            jpa.ᜀ(curve);
        }
    }

    /// <summary>
    /// Curves come first and a closing line follows, using the two operands that ᜀ(2) left on the
    /// stack.
    /// </summary>
    public void ᜠ()
    {
        ᜀ(2);
        ᜁ(0);
        base.ᜃ().ᜅ();
    }

    /// <summary>
    /// Lines come first, and the last six operands left by ᜁ(6) form one closing curve.
    /// </summary>
    public void ᜭ()
    {
        ᜁ(6);
        ᜀ(0);
        base.ᜃ().ᜅ();
    }

    public void ᜌ()
    {
        ᜁ(false);
        base.ᜃ().ᜅ();
    }

    /// <summary>
    /// This mirrors ᜩ for the vertical case. An optional leading operand becomes dx1 of the first
    /// curve, and each curve ends with dx3 = 0.
    /// </summary>
    public void ᜧ()
    {
        var count = DrainStack();
        var index = 0;
        while (index < count)
        {
            var dx1 = 0d;
            if (index == 0 && count % 4 > 0)
            {
                dx1 = jpe[index++];
            }

            var dy1 = jpe[index++];
            var dx2 = jpe[index++];
            var dy2 = jpe[index++];
            var dy3 = jpe[index++];
            var curve = sprἳ.ᜀ((lm) this, dx1, dy1, dx2, dy2, 0d, dy3);
            jpa.ᜀ(curve);
        }

        base.ᜃ().ᜅ();
    }

    /// <summary>
    /// Needs 13 operands. The top one is discarded, and the remaining twelve are read top-down into
    /// two curves, so the deepest value becomes dx1 of the first curve.
    /// </summary>
    public void ᜁ()
    {
        if (jpi.ᜀ(13))
        {
            base.ᜃ().ᜄ();
            var dy6 = base.ᜃ().ᜄ();
            var dx6 = base.ᜃ().ᜄ();
            var dy5 = base.ᜃ().ᜄ();
            var dx5 = base.ᜃ().ᜄ();
            var dy4 = base.ᜃ().ᜄ();
            var dx4 = base.ᜃ().ᜄ();
            var dy3 = base.ᜃ().ᜄ();
            var dx3 = base.ᜃ().ᜄ();
            var dy2 = base.ᜃ().ᜄ();
            var dx2 = base.ᜃ().ᜄ();
            var dy1 = base.ᜃ().ᜄ();
            var dx1 = base.ᜃ().ᜄ();
            var curve = sprἳ.ᜀ((lm) this, dx1, dy1, dx2, dy2, dx3, dy3);
            jpa.ᜀ(curve);
            curve = sprἳ.ᜀ((lm) this, dx4, dy4, dx5, dy5, dx6, dy6);
            jpa.ᜀ(curve);
        }
        else
        {
            base.ᜅ().ᜀ(PdfNamedAction.b("خقدت", 12));
        }

        base.ᜃ().ᜅ();
    }

    /// <summary>
    /// Seven operands make two curves. Only dy2 is non-zero, so the first curve rises and the
    /// second ends at the y where the first ended.
    /// </summary>
    public void jpo()
    {
        if (jpi.ᜀ(7))
        {
            var dx6 = base.ᜃ().ᜄ();
            var dx5 = base.ᜃ().ᜄ();
            var dx4 = base.ᜃ().ᜄ();
            var dx3 = base.ᜃ().ᜄ();
            var dy2 = base.ᜃ().ᜄ();
            var dx2 = base.ᜃ().ᜄ();
            var dx1 = base.ᜃ().ᜄ();
            var curve = sprἳ.ᜀ((lm) this, dx1, 0d, dx2, dy2, dx3, 0d);
            jpa.ᜀ(curve);
            curve = sprἳ.ᜀ((lm) this, dx4, 0d, dx5, 0d, dx6, 0d);
            jpa.ᜀ(curve);
        }
        else
        {
            base.ᜅ().ᜀ(PdfNamedAction.b("ازفد", 1));
        }

        base.ᜃ().ᜅ();
    }

    /// <summary>
    /// Nine operands make two curves. Only dy1, dy2 and dy5 are taken from the stack, and both
    /// curves end with a y delta of 0.
    /// </summary>
    public void jpp()
    {
        if (jpi.ᜀ(9))
        {
            var dx6 = base.ᜃ().ᜄ();
            var dy5 = base.ᜃ().ᜄ();
            var dx5 = base.ᜃ().ᜄ();
            var dx4 = base.ᜃ().ᜄ();
            var dx3 = base.ᜃ().ᜄ();
            var dy2 = base.ᜃ().ᜄ();
            var dx2 = base.ᜃ().ᜄ();
            var dy1 = base.ᜃ().ᜄ();
            var dx1 = base.ᜃ().ᜄ();
            var curve = sprἳ.ᜀ((lm) this, dx1, dy1, dx2, dy2, dx3, 0d);
            jpa.ᜀ(curve);
            curve = sprἳ.ᜀ((lm) this, dx4, 0d, dx5, dy5, dx6, 0d);
            jpa.ᜀ(curve);
        }
        else
        {
            base.ᜅ().ᜀ(PdfNamedAction.b("ازفد", 3));
        }

        base.ᜃ().ᜅ();
    }

    /// <summary>
    /// The top value is taken before the count check, so jpi.ᜀ(10) sees the ten values below it.
    /// Those ten are the first five control deltas.
    /// </summary>
    public void ᜣ()
    {
        var lastDelta = base.ᜃ().ᜄ();
        if (!jpi.ᜀ(10))
        {
            base.ᜅ().ᜀ(PdfNamedAction.b("’ൽස", 17));
        }
        else
        {
            var dx6 = 0d;
            var dy6 = 0d;
            var dy5 = base.ᜃ().ᜄ();
            var dx5 = base.ᜃ().ᜄ();
            var dy4 = base.ᜃ().ᜄ();
            var dx4 = base.ᜃ().ᜄ();
            var dy3 = base.ᜃ().ᜄ();
            var dx3 = base.ᜃ().ᜄ();
            var dy2 = base.ᜃ().ᜄ();
            var dx2 = base.ᜃ().ᜄ();
            var dy1 = base.ᜃ().ᜄ();
            var dx1 = base.ᜃ().ᜄ();
            var sumX = dx1 + dx2 + dx3 + dx4 + dx5;
            var sumY = dy1 + dy2 + dy3 + dy4 + dy5;
            // The last delta goes on the axis with the larger absolute sum, and a tie goes to y.
            // For example, sums of 30 and -10 give dx6 = lastDelta and dy6 = 0.
            if (Math.Abs(sumX) > Math.Abs(sumY))
            {
                dx6 = lastDelta;
            }
            else
            {
                dy6 = lastDelta;
            }

            var curve = sprἳ.ᜀ((lm) this, dx1, dy1, dx2, dy2, dx3, dy3);
            jpa.ᜀ(curve);
            curve = sprἳ.ᜀ((lm) this, dx4, dy4, dx5, dy5, dx6, dy6);
            jpa.ᜀ(curve);
        }

        base.ᜃ().ᜅ();
    }

    /// <summary>
    /// Discards operand pairs until fewer than two values remain, and draws nothing. A single
    /// leftover value becomes the width delta.
    /// </summary>
    public void ᜥ()
    {
        if (jpi.ᜀ())
        {
            base.ᜃ().ᜄ();
            base.ᜃ().ᜄ();
            while (base.ᜃ().ᜇ() >= 2)
            {
                base.ᜃ().ᜄ();
                base.ᜃ().ᜄ();
            }
        }

        if (base.ᜃ().ᜇ() == 1)
        {
            SetWidth(base.ᜃ().ᜄ());
        }

        base.ᜃ().ᜅ();
    }

    public void jpq()
    {
        if (jpi.ᜀ())
        {
            base.ᜃ().ᜄ();
            base.ᜃ().ᜄ();
            while (base.ᜃ().ᜇ() >= 2)
            {
                base.ᜃ().ᜄ();
                base.ᜃ().ᜄ();
            }
        }

        if (base.ᜃ().ᜇ() == 1)
        {
            SetWidth(base.ᜃ().ᜄ());
        }

        base.ᜃ().ᜅ();
    }

    /// <summary>
    /// Works like ᜥ, but each discarded pair also increments jph, the count that ᜤ and ᜃ later turn
    /// into a group size.
    /// </summary>
    public void jpr()
    {
        if (jpi.ᜀ())
        {
            base.ᜃ().ᜄ();
            base.ᜃ().ᜄ();
            jph++;
            while (base.ᜃ().ᜇ() >= 2)
            {
                base.ᜃ().ᜄ();
                base.ᜃ().ᜄ();
                jph++;
            }
        }

        if (base.ᜃ().ᜇ() == 1)
        {
            SetWidth(base.ᜃ().ᜄ());
        }

        base.ᜃ().ᜅ();
    }

    public void ᜬ()
    {
        if (jpi.ᜀ())
        {
            base.ᜃ().ᜄ();
            base.ᜃ().ᜄ();
            jph++;
            while (base.ᜃ().ᜇ() >= 2)
            {
                base.ᜃ().ᜄ();
                base.ᜃ().ᜄ();
                jph++;
            }
        }

        if (base.ᜃ().ᜇ() == 1)
        {
            SetWidth(base.ᜃ().ᜄ());
        }

        base.ᜃ().ᜅ();
    }

    /// <summary>
    /// Takes pairs while more than one value remains and counts each one in jph. With 3 values, one
    /// pair is counted and the last value becomes the width delta.
    /// </summary>
    public void ᜤ()
    {
        while (base.ᜃ().ᜇ() > 1)
        {
            base.ᜃ().ᜄ();
            base.ᜃ().ᜄ();
            jph++;
        }

        if (base.ᜃ().ᜇ() == 1)
        {
            SetWidth(base.ᜃ().ᜄ());
        }

        base.ᜃ().ᜅ();
        // Pushes the number of 8-entry groups that jph needs, rounded up. For jph = 10, this is
        // (10 + 7) >> 3 = 2.
        base.ᜃ().ᜀ((double) (jph + 7 >> 3));
    }

    public void ᜃ()
    {
        while (base.ᜃ().ᜇ() > 1)
        {
            base.ᜃ().ᜄ();
            base.ᜃ().ᜄ();
            jph++;
        }

        if (base.ᜃ().ᜇ() == 1)
        {
            SetWidth(base.ᜃ().ᜄ());
        }

        base.ᜃ().ᜅ();
        base.ᜃ().ᜀ((double) (jph + 7 >> 3));
    }

    /// <summary>
    /// Dispatch index 47 lands here. It only calls base.ᜃ().ᜅ() and draws nothing.
    /// </summary>
    public void ᜱ()
    {
        base.ᜃ().ᜅ();
    }

    public void jps()
    {
        if (jpi.ᜁ())
        {
            var operand = base.ᜃ().ᜄ();
            base.ᜃ().ᜀ(sprṔ.ᜂ(operand));
        }
        else
        {
            base.ᜅ().ᜀ(PdfNamedAction.b("ازفد", 11));
        }
    }

    /// <summary>
    /// The top value is the right operand. For a stack ending in 7, 2, the call is sprṔ.ᜃ(7, 2) and
    /// the result replaces both values.
    /// </summary>
    public void ᜑ()
    {
        if (jpi.ᜀ())
        {
            var right = base.ᜃ().ᜄ();
            var left = base.ᜃ().ᜄ();
            var result = sprṔ.ᜃ(left, right);
            base.ᜃ().ᜀ(result);
        }
        else
        {
            base.ᜅ().ᜀ(PdfNamedAction.b("ازفد", 15));
        }
    }

    public void jpt()
    {
        if (jpi.ᜀ())
        {
            var right = base.ᜃ().ᜄ();
            var left = base.ᜃ().ᜄ();
            var result = sprṔ.ᜂ(left, right);
            base.ᜃ().ᜀ(result);
        }
        else
        {
            base.ᜅ().ᜀ(PdfNamedAction.b("ازفد", 17));
        }
    }

    public void ᜉ()
    {
        if (jpi.ᜀ())
        {
            var right = base.ᜃ().ᜄ();
            var left = base.ᜃ().ᜄ();
            var result = sprṔ.ᜁ(left, right);
            base.ᜃ().ᜀ(result);
        }
        else
        {
            base.ᜅ().ᜀ(PdfNamedAction.b("ازفد", 12));
        }
    }

    public void ᜍ()
    {
        if (jpi.ᜁ())
        {
            var operand = base.ᜃ().ᜄ();
            var result = sprṔ.ᜁ(operand);
            base.ᜃ().ᜀ(result);
        }
        else
        {
            base.ᜅ().ᜀ(PdfNamedAction.b("ازفد", 0));
        }
    }

    /// <summary>
    /// The generator is created on first use and kept per instance. Zero is rejected and redrawn,
    /// so the pushed value lies strictly between 0 and 1.
    /// </summary>
    public void ᜎ()
    {
        if (jpg == null)
        {
            jpg = new Random();
        }

        var value = 0d;
        while (value == 0d)
        {
            value = jpg.NextDouble();
        }

        base.ᜃ().ᜀ(value);
    }

    public void ᜆ()
    {
        if (jpi.ᜀ())
        {
            var right = base.ᜃ().ᜄ();
            var left = base.ᜃ().ᜄ();
            var result = sprṔ.ᜀ(left, right);
            base.ᜃ().ᜀ(result);
        }
        else
        {
            base.ᜅ().ᜀ(PdfNamedAction.b("ازفد", 14));
        }
    }

    public void jpu()
    {
        if (jpi.ᜁ())
        {
            var operand = base.ᜃ().ᜄ();
            var result = sprṔ.ᜀ(operand);
            base.ᜃ().ᜀ(result);
        }
        else
        {
            base.ᜅ().ᜀ(PdfNamedAction.b("ازفد", 16));
        }
    }

    public void jpv()
    {
        base.ᜃ().ᜄ();
    }

    /// <summary>
    /// The first value read is pushed back first, so the two top values end up swapped. For
    /// example, [a, b] becomes [b, a].
    /// </summary>
    public void jpw()
    {
        var first = base.ᜃ().ᜄ();
        var second = base.ᜃ().ᜄ();
        base.ᜃ().ᜀ(first);
        base.ᜃ().ᜀ(second);
    }

    /// <summary>
    /// The position counts from the top, so 0 selects the top value. The range test uses the stack
    /// size left after the position itself is taken. The stack is rebuilt and the selected value is
    /// pushed as a copy. For example, [a, b, c] with position 0 becomes [a, b, c, c], and a
    /// position out of range pushes 0.
    /// </summary>
    public void jpx()
    {
        var position = (long) base.ᜃ().ᜄ();
        if (position >= 0L && position < base.ᜃ().ᜇ())
        {
            var count = DrainStack();
            var selected = jpe[count - 1 - position];
            for (var i = 0; i < count; i++)
            {
                base.ᜃ().ᜀ(jpe[i]);
            }

            base.ᜃ().ᜀ(selected);
        }
        else
        {
            base.ᜃ().ᜀ(0d);
        }
    }

    /// <summary>
    /// shift comes from the top and length from below it. A length of 0 or less returns with both
    /// taken and the rest of the stack left as it was.
    /// </summary>
    public void ᜦ()
    {
        var shift = (long) base.ᜃ().ᜄ();
        var length = (long) base.ᜃ().ᜄ();
        if (length <= 0L)
        {
            return;
        }

        var count = DrainStack();
        var start = count - 1 - length;
        for (var i = 0L; i < start; i++)
        {
            base.ᜃ().ᜀ(jpe[i]);
        }

        if (shift >= 0L)
        {
            for (var i = count - 1 - shift; i < count; i++)
            {
                base.ᜃ().ᜀ(jpe[i]);
            }

            for (var i = start + 1L; i < count - 1 - shift; i++)
            {
                base.ᜃ().ᜀ(jpe[i]);
            }
        }
        else
        {
            for (var i = start + (int) Math.Abs(shift) + 1L; i < count; i++)
            {
                base.ᜃ().ᜀ(jpe[i]);
            }

            for (var i = start + 1L; i < start + (int) Math.Abs(shift) + 1L; i++)
            {
                base.ᜃ().ᜀ(jpe[i]);
            }
        }
    }

    /// <summary>
    /// Pushes the top value twice, leaving one extra copy.
    /// </summary>
    public void ᜪ()
    {
        var value = base.ᜃ().ᜄ();
        base.ᜃ().ᜀ(value);
        base.ᜃ().ᜀ(value);
    }

    /// <summary>
    /// The index is on top and the value is below it. Both are always consumed, but an index
    /// outside 0 to 31 stores nothing.
    /// </summary>
    public void jpy()
    {
        if (jpi.ᜁ())
        {
            var index = (int) base.ᜃ().ᜄ();
            var value = base.ᜃ().ᜄ();
            if (index >= 0 && index < jpf.Length)
            {
                jpf[index] = value;
            }
        }
    }

    /// <summary>
    /// Pushes the stored value, or 0 when the index is outside jpf.
    /// </summary>
    public void ᜢ()
    {
        if (jpi.ᜁ())
        {
            var index = (int) base.ᜃ().ᜄ();
            base.ᜃ().ᜀ(index >= 0 && index < jpf.Length ? jpf[index] : 0d);
        }
    }

    /// <summary>
    /// Pushes 1 only when both values are non-zero, and 0 otherwise.
    /// </summary>
    public void ᜋ()
    {
        if (!jpi.ᜀ())
        {
            base.ᜅ().ᜀ(PdfNamedAction.b("", 10));
            return;
        }

        var right = base.ᜃ().ᜄ();
        var left = base.ᜃ().ᜄ();
        if (left == 0d || right == 0d)
        {
            base.ᜃ().ᜀ(0d);
            return;
        }

        base.ᜃ().ᜀ(1d);
    }

    /// <summary>
    /// Pushes 1 when either value is non-zero, and 0 only when both are zero.
    /// </summary>
    public void ᜫ()
    {
        if (!jpi.ᜀ())
        {
            base.ᜅ().ᜀ(PdfNamedAction.b("", 12));
            return;
        }

        var right = base.ᜃ().ᜄ();
        var left = base.ᜃ().ᜄ();
        if (left != 0d || right != 0d)
        {
            base.ᜃ().ᜀ(1d);
            return;
        }

        base.ᜃ().ᜀ(0d);
    }

    /// <summary>
    /// Pushes 1 for zero and 0 for any other value.
    /// </summary>
    public void ᜇ()
    {
        if (!jpi.ᜁ())
        {
            base.ᜅ().ᜀ(PdfNamedAction.b("", 7));
            return;
        }

        var value = base.ᜃ().ᜄ();
        if (value == 0d)
        {
            base.ᜃ().ᜀ(1d);
            return;
        }

        base.ᜃ().ᜀ(0d);
    }

    /// <summary>
    /// Uses exact double equality, so values that differ only by rounding push 0.
    /// </summary>
    public void ᜰ()
    {
        if (!jpi.ᜀ())
        {
            base.ᜅ().ᜀ(PdfNamedAction.b("", 12));
            return;
        }

        var right = base.ᜃ().ᜄ();
        var left = base.ᜃ().ᜄ();
        if (left != right)
        {
            base.ᜃ().ᜀ(0d);
            return;
        }

        base.ᜃ().ᜀ(1d);
    }

    /// <summary>
    /// Of the four values, the top two are compared. The first is kept when value1 &lt;= value2,
    /// and the second otherwise. For example, first 10, second 20, value1 3 and value2 5 push 10.
    /// Because the test is negated, a NaN comparison selects the second.
    /// </summary>
    public void ᜮ()
    {
        if (!jpi.ᜀ(4))
        {
            base.ᜅ().ᜀ(PdfNamedAction.b("", 11));
            return;
        }

        var value2 = base.ᜃ().ᜄ();
        var value1 = base.ᜃ().ᜄ();
        var second = base.ᜃ().ᜄ();
        var first = base.ᜃ().ᜄ();
        if (!(value1 <= value2))
        {
            base.ᜃ().ᜀ(second);
            return;
        }

        base.ᜃ().ᜀ(first);
    }

    /// <summary>
    /// The operand plus the bias from jpd.ᜀ().ᜀ() gives the entry index. An index outside the table
    /// returns quietly with the operand already consumed. Otherwise the entry's byte range is
    /// loaded into jpb and run through ᜀ(jpb), and jpb is released in finally.
    /// </summary>
    public void jpz()
    {
        if (!jpi.ᜁ())
        {
            return;
        }

        var index = (int) base.ᜃ().ᜄ();
        index += jpd.ᜀ().ᜀ();
        if (index < 0 || index >= jpd.ᜃ().ᜅ())
        {
            return;
        }

        try
        {
            jpd.ᜃ().ᜀ(index, out int offset, out int length);
            jpb.ᜀ(jpd.ᜃ().ᜀ(), offset, length);
            ᜀ(jpb);
        }
        finally
        {
            jpb.ᜁ();
        }
    }

    /// <summary>
    /// Works like jpz, but the table and its bias come from jpc.ᜍ() rather than from the private
    /// data.
    /// </summary>
    public void jqa()
    {
        if (!jpi.ᜁ())
        {
            return;
        }

        var index = (int) base.ᜃ().ᜄ();
        index += jpc.ᜍ().ᜅ().ᜀ();
        if (index < 0 || index >= jpc.ᜍ().ᜈ().ᜅ())
        {
            return;
        }

        try
        {
            jpc.ᜍ().ᜈ().ᜀ(index, out int offset, out int length);
            jpb.ᜀ(jpc.ᜍ().ᜈ().ᜀ(), offset, length);
            ᜀ(jpb);
        }
        finally
        {
            jpb.ᜁ();
        }
    }

    /// <summary>
    /// Dispatch index 8 lands here. It consumes no operands and changes nothing.
    /// </summary>
    public void ᜡ()
    {
    }

    /// <summary>
    /// Values are stored from the top down into jpe[count - 1] through jpe[0], so jpe[0] ends up as
    /// the bottom value. The returned count is the size before draining, and an empty stack returns
    /// 0.
    /// </summary>
    private int DrainStack()
    {
        var count = base.ᜃ().ᜇ();
        while (base.ᜃ().ᜇ() > 0)
        {
            jpe[base.ᜃ().ᜇ() - 1] = base.ᜃ().ᜄ();
        }

        return count;
    }

    /// <summary>
    /// Whatever sprἳ.ᜀ(this) returns, when not null, is handed to jpa. ᜅ, ᜊ, ᜂ and ᜨ call this
    /// first, so it reaches jpa before their own work.
    /// </summary>
    public void ᜯ()
    {
        var pending = sprἳ.ᜀ((lm) this);
        if (pending != null)
        {
            jpa.ᜀ(pending);
        }
    }
}
