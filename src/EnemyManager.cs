using UnityEngine;
using System.Collections.Generic;

/// <summary>Creates the groups of enemys.txt in turn during a run, each after its wait time, looping.</summary>
public class EnemyManager : MonoBehaviour {

	/// <summary>False: parts that are done with go back to the factory pool instead of being hidden in place.</summary>
	public static bool isBeforehandBuild = false;

	private List<EnemyVo> enemyVos = new List<EnemyVo> ();
	private int createIndex;

	void Awake () {
		AssetsLoader.LoadTableFromLocal ("enemys", OnLoadOver);
	}

	/// <summary>Rows: waitTime, moveSpeed, createPositionId, formInfo (rows by "|", cells by ",").</summary>
	private void OnLoadOver (string text) {
		foreach (string row in text.Split (new string[]{"\r\n"}, System.StringSplitOptions.RemoveEmptyEntries)) {
			string[] info = row.Split ('\t');
			EnemyVo vo = new EnemyVo ();
			vo.waitTime = float.Parse (info [0], System.Globalization.CultureInfo.InvariantCulture);
			vo.moveSpeed = float.Parse (info [1], System.Globalization.CultureInfo.InvariantCulture);
			vo.createPositionId = int.Parse (info [2]);
			foreach (string cells in info [3].Split ('|')) {
				vo.formInfo.Add (new List<string> (cells.Split (',')).ConvertAll (int.Parse));
			}
			enemyVos.Add (vo);
		}
	}

	public void StartCreate () {
		StopCreate ();
		createIndex = 0;
		Invoke ("CreateNext", enemyVos [createIndex].waitTime);
	}

	private void CreateNext () {
		EnemyFactory.instance.CreateEnemy (enemyVos [createIndex]);
		createIndex = (createIndex + 1) % enemyVos.Count;
		Invoke ("CreateNext", enemyVos [createIndex].waitTime);
	}

	public void StopCreate () {
		CancelInvoke ("CreateNext");
	}
}
