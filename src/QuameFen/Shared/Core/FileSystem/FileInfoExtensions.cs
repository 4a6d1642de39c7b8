using System.IO;

namespace QuameFen.Shared.Core.FileSystem
{
    /// <summary>
    /// File helpers the upload folder code uses.
    /// </summary>
    public static class FileInfoExtensions
    {
        /// <summary>
        /// Gives the file a new name in the same folder; sNewFileName is a name, not a path.
        /// </summary>
        public static void Rename(this FileInfo oFile, string sNewFileName)
        {
            oFile.MoveTo(Path.Combine(oFile.DirectoryName, sNewFileName));
        }
    }
}
