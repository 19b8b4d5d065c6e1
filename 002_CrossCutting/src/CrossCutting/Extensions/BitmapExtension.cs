/*
 * Makes a grayscale copy of a bitmap by drawing it through a GDI+ color matrix. The source bitmap
 * is left unchanged, and the caller owns the new bitmap and must dispose it.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace CrossCutting.Extensions;

public static class BitmapExtension
{
    public static Bitmap ToGrayscale(this Bitmap original)
    {
        Bitmap grayImage = new Bitmap(original.Width, original.Height);
        using (Graphics g = Graphics.FromImage(grayImage))
        {
            // Each output red, green and blue channel becomes 0.3R + 0.59G + 0.11B, and alpha
            // passes through unchanged. The weights add up to 1, so white stays white, and pure
            // red (255,0,0) becomes about 76 in every channel.
            ColorMatrix colorMatrix = new ColorMatrix(new float[][]
            {
                new float[] { 0.3f, 0.3f, 0.3f, 0f, 0f },
                new float[] { 0.59f, 0.59f, 0.59f, 0f, 0f },
                new float[] { 0.11f, 0.11f, 0.11f, 0f, 0f },
                new float[] { 0f, 0f, 0f, 1f, 0f },
                new float[] { 0f, 0f, 0f, 0f, 1f }
            });
            using (ImageAttributes attributes = new ImageAttributes())
            {
                attributes.SetColorMatrix(colorMatrix);
                g.DrawImage(
                    original,
                    new Rectangle(0, 0, original.Width, original.Height),
                    0,
                    0,
                    original.Width,
                    original.Height,
                    GraphicsUnit.Pixel,
                    attributes
                );
                return grayImage;
            }
        }
    }
}
