using Gdk;

namespace Core.Graphics
{
    /// <summary>
    /// An image of the program's resources, drawn as a blank (transparent) placeholder of its size.
    /// </summary>
    public partial class ImageData
    {
        public ImageData(int width, int height)
        {
            this.Width = width;
            this.Height = height;
        }

        public int Width { get; }

        public int Height { get; }

        public Pixbuf ToPixbuf()
        {
            var pixbuf = new Pixbuf(Colorspace.Rgb, true, 8, this.Width, this.Height);
            pixbuf.Fill(0);
            return pixbuf;
        }

        public static implicit operator Pixbuf(ImageData image) => image?.ToPixbuf();
    }
}
