namespace QuameFen.Shared.Core.Models.Dropbox.Thumbnails
{
    /// <summary>
    /// Where a ThumbnailUrl points: a local file or the cloud store.
    /// </summary>
    public enum ThumbnailUrlType
    {
        Unknown = 0,
        File,
        Dropbox
    }
}
