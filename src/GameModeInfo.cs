/*
 * Static registry that maps each GameMode to its scene name and display titles, filled once by the
 * static constructor when the type is first used.
 */
using System;
using System.Collections.Generic;

namespace Oblerio {
	public class GameModeInfo {
		public static Dictionary<GameMode, GameModeInfo> All = new Dictionary<GameMode, GameModeInfo>();

		public GameMode Mode;
		public String Scene;
		public String Title;
		public String Title2;

		static GameModeInfo() {
			// Title2 holds the same title broken over two lines with a newline. Dictionary.Add
			// throws if the same mode is registered twice.
			All.Add (GameMode.DeathMatch1, new GameModeInfo () {
					Mode = GameMode.DeathMatch1,
					Scene = "DeathMatch01",
					Title = "Death Match 01",
					Title2 = "Death \nMatch 01"
				});
			All.Add (GameMode.CaptureTheFlag1, new GameModeInfo () {
					Mode = GameMode.CaptureTheFlag1,
					Scene = "CaptureTheFlag01",
					Title = "Capture The Flag 01",
					Title2 = "Capture\nThe Flag 01"
				});
			All.Add (GameMode.CaptureTheFlag2, new GameModeInfo () {
					Mode = GameMode.CaptureTheFlag2,
					Scene = "CaptureTheFlag02",
					Title = "Capture The Flag 02",
					Title2 = "Capture\nThe Flag 02"
				});
			All.Add (GameMode.CoopGame1, new GameModeInfo () {
					Mode = GameMode.CoopGame1,
					Scene = "CoopGame01",
					Title = "Coop Game 01",
					Title2 = "Coop\nGame 01"
				});
		}
	}
}
