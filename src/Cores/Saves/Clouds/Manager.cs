/*
 * Default cloud-save and achievement service that does nothing. Availability and authentication
 * report false. Login, Logout, LoadData and SaveData call their callback at once with false, and
 * ShowAchievements never calls its callback. Every member is virtual so a subclass can replace it,
 * and callers must cope with the false results.
 */
using SmartUnity;
using System;
using UnityEngine;

namespace Cores.Saves.Clouds
{
	[DEPRECATEDSingleton(true)]
	public class Manager : DEPRECATEDSingleton<Manager>
	{
		public virtual void Initialize()
		{
		}
		public virtual bool ServiceAvailable()
		{
			return false;
		}
		public virtual void Login(Action<bool> _callback, bool _autoLoading = true, bool _silent = false)
		{
			// The callback runs synchronously before Login returns, and a null callback throws a
			// NullReferenceException here.
			_callback(false);
		}
		public virtual void Logout(Action<bool> _callback)
		{
			_callback(false);
		}
		public virtual bool Authenticated()
		{
			return false;
		}
		public virtual void IncrementUniverseAchievement(Universes.Data _universeData, int _value)
		{
		}
		public virtual void ShowAchievements(Action _callback)
		{
		}
		public virtual void IncrementPointUse(int _value)
		{
		}
		public virtual void IncrementPointAddInGame(int _value)
		{
		}
		public virtual void IncrementPointAddFree(int _value)
		{
		}
		public virtual void IncrementPointAddVideoAds(int _value)
		{
		}
		public virtual void IncrementPointOther(int _value)
		{
		}
		public virtual void LoadData(Action<bool> _callback)
		{
			_callback(false);
		}
		public virtual void SaveData(Action<bool> _callback)
		{
			_callback(false);
		}
		public virtual void ManageSaves()
		{
		}
	}
}
