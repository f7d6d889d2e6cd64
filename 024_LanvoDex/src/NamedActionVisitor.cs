/// <summary>
/// Reads graphic element descriptions from an XmlStreamReader into GraphicElement or ScaledElement
/// objects. Each Translate method first checks the reader's current local name, stores the reader
/// in the inherited Reader property and fills a new element. ReadCommon sets visibility, lock state
/// and a transform from attributes. A loop over child elements then dispatches on each child's
/// local name to ReadSize or ReadPosition, and for scaled elements also to scale and offset pairs.
/// Unmatched children are passed to DisposeReader.
/// </summary>
internal class NamedActionVisitor : ActionHandlerBase, IAdapter
    {
        public NamedActionVisitor(ActionContext context)
            : base(context)
        {
        }
        public ScaledElement TranslateScaled(XmlStreamReader reader)
        {
            // When the name check fails, null is returned before Reader is assigned, so the
            // handler's state is left as it was.
            if (reader.LocalName() != "")
            {
                return null;
            }
            // Reader must be set before reading, because every helper below reads through it.
            Reader = reader;
            ScaledElement element = new ScaledElement();
            ReadScaledElement(element);
            return element;
        }
        public GraphicElement Translate(XmlStreamReader reader)
        {
            if (reader.LocalName() != "")
            {
                return null;
            }
            Reader = reader;
            GraphicElement element = new GraphicElement();
            ReadElement(element);
            return element;
        }
        private void ReadScaledElement(ScaledElement element)
        {
            ReadCommon(element);
            // Scale and offset values are each read as an X/Y pair from the same child element.
            while (Reader.ReadUntilElement(""))
            {
                string text = Reader.LocalName();
                if (text == "")
                {
                    ReadSize(element);
                }
                else if (text == "")
                {
                    ReadPosition(element);
                }
                else if (text == "")
                {
                    element.ScaleX = Reader.GetAttributeDouble("", 0.0);
                    element.ScaleY = Reader.GetAttributeDouble("", 0.0);
                }
                else if (text == "")
                {
                    element.OffsetX = Reader.GetAttributeDouble("", 0.0);
                    element.OffsetY = Reader.GetAttributeDouble("", 0.0);
                }
                else
                {
                    DisposeReader();
                }
            }
        }
        private void ReadElement(GraphicElement element)
        {
            // The name is captured before ReadCommon so the loop condition is tied to the element
            // the reader started on.
            string name = Reader.LocalName();
            ReadCommon(element);
            while (Reader.ReadUntilElement(name))
            {
                string text = Reader.LocalName();
                if (text == "")
                {
                    ReadSize(element);
                }
                else if (text == "")
                {
                    ReadPosition(element);
                }
                else
                {
                    DisposeReader();
                }
            }
        }
        private void ReadCommon(GraphicElement element)
        {
            element.Visible = Reader.GetAttributeBool("", false);
            element.Locked = Reader.GetAttributeBool("", false);
            // The transform is built by AffineTransform.aovm from a single double attribute.
            element.Transform = AffineTransform.aovm(Reader.GetAttributeDouble("", 0.0));
        }
        private void ReadPosition(GraphicElement element)
        {
            element.X = Reader.GetAttributeDouble("", 0.0);
            element.Y = Reader.GetAttributeDouble("", 0.0);
        }
        private void ReadSize(GraphicElement element)
        {
            element.Width = Reader.GetAttributeDouble("", 0.0);
            element.Height = Reader.GetAttributeDouble("", 0.0);
        }
    }
