/// <summary>
/// Extends the bundle load operation with an abstract accessor that subclasses implement to return
/// the loaded asset as the requested Unity object type.
/// </summary>
public abstract class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
{
    public abstract T GetAsset<T>() where T : UnityEngine.Object;

}
