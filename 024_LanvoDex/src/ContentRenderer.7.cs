internal partial class ContentRenderer
        : System.IDisposable, IDrawingOptions
    {
        // Methods
        private void TraverseNodeWithFlag(PdfDictionary widget, System.Drawing.RectangleF bounds, string mode, bool drawDirectly)
        {
            // Only a widget whose looked-up entry is an indirect reference goes on; a direct
            // object or a missing entry ends the call without drawing anything.
            if (!(widget.jqk(LanvoDex.Actions.PdfNamedAction.b("", 8)) is PdfReference))
            {
                return;
            }

            // The reference is resolved, and the result must be a dictionary; it is the node that
            // the two drawing paths below work on.
            PdfDictionary fieldNode = (widget.jqk(LanvoDex.Actions.PdfNamedAction.b("", 8)) as PdfReference).algz() as PdfDictionary;
            if (fieldNode == null)
            {
                return;
            }

            // Records whether either path drew from the resolved node; if one did, the widget's
            // own fallback drawing further down is skipped.
            bool flag = false;
            if (fieldNode.jqv(LanvoDex.Actions.PdfNamedAction.b("", 8)))
            {
                // The bounds are passed by value, so any shift that TraverseNode makes to them
                // does not reach the text-field path below.
                TraverseNode(fieldNode, bounds, mode);
                flag = true;
            }

            // This path needs both entries on the resolved node and needs xbr() to return false.
            // It can run after TraverseNode has already drawn.
            if (fieldNode.jqv(LanvoDex.Actions.PdfNamedAction.b("", 8)) && fieldNode.jqv(LanvoDex.Actions.PdfNamedAction.b("", 8)) && !xbr())
            {
                PdfObject node3 = null;
                // While DrawTextField runs, the widget's value temporarily replaces the node's own
                // entry. The node's earlier value is kept so it can be put back afterwards.
                if (widget.jqv(LanvoDex.Actions.PdfNamedAction.b("", 8)))
                {
                    node3 = fieldNode.jqk(LanvoDex.Actions.PdfNamedAction.b("", 8));
                    fieldNode.jqj(LanvoDex.Actions.PdfNamedAction.b("", 8), widget.jqk(LanvoDex.Actions.PdfNamedAction.b("", 8)));
                }

                DrawTextField(fieldNode, bounds);
                // The old value is written back only when the node had one before.
                if (node3 != null)
                {
                    fieldNode.jqj(LanvoDex.Actions.PdfNamedAction.b("", 8), node3);
                }
                flag = true;
            }

            if (flag)
            {
                return;
            }

            // With drawDirectly set and both entries present on the widget, the widget is drawn as
            // a text field. None of the remaining checks run.
            if (widget.jqv(LanvoDex.Actions.PdfNamedAction.b("", 8)) && widget.jqv(LanvoDex.Actions.PdfNamedAction.b("", 8)) && drawDirectly)
            {
                DrawTextField(widget, bounds);
                return;
            }

            // Continues only when the widget has the first entry and does not have the second.
            if (!widget.jqv(LanvoDex.Actions.PdfNamedAction.b("", 8)) || widget.jqv(LanvoDex.Actions.PdfNamedAction.b("", 8)))
            {
                return;
            }

            PdfNumber node = widget.jqk(LanvoDex.Actions.PdfNamedAction.b("", 8)) as PdfNumber;
            // Draws only when that entry is a number equal to 4. A missing entry, a non-number or
            // any other value draws nothing.
            if (node != null && node.adkv() == 4)
            {
                DrawTextField(widget, bounds);
            }
        }


        [System.Runtime.CompilerServices.SpecialName]
        private bool HasOpenAction()
        {
            // Any missing link in the page, document and catalog chain gives false rather than an
            // exception.
            if (this.page == null || this.page.Page() == null || this.page.Page().Document == null || this.page.Page().Document.Catalog == null)
            {
                return false;
            }

            PdfDictionary fieldNode = null;
            // The catalog entry may be a direct dictionary or a reference to one; both forms are
            // accepted.
            if (this.page.Page().Document.Catalog.jqk(LanvoDex.Actions.PdfNamedAction.b("", 10)) is PdfDictionary)
            {
                fieldNode = this.page.Page().Document.Catalog.jqk(LanvoDex.Actions.PdfNamedAction.b("", 10)) as PdfDictionary;
            }
            else if (this.page.Page().Document.Catalog.jqk(LanvoDex.Actions.PdfNamedAction.b("", 10)) is PdfReference)
            {
                fieldNode = (this.page.Page().Document.Catalog.jqk(LanvoDex.Actions.PdfNamedAction.b("", 10)) as PdfReference).algz() as PdfDictionary;
            }

            if (fieldNode == null)
            {
                return false;
            }

            bool flag = false;
            // Gives false unless the entry is present and is a boolean; then its value is
            // returned.
            if (fieldNode.jqk(LanvoDex.Actions.PdfNamedAction.b("", 10)) is PdfBoolean)
            {
                flag = (fieldNode.jqk(LanvoDex.Actions.PdfNamedAction.b("", 10)) as PdfBoolean).abdt();
            }
            return flag;
        }

        private void TraverseNode(PdfDictionary widget, System.Drawing.RectangleF bounds, string mode)
        {
            // The entry may hold a dictionary or a reference to one. If it holds neither, node2
            // stays null and the method returns.
            PdfDictionary node2 = widget.jqk(LanvoDex.Actions.PdfNamedAction.b("", 2)) as PdfDictionary;
            if (node2 == null)
            {
                PdfReference reference = widget.jqk(LanvoDex.Actions.PdfNamedAction.b("", 2)) as PdfReference;
                if (PdfReference.__n5feceb66ffc86f38d952786c(reference, (PdfReference)null))
                {
                    node2 = reference.algz() as PdfDictionary;
                }
            }

            // Both early returns happen before SaveGraphicsState, so the saves and restores stay
            // balanced.
            if (node2 == null || !node2.jqv(LanvoDex.Actions.PdfNamedAction.b("", 2)))
            {
                return;
            }

            PdfDictionary node3 = null;
            if (node2.jqv(LanvoDex.Actions.PdfNamedAction.b("", 2)))
            {
                if (node2.jqk(LanvoDex.Actions.PdfNamedAction.b("", 2)) is PdfReference)
                {
                    node3 = (node2.jqk(LanvoDex.Actions.PdfNamedAction.b("", 2)) as PdfReference).algz() as PdfDictionary;
                }
                else
                {
                    node3 = node2.jqk(LanvoDex.Actions.PdfNamedAction.b("", 2)) as PdfDictionary;
                }
            }

            PdfName node = widget.jqk(LanvoDex.Actions.PdfNamedAction.b("", 2)) as PdfName;
            // Only when the widget's name entry matches is node3 narrowed to a sub-dictionary,
            // first by a string key and then by a name key. Each key is used only if node3
            // contains it.
            if (PdfName.AreNotEqual(node, (PdfName)null) && node.EncodedName() == LanvoDex.Actions.PdfNamedAction.b("", 2))
            {
                PdfString state = widget.jqk(LanvoDex.Actions.PdfNamedAction.b("", 2)) as PdfString;
                if (state != null && node3.jqv(state.lyc()))
                {
                    if (node3.jqk(state.lyc()) is PdfReference)
                    {
                        node3 = (node3.jqk(state.lyc()) as PdfReference).algz() as PdfDictionary;
                    }
                }

                PdfName stateName = widget.jqk(LanvoDex.Actions.PdfNamedAction.b("", 2)) as PdfName;
                if (PdfName.AreNotEqual(stateName, (PdfName)null) && node3.jqv(stateName.EncodedName()))
                {
                    node3 = (node3.jqk(stateName.EncodedName()) as PdfReference).algz() as PdfDictionary;
                }
            }

            // Copies an entry from the widget onto node3. This changes the shared dictionary for
            // the rest of this call and for later readers.
            if (node3 != null && widget.jqv(LanvoDex.Actions.PdfNamedAction.b("", 2)))
            {
                node3.jqj(LanvoDex.Actions.PdfNamedAction.b("", 2), widget.jqk(LanvoDex.Actions.PdfNamedAction.b("", 2)));
            }

            // Nudges the horizontal position by a number on the widget, treated as 0 when absent.
            // A value of 0 moves X from 100 to 101, 2 moves it to 98.5, and 1 or any other value
            // leaves it as it is.
            if (widget.jqv(LanvoDex.Actions.PdfNamedAction.b("", 2)) && widget.jqk(LanvoDex.Actions.PdfNamedAction.b("", 2)) is PdfName && (widget.jqk(LanvoDex.Actions.PdfNamedAction.b("", 2)) as PdfName).EncodedName() == LanvoDex.Actions.PdfNamedAction.b("", 2))
            {
                int num3 = 0;
                if (widget.jqv(LanvoDex.Actions.PdfNamedAction.b("", 2)) && widget.jqk(LanvoDex.Actions.PdfNamedAction.b("", 2)) is PdfNumber)
                {
                    num3 = (widget.jqk(LanvoDex.Actions.PdfNamedAction.b("", 2)) as PdfNumber).adkv();
                }

                switch (num3)
                {
                    case 0:
                        bounds.X += 1f;
                        break;
                    case 1:
                        break;
                    case 2:
                        bounds.X -= 1.5f;
                        break;
                }
            }

            // node4 comes from node2 the same way as node3, either directly or through a
            // reference, and is handed to DrawPageElement together with node3.
            PdfDictionary node4 = null;
            if (node2.jqv(LanvoDex.Actions.PdfNamedAction.b("", 2)))
            {
                if (node2.jqk(LanvoDex.Actions.PdfNamedAction.b("", 2)) is PdfReference)
                {
                    node4 = (node2.jqk(LanvoDex.Actions.PdfNamedAction.b("", 2)) as PdfReference).algz() as PdfDictionary;
                }
                else
                {
                    node4 = node2.jqk(LanvoDex.Actions.PdfNamedAction.b("", 2)) as PdfDictionary;
                }
            }

            SaveGraphicsState();
            // The three checks below run in order. A later match overwrites the angle that an
            // earlier one set, and the angle stays 0 when none of them match.
            int angle = 0;
            if (mode == LanvoDex.Actions.PdfNamedAction.b("", 2) && widget.jqv(LanvoDex.Actions.PdfNamedAction.b("", 2)))
            {
                PdfDictionary node6;
                if (widget.jqk(LanvoDex.Actions.PdfNamedAction.b("", 2)) is PdfReference)
                {
                    node6 = (widget.jqk(LanvoDex.Actions.PdfNamedAction.b("", 2)) as PdfReference).algz() as PdfDictionary;
                }
                else
                {
                    node6 = widget.jqk(LanvoDex.Actions.PdfNamedAction.b("", 2)) as PdfDictionary;
                }

                if (node6.jqv(LanvoDex.Actions.PdfNamedAction.b("", 2)))
                {
                    PdfNumber node7 = node6.jqk(LanvoDex.Actions.PdfNamedAction.b("", 2)) as PdfNumber;
                    if (node7 != null)
                    {
                        angle = node7.adkv();
                    }
                }
            }

            if (mode == LanvoDex.Actions.PdfNamedAction.b("", 2) && widget.jqv(LanvoDex.Actions.PdfNamedAction.b("", 2)))
            {
                PdfNumber node5 = widget.jqk(LanvoDex.Actions.PdfNamedAction.b("", 2)) as PdfNumber;
                if (node5 != null)
                {
                    // Adds the page rotation and wraps the result. A page rotation of 270 plus 180
                    // gives 450, which wraps to 90.
                    angle = ((GetPageRotation() + node5.adkv()) % 360);
                }
            }

            if ((mode == LanvoDex.Actions.PdfNamedAction.b("", 2) || mode == LanvoDex.Actions.PdfNamedAction.b("", 2)) && widget.jqv(LanvoDex.Actions.PdfNamedAction.b("", 2)))
            {
                PdfNumber node8 = widget.jqk(LanvoDex.Actions.PdfNamedAction.b("", 2)) as PdfNumber;
                if (node8 != null)
                {
                    angle = node8.adkv();
                }
            }

            // Sets a name entry on node3 to the current mode, but only when node3 lacks that
            // entry, so DrawPageElement can read the mode there.
            if (node3 != null && !node3.jqv(LanvoDex.Actions.PdfNamedAction.b("", 2)))
            {
                node3.jqj(new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 2)), new PdfName(mode));
            }

            // An empty rectangle skips drawing, but the entry cleanup and the state restore below
            // still run.
            if (bounds != System.Drawing.Rectangle.Empty)
            {
                DrawPageElement(node3, node4, bounds, angle, mode);
            }

            // Removes that entry after DrawPageElement has run, whenever it is present, so the
            // mode name does not stay on the dictionary.
            if (node3 != null && node3.jqv(LanvoDex.Actions.PdfNamedAction.b("", 2)))
            {
                node3.jqw(LanvoDex.Actions.PdfNamedAction.b("", 2));
            }

            // Pairs with the SaveGraphicsState call above, so angle and drawing state set during
            // this call do not leak into the next element.
            RestoreGraphicsState();
        }
    }
