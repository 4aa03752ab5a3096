/*
 * Describes one upload job: the thumbnail path, the file path and the destination folder.
 */
namespace Galleto.Models
{
    public class UploadTaskRecord
    {
        public string ThumbPath { get; set; }
        public string FilePath { get; set; }
        public string DestFolder { get; set; }
    }
}
