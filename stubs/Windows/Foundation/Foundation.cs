// Stand-in for the Windows Runtime: Windows.Foundation and Windows.UI basics shared by the
// platform services and the XAML runtime.
namespace Windows.Foundation
{
    public struct Point
    {
        public double X;
        public double Y;

        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }
    }

    public struct Size
    {
        public double Width;
        public double Height;

        /// <summary>
        /// Accepts negative sizes, whereas the platform's Size constructor throws for them.
        /// </summary>
        public Size(double width, double height)
        {
            Width = width;
            Height = height;
        }
    }

    public delegate void TypedEventHandler<TSender, TResult>(TSender sender, TResult args);
}

namespace Windows.UI
{
    public struct Color
    {
        public byte A;
        public byte R;
        public byte G;
        public byte B;

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }

        public override string ToString()
        {
            return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", A, R, G, B);
        }
    }
}
