using UnityEngine;

public class AssetsLoader {
	/// <summary>Hands the text of the Resources table name to callback, at once.</summary>
	public static void LoadTableFromLocal (string name, System.Action<string> callback) {
		TextAsset table = Resources.Load (name) as TextAsset;
		callback (table.text);
	}
}
