
/*
 * Typed layer over MenuNotTyped: each T keeps its own static instance, cast in Awake, plus static
 * entries for its loader, unloader and loaded state.
 */
namespace SmartUnity.MenuManagers
{
    public abstract class Menu<T>: MenuNotTyped where T:Menu<T>
    {
        protected static T instanceTyped;

        public new void Awake()
        {
            base.Awake();
            instanceTyped = (T)instance;
        }

        public static Loader<T> Loader => MenuManager.Loader<T>();

        public static Unloader<T> Unloader => MenuManager.Unloader<T>();

        public static bool IsLoaded => instanceTyped != null;
    }
}
