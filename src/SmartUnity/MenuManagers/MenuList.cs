/*
 * Keeps the list of menu Data in a single ScriptableObject asset, readable through the static
 * List, and calls LoadResource before the first scene loads.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SmartUnity.MenuManagers
{
    [ScriptableObjectSingle("Datas")]
    public class MenuList : ScriptableObjectSingle<MenuList>
    {
        [SerializeField] List<Data> list = new List<Data>();
        public static List<Data> List => instance.list;
        
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        private static void OnBeforeSceneLoad()
        {
            LoadResource();
        }
        
        public static void AddData(string _name, string _type, string _scene)
        {
            // AddData adds without checking for duplicates, so the same Data can appear twice.
            instance.list.Add(new Data(_name, _type, _scene));
        }
        
        public static void AddData(Data _data)
        {
            instance.list.Add(_data);
        }
        
        public static void RemoveData(Data _data)
        {
            instance.list.RemoveIfContains(_data);
        }
    }
}
