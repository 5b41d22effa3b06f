/// <summary>
/// Internal enum of download progress states; None is zero, so it is the default value.
/// </summary>
internal enum EAssetDownloadingState
{
    None = 0,
    DownloadingCar,
    DownloadingScene,
    UpdateComplete
}
