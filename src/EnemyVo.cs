using System.Collections.Generic;

/// <summary>One group of enemys.txt: the cell codes by height row, its spawn point, speed and the wait before it.</summary>
public class EnemyVo {
	public List<List<int>> formInfo = new List<List<int>> ();
	public int createPositionId;
	public float moveSpeed;
	public float waitTime;
}
