using System.Drawing;

// Stands in for the maker's icon library (Icons.Gui.*): blank placeholder images of the sizes
// asked, and blank icons.
namespace Icons.Gui
{
    internal static class Blank
    {
        /// <summary>
        /// Every call returns a new, fully transparent square that the caller owns; a size of zero
        /// or less makes Bitmap throw.
        /// </summary>
        public static Image Image(int size) => new Bitmap(size, size);

        public static Icon Icon()
        {
            using (var bmp = new Bitmap(16, 16))
                return System.Drawing.Icon.FromHandle(bmp.GetHicon());
        }
    }
}

namespace Icons.Gui.All
{
    public static class Images
    {
        /// <summary>
        /// All these names give the same blank square of the size asked.
        /// </summary>
        public static Image CheckmarkGreen(int size) => Blank.Image(size);
        public static Image Dictionary(int size) => Blank.Image(size);
        public static Image DockWindow(int size) => Blank.Image(size);
        public static Image Filter(int size) => Blank.Image(size);
        public static Image FilterRemove(int size) => Blank.Image(size);
        public static Image Resize(int size) => Blank.Image(size);
        public static Image UserPersonGroup(int size) => Blank.Image(size);
    }

    public static class Ico
    {
        /// <summary>
        /// Every icon here is a blank 16 by 16 icon.
        /// </summary>
        public static Icon Dictionary() => Blank.Icon();
    }
}

namespace Icons.Gui.Standard
{
    public static class Images
    {
        public static Image ArrowDown(int size) => Blank.Image(size);
        public static Image ArrowUp(int size) => Blank.Image(size);
        public static Image Capture(int size) => Blank.Image(size);
        public static Image Copy(int size) => Blank.Image(size);
        public static Image Cut(int size) => Blank.Image(size);
        public static Image Delete(int size) => Blank.Image(size);
        public static Image Paste(int size) => Blank.Image(size);
        public static Image Plus(int size) => Blank.Image(size);
        public static Image Print(int size) => Blank.Image(size);
        public static Image Trash(int size) => Blank.Image(size);
        public static Image Undo(int size) => Blank.Image(size);
    }

    public static class Ico
    {
        public static Icon Settings() => Blank.Icon();
    }
}
