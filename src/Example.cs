/*
 * Starts the analytics SDK with logging on when the scene starts, then draws two on-screen buttons
 * that report a level start or a level finish.
 */
using UnityEngine;


public class Example : MonoBehaviour {
	// Use this for initialization
	void Start () {
		Umeng.Analytics.StartWithAppKeyAndChannelId("app key","App Store");

		Umeng.Analytics.SetLogEnabled(true);
	}

	void  OnGUI(){
		if(GUI.Button(new Rect(150, 100, 500, 100), "StartLevel")){ 
			Umeng.GA.StartLevel("your level name");
		}
		if(GUI.Button(new Rect(150, 300, 500, 100), "FinishLevel")){ 
			Umeng.GA.FinishLevel("your level name");
		}
	}
	
}
