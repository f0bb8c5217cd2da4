/*
 * Starts and stops the game's shared services in one place. Initialize sets up the config pool,
 * makes sure each MonoSingleton manager exists, and then sets up the resources manager.
 * Uninitialize releases all of them.
 */
namespace Valmevia
{
    public static class ModuleCenter
    {
        public static void Initialize()
        {
            // ConfigPool is initialized before any other service is touched.
            var configPool = Singleton<ConfigPool>.Instance;
            configPool.Initialize();

            // These managers are only obtained through GetSingleton here; no Initialize call is
            // made on them in this method.
            MonoSingleton<PoolManager>.GetSingleton();
            
            MonoSingleton<WindowManager>.GetSingleton();

            MonoSingleton<SpriteManager>.GetSingleton();

            MonoSingleton<EntityManager>.GetSingleton();

            MonoSingleton<SoundManager>.GetSingleton();

            MonoSingleton<DropManager>.GetSingleton();

            var resourcesManager = Singleton<ResourcesManager>.Instance;
            resourcesManager.Initialize();
        }

        public static void Uninitialize()
        {
            var configPool = Singleton<ConfigPool>.Instance;
            configPool.Uninitialize();

            // Release runs in the same order as startup rather than reversed, so ResourcesManager
            // is released last.
            var poolManger = MonoSingleton<PoolManager>.Instance;
            poolManger.Release();

            var windowManager = MonoSingleton<WindowManager>.Instance;
            windowManager.Release();

            var sprManager = MonoSingleton<SpriteManager>.Instance;
            sprManager.Release();

            var entityManager = MonoSingleton<EntityManager>.Instance;
            entityManager.Release();

            var soundManager = MonoSingleton<SoundManager>.Instance;
            soundManager.Release();

            var dropManager = MonoSingleton<DropManager>.Instance;
            dropManager.Release();

            var resourcesManager = Singleton<ResourcesManager>.Instance;
            resourcesManager.Release();
        }
    }
}
