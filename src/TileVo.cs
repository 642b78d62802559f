/*
 * Represents one grid tile by its row, column and type, where each type is shown by its own child
 * object. SetTileType hides all the type objects and then shows the one for the given type, so at
 * most one of them is visible.
 */
using UnityEngine;

public class TileVo : MonoBehaviour {

	public enum TileType{
		EMPTY = -1,
		SELECTED = -2,
		BOX1 = 1,
		TWO_BOX1 = 11,
		THREE_BOX1 = 111,
		BOMB_BOX = 12,
		SNACK = 4,
		AIR_JUMP_POINT = 8,
		GOLD = 9,
		Spring = 90
	}

	public int rowIndex;

	public int columnIndex;

	public TileType tileType = TileType.EMPTY;

	public GameObject empty;

	public GameObject selected;

	public GameObject box1;

	public GameObject two_box1;

	public GameObject three_box1;

	public GameObject bomb_box;

	public GameObject snack;

	public GameObject air_jump_point;

	public GameObject gold;

	public GameObject spring;

	public void SetTileType(TileType type){
		tileType = type;

		hideAllObject ();

		switch (type) {
		case TileType.BOX1:
			box1.SetActive(true);
			break;
		case TileType.TWO_BOX1:
			two_box1.SetActive(true);
			break;
		case TileType.THREE_BOX1:
			three_box1.SetActive(true);
			break;
		case TileType.Spring:
			spring.SetActive(true);
			break;
		case TileType.SNACK:
			snack.SetActive(true);
			break;
		case TileType.GOLD:
			gold.SetActive(true);
			break;
		case TileType.BOMB_BOX:
			bomb_box.SetActive(true);
			break;
		case TileType.AIR_JUMP_POINT:
			air_jump_point.SetActive(true);
			break;
		// EMPTY and SELECTED leave every type object hidden. The empty and selected objects are
		// never toggled by this method or by hideAllObject.
		case TileType.EMPTY:
			break;
		}
	}

	private void hideAllObject(){
		box1.SetActive(false);
		two_box1.SetActive(false);
		three_box1.SetActive(false);
		bomb_box.SetActive(false);
		snack.SetActive(false);
		air_jump_point.SetActive(false);
		gold.SetActive(false);
		spring.SetActive(false);
	}

}
