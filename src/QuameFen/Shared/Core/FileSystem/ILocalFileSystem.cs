/*
 * Exposes the names of the upload, download and log folders as get-only properties.
 */
namespace QuameFen.Shared.Core.FileSystem
{
    public interface ILocalFileSystem
    {
        string UploadFolderName { get; }
        string DownloadFolderName { get; }
        string LogFolderName { get; }
    }
}
