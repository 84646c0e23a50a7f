namespace Daldevel.Drawing
{
    /// <summary>
    /// An image of the library; images not supplied are blank placeholders of their size.
    /// </summary>
    public partial class Image
    {
        public Image(int width, int height)
        {
            this.Width = width;
            this.Height = height;
        }

        public int Width { get; }

        public int Height { get; }
    }
}
