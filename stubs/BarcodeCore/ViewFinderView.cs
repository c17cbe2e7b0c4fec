// Stand-in for the scanner core's Java classes me/cydavia/barcodescanner/core/{IViewFinder,
// ViewFinderView} (the Java side of the Galnorio.BarcodeScanner.Core binding): the overlay view that
// keeps its drawing settings and computes its framing rect from its laid-out size.
using System;
using Android.Graphics;

namespace me.cydavia.barcodescanner.core
{
    public interface IViewFinder
    {
    }

    public class ViewFinderView : IViewFinder
    {
        public int borderColor, borderCornerRadius, borderLineLength, borderStrokeWidth, laserColor, maskColor, viewFinderOffset;
        public float borderAlpha;
        public bool borderCornerRounded, laserEnabled, squareViewFinder;
        private int _width, _height;
        private Rect _framingRect;

        /// <summary>Host side: the layout pass gives the view its size (0 x 0 before).</summary>
        public void layout(int width, int height)
        {
            _width = width;
            _height = height;
        }

        public int getWidth() => _width;
        public int getHeight() => _height;
        public Rect getFramingRect() => _framingRect;

        public void setBorderAlpha(float alpha) => borderAlpha = alpha;
        public void setBorderColor(int color) => borderColor = color;
        public void setBorderCornerRadius(int radius) => borderCornerRadius = radius;
        public void setBorderCornerRounded(bool rounded) => borderCornerRounded = rounded;
        public void setBorderLineLength(int length) => borderLineLength = length;
        public void setBorderStrokeWidth(int width) => borderStrokeWidth = width;
        public void setLaserColor(int color) => laserColor = color;
        public void setLaserEnabled(bool enabled) => laserEnabled = enabled;
        public void setMaskColor(int color) => maskColor = color;
        public void setSquareViewFinder(bool square) => squareViewFinder = square;
        public void setViewFinderOffset(int offset) => viewFinderOffset = offset;

        /// <summary>The framing rect is centred in the view and takes 3/4 of its width and 3/4 of its
        /// height (square: 3/4 of the shorter side for both); the offset then moves every edge inwards
        /// by that many pixels (never below an empty rect). An unlaid view gives an empty rect at 0,0.</summary>
        public void setupViewFinder()
        {
            int width = _width * 3 / 4, height = _height * 3 / 4;
            if (squareViewFinder)
                width = height = Math.Min(width, height);
            width = Math.Max(0, width - 2 * viewFinderOffset);
            height = Math.Max(0, height - 2 * viewFinderOffset);
            int left = (_width - width) / 2, top = (_height - height) / 2;
            _framingRect = new Rect(left, top, left + width, top + height);
        }
    }
}
