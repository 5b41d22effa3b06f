/// <summary>
/// Value type that pairs an asset bundle name and URL with a flag saying whether it has downloaded.
/// </summary>
public struct CarAssetBundleDataHolder
{
    public string AssetBundleName;
    public string AssetBundleURL;
    public bool IsAssetBundleDownlowded;
}
