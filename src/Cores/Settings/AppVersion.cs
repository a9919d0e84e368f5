/*
 * Migrates the old saves into the new save system once, then records the running app version in
 * the settings save.
 */
using Cores.Saves;
using UnityEngine;

namespace Cores.Settings
{
	public class AppVersion
	{
		public static void Check()
		{
			// Migration from old Save System to new Save System
			if (Saves.Manager.SaveSetting.Version == "0.0.0" && Saves.OldSaves.Setting.GetVersion() != "0.0.0")
			{
				Saves.OldSaves.Setting.CopyToNewSaveSystem(Saves.Manager.SaveSetting);
				Saves.Manager.SaveSetting.Save();

				Saves.OldSaves.Universe.CopyToNewSaveSystem(Saves.Manager.SaveUniverse);
				Saves.Manager.SaveUniverse.Save();

				Saves.OldSaves.User.CopyToNewSaveSystem(Saves.Manager.SaveUser);
				Saves.Manager.SaveUser.Save();
			}

			Manager.SaveSetting.SetVersion(Application.version);
			Manager.SaveSetting.Save();
		}
	}
}
