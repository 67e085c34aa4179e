using Avalonia.Data.Converters;
using Avalonia.Media.Imaging;

namespace SeltaRex.Converters
{
    public static class ImagePathConverter
    {
        /// <summary>
        /// Loads the picture at a file path, for previews; no path gives no picture.
        /// </summary>
        public static readonly FuncValueConverter<string?, Bitmap?> ToBitmap =
            new FuncValueConverter<string?, Bitmap?>(path => string.IsNullOrEmpty(path) ? null : new Bitmap(path));
    }
}
