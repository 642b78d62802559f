/*
 * Holds localized strings in static tables and tracks the language in use. InitStringData loads a
 * tab-separated table whose first line lists language codes and whose later lines each hold a key
 * followed by its texts, filling one key-to-text map per language. SetLanguage maps a
 * SystemLanguage to a code, using EN for any language not listed, and asks the screens' mediators
 * to refresh their texts. GetText looks up a key in the current language's map and falls back to
 * the key itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class StringUtil {

	#region fields
	public static SystemLanguage currentLanguage;
	
	public static Dictionary<string,Dictionary<string, string>> list = new Dictionary<string, Dictionary<string, string>>();
	
	public static string currentLanguageText = string.Empty;
	#endregion
	

	
	# region Public Methods
	
	public static void InitStringData(){
		
		// SetLanguage refreshes the UI only once settingMediator exists. Until then it just picks
		// the language code.
		AssetsLoader.LoadTableFromLocal("13languages",TableLoaderOver);
		
		SetLanguage(Application.systemLanguage);

		
	}

	private static void TableLoaderOver(string text){
		// Rows are split only on CRLF, so a file with bare LF line endings would read as a single
		// header row.
		string[] lines = text.Split (new string[]{"\r\n"}, System.StringSplitOptions.None);
		string first = lines [0];
		string[] languages = first.Split (new string[]{"\t"}, System.StringSplitOptions.None);
		
		for (int i = 0; i < languages.Length; i++) {
			string language = languages [i];
			// The header's first column, which sits above the keys, also gets a map, and that map
			// ends up pairing each key with itself.
			list [language] = new Dictionary<string, string> ();
		}
		
		int len = lines.Length;
		for (int j = 1; j < len; j++) {
			string data = lines [j];
			// Blank rows, such as the one left by a trailing CRLF, are skipped.
			if(data==string.Empty){
				continue;
			}
			string[] values = data.Split(new string[]{"\t"}, System.StringSplitOptions.None);
			string key = values[0];
			// Cells are matched to languages by column. A row with fewer cells leaves the later
			// languages without that key, so GetText returns the key for them.
			for (int k = 0; k < values.Length; k++) {
				string language = languages [k];
				Dictionary<string, string> map = list [language];
				string content = values[k];
				map[key] = content;
			}
		}

	}
	
	public static string GetText(string key){
		// Throws KeyNotFoundException if the table has no column named with the current code.
		Dictionary<string, string> map = list [currentLanguageText];
		if (map.ContainsKey (key)) {
			return map [key];
		}
		return key;
	}

	public static void SetLanguage(SystemLanguage value){
		currentLanguage = value;

		switch (value) {
   
		case SystemLanguage.Dutch:
			currentLanguageText = "NL";
			break;
		case SystemLanguage.Chinese:
		case SystemLanguage.ChineseSimplified:
			currentLanguageText = "CN";
			break;
		case SystemLanguage.ChineseTraditional:
			currentLanguageText = "TN";
			break;
		case SystemLanguage.French:
			currentLanguageText = "FR";
			break;
		case SystemLanguage.German:
			currentLanguageText = "DE";
			break;
		case SystemLanguage.Russian:
			currentLanguageText = "RU";
			break;
		case SystemLanguage.Japanese:
			currentLanguageText = "JP";
			break;
		case SystemLanguage.Korean:
			currentLanguageText = "KR";
			break;
		case SystemLanguage.Portuguese:
			currentLanguageText = "PT";
			break;
		case SystemLanguage.Spanish:
			currentLanguageText = "ES";
			break;
		case SystemLanguage.Italian:
			currentLanguageText = "IT";
			break;
		case SystemLanguage.Turkish:
			currentLanguageText = "TR";
			break;
		default:
			currentLanguageText = "EN";
			break;
		}
		UpdateLanguage ();
	}

	private static void UpdateLanguage(){
		// Before settingMediator exists, only the language code is changed and no screen is
		// refreshed.
		if (Main.instance.settingMediator == null) {
			return;
		}
		Main.instance.settingMediator.UpdateStringText (); 
		Main.instance.mainUIMediator.UpdateStringText ();
		Main.instance.shopMediator.UpdateStringText ();
		Main.instance.goldShopMediator.UpdateStringText ();
		Main.instance.rewardMediator.UpdateStringText ();
		Main.instance.gameOverMediator.UpdateStringText ();
	}
	#endregion
}
