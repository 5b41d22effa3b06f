/// <summary>
/// Value type holding an asset bundle's name, its integer version and its URL.
/// </summary>
public struct ChapterAssetBundleDataHolder
{
    public string AssetBundleName;
    public int AssetBundleVersion;
    public string AssetBundleURL;
}
