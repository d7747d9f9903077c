/*
 * View model for cutting a picture into a 180 by 180 head photo. EditingPhoto holds the source
 * file path and raises PropertyChanged when set, so a bound view can follow it. SaveUserHeadPhoto
 * passes that path to CutPhoto, which crops by a position and size given as fractions of the
 * picture. Resize then scales the crop with bicubic filtering, and both bitmaps are disposed at
 * the end.
 */
using System.ComponentModel;  
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

namespace KnowledgeBase.ViewModel
{
    public class UserPhotoEditorViewModel : INotifyPropertyChanged
    {
        #region 视图中使用变量定义


        /// <summary>
        /// 编辑的图片文件路径
        /// </summary>
        private string editingPhoto = Path.Combine(Directory.GetCurrentDirectory(),"Images\\Koala.jpg");
        /// <summary>
        /// Setting raises PropertyChanged for EditingPhoto even when the value is unchanged.
        /// </summary>
        public string EditingPhoto
        {
            get 
            {
                return editingPhoto;
            }
            set
            {
                editingPhoto = value;
                OnPropertyChanged("EditingPhoto");
            }
        }
        #endregion

        #region INotifyPropertyChanged Member

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the handler is null and raising does nothing.
            if (PropertyChanged != null)
            {
                PropertyChangedEventArgs e = new PropertyChangedEventArgs(propertyName);
                PropertyChanged(this, e);
            }
        }
        #endregion

        /// <summary>
        /// 保存用户头像
        /// </summary>
        /// <param name="xRatio">横向坐标比例</param>
        /// <param name="yRatio">纵向坐标比例</param>
        /// <param name="widthRatio">宽度比例</param>
        /// <param name="heightRatio">高度比例</param>
        public void SaveUserHeadPhoto(double xRatio, double yRatio, double widthRatio, double heightRatio)
        {
            // The ratios are fractions of the source size, such as 0.25 for a quarter; CutPhoto
            // turns them into pixels.
            Bitmap cutPhoto = CutPhoto(EditingPhoto, xRatio, yRatio, widthRatio, heightRatio);
            Bitmap smallPohoto = Resize(cutPhoto, 180, 180);
            smallPohoto.Dispose();
            cutPhoto.Dispose();
        }
        /// <summary>
        /// 适当裁切图片 供方法SaveUserHeadPhoto调用
        /// </summary>
        /// <param name="srcPhotoPath">源图片路径</param>
        /// <param name="xRatio">横向坐标比例</param>
        /// <param name="yRatio">纵向坐标比例</param>
        /// <param name="widthRatio">宽度比例</param>
        /// <param name="heightRatio">高度比例</param>
        private Bitmap CutPhoto(string srcPhotoPath, double xRatio, double yRatio, double widthRatio, double heightRatio)
        {
            // The loaded Image is copied into a Bitmap and disposed at once, which releases the
            // file that Image.FromFile keeps open.
            System.Drawing.Image srcImage = System.Drawing.Image.FromFile(srcPhotoPath);
            Bitmap srcPhoto = new Bitmap(srcImage);
            srcImage.Dispose();
            // Worked case: a 1000 by 800 picture with ratios 0.1, 0.2, 0.5 and 0.5 gives a start
            // of (100, 160) and a 500 by 400 crop; the casts truncate, so fractional pixels are
            // dropped.
            int xPosition = (int)(srcPhoto.Width * xRatio);
            int yPosition = (int)(srcPhoto.Height * yRatio);
            int cutWidth = (int)(srcPhoto.Width * widthRatio);
            int cutHeigth = (int)(srcPhoto.Height * heightRatio);

            Bitmap cutPhoto = new Bitmap(cutWidth, cutHeigth);

            int xCount = 0;
            // The copy is clamped to the source edges. Where the crop runs past them, the rest of
            // cutPhoto is not written and keeps the initial pixels of the new bitmap.
            int xMax = cutWidth + xPosition;
            if (xMax > srcPhoto.Width)
            {
                xMax = srcPhoto.Width;
            }
            int yMax = cutHeigth + yPosition;
            if (yMax > srcPhoto.Height)
            {
                yMax = srcPhoto.Height;
            }

            // Copies pixel by pixel, column by column, with xCount and yCount as the position in
            // the target.
            for (int i = xPosition; i < xMax; i++)
            {
                int yCount = 0;
                for (int j = yPosition; j < yMax; j++)
                {
                    System.Drawing.Color color = srcPhoto.GetPixel(i, j);
                    cutPhoto.SetPixel(xCount, yCount, color);
                    yCount++;
                }
                xCount++;
            }
            srcPhoto.Dispose();
            return cutPhoto;
        }
        /// <summary>
        /// 根据传入参数调整图片大小 供方法SaveUserHeadPhoto调用
        /// </summary>
        /// <param name="image">System.Drawing.Bitmap对象</param>
        /// <param name="width">调整后宽</param>
        /// <param name="height">调整后高</param>
        private Bitmap Resize(Bitmap image, int width, int height)
        {
            //if the image is already equal size, just return it -no need to resize
            if (image.Width == width && image.Height == height)
            {
                return image;
            }

            //make a new bitmap object - big enough for what we need
            Bitmap retval = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            // Copies the source DPI, so the result carries the same resolution metadata.
            retval.SetResolution(image.HorizontalResolution, image.VerticalResolution);

            using (Graphics g = Graphics.FromImage(retval))
            {
                g.SmoothingMode = SmoothingMode.HighQuality;
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                // Stretches the whole image into the target rectangle without keeping its aspect
                // ratio, so a non-square crop is stretched to fit 180 by 180.
                g.DrawImage(image, new Rectangle(0, 0, width, height));
            }
            return retval;
        }

        
    }    
}
