using System.Drawing;

using System;


internal class TransformMatrix {
    /** No transformation is applied. */
    private const int TypeIdentity = 0;

    /** This operation indicates a translate transformation */
    private const int TypeTranslate = 1;

    /** This operation indicates a scale transformation */
    private const int TypeScale = 2;

    /** This operation indicates a shear transformation */
    private const int TypeShear = 4;

    /** The bottom row holds perspective terms */
    private const int TypePerspective = 8;

    /** The homogeneous coordinate (3,3) is not 1 */
    private const int TypeHomogeneous = 16;

    //row 1
    /** holds value placed in position (0,0) */
    private float m00;

    /** holds value placed in position (0,1) */
    private float m01;

    /** holds value placed in position (0,2) */
    private float m02;

    /** holds value placed in position (0,3) */
    private float m03;

    //row 2
    /** holds value placed in position (1,0) */
    private float m10;

    /** holds value placed in position (1,1) */
    private float m11;

    /** holds value placed in position (1,2) */
    private float m12;

    /** holds value placed in position (1,3) */
    private float m13;

    //row 3
    /** holds value placed in position (2,0) */
    private float m20;

    /** holds value placed in position (2,1) */
    private float m21;

    /** holds value placed in position (2,2) */
    private float m22;

    /** holds value placed in position (2,3) */
    private float m23;

    //row 4
    /** holds value placed in position (3,0) */
    private float m30;

    /** holds value placed in position (3,1) */
    private float m31;

    /** holds value placed in position (3,2) */
    private float m32;

    /** holds value placed in position (3,3) */
    private float m33;

    /** This int indicates the transformations that are held by the matrix. The int also indicates the
     * optimizations that can be done with the current conditions.
     */
    private int type;

    /**
     * Creates the identity matrix.
     */
    public TransformMatrix() {
        m00 = m11 = m22 = m33 = 1f;
    }

    public TransformMatrix(float m00, float m10, float m20, float m30, float m01, float m11,
        float m21, float m31, float m02, float m12, float m22, float m32,
        float m03, float m13, float m23, float m33) {
        this.m00 = m00;
        this.m10 = m10;
        this.m20 = m20;
        this.m30 = m30;
        this.m01 = m01;
        this.m11 = m11;
        this.m21 = m21;
        this.m31 = m31;
        this.m02 = m02;
        this.m12 = m12;
        this.m22 = m22;
        this.m32 = m32;
        this.m03 = m03;
        this.m13 = m13;
        this.m23 = m23;
        this.m33 = m33;
        UpdateType();
    }

    /**
     * Creates a new Matrix from the vector offset by the point, scaled by the reciprocal of the vector's z.
     * @param j the vector
     * @param k the point to offset by
     * @return the new Matrix created
     */
    public static TransformMatrix CreateScaledTranslation(Vector3 j, PointF k) {
        float xtoSet = k.X + j.ᜁ();
        float ytoSet = k.Y + j.ᜀ();
        float wtoSet = 1 / j.ᜃ();
        TransformMatrix retThis = new TransformMatrix(1.0f, 0.0f, 0.0f, 0.0f, 0.0f, 1.0f, 0.0f,
            0.0f, xtoSet * wtoSet, ytoSet * wtoSet, 0.0f, wtoSet,
            0.0f, 0.0f, 0.0f, 1.0f);
        return retThis;
    }

    /**
     * Creates a Matrix for the purpose of rotation.
     * @param theta the angle.
     * @return the new Matrix created.
     */
    public static TransformMatrix CreateRotation(float theta) {
        float n = (float) (Math.PI - MathUtil.ᜅ(theta));
        float cosTheta = (float) Math.Cos(n) / 2f;
        float sinTheta = (float) Math.Sin(n) / 2f;

        TransformMatrix retMat = new TransformMatrix(1.0f, 0.0f, 0.0f, 0.0f, 0.0f, 1.0f, 0.0f, 0.0f, cosTheta, sinTheta, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 1.0f);
        return retMat;
    }

    /**
     * Translates the current Matrix by args x,y,z passed.
     *
     * @param x Position to translate x by.
     * @param y Position to translate y by.
     * @param z Position to translate z by.
     */
    public void Translate(float x, float y, float z) {
        if ((type & TypeTranslate) == TypeTranslate) {
            m03 += x;
            m13 += y;
            m23 += z;
        } else {
            m03 = x;
            m13 = y;
            m23 = z;

            type |= TypeTranslate;
        }
    }

    /**
     * Rotates the Matrix about the y axis and then about the x axis. A zero angle is skipped.
     * @param x angle about the x axis.
     * @param y angle about the y axis.
     */
    public void ApplyRotation(float x, float y) {
        if (y != 0)
            this.RotateY(y);
        if (x != 0)
            this.RotateX(x);
    }

    /**
     * Rotates the Matrix by theta amount about the x axis.
     * Updates the Matrix type when complete.
     * @param theta The angle to rotate.
     */
    private void RotateX(float theta) {
        double u = MathUtil.ᜅ(theta);
        double vsin = Math.Sin(u);
        double vcos = Math.Cos(u);

        if (vcos != 1.0f) {
            float temp;

            temp = m10;
            float preTempM11 = m20;
            m10 = (float) (vcos * temp - vsin * preTempM11);
            m20 = (float) (vsin * temp + vcos * preTempM11);

            temp = m11;
            preTempM11 = m21;
            m11 = (float) (vcos * temp - vsin * preTempM11);
            m21 = (float) (vsin * temp + vcos * preTempM11);

            temp = m12;
            preTempM11 = m22;
            m12 = (float) (vcos * temp - vsin * preTempM11);
            m22 = (float) (vsin * temp + vcos * preTempM11);

            temp = m13;
            preTempM11 = m23;
            m13 = (float) (vcos * temp - vsin * preTempM11);
            m23 = (float) (vsin * temp + vcos * preTempM11);

            UpdateType();
        }
    }

    /**
     * Rotates the Matrix by theta amount about the y axis.
     * Updates the Matrix type when complete.
     * @param theta The angle to rotate.
     */
    private void RotateY(float theta) {
        double u = MathUtil.ᜅ(theta);
        double vsin = Math.Sin(u);
        double vcos = Math.Cos(u);

        if (vcos != 1.0f) {
            float temp = m00;
            float preTempM11 = m20;

            m00 = (float) (vcos * temp + vsin * preTempM11);
            m20 = (float) (-vsin * temp + vcos * preTempM11);

            temp = m01;
            preTempM11 = m21;
            m01 = (float) (vcos * temp + vsin * preTempM11);
            m21 = (float) (-vsin * temp + vcos * preTempM11);

            temp = m02;
            preTempM11 = m22;
            m02 = (float) (vcos * temp + vsin * preTempM11);
            m22 = (float) (-vsin * temp + vcos * preTempM11);

            temp = m03;
            preTempM11 = m23;
            m03 = (float) (vcos * temp + vsin * preTempM11);
            m23 = (float) (-vsin * temp + vcos * preTempM11);

            UpdateType();
        }
    }

    /**
     * Transforms each point held in pointsArray argument by
     * the determination of the Matrix operations. Points beyond the end
     * of the array are not transformed.
     * @param pointsArray The points which we are to transform.
     * @param startIndex The index to start transforming from.
     * @param count The number of points to transform.
     */
    public void TransformRange(Vector3 [] pointsArray, int startIndex, int count) {
        int pointsToTrans = startIndex + count;

        if (pointsToTrans > pointsArray.Length)
            pointsToTrans = pointsArray.Length;

        for (int index = startIndex; index < pointsToTrans; index++)
            pointsArray[index] = this.TransformPoint(pointsArray[index]);
    }

    /**
     * Transforms a point by the Matrix operations. If the homogeneous
     * coordinate of the result is 0, the point is returned unchanged.
     * @param p The point which we are to transform.
     * @return the transformed point.
     */
    public Vector3 TransformPoint(Vector3 p) {
        // need to divide each value by the wToSet to ensure that they are normalised correctly (projectively)
        float wToSet;

        Vector3 p2 = new Vector3(p.ᜁ(), p.ᜀ(), p.ᜃ());

        int optCache = type;
        float ptX = p2.ᜁ();
        float ptY = p2.ᜀ();
        float ptZ = p2.ᜃ();

        if ((optCache & (TypePerspective | TypeHomogeneous)) == 0)
            wToSet = 1f;
        else
            wToSet = ptX * m30 + ptY * m31 + ptZ * m32 + m33;

        if (wToSet == 0)
            return new Vector3(ptX, ptY, ptZ);

        switch (optCache & (TypeTranslate | TypeScale | TypeShear)) {
        case TypeIdentity:
            break;

        case TypeTranslate:
            p2 = new Vector3(ptX + m03, ptY + m13, ptZ + m23);
            break;

        case TypeScale:
            p2 = new Vector3(ptX * m00, ptY * m11, ptZ * m22);
            break;

        case TypeTranslate | TypeScale:
            p2 = new Vector3(ptX * m00 + m03, ptY * m11 + m13, ptZ * m22 + m23);
            break;

        case TypeShear:
            p2 = new Vector3(ptY * m01 + ptZ * m02, ptX * m10 + ptZ * m12, ptX * m20 + ptY * m21);
            break;

        case TypeTranslate | TypeShear:
            p2 = new Vector3(ptY * m01 + ptZ * m02 + m03, ptX * m10 + ptZ * m12 + m13, ptX * m20 + ptY * m21 + m23);
            break;

        case TypeScale | TypeShear:
            p2 = new Vector3(ptX * m00 + ptY * m01 + ptZ * m02, ptX * m10 + ptY * m11 + ptZ * m12,
                ptX * m20 + ptY * m21 + ptZ * m22);
            break;

        default:
            p2 = new Vector3(ptX * m00 + ptY * m01 + ptZ * m02 + m03, ptX * m10 + ptY * m11 + ptZ * m12 + m13, ptX * m20 + ptY * m21 + ptZ * m22
                            + m23);
            break;
        }

        p2.ᜁ(p2.ᜁ() / wToSet);
        p2.ᜀ(p2.ᜀ() / wToSet);
        p2.ᜂ(p2.ᜃ() / wToSet);

        return p2;
    }

    /**
     * Transforms all points of the array by the Matrix operations.
     *
     * @param pointsArray The points which we are to transform.
     */
    public void TransformPoints(Vector3 [] pointsArray) {
        this.TransformRange(pointsArray, 0, pointsArray.Length);
    }

    /**
     * Concatenates the values in the Matrix param together.
     *
     * @param mat The Matrix to be concatenated to this Matrix
     */
    public void Multiply(TransformMatrix mat) {
        if (mat == null)
            return;

        int thisOptCache = type;
        int matOptCache = mat.type;

        // values of mat are cached, as mat may be this Matrix
        float n00 = mat.m00, n01 = mat.m01, n02 = mat.m02, n03 = mat.m03;
        float n10 = mat.m10, n11 = mat.m11, n12 = mat.m12, n13 = mat.m13;
        float n20 = mat.m20, n21 = mat.m21, n22 = mat.m22, n23 = mat.m23;
        float n30 = mat.m30, n31 = mat.m31, n32 = mat.m32, n33 = mat.m33;

        float a, b, c, d;

        // column 4
        if ((thisOptCache & (TypeTranslate | TypeHomogeneous)) == 0) {
            m03 = n03;
            m13 = n13;
            m23 = n23;
            m33 = n33;
        } else {
            a = m03;
            b = m13;
            c = m23;
            d = m33;
            m03 = a * n00 + b * n01 + c * n02 + d * n03;
            m13 = a * n10 + b * n11 + c * n12 + d * n13;
            m23 = a * n20 + b * n21 + c * n22 + d * n23;
            m33 = a * n30 + b * n31 + c * n32 + d * n33;
        }

        switch (thisOptCache & (TypeScale | TypeShear)) {
        case TypeIdentity:
            m00 = n00;
            m10 = n10;
            m20 = n20;
            m30 = n30;

            m01 = n01;
            m11 = n11;
            m21 = n21;
            m31 = n31;

            m02 = n02;
            m12 = n12;
            m22 = n22;
            m32 = n32;

            type |= matOptCache;
            return;

        case TypeScale:
            a = m00;
            m00 = a * n00;
            m10 = a * n10;
            m20 = a * n20;
            m30 = a * n30;

            a = m11;
            m01 = a * n01;
            m11 = a * n11;
            m21 = a * n21;
            m31 = a * n31;

            a = m22;
            m02 = a * n02;
            m12 = a * n12;
            m22 = a * n22;
            m32 = a * n32;
            break;

        case TypeShear:
            b = m10;
            c = m20;
            m00 = b * n01 + c * n02;
            m10 = b * n11 + c * n12;
            m20 = b * n21 + c * n22;
            m30 = b * n31 + c * n32;

            a = m01;
            c = m21;
            m01 = a * n00 + c * n02;
            m11 = a * n10 + c * n12;
            m21 = a * n20 + c * n22;
            m31 = a * n30 + c * n32;

            a = m02;
            b = m12;
            m02 = a * n00 + b * n01;
            m12 = a * n10 + b * n11;
            m22 = a * n20 + b * n21;
            m32 = a * n30 + b * n31;
            break;

        default:
            a = m00;
            b = m10;
            c = m20;
            m00 = a * n00 + b * n01 + c * n02;
            m10 = a * n10 + b * n11 + c * n12;
            m20 = a * n20 + b * n21 + c * n22;
            m30 = a * n30 + b * n31 + c * n32;

            a = m01;
            b = m11;
            c = m21;
            m01 = a * n00 + b * n01 + c * n02;
            m11 = a * n10 + b * n11 + c * n12;
            m21 = a * n20 + b * n21 + c * n22;
            m31 = a * n30 + b * n31 + c * n32;

            a = m02;
            b = m12;
            c = m22;
            m02 = a * n00 + b * n01 + c * n02;
            m12 = a * n10 + b * n11 + c * n12;
            m22 = a * n20 + b * n21 + c * n22;
            m32 = a * n30 + b * n31 + c * n32;
            break;
        }

        UpdateType();
    }

    /**
     * Returns a clone instance of the Matrix class.
     * @return the clone instance.
     */
    public TransformMatrix Clone() {
        TransformMatrix retMatrix = new TransformMatrix(m00, m10, m20, m30, m01, m11, m21, m31, m02, m12, m22, m32, m03, m13, m23, m33);

        retMatrix.type = this.type;
        return retMatrix;
    }

    /**
     * Updates the identity of the Matrix, indicating the operations performed.
     */
    private void UpdateType() {
        type = TypeIdentity;

        if (m03 != 0.0f || m13 != 0.0f || m23 != 0.0f)
            type |= TypeTranslate;
        if (m30 != 0.0f || m31 != 0.0f || m32 != 0.0f)
            type |= TypePerspective;
        if (m33 != 1.0f)
            type |= TypeHomogeneous;
        if (m01 != 0.0f || m02 != 0.0f || m10 != 0.0f || m12 != 0.0f || m20 != 0.0f || m21 != 0.0f)
        {
            if (m00 != 0.0f || m11 != 0.0f || m22 != 0.0f)
                type |= TypeScale | TypeShear;
            else
                type |= TypeShear;
        }
        else if (m00 != 1.0f || m11 != 1.0f || m22 != 1.0f)
        {
            type |= TypeScale;
        }
    }

    public void Reset() {
        // initialise to the identity matrix
        m00 = m11 = m22 = m33 = 1.0f;
        m01 = m02 = m03 = m10 = m12 = m13 = m20 = m21 = m23 = m30 = m31 = m32 = 0.0f;

        type = TypeIdentity;
    }
}
