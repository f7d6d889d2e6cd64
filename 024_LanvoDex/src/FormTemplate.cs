/*
 * Wraps a PDF stream that describes a drawable template area. It keeps the template's bounds,
 * optional transform matrix, local resources and visibility group in fields, and writes them back
 * into the stream's dictionary on demand. A template is either built fresh from a rectangle, which
 * creates an empty stream and resource set, or read from an existing stream, whose bounds and
 * matrix are parsed during construction. Both constructors subscribe to the stream's BeginSave
 * event, and reading Element through IPdfWrapper also runs WriteEntries, so the dictionary is
 * refreshed from the fields before the stream is used. Drawing goes through a lazily created
 * canvas that shares the same stream and gets resources through GetResources.
 */
using System.Drawing;
using LanvoDex.Graphics;
using LanvoDex.Graphics.Layer;

internal class FormTemplate : IPdfWrapper
    {
        #region Fields

        /// <summary>
        /// Resolves indirect references when entries are read back from an existing stream.
        /// </summary>
        private ObjectResolver2 _crossReference;
        private PdfStream _resource;
        private RectangleF _bounds;
        /// <summary>
        /// Holds the matrix after loadMatrix's y-axis flip, and saveMaxtrix flips it again on
        /// output. It is null when no matrix was read, and then no matrix entry is written.
        /// </summary>
        private PdfMatrix _matrix;
        /// <summary>
        /// Set only by the rectangle constructor. When the template is loaded from a stream it
        /// stays null, and saveResources then writes nothing.
        /// </summary>
        private PdfResources _localResources;
        private PdfCanvas _canvas;
        private IPdfVisibilityGroup layer;

        #endregion

        #region Properties

        // 摘要:
        // 获取该模板的大小。
        public RectangleF Bounds
        {
            get
            {
                
                return _bounds;
            }
        }
        //
        // 摘要:
        // 获取模板的图形对象。
        public PdfCanvas Canvas
        {
            get
            {
              
                    // Created on first access, so a template that is never drawn on gets no
                    // canvas; later calls return the same instance.
                    if (_canvas == null)
                    {
                        _canvas = new PdfCanvas(_bounds.Size, GetResources, _resource);
                    }
                    return _canvas;
               
            }
        }

        public IPdfVisibilityGroup VisibilityGroup
        {
            get
            {
               
                return layer;
            }
            set
            {
               
                layer = value;
            }
        }

        #endregion

       

        #region Constructors
        internal FormTemplate(RectangleF bounds, ObjectResolver2 crossReferenceTable)
        {
            _crossReference = crossReferenceTable;
            _resource = new PdfStream();
            _bounds = bounds;
            _localResources = new PdfResources();
            // Subscribing here means every save of the stream first copies the current field
            // values into its dictionary through WriteEntries.
            _resource.BeginSave += new ChangeHandler(this.OnBeginSave);
        }

        internal FormTemplate(PdfStream dictionary, ObjectResolver2 crossReferenceTable)
        {
            _crossReference = crossReferenceTable;
            _resource = dictionary;
            // Only bounds and matrix are read back from the stream; resources and the visibility
            // group are not.
            LoadEntries();
            _resource.BeginSave += new ChangeHandler(this.OnBeginSave);
        }
        #endregion

        #region EventHandlers
        private void OnBeginSave(object o, ChangeArgs2 args)
        {
           
                WriteEntries();
           
        }
        #endregion
        PdfObject2 IPdfWrapper.Element
        {
            get
            {
                // Writing on each access keeps the returned stream in step with fields changed
                // after construction, such as VisibilityGroup.
                WriteEntries();
                return _resource;
            }
        }
        /// <summary>
        /// 写入模板字典的各个条目。
        /// </summary>
        protected virtual void WriteEntries()
        {
            int key = 10;

            // Each guarded assignment adds its name entry only when the key is absent, so a value
            // already in the stream is left as it is.
            if (!_resource.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecodeString("", key)))
            {
                _resource[LanvoDex.Actions.PdfNamedAction.DecodeString("", key)] = new PdfName(LanvoDex.Actions.PdfNamedAction.DecodeString("", key));
            }
            if (!_resource.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecodeString("", key)))
            {
                _resource[LanvoDex.Actions.PdfNamedAction.DecodeString("", key)] = new PdfName(LanvoDex.Actions.PdfNamedAction.DecodeString("", key));
            }

            // The later steps overwrite whatever the stream held under their keys, except that
            // matrix and layer are skipped while their fields are null.
            this.saveResources(_resource);
            this.saveBounds(_resource);
            this.saveMaxtrix(_resource);
            this.saveLayer(_resource);
        }
        /// <summary>
        /// 保存Bounds
        /// </summary>
        /// <param name="dict"></param>
        private void saveBounds(PdfDictionary dict)
        {
            // Worked example: bounds at X 10, Y 20, width 100, height 50 give x1 10, y2 70, x2 110
            // and y1 20. After negation the array written is [10, -70, 110, -20], so the lower y
            // value comes from the rectangle's Y plus Height.
            float x1 = _bounds.X;
            float y2 = _bounds.Y + _bounds.Height;
            float x2 = _bounds.X + _bounds.Width;
            float y1 = _bounds.Y;
            //Swap y-values to convert to the coordinate system of the form
            y2 = -y2;
            y1 = -y1;
            PdfArray arr = new PdfArray();

            arr.Add(new PdfNumber(x1));
            arr.Add(new PdfNumber(y2));
            arr.Add(new PdfNumber(x2));
            arr.Add(new PdfNumber(y1));
            _resource[LanvoDex.Actions.PdfNamedAction.DecodeString("immx", 17)] = arr;
        }
        /// <summary>
        /// 保存Matrix
        /// </summary>
        /// <param name="dict"></param>
        private void saveMaxtrix(PdfDictionary dict)
        {
            if (_matrix != null)
            {
                // Multiplying by the flip (1,0,0,-1,0,0) on both sides converts the matrix between
                // the form's coordinate system and the stored one. The flip is its own inverse, so
                // a matrix read by loadMatrix and saved unchanged produces the same six numbers.
                PdfMatrix mtr = new PdfMatrix();
                mtr.Multiply(new PdfMatrix(1, 0, 0, -1, 0, 0));
                mtr.Multiply(_matrix);
                mtr.Multiply(new PdfMatrix(1, 0, 0, -1, 0, 0));
                PdfArray arr = new PdfArray();
                arr.Add(new PdfNumber(mtr.Elements[0]));
                arr.Add(new PdfNumber(mtr.Elements[1]));
                arr.Add(new PdfNumber(mtr.Elements[2]));
                arr.Add(new PdfNumber(mtr.Elements[3]));
                arr.Add(new PdfNumber(mtr.Elements[4]));
                arr.Add(new PdfNumber(mtr.Elements[5]));
                _resource[LanvoDex.Actions.PdfNamedAction.DecodeString("immz", 15)] = arr;
            }
        }

        /// <summary>
        /// 保存可见性组
        /// </summary>
        /// <param name="dict"></param>
        private void saveLayer(PdfDictionary dict)
        {
            if (layer != null)
            {
                // Only PdfLayer and OptionalContentGroup instances produce an entry, stored as an
                // indirect reference to their element. Any other IPdfVisibilityGroup adds nothing.
                if (layer is LanvoDex.Graphics.Layer.PdfLayer)
                {
                    dict[LanvoDex.Actions.PdfNamedAction.DecodeString("immC", 6)] = new PdfReference(((IPdfWrapper)(layer as LanvoDex.Graphics.Layer.PdfLayer)).Element);
                }
            }
            if (layer != null)
            {
                if (layer is OptionalContentGroup)
                {
                    dict[LanvoDex.Actions.PdfNamedAction.DecodeString("immC", 6)] = new PdfReference(((IPdfWrapper)(layer as OptionalContentGroup)).Element);
                }
            }
        }

        /// <summary>
        /// 保存Resources
        /// </summary>
        /// <param name="dict"></param>
        private void saveResources(PdfDictionary dict)
        {
            if (_localResources != null)
            {
                dict[LanvoDex.Actions.PdfNamedAction.DecodeString("immO", 2)] = _localResources;
            }
        }

        /// <summary>
        /// 读取模板字典的各个条目。
        /// </summary>
        protected virtual void LoadEntries()
        {
            loadBounds(_resource);
            loadMatrix(_resource);
        }

        private void loadBounds(PdfDictionary dict)
        {
            // The entry may be an indirect reference, so it is resolved through the
            // cross-reference table before being converted to a rectangle.
            PdfArray arr = _crossReference.Resolve(dict[LanvoDex.Actions.PdfNamedAction.DecodeString("immb", 2)]) as PdfArray;
            _bounds = arr.ToRectangleF();

        }

        private void loadMatrix(PdfDictionary dict)
        {
            // The matrix entry is optional; without it _matrix stays null. The six array members
            // are read in order as the matrix elements, and each must be a PdfNumber.
            if (dict.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecodeString("immz", 3)))
            {
                PdfArray mtr = ObjectResolver2.Dereference(dict[LanvoDex.Actions.PdfNamedAction.DecodeString("immz", 3)]) as PdfArray;
                _matrix = new PdfMatrix((mtr.GetAt(0) as PdfNumber).ToFloat(), (mtr.GetAt(1) as PdfNumber).ToFloat(), (mtr.GetAt(2) as PdfNumber).ToFloat(), (mtr.GetAt(3) as PdfNumber).ToFloat(), (mtr.GetAt(4) as PdfNumber).ToFloat(), (mtr.GetAt(5) as PdfNumber).ToFloat());
                PdfMatrix m = new PdfMatrix();
                m.Multiply(new PdfMatrix(1, 0, 0, -1, 0, 0));
                m.Multiply(_matrix);
                m.Multiply(new PdfMatrix(1, 0, 0, -1, 0, 0));
                _matrix = m;
            }
        }

        /// <summary>
        /// Handed to the canvas as a delegate that returns the template's own resource dictionary,
        /// which is the same object saveResources writes into the stream.
        /// </summary>
        private PdfResources GetResources()
        {
            return _localResources;
        }
    }
