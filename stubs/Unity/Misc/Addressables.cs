// Stand-in for Unity Addressables / ResourceManagement (async asset loading): plain replacement written for MystMod's host; not the real code.
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        // Loads at once through the game stand-in's resolver; the handle is already done.
        public static AsyncOperationHandle<T> LoadAssetAsync<T>(object key)
        {
            var resolver = StandIn.AddressableResolver;
            object found = resolver == null ? null : resolver(key?.ToString(), typeof(T));
            return new AsyncOperationHandle<T>(found is T t ? t : default);
        }
    }

    // Only held as a field by the mod.
    public class AssetReference { }
}

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public struct AsyncOperationHandle<TObject>
    {
        internal AsyncOperationHandle(TObject result) { Result = result; }
        public TObject Result { get; }
        public TObject WaitForCompletion() => Result;
    }
}

namespace UnityEngine.ResourceManagement.Util { internal static class StandInNamespace { } }
