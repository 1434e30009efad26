using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DrawTools
{
    public class ImageResize
    {
        /// <summary>
        /// Scales the picture to fit width x height keeping its aspect ratio, centred on a white
        /// background of exactly that size.
        /// </summary>
        public Image FixedSize(Image imgPhoto, int width, int height)
        {
            float scale = Math.Min((float)width / imgPhoto.Width, (float)height / imgPhoto.Height);
            int w = (int)(imgPhoto.Width * scale);
            int h = (int)(imgPhoto.Height * scale);
            Bitmap bmPhoto = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(bmPhoto))
            {
                g.Clear(Color.White);
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.DrawImage(imgPhoto, new Rectangle((width - w) / 2, (height - h) / 2, w, h),
                    new Rectangle(0, 0, imgPhoto.Width, imgPhoto.Height), GraphicsUnit.Pixel);
            }
            return bmPhoto;
        }
    }
}
