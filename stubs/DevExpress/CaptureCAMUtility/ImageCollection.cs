// Stand-in for DevExpress (not served by any registry here): the image collection
// (DevExpress.Utils.ImageCollection), kept in a WinForms ImageList.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    /// <summary>Images of one size, cut from strips; buttons and trees show them by index.</summary>
    public partial class ImageCollection : Component, ISupportInitialize
    {
        private readonly ImageList imageList = new ImageList();

        public ImageCollection()
        {
            imageList.ColorDepth = ColorDepth.Depth32Bit;
            imageList.ImageSize = new Size(16, 16);
            Images = new ImageCollectionImages(imageList);
        }

        public ImageCollection(IContainer container) : this()
        {
            if (container != null)
                container.Add(this);
        }

        internal ImageList ImageList
        {
            get { return imageList; }
        }

        public ImageCollectionImages Images { get; private set; }

        public Size ImageSize
        {
            get { return imageList.ImageSize; }
            set { imageList.ImageSize = value; }
        }

        /// <summary>The images the designer stored, as one strip.</summary>
        public ImageCollectionStreamer ImageStream
        {
            // This always gives null here, whereas DevExpress gives a streamer holding the current
            // images, which the designer then saves.
            get { return null; }
            set
            {
                if (value != null && value.Strip != null)
                    AddImageStrip(value.Strip);
            }
        }

        /// <summary>Cuts the strip into images of ImageSize, left to right.</summary>
        public void AddImageStrip(Image image)
        {
            imageList.Images.AddStrip(image);
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                imageList.Dispose();
            base.Dispose(disposing);
        }
    }

    public partial class ImageCollectionImages : IEnumerable
    {
        private readonly ImageList imageList;

        internal ImageCollectionImages(ImageList imageList)
        {
            this.imageList = imageList;
        }

        public int Count
        {
            get { return imageList.Images.Count; }
        }

        public void SetKeyName(int index, string name)
        {
            imageList.Images.SetKeyName(index, name);
        }

        public IEnumerator GetEnumerator()
        {
            return imageList.Images.GetEnumerator();
        }
    }

    /// <summary>The designer's stored images of an ImageCollection: one strip, read from image file bytes.</summary>
    [TypeConverter(typeof(ImageCollectionStreamerConverter))]
    public partial class ImageCollectionStreamer
    {
        public ImageCollectionStreamer(Image strip)
        {
            Strip = strip;
        }

        public Image Strip { get; private set; }
    }

    public class ImageCollectionStreamerConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(byte[]) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var bytes = value as byte[];
            if (bytes == null)
                return base.ConvertFrom(context, culture, value);
            using (var stream = new MemoryStream(bytes))
            using (var image = Image.FromStream(stream))
                return new ImageCollectionStreamer(new Bitmap(image));
        }
    }
}
