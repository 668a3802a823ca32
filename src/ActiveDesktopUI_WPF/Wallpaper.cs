/*
 * Holds the data for one wallpaper, local and web-related, as plain properties over private
 * fields. The two preview images are kept as System.Drawing bitmaps and converted on every access.
 * Setters encode the WPF BitmapSource to BMP and copy it into a Bitmap, while getters build a
 * fresh BitmapSource from a GDI handle that is then freed. Version is the one property that parses
 * its input.
 */
using System;
using System.IO;
using CyneNo;
using System.Drawing;
using System.Windows.Media.Imaging;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.Globalization;

namespace ActiveDesktopUI_WPF
{
    class Wallpaper
    {
        [DllImport("gdi32")]
        private static extern int DeleteObject(IntPtr o);



        /// <summary>
        /// Created once in the constructor and exposed without a setter, so callers fill this same
        /// list in place.
        /// </summary>
        private List<String> webPreviewsURL;

        public String Title
        {
            get { return title; }
            set { title = value; }
        }
        public String ActualTitle
        {
            get { return actualTitle; }
            set { actualTitle = value; }
        }
        public String ShortDescription
        {
            get { return shortDescription; }
            set { shortDescription = value; }
        }
        public String LongDescription
        {
            get { return longDescription; }
            set { longDescription = value; }
        }
        public BitmapSource PreviewBig
        {
            // Each read converts again, so repeated reads return separate BitmapSource objects; an
            // unset preview returns null.
            get { return Bitmap2BitmapImage(previewBig); }
            set { previewBig = BitmapImage2Bitmap(value); }
        }
        public BitmapSource PreviewSmall
        {
            get { return Bitmap2BitmapImage(previewSmall); }
            set { previewSmall = BitmapImage2Bitmap(value); }
        }
        public String Path
        {
            get { return path; }
            set { path = value; }
        }
        public int Count
        {
            get { return count; }
            set { count = value; }
        }
        /// <summary>
        /// Backed by webPreviewSmallURL; the other preview URLs live in ListWebPreviewsURL.
        /// </summary>
        public String WebPreviewURL
        {
            get { return webPreviewSmallURL; }
            set { webPreviewSmallURL = value; }
        }

        public String WebName
        {
            get { return webName; }
            set { webName = value; }
        }

        public double Price { get { return price; } set { price = value; } }

        /// <summary>
        /// Stored as a double, so "2.10" reads back as "2.1". Read and written with a dot whatever
        /// the culture. Text that fails to parse leaves version at 0.
        /// </summary>
        public String Version { get { return version.ToString(CultureInfo.InvariantCulture); } set { double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out version); } }

        /// <summary>
        /// Returns the parsed number directly, without the string round-trip of Version.
        /// </summary>
        public double getVersion() {
            return version;
        }

        public bool WebUpdate { get { return webUpdate; } set { webUpdate = value; } }

        public List<String> ListWebPreviewsURL { get { return webPreviewsURL; } }

        private Bitmap BitmapImage2Bitmap(BitmapSource bitmapImage)
        {
            using (MemoryStream outStream = new MemoryStream())
            {
                BitmapEncoder enc = new BmpBitmapEncoder();
                enc.Frames.Add(BitmapFrame.Create(bitmapImage));
                enc.Save(outStream);
                // A GDI+ Bitmap made from a stream needs that stream kept open, so the image is
                // copied into a new Bitmap, and the stream-bound one is disposed before the stream
                // closes.
                using (Bitmap bitmap = new Bitmap(outStream))
                    return new Bitmap(bitmap);
            }
        }

        private BitmapSource Bitmap2BitmapImage(Bitmap bitmap)
        {
            if (bitmap == null)
                return null;

            // GetHbitmap creates a GDI object owned by the caller; the finally block releases it
            // through DeleteObject even when the conversion throws, so repeated preview reads
            // don't leak handles.
            IntPtr hBitmap = bitmap.GetHbitmap();

            try
            {
                return Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                DeleteObject(hBitmap);
            }
        }

        public Wallpaper(){
            webPreviewsURL = new List<String>();
        }

        private Bitmap previewBig;
        private Bitmap previewSmall;
        private String title;
        private String actualTitle;
        private String shortDescription;
        private String longDescription;
        private String path; //local path
        private int count;
        private double price;

        //web stuff
        private String webPreviewSmallURL;
        private String webName;
        private double version;
        private bool webUpdate;
    }
}
