/*
 * Maps each media type to the Dutch title the file picker shows, as FilePickerTests checks for
 * images and audio.
 */
using SeltaRex.Enums;

namespace SeltaRex.Converters
{
    public static class FileTypeConverter
    {
        /// <summary>
        /// The file picker's title for a media type.
        /// </summary>
        public static string Convert(FileType fileType)
        {
            // Unknown values get a generic title, unlike Paths.GetDirectoryWithFileType, which
            // throws.
            return fileType switch
            {
                FileType.Image => "Afbeelding kiezen",
                FileType.BackgroundImage => "Achtergrondafbeelding kiezen",
                FileType.Audio => "Geluid kiezen",
                FileType.AmbientAudio => "Achtergrondgeluid kiezen",
                FileType.Video => "Video kiezen",
                _ => "Bestand kiezen"
            };
        }
    }
}
