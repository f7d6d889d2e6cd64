/*
 * Holds a shape's transform state (zoom factors, flip signs, a rotation, a target element, a
 * source element and two matrices) and derives a child's state from a parent's. CloneFor builds
 * the child: the private constructor makes the given element the target and its clone the source,
 * then ApplyOffset, ApplyZoom, AdjustToGroup and InheritFrom run in that order. The order matters:
 * ApplyOffset scales the source using the parent's zooms, AdjustToGroup reads the child zooms
 * ApplyZoom just set, and InheritFrom reads the source after ApplyOffset moved it. BuildTransform
 * and ComputeOffset turn the stored state into matrices.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ShapeTransform
    {
        #region "PrivateVariables"

        /// <summary>
        /// Flip signs: InheritFrom multiplies the parent's value by -1 or 1, so 1 means no flip and
        /// each negation down the chain toggles it.
        /// </summary>
        double _ScaleX = 1;
        double _ScaleY = 1;
        TransformMatrix2 _ShearingMatrix = new TransformMatrix2();
        TransformMatrix2 _ScalingMatrix = new TransformMatrix2();
        GraphicElement _TransformationOrigin;
        GraphicElement _ParentSpace;
        /// <summary>
        /// Zoom factors, multiplied down the parent chain by ApplyZoom; read as ZoomX/ZoomY.
        /// </summary>
        double _NeedScaleX = 1;
        double _NeedScaleY = 1;
        double _Rotation;
        #endregion

        #region "Constructors"

        public ShapeTransform() : this(new GraphicElement())
        {
        }

        /// <summary>
        /// Target is the element itself and source is its Clone(); CloneFor then mutates the source
        /// through Source().
        /// </summary>
        private ShapeTransform(GraphicElement Parent) {
            SetTarget(Parent);
            SetSource(Parent.Clone());
        }

        #endregion

        #region "Public Methods"

        public double ZoomX() {
            return _NeedScaleX;
        }

        public void SetZoomX(double value) {
            _NeedScaleX = value;
        }

        public double ZoomY() {
            return _NeedScaleY;
        }

        public void SetZoomY(double value) {
            _NeedScaleY = value;
        }

        public double Rotation() {
            return _Rotation;
        }

        public void SetRotation(double value) {
            _Rotation = value;
        }


        public double ScaleX() {
            return _ScaleX;
        }

        public void SetScaleX(double value) {
            _ScaleX = value;
        }

        public double ScaleY() {
            return _ScaleY;
        }

        public void SetScaleY(double value) {
            _ScaleY = value;
        }


        /// <summary>
        /// Lazily creates an empty element when none is set, so callers never receive null;
        /// Target() does the same.
        /// </summary>
        public GraphicElement Source() {
            if (_ParentSpace == null)
                _ParentSpace = new GraphicElement();
            return _ParentSpace;
        }

        public void SetSource(GraphicElement value) {
            _ParentSpace = value;
        }

        public GraphicElement Target(){
            if (_TransformationOrigin == null)
                _TransformationOrigin = new GraphicElement();
            return _TransformationOrigin;
        }


        public void SetTarget(GraphicElement value){
            _TransformationOrigin = value;
        }


        public TransformMatrix2 PivotMatrix(){
            return _ScalingMatrix;
        }

        public void SetPivotMatrix(TransformMatrix2 value){
            _ScalingMatrix = value;
        }


        public TransformMatrix2 LocalMatrix(){
            return _ShearingMatrix;
        }


        public void SetLocalMatrix(TransformMatrix2 value){
            _ShearingMatrix = value;
        }

        #endregion


        #region "Including transformation of parent"

        /// <summary>
        /// Passes the source center through LocalMatrix, then calls alhe twice: once with that
        /// point minus the target center, then with the target center minus its half size, e.g.
        /// center (50,40) and half size (10,5) give (40,35).
        /// </summary>
        public TransformMatrix2 ComputeOffset() {
            PointF p1 = Target().GetCenter();
            PointF p2 = Source().GetCenter();
            p2 = _ShearingMatrix.alhe(p2);

            TransformMatrix2 sum = new TransformMatrix2();
            sum.alhe(p2.X - p1.X, p2.Y - p1.Y);
            float dX, dY;
            PointF location = Target().GetHalfSize();
            dX = location.X;
            dY = Target().GetHalfSize().Y;
            sum.alhe(p1.X - dX, p1.Y - dY);
            return sum;
        }

        /// <summary>
        /// The requested scale multiplies the stored zoom, and every step is appended so it applies
        /// after the previous one.
        /// </summary>
        public TransformMatrix2 BuildTransform(float scaleWidth, float scaleHeight) {
            TransformMatrix2 result = new TransformMatrix2();
            float dX, dY;
            double actualScaleX, actualScaleY;
            PointF m = Target().GetHalfSize();
            dX = m.X;
            dY = Target().GetHalfSize().Y;
            // translate the center of this shape to the origin
            result.alhe(-dX, -dY,
                                          MatrixOrder.Append);
            // apply scaling  
            actualScaleX = ZoomX() * scaleWidth;
            // The closing shift is dX*(1+actualScaleX-ZoomX): with dX 10, ZoomX 2 and scaleWidth
            // 1.5, actualScaleX is 3 and the shift is 20; with scaleWidth 1 it is exactly dX,
            // undoing the first shift.
            actualScaleY = ZoomY() * scaleHeight;

            result.alhg((float)actualScaleX, (float)actualScaleY,
                                                MatrixOrder.Append);
            // apply this shape's flipping
            result.alhg((float)ScaleX(), (float)ScaleY(),
                         MatrixOrder.Append);
            //rotate
            result.alhe((float)MathUtil2.ajqx(Rotation()),
                         MatrixOrder.Append);
            // translate back
            result.alhe(dX * (float)(1 + actualScaleX - ZoomX()),
                                                 dY * (float)(1 + actualScaleY - ZoomY()),
                                                 MatrixOrder.Append);
             return result;
        }

        public ShapeTransform CloneFor(GraphicElement P) {
            ShapeTransform child = new ShapeTransform(P);

            // Each step reads the parent and writes this child; see the order notes at the top.
            child.ApplyOffset(this);
            child.ApplyZoom(this);
            child.AdjustToGroup();
            child.InheritFrom(this);
            return child;
        }

        /// <summary>
        /// A sideways target swaps the parent's axes, e.g. parent zoom (2,3) with target scale
        /// (1,1) gives child zoom (3,2).
        /// </summary>
        private void ApplyZoom(ShapeTransform parent) {
            if (IsRotatedSideways(Target().get_Transform())) {
                SetZoomX(parent.ZoomY() * Target().GetScaleX());
                SetZoomY(parent.ZoomX() * Target().GetScaleY());
            }
            else {
                SetZoomX(parent.ZoomX() * Target().GetScaleX());
                SetZoomY(parent.ZoomY() * Target().GetScaleY());
            }
        }

        /// <summary>
        /// Moves the source center to where the parent's pivot matrix maps it, then scales the
        /// source by the parent's zooms, swapped for sideways targets as in ApplyZoom.
        /// </summary>
        private void ApplyOffset(ShapeTransform parent) {
            PointF myLocation = Source().GetCenter();
            PointF newLocation = parent.PivotMatrix().alhe(myLocation);
            Source().Translate(newLocation.X - myLocation.X,
                        newLocation.Y - myLocation.Y);
            if (IsRotatedSideways(Target().get_Transform()))
                Source().Scale(parent.ZoomY(), parent.ZoomX());
            else
                Source().Scale(parent.ZoomX(), parent.ZoomY());
        }

        /// <summary>
        /// The value is tested without wrapping: 90 or 270 return true, 0 or 180 return false, and
        /// -90 falls in neither band.
        /// </summary>
        public bool IsRotatedSideways(AffineTransform transform) {
            double rotation = transform.aovl();
            if (rotation >= 45 && rotation < 135)
                return true;
            if (rotation >= 225 && rotation < 315)
                return true;
            return false;
        }

        /// <summary>
        /// LocalMatrix becomes the alho result of the parent's, with the source matrix prepended.
        /// Rotation adds the target's aovk value, and each flip sign is negated when the target is
        /// visible or locked respectively.
        /// </summary>
        private void InheritFrom(ShapeTransform parent) {
            // set parent space
            TransformMatrix2 sourceMatrix = Source().__n31489056e0916d59fe3add79();
            SetLocalMatrix(parent.LocalMatrix().alho());
            LocalMatrix().alhe(sourceMatrix, MatrixOrder.Prepend);

            // set rotation
            SetRotation(parent.Rotation() + Target().get_Transform().aovk());

            // set flipping
            SetScaleX(parent.ScaleX() * (Target().get_Visible() ? -1 : 1));
            SetScaleY(parent.ScaleY() * (Target().get_Locked() ? -1 : 1));
        }

        /// <summary>
        /// Returns early unless the source is a ScaledElement, and the cast of Target() throws
        /// InvalidCastException if the target is not one. The pivot is built from this child's
        /// zooms, which ApplyZoom has already set.
        /// </summary>
        private void AdjustToGroup() {
            GraphicElement myParent = Source();
            if (!(myParent is ScaledElement)) return;
            ScaledElement parent = (ScaledElement)myParent;
            ScaledElement child = (ScaledElement)Target();
            float xDif, yDif;
            xDif = (parent.GetOffsetCenter().X - child.GetOffsetCenter().X);
            yDif = (parent.GetOffsetCenter().Y - child.GetOffsetCenter().Y);

            // reset child space
            SetPivotMatrix(parent.CreateScaleMatrix(ZoomX(), ZoomY()));
            PivotMatrix().alhe(xDif, yDif, MatrixOrder.Prepend);
            parent.SyncFromBase();
        }

        #endregion
    }
