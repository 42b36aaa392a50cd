// Stand-in for the maker's drawing library, written from its callers in CalvoRio.Aviation.BuildLog and CalvoRio.WinForms.

using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

namespace CalvoRio.Drawing
{
    /// <summary>
    /// Hands out the built-in icons. The maker's art is not available, so every icon is a blank
    /// (transparent) bitmap of its size. Results are shared: callers must not dispose them.
    /// </summary>
    public static class StandardObjects
    {
        private const int DefaultSize = 32;

        private static readonly int[] Sizes = { 16, 24, 32, 48 };

        private static readonly int[] Sizes16 = { 16 };

        private static readonly Dictionary<(StandardBitmaps, int), Bitmap> Cache = new Dictionary<(StandardBitmaps, int), Bitmap>();

        /// <summary>
        /// The icon at the standard size of 32 pixels (or its largest variant below that).
        /// </summary>
        public static Bitmap GetBitmap(StandardBitmaps bitmap)
        {
            return GetLargestBitmap(bitmap, DefaultSize);
        }

        /// <summary>
        /// The largest variant of the icon not taller than maxSize; the smallest variant when none
        /// fits.
        /// </summary>
        public static Bitmap GetLargestBitmap(StandardBitmaps bitmap, uint maxSize)
        {
            // The PNG16 icons come in 16 pixels only.
            var sizes = bitmap.ToString().EndsWith("PNG16") ? Sizes16 : Sizes;
            var size = sizes[0];
            foreach (var s in sizes)
            {
                if (s <= maxSize)
                {
                    size = s;
                }
            }

            lock (Cache)
            {
                if (!Cache.TryGetValue((bitmap, size), out var result))
                {
                    result = new Bitmap(size, size, PixelFormat.Format32bppArgb);
                    Cache.Add((bitmap, size), result);
                }

                return result;
            }
        }
    }
}
