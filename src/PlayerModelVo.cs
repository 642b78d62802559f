using System;

/// <summary>One row of roles.txt, with whether the player owns the role.</summary>
[Serializable]
public class PlayerModelVo {
	public int id;
	public string roleName;
	public string modelResoundName;
	public int price;
	public int needScore;
	public bool isUnlock;
	public string jumpSound;
	public string doubleJumpSound;
	public string hitSound;
}
