/*
 * Keeps the ordered list of universe Data assets as a ScriptableObject singleton, with the
 * tutorial and graphics-detection universes held apart from it. Before the first scene loads, the
 * resource is loaded and replaced by a runtime copy. Initialize sets each universe's unlocked
 * state, then UpdateLists splits the list into unlocked and locked lists, and Data.Unlock rebuilds
 * these after every unlock. The other members search the list by asset name, product id or title.
 */
using System.Collections.Generic;
using UnityEngine;
using SmartUnity;
using Cores.Saves;
using Cores.Settings;

namespace Universes
{
    [ExecutionOrder(-4000)]
    [ScriptableObjectSingle("Datas")]
    public class UniverseList : ScriptableObjectSingle<UniverseList>
    {
        public static UniverseList Instance { get { return instance; } } 

        [Space(10f), SerializeField] Data tutorial;
        public Data Tutorial { get { return tutorial; } }

        [SerializeField] Data graphicsDetection;
        public Data GraphicsDetection { get { return graphicsDetection; } }

        [Space(10f), SerializeField] List<Data> list = new List<Data>();
        public List<Data> List { get { return list; } }

        List<Data> listUnlocked = new List<Data>();
        public List<Data> ListUnlocked { get { return listUnlocked; } }

        List<Data> listLocked = new List<Data>();
        public List<Data> ListLocked { get { return listLocked; } }

        public List<Data> ListUnlockable
        {
            get
            {
                // Built anew on each read. A locked universe is offered once the unlocked count
                // reaches its UnlockAfter: with 3 unlocked, locked entries needing 2 and 4 give
                // only the first.
                List<Data> listUnlockable = new List<Data>();
                int listUnlockedCount = listUnlocked.Count;

                foreach (Data dataLocked in listLocked)
                    if (dataLocked.UnlockAfter <= listUnlockedCount)
                        listUnlockable.Add(dataLocked);

                return listUnlockable;
            }
        }

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        public static void OnBeforeSceneLoad()
        {
            LoadResource();

            // The loaded instance is swapped for a copy made with ScriptableObject.Instantiate.
            _instance = ScriptableObject.Instantiate(_instance);
        }

        public void Initialize(Data.Force _forceUniverse = Data.Force.Default)
        {
            foreach (Data data in list)
                data.Initialize(_forceUniverse);
            UpdateLists();
        }

        public int CheckUnlockHighscore()
        {
            // Returns the index of the last universe unlocked in this pass, or -1 if none
            // unlocked; if entries 2 and 5 unlock, it returns 5. Each unlock also rebuilds the
            // lists through Data.Unlock.
            int universeLastUnlockedIndex = -1;
            for(int i = 0; i < list.Count; i++)
            {
                if (list[i].CheckUnlockHighscore())
                    universeLastUnlockedIndex = i;
            }
            return universeLastUnlockedIndex;
        }

        public Data SearchByName(string _name)
        {
            // Compares the asset name, not the Title.
            foreach (Data element in list)
                if (element.name == _name)
                    return element;
            return null;
        }

        internal Data SearchByProduct(UnityEngine.Purchasing.ProductDefinition _productDefinition)
        {
            foreach (Data element in list)
                if (string.Equals(element.ProductId, _productDefinition.id, System.StringComparison.Ordinal))
                    return element;
            return null;
        }

        /// <summary>
        /// Returns -1 when the universe is absent, as List.IndexOf does. The title overload below
        /// returns 0 instead, which looks the same as a match on the first entry.
        /// </summary>
        public int UniverseNumberOnList(Data _universe) { return list.IndexOf(_universe); }
        public int UniverseNumberOnList(string _title)
        {
            for (int i = 0; i < list.Count; i++)
                if (list[i].Title == _title)
                    return i;
            return 0;
        }

        public void UpdateLists()
        {
            // Both lists are cleared and refilled in the order of the main list.
            listUnlocked.Clear();
            listLocked.Clear();
            foreach (Data data in list)
                if (data.Unlocked)
                    listUnlocked.Add(data);
                else
                    listLocked.Add(data);
        }
    }
}
