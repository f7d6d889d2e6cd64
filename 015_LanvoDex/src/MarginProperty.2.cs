    /// <summary>
    /// Expands a margin shorthand into four per-side items. ParseItems splits the tokens into side
    /// groups with BoxSideSplitter.uks and maps the number of groups onto top, bottom, left and
    /// right. CreateDefaultItems builds the same four items from each side's default factory.
    /// </summary>
    internal class MarginProperty : CompositeProperty
    {
        internal MarginProperty(CssToken nameToken, System.Collections.Generic.IList<CssToken> valueTokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Margin, nameToken, valueTokens)
        {
        }

        private MarginProperty()
        {
        }

        protected override DeclarationList ParseItems(System.Collections.Generic.IList<CssToken> tokens, DeclarationList items)
        {
            // Empty input is rejected before splitting, and the error names the owner token.
            if (tokens.Count == 0)
            {
                throw new CssUnexpectedTokenException(GetOwner());
            }
            System.Collections.Generic.IList<System.Collections.Generic.IList<CssToken>> sides = BoxSideSplitter.uks(tokens);
            // Groups follow the order top, right, bottom, left. One group fills every side, two
            // give top/bottom then left/right, three give top, left/right, bottom, and four set
            // each side. For example, three groups 1px 2px 3px set top to 1px, left and right to
            // 2px, and bottom to 3px.
            switch (sides.Count)
            {
                case 1:
                    items.Add(new MarginTopItem(GetOwner(), sides[0]));
                    items.Add(new MarginBottomProperty(GetOwner(), sides[0]));
                    items.Add(new MarginLeftProperty(GetOwner(), sides[0]));
                    items.Add(new MarginRightProperty(GetOwner(), sides[0]));
                    break;
                case 2:
                    items.Add(new MarginTopItem(GetOwner(), sides[0]));
                    items.Add(new MarginBottomProperty(GetOwner(), sides[0]));
                    items.Add(new MarginLeftProperty(GetOwner(), sides[1]));
                    items.Add(new MarginRightProperty(GetOwner(), sides[1]));
                    break;
                case 3:
                    items.Add(new MarginTopItem(GetOwner(), sides[0]));
                    items.Add(new MarginBottomProperty(GetOwner(), sides[2]));
                    items.Add(new MarginLeftProperty(GetOwner(), sides[1]));
                    items.Add(new MarginRightProperty(GetOwner(), sides[1]));
                    break;
                case 4:
                    items.Add(new MarginTopItem(GetOwner(), sides[0]));
                    items.Add(new MarginBottomProperty(GetOwner(), sides[2]));
                    items.Add(new MarginLeftProperty(GetOwner(), sides[3]));
                    items.Add(new MarginRightProperty(GetOwner(), sides[1]));
                    break;
                // Any group count outside one to four throws, naming the owner token.
                default:
                    throw new CssUnexpectedTokenException(GetOwner());
            }
            return items;
        }

        /// <summary>
        /// Default items are added in the order top, bottom, left, right, the same order ParseItems
        /// uses.
        /// </summary>
        protected override DeclarationList CreateDefaultItems()
        {
            var items = new DeclarationList();
            items.Add(MarginTopItem.ssj());
            items.Add(MarginBottomProperty.CreateDefault());
            items.Add(MarginLeftProperty.CreateInitial());
            items.Add(MarginRightProperty.Initial());

            return items;
        }

        protected override PropertyBase<PropertyValue> CreateBlank()
        {
            return new MarginProperty();
        }
    }
