/*
 * Stages a C# code load can be in, ending in success or failure.
 */
namespace Pal
{
    public enum CSharpLoadState
    {
        None,
        UpdateCSharpVersion,
        UpdateCSharpAssetbundle,
        SaveCSharpVersion,
        LoadCSharp,
        Successful,
        Failed,
    }
}
