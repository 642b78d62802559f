/// <summary>An entry of the level editor's list.</summary>
public class LevelVo {
	public string levelName;
}
