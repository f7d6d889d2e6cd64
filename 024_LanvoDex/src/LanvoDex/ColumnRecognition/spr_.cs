/*
 * Keeps child elements in an ordered set of lines inside the store dmp and addresses each child by
 * a sprូ built from its line index, its position in that line and the store. Adding or removing
 * children raises the dmi flag, and the bounds, center, average size, origin, density and
 * font-style getters recompute all of these together on first read after a change. The object is
 * its own enumerator, so every foreach over it moves one cursor kept in dmp. Rectangle queries
 * pick children by intersection with an area, and neighbour queries scan earlier or later lines,
 * or the same line, against distance thresholds checked through ta.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

namespace LanvoDex.ColumnRecognition
{
    internal partial class sprᬺ : sprὨ, sprᮃ, IEnumerator, IEnumerable
    {
        /// <summary>
        /// dmi starts raised so the first read of any aggregate triggers Recalculate.
        /// </summary>
        internal sprᬺ()
        {
            dmi = true;
            dmp = new sprṛ();
        }

        /// <summary>
        /// Each entry goes through ᜀ(sprὨ), so the flag is raised once per element; the typed
        /// foreach casts, so a non-sprὨ entry throws InvalidCastException.
        /// </summary>
        internal sprᬺ(ArrayList A_0)
        {
            dmi = true;
            dmp = new sprṛ();
            foreach (sprὨ element in A_0)
            {
                ᜀ(element);
            }
        }

        /// <summary>
        /// Stores the element in dmp, hands this block to the element's ᜅ, then invalidates the
        /// cached aggregates; the result is true in every case.
        /// </summary>
        internal virtual bool ᜀ(sprὨ A_0)
        {
            dmp.ᜇ(A_0);
            A_0.ᜅ(this);
            __n6235e2d6b703075f237d6e78();
            return true;
        }

        /// <summary>
        /// Enumerating A_0 resets A_0's own cursor, and each child goes through ᜀ(sprὨ), so this
        /// block is invalidated once per child.
        /// </summary>
        internal void ᜀ(sprᬺ A_0)
        {
            foreach (sprូ item in A_0)
            {
                ᜀ(item.ᜇ());
            }
        }

        internal ArrayList dms()
        {
            ArrayList arrayList = new ArrayList();
            for (int i = 0; i < dmp.ᜋ(); i++)
            {
                for (int j = 0; j < dmp.ᜀ(i).Count; j++)
                {
                    arrayList.Add(dmp.ᜀ(i)[j]);
                }
            }
            return arrayList;
        }

        /// <summary>
        /// Clears the cached font style, raises dmi so the next getter recomputes, then runs the
        /// base invalidation.
        /// </summary>
        internal override void __n6235e2d6b703075f237d6e78()
        {
            dmj = FontStyle.Undefined;
            dmi = true;
            base.__n6235e2d6b703075f237d6e78();
        }

        /// <summary>
        /// Passes A_0 a marker running from the origin to a point 2 units to its right, then hands
        /// A_0 to every child in turn, which recurses into nested blocks.
        /// </summary>
        internal override void ᜀ(sprᰭ A_0)
        {
            PointF pointF = new PointF(ᜂ().X + 2f, ᜂ().Y);
            spr᪙ marker = spr᪙.ᜁ(ᜂ(), pointF);
            marker.ᜀ(new sprᜉ(sprḉ.ᜡ));
            A_0.ᜁ(marker);
            foreach (sprូ item in this)
            {
                item.ᜇ().ᜀ(A_0);
            }
        }

        /// <summary>
        /// The sort object is cached in dmo and reused, so every call returns the same instance and
        /// refills it; a caller still holding an earlier result sees the new contents.
        /// </summary>
        internal sprᤏ ᜀ(PageElementSortDimensionEnum A_0, bool A_1)
        {
            if (dmo == null)
            {
                dmo = new sprᤏ(A_0, A_1);
            }
            else
            {
                dmo.ᜅ();
                dmo.ᜀ(A_0, A_1);
            }
            // One sprូ is added for each (line, position) pair before ᜀ(A_0, A_1) is applied again
            // to the filled object.
            for (int i = 0; i < dmx(); i++)
            {
                for (int j = 0; j < dmp.ᜀ(i).Count; j++)
                {
                    dmo.ᜄ(new sprូ(i, j, dmp));
                }
            }
            dmo.ᜀ(A_0, A_1);
            return dmo;
        }

        /// <summary>
        /// Adds the whole list to dmp in one call and invalidates only once at the end, unlike the
        /// constructor, which invalidates per element.
        /// </summary>
        internal virtual void ᜀ(ArrayList A_0)
        {
            dmp.ᜁ(A_0);
            foreach (sprὨ element in A_0)
            {
                element.ᜅ(this);
            }
            __n6235e2d6b703075f237d6e78();
        }

        /// <summary>
        /// Checks only direct children, not elements inside nested blocks.
        /// </summary>
        internal bool ᜣ()
        {
            bool result = false;
            foreach (sprូ item in this)
            {
                if (item.ᜇ() is sprẞ)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Forwards A_0 to dmp.ᜅ and then invalidates, because the content the aggregates were
        /// computed from may have changed.
        /// </summary>
        internal void ᜃ(sprὨ A_0)
        {
            dmp.ᜅ(A_0);
            __n6235e2d6b703075f237d6e78();
        }

        void sprᮃ.ᜀ()
        {
            dmp.ᜅ();
        }

        public override void Reset()
        {
            dmp.ᜅ();
        }

        void IEnumerator.Reset()
        {
            Reset();
        }

        bool sprᮃ.ᜁ()
        {
            return dmp.ᜁ();
        }

        bool sprᮃ.ᜂ()
        {
            return dmp.ᜄ();
        }

        /// <summary>
        /// Retries dmp.ᜄ() for as long as it fails and dmp.ᜁ() succeeds, so false is returned only
        /// once dmp.ᜁ() also reports false.
        /// </summary>
        public override bool __nb90eea43b1018d208bd0d121()
        {
            bool result = this.dmp.ᜄ();
            while (!result && this.dmp.ᜁ())
            {
                result = this.dmp.ᜄ();
            }
            return result;
        }

        internal sprᮃ dmt()
        {
            sprᮃ enumerator = this;
            enumerator.ᜀ();
            return enumerator;
        }

        /// <summary>
        /// Returns this instance after a Reset rather than a new enumerator, so nested or
        /// overlapping loops over the same block share and restart one cursor.
        /// </summary>
        public override IEnumerator GetEnumerator()
        {
            System.Collections.IEnumerator ienumerator = this;
            ienumerator.Reset();
            return ienumerator;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal bool dmu()
        {
            return dmp.ᜃ();
        }

        internal sprᤏ ᜂ(RectangleF A_0)
        {
            return ᜁ(A_0, true);
        }

        /// <summary>
        /// Moves the children whose intersection with A_0 is wider and taller than 2 into a new
        /// group; for example, an overlap of 3 by 1 is left in place because its height is not
        /// above 2. Each moved position gets ᜆ(), and ᜢ() then prunes nested blocks left empty.
        /// </summary>
        internal spr᜴ ᜁ(RectangleF A_0)
        {
            sprᤏ items = ᜀ(A_0, 2f, false);
            spr᜴ group = new spr᜴();
            foreach (sprូ item in items)
            {
                group.ᜀ(item.ᜇ());
                item.ᜆ();
            }
            ᜢ();
            return group;
        }

        /// <summary>
        /// An empty rectangle returns null rather than an empty result. With A_1 set, a child must
        /// also pass ta.ᜅ against A_0 in addition to intersecting it.
        /// </summary>
        internal sprᤏ ᜁ(RectangleF A_0, bool A_1)
        {
            sprᤏ result = null;
            if (A_0.IsEmpty)
            {
                return result;
            }
            result = new sprᤏ();
            dmp.ᜊ();
            foreach (sprូ item in this)
            {
                RectangleF rectangleF = RectangleF.Intersect(item.ᜇ().ᜆ(), A_0);
                if (!rectangleF.IsEmpty && (!A_1 || ta.ᜅ(item.ᜇ().ᜆ(), A_0)))
                {
                    result.ᜄ(item);
                }
            }
            dmp.ᜂ();
            return result;
        }

        internal sprᤏ ᜀ(RectangleF A_0, float A_1)
        {
            return ᜀ(A_0, A_1, true);
        }

        /// <summary>
        /// Descends into nested blocks: a child that is itself a sprᬺ is replaced by its own
        /// matches against the same rectangle and threshold, and any other match is kept as is.
        /// </summary>
        internal sprᤏ ᜁ(RectangleF A_0, float A_1)
        {
            sprᤏ result = new sprᤏ();
            System.Collections.IEnumerator enumerator = ᜀ(A_0, A_1).GetEnumerator();
            while (true)
            {
                if (enumerator.MoveNext())
                {
                    sprូ item = (sprូ)enumerator.Current;
                    if (!(item.ᜇ() is sprᬺ))
                    {
                        result.ᜄ(item);
                        continue;
                    }
                    result.ᜀ(((sprᬺ)item.ᜇ()).ᜁ(A_0, A_1));
                    continue;
                }
                return result;
            }
        }

        /// <summary>
        /// A_2 picks the test: true uses HasSignificantOverlap with A_1 as the ratio threshold, and
        /// false uses ExceedsSize with A_1 as the minimum side length of the intersection.
        /// </summary>
        internal sprᤏ ᜀ(RectangleF A_0, float A_1, bool A_2)
        {
            sprᤏ result = null;
            if (A_0.IsEmpty)
            {
                return result;
            }
            result = new sprᤏ();
            dmp.ᜊ();
            foreach (sprូ item in this)
            {
                RectangleF rectangleF = RectangleF.Intersect(item.ᜇ().ᜆ(), A_0);
                if (!rectangleF.IsEmpty && (A_2 ? HasSignificantOverlap(item, A_1, rectangleF, A_0) : ExceedsSize(A_1, rectangleF)))
                {
                    result.ᜄ(item);
                }
            }
            dmp.ᜂ();
            return result;
        }

        /// <summary>
        /// Three alternatives, any of which is enough: the ta.ᜀ ratio of intersection to query area
        /// exceeds A_1, or ta.ᜆ of child bounds against the query equals 1 and ta.ᜇ exceeds A_1, or
        /// the same pair holds with the two rectangles swapped.
        /// </summary>
        private static bool HasSignificantOverlap(sprូ A_0, float A_1, RectangleF A_2, RectangleF A_3)
        {
            return ta.ᜀ(A_2) / ta.ᜀ(A_3) > A_1 || (ta.ᜆ(A_0.ᜇ().ᜆ(), A_3) == 1f && ta.ᜇ(A_0.ᜇ().ᜆ(), A_3) > A_1) || (ta.ᜆ(A_3, A_0.ᜇ().ᜆ()) == 1f && ta.ᜇ(A_3, A_0.ᜇ().ᜆ()) > A_1);
        }

        /// <summary>
        /// Both sides must be strictly larger: with A_0 = 2, an overlap of 2.5 by 3 passes and one
        /// of 2 by 5 fails.
        /// </summary>
        private static bool ExceedsSize(float A_0, RectangleF A_1)
        {
            return A_1.Width > A_0 && A_1.Height > A_0;
        }

        /// <summary>
        /// In the neighbour queries A_1 is the line-distance threshold (ta.kzp) and A_2 the
        /// element-distance threshold (ta.kzo). This one searches backward for the first line with
        /// matches and skips lines that are not linked.
        /// </summary>
        internal sprᤏ ᜂ(sprូ A_0, float A_1, float A_2)
        {
            bool flag = false;
            return FindInAdjacentLines(A_0.ᜀ(), A_0.ᜈ(), A_1, A_2, flag, true);
        }

        /// <summary>
        /// Searches backward for the first line with matches, but stops at the first line that is
        /// not linked.
        /// </summary>
        internal sprᤏ ᜁ(sprូ A_0, float A_1, float A_2)
        {
            bool flag = false;
            return FindInAdjacentLines(A_0.ᜀ(), A_0.ᜈ(), A_1, A_2, flag, true, true);
        }

        /// <summary>
        /// Searches forward for the first line with matches; going forward an unlinked line already
        /// ends the scan, so the extra true changes nothing here and this behaves as ᜄ does.
        /// </summary>
        internal sprᤏ ᜇ(sprូ A_0, float A_1, float A_2)
        {
            bool flag = true;
            bool flag2 = true;
            return FindInAdjacentLines(A_0.ᜀ(), A_0.ᜈ(), A_1, A_2, flag, flag2, true);
        }

        internal sprᤏ ᜄ(sprូ A_0, float A_1, float A_2)
        {
            bool flag = true;
            bool flag2 = true;
            return FindInAdjacentLines(A_0.ᜀ(), A_0.ᜈ(), A_1, A_2, flag, flag2);
        }

        /// <summary>
        /// Collects matches from every linked following line, then adds matches from the element's
        /// own line through ᜃ; its own index is left out because it is compared against itself
        /// there.
        /// </summary>
        internal sprᤏ ᜅ(sprូ A_0, float A_1, float A_2)
        {
            bool a_ = true;
            bool a_2 = false;
            sprᤏ result = FindInAdjacentLines(A_0.ᜀ(), A_0.ᜈ(), A_1, A_2, a_, a_2);
            foreach (int num in FindNeighbours(A_0.ᜇ(), ᜀ(A_0.ᜀ()), A_2, A_1))
            {
                if (num != A_0.ᜈ())
                {
                    result.ᜃ(new sprូ(A_0.ᜀ(), num, dmp));
                }
            }
            return result;
        }

        /// <summary>
        /// Backward counterpart of ᜅ: every linked earlier line is searched and unlinked ones are
        /// skipped, then same-line matches other than the element itself are added.
        /// </summary>
        internal sprᤏ ᜀ(sprូ A_0, float A_1, float A_2)
        {
            bool a_ = false;
            bool a_2 = false;
            sprᤏ result = FindInAdjacentLines(A_0.ᜀ(), A_0.ᜈ(), A_1, A_2, a_, a_2);
            foreach (int num in FindNeighbours(A_0.ᜇ(), ᜀ(A_0.ᜀ()), A_2, A_1))
            {
                if (num != A_0.ᜈ())
                {
                    result.ᜃ(new sprូ(A_0.ᜀ(), num, dmp));
                }
            }
            return result;
        }

        internal sprᤏ ᜃ(sprូ A_0, float A_1, float A_2)
        {
            bool a_ = true;
            bool a_2 = false;
            return FindFollowing(A_0.ᜀ(), A_0.ᜈ(), A_1, A_2, a_, a_2);
        }

        internal sprᤏ ᜆ(sprូ A_0, float A_1, float A_2)
        {
            bool a_ = false;
            bool a_2 = false;
            return FindFollowing(A_0.ᜀ(), A_0.ᜈ(), A_1, A_2, a_, a_2);
        }

        /// <summary>
        /// Recursively prunes nested blocks: after a child block has pruned itself, it gets ᜆ() if
        /// it holds zero elements. Only the base invalidation runs here, so dmi and dmj are not
        /// reset by this call.
        /// </summary>
        internal virtual bool ᜢ()
        {
            foreach (sprូ item in this)
            {
                if (item.ᜇ() is sprᬺ)
                {
                    sprᬺ block = (sprᬺ)item.ᜇ();
                    block.ᜢ();
                    if (block.dmz() == 0)
                    {
                        item.ᜆ();
                    }
                }
            }
            base.__n6235e2d6b703075f237d6e78();
            return dmp.ᜍ();
        }

        internal sprូ ᜁ(int A_0, int A_1)
        {
            return new sprូ(A_0, A_1, dmp);
        }

        internal void dmv()
        {
            dmp.ᜈ();
        }

        /// <summary>
        /// True when no line holds an element, which includes the case of no lines at all.
        /// </summary>
        internal bool ᜟ()
        {
            bool result = true;
            for (int i = 0; i < dmp.ᜋ(); i++)
            {
                if (ᜀ(i).ᜌ() != 0)
                {
                    result = false;
                    break;
                }
            }
            return result;
        }

        internal void ᜄ(sprὨ A_0)
        {
            dmp.ᜆ(A_0);
        }

        /// <summary>
        /// Calls dmp.ᜉ(), then, when ᜦ() yields a parent, hands this block to that parent's ᜄ so it
        /// reaches the parent's store.
        /// </summary>
        private void PropagateToParent()
        {
            dmp.ᜉ();
            if (ᜦ() != null)
            {
                ((sprᬺ)ᜦ()).ᜄ(this);
            }
        }

        /// <summary>
        /// Returns the common style of all items, Mixed at the first disagreement, or Undefined
        /// when there are no items.
        /// </summary>
        internal static FontStyle ᜂ(IEnumerable A_0)
        {
            FontStyle result = FontStyle.Undefined;
            bool flag = true;
            foreach (sprូ item in A_0)
            {
                if (flag)
                {
                    result = item.ᜇ().ᜈ();
                    flag = false;
                }
                else if (result != item.ᜇ().ᜈ())
                {
                    result = FontStyle.Mixed;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Plain mean of the items' ᜑ() points; for example, (0,0) and (4,2) give (2,1).
        /// </summary>
        internal static PointF ᜁ(IEnumerable A_0)
        {
            float num = 0f;
            float num2 = 0f;
            float num3 = 0f;
            foreach (sprូ item in A_0)
            {
                sprὨ element = item.ᜇ();
                num += element.ᜑ().X;
                num2 += element.ᜑ().Y;
                num3 += 1f;
            }
            return new PointF(num / num3, num2 / num3);
        }

        /// <summary>
        /// Mean of the items' ᜍ() values over the number of items visited.
        /// </summary>
        internal static float ᜀ(IEnumerable A_0)
        {
            float num = 0f;
            int num2 = 0;
            foreach (sprូ item in A_0)
            {
                sprὨ element = item.ᜇ();
                num += element.ᜍ();
                num2++;
            }
            return num / (float)num2;
        }

        /// <summary>
        /// Sums item areas, weighting each non-spr᭲ item by its own ᜐ(), and divides by A_1 × A_2.
        /// For example, two 10×10 items, one spr᭲ and one with ᜐ() = 0.5, inside a 20×20 area give
        /// (100 + 50) / 400 = 0.375. A zero product returns 0.
        /// </summary>
        internal static float ᜀ(IEnumerable A_0, float A_1, float A_2)
        {
            float num = 0f;
            foreach (sprូ item in A_0)
            {
                sprὨ element = item.ᜇ();
                if (element is spr᭲)
                {
                    num += element.ᜆ().Width * element.ᜆ().Height;
                }
                else
                {
                    num += element.ᜐ() * element.ᜆ().Width * element.ᜆ().Height;
                }
            }
            if (A_1 * A_2 != 0f)
            {
                return num / (A_1 * A_2);
            }
            return 0f;
        }

        /// <summary>
        /// Scans every position except the source and skips sprᮐ children. A_2 is the ta.kzp limit
        /// and A_3 the ta.kzo limit, and A_5 returns after the first match.
        /// </summary>
        private sprᤏ FindFollowing(int A_0, int A_1, float A_2, float A_3, bool A_4, bool A_5)
        {
            sprᤏ result = new sprᤏ();
            sprὨ element = ᜀ(A_0).ᜀ(A_1);
            for (int i = 0; i < dmx(); i++)
            {
                bool flag = dmp.ᜀ(i).Count != 0;
                for (int j = 0; flag; j++)
                {
                    if (i != A_0 || j != A_1)
                    {
                        sprὨ candidate = ᜀ(i).ᜀ(j);
                        if (!(candidate is sprᮐ))
                        {
                            // With A_4 set, the first candidate whose right edge passes the
                            // source's ends that line. For example, with source Right 100 and
                            // candidates of Right 40, 90, 120 and 60, only 40 and 90 are tested.
                            flag = !A_4 || candidate.ᜆ().Right <= element.ᜆ().Right;
                            if (flag)
                            {
                                bool close = ta.ᜆ(element, candidate) || ta.kzo(element, candidate) < A_3;
                                bool near = ta.ᜅ(element, candidate) || ta.kzp(element, candidate) <= A_2;
                                // Without A_4, the right-edge cutoff is replaced by a rule that
                                // the candidate must not start left of the source.
                                bool aligned = A_4 || candidate.ᜆ().Left >= element.ᜆ().Left;
                                if (close && near && aligned)
                                {
                                    result.ᜄ(new sprូ(i, j, dmp));
                                    if (A_5)
                                    {
                                        return result;
                                    }
                                }
                            }
                        }
                    }
                    flag = flag && j + 1 < dmp.ᜀ(i).Count;
                }
            }
            return result;
        }

        private sprᤏ FindInAdjacentLines(int A_0, int A_1, float A_2, float A_3, bool A_4, bool A_5)
        {
            return FindInAdjacentLines(A_0, A_1, A_2, A_3, A_4, A_5, false);
        }

        /// <summary>
        /// A_4 sets the direction, true for rising line indices. A_5 stops after the first line
        /// that gives matches, and A_6 stops a backward scan at the first unlinked line.
        /// </summary>
        private sprᤏ FindInAdjacentLines(int A_0, int A_1, float A_2, float A_3, bool A_4, bool A_5, bool A_6)
        {
            sprᤏ result = new sprᤏ();
            sprὨ element = ᜀ(A_0).ᜀ(A_1);
            int num = A_0;
            sprᤧ startLine = ᜀ(A_0);
            while (true)
            {
                if (A_4)
                {
                    num++;
                    if (num >= dmx())
                    {
                        break;
                    }
                }
                else
                {
                    num--;
                    if (num < 0)
                    {
                        break;
                    }
                }
                sprᤧ line = ᜀ(num);
                // Lines with no elements or empty bounds are passed over without ending the scan.
                if (line.ᜌ() == 0 || line.ᜆ().IsEmpty)
                {
                    continue;
                }
                // Links are always measured from the source's own line, not from the previous line
                // visited.
                bool linked = ta.kzp(startLine, line) <= A_2 || ta.ᜅ(startLine, line);
                if (!linked)
                {
                    if (A_4 || A_6)
                    {
                        break;
                    }
                    continue;
                }
                // The thresholds are passed swapped because FindNeighbours takes the ta.kzo limit
                // first.
                ArrayList arrayList = FindNeighbours(element, line, A_3, A_2);
                if (arrayList.Count == 0)
                {
                    continue;
                }
                foreach (int num2 in arrayList)
                {
                    result.ᜄ(new sprូ(num, num2, dmp));
                }
                if (A_5)
                {
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the positions within A_1, not elements. The ta.kzp test here is strict (&lt;),
        /// while the line test in FindInAdjacentLines allows equality.
        /// </summary>
        private ArrayList FindNeighbours(sprὨ A_0, sprᤧ A_1, float A_2, float A_3)
        {
            ArrayList arrayList = new ArrayList();
            for (int i = 0; i < A_1.ᜌ(); i++)
            {
                sprὨ element = A_1.ᜀ(i);
                if (element is sprᮐ)
                {
                    continue;
                }
                if (!(ta.kzp(A_0, element) < A_3))
                {
                    continue;
                }
                if (ta.ᜆ(A_0, element) || ta.kzo(A_0, element) < A_2)
                {
                    arrayList.Add(i);
                }
            }
            return arrayList;
        }

        /// <summary>
        /// dmi is cleared first because CalculateDensity reads ᜆ(), which would otherwise call
        /// Recalculate again without end.
        /// </summary>
        private void Recalculate()
        {
            dmi = false;
            if (!ᜟ())
            {
                dmp.ᜊ();
                PropagateToParent();
                CalculateCenter();
                CalculateAverageSize();
                CalculateOrigin();
                CalculateDensity();
                CalculateFontStyle();
                dmp.ᜂ();
            }
            else
            {
                // With no elements the aggregates fall back to defaults, and ᜆ() still returns
                // dmp.ᜌ().
                dmk = default(PointF);
                dml = 0f;
                dmm = default(PointF);
                dmn = 0f;
                dmj = FontStyle.Undefined;
            }
        }

        private void CalculateCenter()
        {
            dmk = ᜁ(this);
        }

        private void CalculateAverageSize()
        {
            dml = ᜀ(this);
        }

        private void CalculateOrigin()
        {
            if (dmp.ᜋ() == 0 || dmp.ᜀ(0).Count == 0)
            {
                throw new InvalidOperationException("");
            }
            dmm = ((sprὨ)dmp.ᜀ(0)[0]).ᜂ();
        }

        private void CalculateDensity()
        {
            dmn = ᜀ(this, ᜆ().Width, ᜆ().Height);
        }

        private void CalculateFontStyle()
        {
            dmj = ᜂ(this);
        }

        internal int dmx()
        {
            return dmp.ᜋ();
        }

        internal sprᤧ ᜀ(int A_0)
        {
            return new sprᤧ(dmp.ᜀ(A_0));
        }

        internal void ᜀ(int A_0, sprᤧ A_1)
        {
            dmp.ᜀ(A_0, A_1.dms());
        }

        internal override RectangleF ᜆ()
        {
            if (dmi)
            {
                Recalculate();
            }
            return dmp.ᜌ();
        }

        internal override string ᜋ()
        {
            StringBuilder stringBuilder = new StringBuilder();
            for (int i = 0; i < dmp.ᜋ(); i++)
            {
                foreach (sprὨ element in dmp.ᜀ(i))
                {
                    stringBuilder.Append(element.ᜋ());
                }
                stringBuilder.Append("");
            }
            return stringBuilder.ToString();
        }

        internal override PointF ᜑ()
        {
            if (dmi)
            {
                Recalculate();
            }
            return dmk;
        }

        internal override float ᜍ()
        {
            if (dmi)
            {
                Recalculate();
            }
            return dml;
        }

        internal override PointF ᜂ()
        {
            if (dmi)
            {
                Recalculate();
            }
            return dmm;
        }

        /// <summary>
        /// Writes the origin without clearing dmi, so a pending recalculation replaces this value
        /// on the next read of ᜂ().
        /// </summary>
        internal override void ᜀ(PointF A_0)
        {
            dmm = A_0;
        }

        internal override float ᜐ()
        {
            if (dmi)
            {
                Recalculate();
            }
            return dmn;
        }

        internal override FontStyle ᜈ()
        {
            if (dmi)
            {
                Recalculate();
            }
            return dmj;
        }

        internal double dmy()
        {
            return dmp.ᜆ();
        }

        sprូ sprᮃ.ᜃ()
        {
            return dmp.ᜇ();
        }

        public override object __n956e6de7a9f35b6174829277()
        {
            return dmp.ᜇ();
        }

        internal int dmz()
        {
            int num = 0;
            for (int i = 0; i < dmp.ᜋ(); i++)
            {
                num += dmp.ᜀ(i).Count;
            }
            return num;
        }

        internal override bool ᜎ()
        {
            return true;
        }

        /// <summary>
        /// With no lines, the NegativeInfinity starting value survives and 0 is returned.
        /// </summary>
        internal override float ᜉ()
        {
            float num = float.NegativeInfinity;
            for (int i = 0; i < dmx(); i++)
            {
                if (num < Math.Abs(this.ᜀ(i).ᜉ()))
                {
                    num = this.ᜀ(i).ᜉ();
                }
            }
            if (num == float.NegativeInfinity)
            {
                return 0f;
            }
            return num;
        }

        internal override string ᜏ()
        {
            string text = "";
            if (ᜟ())
            {
                return text;
            }
            text = this.ᜀ(0).ᜀ(0).ᜏ();
            foreach (sprូ item in this)
            {
                if (text != item.ᜇ().ᜏ())
                {
                    text = "";
                    break;
                }
            }
            return text;
        }

        /// <summary>
        /// The divisor is the total line count, so lines without elements still count; for example,
        /// per-line values 2, 4 and 0 give 2.
        /// </summary>
        internal override float ᜅ()
        {
            float num = 0f;
            if (!ᜟ())
            {
                for (int i = 0; i < dmx(); i++)
                {
                    num += this.ᜀ(i).ᜅ();
                }
                return num / (float)dmx();
            }
            return 0f;
        }

        internal override bool ᜊ()
        {
            return true;
        }

        static sprᬺ()
        {
            dmq = -1;
            dmr = float.PositiveInfinity;
        }
    }
}
