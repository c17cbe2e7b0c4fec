// Stand-in for Mono.Android's Android.Graphics.Rect (android.graphics.Rect): a plain value that the
// JNI stand-in hands across as itself, so the Java side and the managed side are the same object.
namespace Android.Graphics
{
    public class Rect : Java.Lang.Object
    {
        public Rect(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public int Left { get; set; }
        public int Top { get; set; }
        public int Right { get; set; }
        public int Bottom { get; set; }

        public int Width() => Right - Left;

        public int Height() => Bottom - Top;
    }
}
