// Stand-in for ZBar's Java classes net/sourceforge/zbar/{ImageScanner, Image, SymbolSet,
// SymbolIterator, Symbol, Modifier, Orientation} (the Java side of the Net.Sourceforge.Zbar binding),
// doing the work in Debian's libzbar0 through P/Invoke; the JNI stand-in calls them by name and signature.
using System;
using System.Runtime.InteropServices;

namespace net.sourceforge.zbar
{
    public class ImageScanner
    {
        private IntPtr _peer = Native.zbar_image_scanner_create();

        public void setConfig(int symbology, int config, int value) => Native.zbar_image_scanner_set_config(_peer, symbology, config, value);

        /// <summary>Parses "[symbology.]config[=value]" (e.g. "qrcode.enable=0") and applies it.</summary>
        public void parseConfig(string config)
        {
            if (Native.zbar_parse_config(config, out int symbology, out int setting, out int value) != 0)
                throw new ArgumentException("java.lang.IllegalArgumentException: unknown configuration: " + config);
            setConfig(symbology, setting, value);
        }

        public void enableCache(bool enable) => Native.zbar_image_scanner_enable_cache(_peer, enable ? 1 : 0);

        public int scanImage(Image image) => Native.zbar_scan_image(_peer, image.Peer);

        public SymbolSet getResults() => new SymbolSet(Native.zbar_image_scanner_get_results(_peer));

        public void destroy()
        {
            if (_peer != IntPtr.Zero)
                Native.zbar_image_scanner_destroy(_peer);
            _peer = IntPtr.Zero;
        }
    }

    public class Image
    {
        private IntPtr _data;

        /// <summary>format is a four-character code such as "Y800" (8-bit grey).</summary>
        public Image(int width, int height, string format)
        {
            if (format == null || format.Length != 4)
                throw new ArgumentException("java.lang.IllegalArgumentException: invalid format: " + format);
            Native.zbar_image_set_format(Peer, (uint)(format[0] | format[1] << 8 | format[2] << 16 | format[3] << 24));
            Native.zbar_image_set_size(Peer, (uint)width, (uint)height);
        }

        internal IntPtr Peer { get; } = Native.zbar_image_create();

        /// <summary>Copies the pixels to native memory that stays with the image until the next setData.</summary>
        public void setData(byte[] data)
        {
            IntPtr old = _data;
            _data = Marshal.AllocHGlobal(data.Length);
            Marshal.Copy(data, 0, _data, data.Length);
            Native.zbar_image_set_data(Peer, _data, (UIntPtr)data.Length, IntPtr.Zero);
            if (old != IntPtr.Zero)
                Marshal.FreeHGlobal(old);
        }
    }

    public class SymbolSet
    {
        private readonly IntPtr _peer;

        /// <summary>Holds a reference on the zbar set (null for none) so a later scan does not recycle it.</summary>
        internal SymbolSet(IntPtr peer)
        {
            _peer = peer;
            if (peer != IntPtr.Zero)
                Native.zbar_symbol_set_ref(peer, 1);
        }

        public int size() => _peer == IntPtr.Zero ? 0 : Native.zbar_symbol_set_get_size(_peer);

        public SymbolIterator iterator() => new SymbolIterator(_peer == IntPtr.Zero ? IntPtr.Zero : Native.zbar_symbol_set_first_symbol(_peer));
    }

    public class SymbolIterator
    {
        private IntPtr _current;

        internal SymbolIterator(IntPtr first) => _current = first;

        public bool hasNext() => _current != IntPtr.Zero;

        public Symbol next()
        {
            // Past the last symbol this throws InvalidOperationException with the Java name in its
            // message, whereas the Java iterator throws java.util.NoSuchElementException.
            if (_current == IntPtr.Zero)
                throw new InvalidOperationException("java.util.NoSuchElementException");
            var symbol = new Symbol(_current);
            _current = Native.zbar_symbol_next(_current);
            return symbol;
        }

        /// <summary>
        /// Thrown as NotSupportedException carrying the Java name, where Java throws
        /// java.lang.UnsupportedOperationException.
        /// </summary>
        public void remove() => throw new NotSupportedException("java.lang.UnsupportedOperationException");
    }

    public class Symbol
    {
        private IntPtr _peer;

        internal Symbol(IntPtr peer)
        {
            _peer = peer;
            Native.zbar_symbol_ref(peer, 1);
        }

        public int getType() => Native.zbar_symbol_get_type(_peer);

        public int getConfigMask() => (int)Native.zbar_symbol_get_configs(_peer);

        public int getModifierMask() => (int)Native.zbar_symbol_get_modifiers(_peer);

        public string getData() => Marshal.PtrToStringUTF8(Native.zbar_symbol_get_data(_peer), (int)Native.zbar_symbol_get_data_length(_peer));

        public byte[] getDataBytes()
        {
            var bytes = new byte[Native.zbar_symbol_get_data_length(_peer)];
            Marshal.Copy(Native.zbar_symbol_get_data(_peer), bytes, 0, bytes.Length);
            return bytes;
        }

        public int getQuality() => Native.zbar_symbol_get_quality(_peer);

        public int getCount() => Native.zbar_symbol_get_count(_peer);

        public int getOrientation() => Native.zbar_symbol_get_orientation(_peer);

        /// <summary>Axis-aligned box around the location points: {x, y, width, height}, where x, y are the
        /// smallest coordinates and width, height the spans to the largest; null when there are no points.</summary>
        public int[] getBounds()
        {
            uint count = Native.zbar_symbol_get_loc_size(_peer);
            if (count == 0)
                return null;
            int minX = int.MaxValue, minY = int.MaxValue, maxX = int.MinValue, maxY = int.MinValue;
            for (uint i = 0; i < count; i++)
            {
                int x = Native.zbar_symbol_get_loc_x(_peer, i), y = Native.zbar_symbol_get_loc_y(_peer, i);
                minX = Math.Min(minX, x);
                maxX = Math.Max(maxX, x);
                minY = Math.Min(minY, y);
                maxY = Math.Max(maxY, y);
            }
            return new[] { minX, minY, maxX - minX, maxY - minY };
        }

        /// <summary>{x, y} of location point index (zbar gives -1 for an index out of range).</summary>
        public int[] getLocationPoint(int index) => new[] { Native.zbar_symbol_get_loc_x(_peer, (uint)index), Native.zbar_symbol_get_loc_y(_peer, (uint)index) };

        public SymbolSet getComponents() => new SymbolSet(Native.zbar_symbol_get_components(_peer));

        public void destroy()
        {
            if (_peer != IntPtr.Zero)
                Native.zbar_symbol_ref(_peer, -1);
            _peer = IntPtr.Zero;
        }
    }

    /// <summary>Java holder of the modifier constants; nothing is called on it but its constructor.</summary>
    public class Modifier
    {
    }

    /// <summary>Java holder of the orientation constants; nothing is called on it but its constructor.</summary>
    public class Orientation
    {
    }

    internal static class Native
    {
        private const string Lib = "libzbar.so.0";

        [DllImport(Lib)] internal static extern IntPtr zbar_image_scanner_create();
        [DllImport(Lib)] internal static extern void zbar_image_scanner_destroy(IntPtr scanner);
        [DllImport(Lib)] internal static extern int zbar_image_scanner_set_config(IntPtr scanner, int symbology, int config, int value);
        [DllImport(Lib)] internal static extern void zbar_image_scanner_enable_cache(IntPtr scanner, int enable);
        [DllImport(Lib)] internal static extern IntPtr zbar_image_scanner_get_results(IntPtr scanner);
        [DllImport(Lib)] internal static extern int zbar_scan_image(IntPtr scanner, IntPtr image);
        [DllImport(Lib)] internal static extern int zbar_parse_config([MarshalAs(UnmanagedType.LPUTF8Str)] string config, out int symbology, out int setting, out int value);
        [DllImport(Lib)] internal static extern IntPtr zbar_image_create();
        [DllImport(Lib)] internal static extern void zbar_image_set_format(IntPtr image, uint fourcc);
        [DllImport(Lib)] internal static extern void zbar_image_set_size(IntPtr image, uint width, uint height);
        [DllImport(Lib)] internal static extern void zbar_image_set_data(IntPtr image, IntPtr data, UIntPtr length, IntPtr cleanup);
        [DllImport(Lib)] internal static extern void zbar_symbol_set_ref(IntPtr symbols, int refs);
        [DllImport(Lib)] internal static extern int zbar_symbol_set_get_size(IntPtr symbols);
        [DllImport(Lib)] internal static extern IntPtr zbar_symbol_set_first_symbol(IntPtr symbols);
        [DllImport(Lib)] internal static extern void zbar_symbol_ref(IntPtr symbol, int refs);
        [DllImport(Lib)] internal static extern IntPtr zbar_symbol_next(IntPtr symbol);
        [DllImport(Lib)] internal static extern int zbar_symbol_get_type(IntPtr symbol);
        [DllImport(Lib)] internal static extern uint zbar_symbol_get_configs(IntPtr symbol);
        [DllImport(Lib)] internal static extern uint zbar_symbol_get_modifiers(IntPtr symbol);
        [DllImport(Lib)] internal static extern IntPtr zbar_symbol_get_data(IntPtr symbol);
        [DllImport(Lib)] internal static extern uint zbar_symbol_get_data_length(IntPtr symbol);
        [DllImport(Lib)] internal static extern int zbar_symbol_get_quality(IntPtr symbol);
        [DllImport(Lib)] internal static extern int zbar_symbol_get_count(IntPtr symbol);
        [DllImport(Lib)] internal static extern int zbar_symbol_get_orientation(IntPtr symbol);
        [DllImport(Lib)] internal static extern uint zbar_symbol_get_loc_size(IntPtr symbol);
        [DllImport(Lib)] internal static extern int zbar_symbol_get_loc_x(IntPtr symbol, uint index);
        [DllImport(Lib)] internal static extern int zbar_symbol_get_loc_y(IntPtr symbol, uint index);
        [DllImport(Lib)] internal static extern IntPtr zbar_symbol_get_components(IntPtr symbol);
    }
}
