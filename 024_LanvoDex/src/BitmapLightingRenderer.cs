/// <summary>
/// Produces a lighting layer for a bitmap: one colour whose alpha varies from pixel to pixel.
/// Render copies the bitmap into a row-major ARGB int array, then overwrites every entry with that
/// colour and an alpha equal to the light strength at the pixel. Strength is the dot product of a
/// per-pixel normal with a light or gradient vector, raised to exponent and scaled by intensity and
/// the colour's largest component. The vectors come from a row-wise call on the surface as spr766,
/// from one fixed light vector, or from a row-wise call on surface when its flag query is false.
/// </summary>
internal class BitmapLightingRenderer {
    private const float Rounding=0.5f;
    private System.Drawing.Bitmap sourceBitmap;
    /// <summary>
    /// Row r starts sampling at y = stepY*r, and stepX is passed to the surface as the x increment
    /// per column.
    /// </summary>
    private double stepX;
    private double stepY;
    private double intensity;
    private double exponent;
    private belsarel015 surface;
    private System.Drawing.Rectangle bounds;
    private bool useAlternateColor;
    public BitmapLightingRenderer(System.Drawing.Bitmap sourceBitmap,System.Drawing.Rectangle bounds,double intensity,double exponent,belsarel015 surface,double stepX,double stepY,bool useAlternateColor) {
        this.sourceBitmap=sourceBitmap;
        this.bounds=bounds;
        this.stepX=stepX;
        this.intensity=intensity;
        this.exponent=exponent;
        this.surface=surface;
        this.stepY=stepY;
        this.useAlternateColor=useAlternateColor;
    }
    public void Render(System.Drawing.Bitmap bitmap) {
        // Three components: only their ratios set the output colour, while the largest one also
        // scales alpha.
        float[] color=this.surface.__n4ec9599fc203d176a301536c(this.useAlternateColor);
        int width=bitmap.Width;
        int height=bitmap.Height;
        double stepX=this.stepX;
        double stepY=this.stepY;
        int originX=0;
        int originY=0;
        int[] pixels=new int[width*height];
        for(int row=0;row<height;row++) {
            for(int col=0;col<width;col++) {
                // Pixel (col,row) goes to index row*width+col, the same order that offset walks in
                // every branch below.
                pixels[row*width+col]=BitmapPixels.ColorToInt(bitmap.GetPixel(col,row));
            }
        }
        // Always zero because width was read from bitmap.Width, so offset moves exactly one entry
        // per pixel.
        int stride=bitmap.Width-width;
        int offset=0;
        double startX=stepX*originX;
        double startY=stepY*originY;
        float larger=color[0]>color[1]?color[0]:color[1];
        double scale=larger>color[2]?larger:color[2];
        // Stretches the colour so its largest component maps to 255. For (0.5,0.25,0.1) the factor
        // is 510, and the packed channels become 255, 128 and 51.
        double factor=255d/scale;
        int rgb=(int)(color[0]*factor+0.5);
        int component=(int)(color[1]*factor+0.5);
        rgb=rgb<<8|component;
        component=(int)(color[2]*factor+0.5);
        rgb=rgb<<8|component;
        // From here on, scale is largest component × 255 × intensity. A weight of 1 with a largest
        // component of 0.5 and intensity 1 gives alpha 128 after rounding.
        scale*=255d*this.intensity;
        float[][][] normals=new float[height][][];
        for(int row=0;row<height;row++) {
            normals[row]=new float[width][];
            for(int col=0;col<width;col++) {
                normals[row][col]=new float[3];
            }
        }
        if(this.surface.__nd4735e3a265e16eee03f5971()) {
            spr766 shading=(object)this.surface as spr766;
            if(shading!=null) {
                float[][] gradients=new float[width][];
                for(int row=0;row<height;row++) {
                    float[][] rowNormals=normals[row];
                    // Fills this row's normals and gradients for width samples, starting at
                    // (startX, startY+row*stepY).
                    shading.__nd4735e3a265e16eee03f5971((float)startX,(float)(startY+row*stepY),(float)stepX,width,rowNormals,gradients);
                    for(int col=0;col<width;col++) {
                        float[] normal=rowNormals[col];
                        float[] gradient=gradients[col];
                        double weight=gradient[3];
                        int alpha;
                        // A zero weight in gradient[3] skips the angle term and leaves alpha at
                        // zero.
                        if(weight!=0d) {
                            // Adding one to z turns an all-zero gradient into (0,0,1) with length
                            // 1, so the division below has a nonzero length in that case.
                            gradient[2]++;
                            float length=gradient[0]*gradient[0]+gradient[1]*gradient[1]+gradient[2]*gradient[2];
                            length=(float)System.Math.Sqrt((double)length);
                            double dot=normal[0]*gradient[0]+normal[1]*gradient[1]+normal[2]*gradient[2];
                            weight*=System.Math.Pow(dot/length,this.exponent);
                            alpha=(int)(scale*weight+0.5);
                        }
                        else {
                            alpha=0;
                        }
                        // Clamps before packing. A negative alpha keeps only rgb with a zero top
                        // byte, a value above 255 gets the top byte 0xFF, and anything else goes
                        // into the top byte as is.
                        if(alpha<0) {
                            pixels[offset++]=rgb;
                        } else if(alpha>255) {
                            pixels[offset++]=-16777216|rgb;
                        } else {
                            pixels[offset++]=alpha<<24|rgb;
                        }
                    }
                    offset+=stride;
                }
            }
            else {
                float[] light=new float[3];
                // One light vector serves the whole area. It is taken once at the origin and
                // normalised only when its length is positive.
                this.surface.__nd4735e3a265e16eee03f5971(0f,0f,0f,light);
                light[2]++;
                float length=(float)System.Math.Sqrt((double)(light[0]*light[0]+light[1]*light[1]+light[2]*light[2]));
                if(length>0f) {
                    light[0]/=length;
                    light[1]/=length;
                    light[2]/=length;
                }
                for(int row=0;row<height;row++) {
                    float[][] rowNormals=normals[row];
                    for(int col=0;col<width;col++) {
                        float[] normal=rowNormals[col];
                        // Same clamp as above, applied to scale × (normal·light) raised to
                        // exponent.
                        int alpha=(int)(scale*System.Math.Pow((double)(normal[0]*light[0]+normal[1]*light[1]+normal[2]*light[2]),this.exponent)+0.5);
                        if(alpha<0) {
                            pixels[offset++]=rgb;
                        } else if(alpha>255) {
                            pixels[offset++]=-16777216|rgb;
                        } else {
                            pixels[offset++]=alpha<<24|rgb;
                        }
                    }
                    offset+=stride;
                }
            }
        }
        else {
            float[][] gradients=new float[width][];
            for(int col=0;col<width;col++) {
                gradients[col]=new float[4];
            }
            for(int row=0;row<height;row++) {
                float[][] rowNormals=normals[row];
                for(int col=0;col<width;col++) {
                    rowNormals[col]=new float[4];
                }
                // Writes this row's samples into the four-element normal and gradient arrays
                // allocated just above.
                this.surface.__nd4735e3a265e16eee03f5971((float)startX,(float)(startY+row*stepY),(float)stepX,width,rowNormals,gradients);
                for(int col=0;col<width;col++) {
                    float[] normal=rowNormals[col];
                    float[] gradient=gradients[col];
                    gradient[2]++;
                    float length=gradient[0]*gradient[0]+gradient[1]*gradient[1]+gradient[2]*gradient[2];
                    length=(float)System.Math.Sqrt((double)length);
                    double dot=normal[0]*gradient[0]+normal[1]*gradient[1]+normal[2]*gradient[2];
                    // Unlike the spr766 path, there is no gradient[3] weight here: strength is
                    // just (normal·gradient/length) to the exponent.
                    length=(float)System.Math.Pow(dot/length,this.exponent);
                    int alpha=(int)(scale*length+0.5);
                    if(alpha<0) {
                        pixels[offset++]=rgb;
                    } else if(alpha>255) {
                        pixels[offset++]=-16777216|rgb;
                    } else {
                        pixels[offset++]=alpha<<24|rgb;
                    }
                }
                offset+=stride;
            }
        }
    }
}
