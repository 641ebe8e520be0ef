/*
 * Holds the current state name in a mutable static, starting empty, plus three state name
 * constants.
 */
using UnityEngine;

public class STATE_DEFINE {
	public static string State = string.Empty;
	
	public const string STATE_LOADDING = "STATE_LOADDING";
	
	public const string STATE_MISSION = "STATE_MISSION";
	
	public const string STATE_MAIN_GAME = "STATE_MAIN_GAME";
}
