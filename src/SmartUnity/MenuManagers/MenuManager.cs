/*
 * Keeps two static lists, the types whose load has started and the menu objects that have loaded,
 * so either can be checked before loading a menu again. Data lookups search MenuList by type.
 * Loader and Unloader each create a new helper on every call.
 */
using System.Collections.Generic;

namespace SmartUnity.MenuManagers
{
    /// <summary>
    /// Finds each menu's Data in MenuList and keeps track of the menus loaded and in load.
    /// </summary>
    public static class MenuManager
    {
        private static readonly List<MenuNotTyped> menusLoaded = new List<MenuNotTyped>();
        private static readonly List<System.Type> menusInLoad = new List<System.Type>();

        public static Data GetDataByType(System.Type _type)
        {
            // Returns null when no entry's type matches, for example when a typeName does not
            // resolve to a type.
            return MenuList.List.Find(_data => _data.Type == _type);
        }

        public static bool MenuIsLoadedOrInLoad(System.Type _type)
        {
            // A destroyed menu fails the truthiness check and does not count as loaded.
            return menusInLoad.Contains(_type) || menusLoaded.Exists(_menu => _menu && _menu.GetType() == _type);
        }

        public static void AddMenuInLoad(System.Type _type)
        {
            // There is no duplicate check, and Remove drops only one entry, so a type added twice
            // needs two removes.
            menusInLoad.Add(_type);
        }

        public static void RemoveMenuInLoad(System.Type _type)
        {
            menusInLoad.Remove(_type);
        }

        public static void AddMenuLoaded(MenuNotTyped _menu)
        {
            // Menus destroyed without being unloaded are dropped here.
            menusLoaded.RemoveAll(_loaded => !_loaded);
            menusLoaded.Add(_menu);
        }

        public static void RemoveMenuUnloaded(MenuNotTyped _menu)
        {
            menusLoaded.Remove(_menu);
        }

        public static T GetLoadedMenu<T>() where T : MenuNotTyped
        {
            // Returns the first live menu of type T or of a subclass, or null.
            return (T)menusLoaded.Find(_menu => _menu && _menu is T);
        }

        public static Loader<T> Loader<T>() where T : MenuNotTyped
        {
            return new Loader<T>();
        }

        public static Unloader<T> Unloader<T>() where T : MenuNotTyped
        {
            return new Unloader<T>();
        }
    }
}
