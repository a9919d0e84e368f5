/*
 * Persisted per-universe progress: the name of the last universe played, and a list of
 * UniverseSave entries keyed by id with an unlock flag, best score and food count. GetUniverseSave
 * scans the list in order and returns the first entry with a matching id. When none exists it
 * creates and appends a locked, zeroed entry, so it never returns null.
 */
using SmartUnity.Saves;
using System.Collections.Generic;
using UnityEngine;

namespace Cores.Saves
{
	public class Universe : Data<Universe>
	{
		[System.Serializable]
		public class UniverseSave
		{
			[SerializeField] int id;

			[SerializeField] bool unlocked;
			[SerializeField] int bestScore;
			[SerializeField] int foodAte;

			public int ID => id;

			public bool Unlocked => unlocked;
			public void SetUnlocked(bool _value)
			{
				unlocked = _value;
			}

			public int BestScore => bestScore;
			public void SetBestScore(int _value)
			{
				bestScore = _value;
			}

			public int FoodAte => foodAte;
			public void SetFoodAte(int _value)
			{
				foodAte = _value;
			}

			public UniverseSave(int _id)
			{
				id = _id;
			}
		}

		[SerializeField] string lastUniversePlayed = "";
		[SerializeField] List<UniverseSave> universes = new List<UniverseSave>();

		public string LastUniversePlayed => lastUniversePlayed;
		public void SetLastUniversePlayed(string _value)
		{
			lastUniversePlayed = _value;
		}

		public List<UniverseSave> Universes => universes;
		public UniverseSave GetUniverseSave(int _universe)
		{
			foreach(UniverseSave _save in universes)
			{
				if(_save.ID == _universe)
					return _save;
			}

			// The new entry lives in the list straight away but reaches storage only on the next
			// Save.
			UniverseSave _localSave = new UniverseSave(_universe);
			universes.Add(_localSave);
			return _localSave;
		}
	}
}
