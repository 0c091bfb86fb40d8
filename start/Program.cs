// The start: the host's part of Unity for this game. It points the save folder (argument 1,
// default ./save), sets the screen, loads InitScene, puts the Manager in it as the scene does,
// runs frames until the Title scene is loaded and prints the result: the log, then the selected
// profile (its first reading stores the SelectedHero pref, so a later run keeps the profiles).
using System;
using System.IO;
using System.Linq;
using UnityEngine;

static class Program
{
	static int Main(string[] args)
	{
		Application.persistentDataPath = Path.GetFullPath(args.Length > 0 ? args[0] : "save");
		Directory.CreateDirectory(Application.persistentDataPath);
		bool firstRun = !PlayerPrefs.HasKey("SelectedHero");
		Screen.SetResolution(720, 1280, true);
		Screen.dpi = 320;
		Application.LoadLevel("InitScene");
		Engine.Frame();
		UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Core/Manager"));
		int frames = 0;
		while (Application.loadedLevelName != "Title" && frames < 300) {
			Engine.Frame();
			frames++;
		}
		Engine.Run(1f);
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		Console.WriteLine("{0} run: scene {1} after {2} frames; layout {3}; {4} level {5}, coins {6}, gems {7}",
			firstRun ? "First" : "Later", Application.loadedLevelName, frames, Manager.UserProfileManager.LayoutSetting, profile.HeroKey, profile.HeroLevel, profile.Coins, profile.Gems);
		Console.WriteLine("skills {0}; units {1}; slot SP {2}, summon slots {3}; slot items {4}",
			string.Join(",", profile.SelectedSP), string.Join(",", profile.AllArmyLevel.Where(u => u.Value.LevelNum != "-1").Select(u => u.Key)), profile.SpSlotLimit, profile.SummonLimit, string.Join(",", profile.SlotItemKey[0]));
		return Application.loadedLevelName == "Title" && Engine.Exceptions.Count == 0 ? 0 : 1;
	}
}
