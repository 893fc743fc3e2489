/// <summary>
/// An abstract class with no members, adding no behaviour.
/// </summary>
public abstract class AssetBundleLoadOperation
{
}
