/*
 * Drives the level-editor screen. The constructor hooks the view's buttons to handlers. Show
 * switches to the level-list panel and, on its first call, builds hidden preview pieces under
 * tileModel, one button per level and a columnCount × rowCount grid of tile clones. A palette
 * click stores a tile type in currentSelectType. The view's Update reads that field when a grid
 * tile is clicked. The list and edit panels are toggled against each other, so only one of them is
 * active at a time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class EditLevelMediator
{
	private EditLevelView _view;
	/// <summary>
	/// Read by EditLevelView.Update on every tile click. It holds the enum's zero value until a
	/// palette button is first clicked.
	/// </summary>
	public TileVo.TileType currentSelectType;
	/// <summary>
	/// The last highlighted palette button, so the next click can reset its tint to white. It is
	/// null until the first click.
	/// </summary>
	private GameObject prevTargetButton;
	public EditLevelMediator (EditLevelView view)
	{
		this._view = view;
		// Handlers are added with +=, so each construction adds another set to the same view
		// objects.
		InitEventListener ();
	}


	private void InitEventListener ()
	{
		UIEventListener.Get (this._view.returnListButton).onClick += this.OnReturnLevelList;
		UIEventListener.Get (this._view.returnMainButton).onClick += this.OnReturnMain;

		// All nine palette buttons, delete included, share OnClickBox, which tells them apart by
		// comparing the clicked object with each view field.
		UIEventListener.Get (this._view.tileBox1).onClick += this.OnClickBox;
		UIEventListener.Get (this._view.tileBox2).onClick += this.OnClickBox;
		UIEventListener.Get (this._view.tileBox3).onClick += this.OnClickBox;
		UIEventListener.Get (this._view.tileBomBox).onClick += this.OnClickBox;
		UIEventListener.Get (this._view.tileCoin).onClick += this.OnClickBox;
		UIEventListener.Get (this._view.tileJumpPont).onClick += this.OnClickBox;
		UIEventListener.Get (this._view.tileSnag).onClick += this.OnClickBox;
		UIEventListener.Get (this._view.tileSpring).onClick += this.OnClickBox;
		UIEventListener.Get (this._view.deleteTileButton).onClick += this.OnClickBox;
	}

	void OnReturnMain (GameObject go)
	{
		this.Close ();
		// The editor view is hidden before control is handed back to Main.
		Main.instance.OnReturnStartView ();

	}

	private void OnReturnLevelList (GameObject go)
	{
		// Only the panels are toggled. The level buttons and the grid stay built and keep their
		// state.
		this._view.levelEditPanel.SetActive (false);
		this._view.levelListPanel.SetActive (true);
	
	}

	/// <summary>
	/// Order matters: the list panel is shown and the edit panel hidden before content is built.
	/// InitModelTile must run before InitTiles, because each grid tile is cloned from tileModel and
	/// only then carries the preview objects. The level buttons and the grid are built on the first
	/// Show only.
	/// </summary>
	public void Show ()
	{
		this._view.gameObject.SetActive (true);
		this._view.levelListPanel.SetActive (true);
		this._view.levelEditPanel.SetActive (false);
		// isInitModelTile is set inside InitModelTile, so this one flag guards all three builders.
		// Later Show calls only reset the panels.
		if (!isInitModelTile) {
			InitModelTile();
			InitLevelList ();
			InitTiles ();
		}
	}

	private void InitLevelList ()
	{
		// The list holds a single LevelVo created here, so exactly one level button is produced.
		LevelVo lv = new LevelVo ();
		lv.levelName = "11111";
		List<LevelVo> levels = new List<LevelVo>();
		levels.Add(lv);



		GameObject levelButtonModel = this._view.levelButonModel;
		for (int i=0; i<levels.Count; i++) {
			LevelVo vo = levels[i];
			GameObject btn = GameObject.Instantiate(levelButtonModel) as GameObject;
			btn.transform.SetParent(this._view.levelListTable.transform);
			btn.transform.localPosition = Vector3.zero;
			btn.transform.localScale = Vector3.one;
			// Buttons are named by index, but OnOpenEditPanel ignores which button was clicked.
			// Every button opens the same edit panel.
			btn.name = i.ToString();
			btn.SetActive(true);
			
			UIEventListener.Get(btn).onClick +=OnOpenEditPanel;
		}
		
		// Reposition must follow the additions so the UITable lays out its new children.
		this._view.levelListTable.Reposition ();
	}

	void OnOpenEditPanel (GameObject go)
	{
		this._view.levelListPanel.SetActive(false);
		this._view.levelEditPanel.SetActive(true);
	}

	/// <summary>
	/// With the defaults, the grid holds 20 × 10 = 200 clones, spaced 1.3 units apart in both
	/// directions.
	/// </summary>
	public int columnCount = 20;
	public int rowCount = 10;
	private float cubeWidth = 1.3f;
	private float cubeHeight = 1.3f;
	
	private bool isInitModelTile;

	private void InitModelTile() {

		if (isInitModelTile) {
			return;
		}

		isInitModelTile = true;


		// Each type is used as an index into EnemyFactory.boxPath. The loaded source is then
		// instantiated and parked as a hidden child of tileModel.
		List<EnemyFactory.ObjectType> objectTypes = new List<EnemyFactory.ObjectType> ();
		objectTypes.Add (EnemyFactory.ObjectType.BOX1);
		objectTypes.Add (EnemyFactory.ObjectType.TWO_BOX1);
		objectTypes.Add (EnemyFactory.ObjectType.THREE_BOX1);
		objectTypes.Add (EnemyFactory.ObjectType.Spring);
		objectTypes.Add (EnemyFactory.ObjectType.SNACK);
		objectTypes.Add (EnemyFactory.ObjectType.GOLD);
		objectTypes.Add (EnemyFactory.ObjectType.BOMB_BOX);
		objectTypes.Add (EnemyFactory.ObjectType.AIR_JUMP_POINT);

		for (int i=0; i<objectTypes.Count; i++) {
			string path = EnemyFactory.instance.boxPath [(int)objectTypes [i]];
			GameObject source = EnemyFactory.GetObjectSourceBy (path);
			GameObject instanceTile = GameObject.Instantiate(source) as GameObject;
			instanceTile.transform.SetParent(this._view.tileModel.transform);
			instanceTile.transform.localPosition = Vector3.zero;
			instanceTile.transform.localScale = Vector3.one;
			instanceTile.transform.localEulerAngles = new Vector3(0,-90,0);
			
			// Made kinematic so the previews are not moved by physics.
			if(instanceTile.GetComponent<Rigidbody>() != null){
				instanceTile.GetComponent<Rigidbody>().isKinematic = true;
			}
			instanceTile.SetActive(false);
			// The preview is stored in the tileModel TileVo field that matches its type. Unity's
			// Instantiate remaps references to children inside the cloned hierarchy, so every grid
			// tile's TileVo points at its own copies.
			TileVo vo = this._view.tileModel.GetComponent<TileVo>();
			switch (objectTypes[i]) {
			case EnemyFactory.ObjectType.BOX1:
				vo.box1 = instanceTile;
				break;
			case EnemyFactory.ObjectType.TWO_BOX1:
				vo.two_box1 = instanceTile;
				break;

			case EnemyFactory.ObjectType.THREE_BOX1:
				vo.three_box1 = instanceTile;
				break;
			case EnemyFactory.ObjectType.Spring:
				vo.spring = instanceTile;
				break;
			case EnemyFactory.ObjectType.SNACK:
				vo.snack = instanceTile;
				break;
			case EnemyFactory.ObjectType.GOLD:
				vo.gold = instanceTile;
				break;
			case EnemyFactory.ObjectType.BOMB_BOX:
				vo.bomb_box = instanceTile;
				break;
			case EnemyFactory.ObjectType.AIR_JUMP_POINT:
				vo.air_jump_point = instanceTile;
				break;
			default:break;
			}

				
			}
	
	}
	
	private void InitTiles ()
	{
		for(int i=0; i<columnCount; i++) {

			for(int j=0; j<rowCount; j++) {
				// One clone of tileModel per cell: column i, row j.
				GameObject instanceTile = GameObject.Instantiate(this._view.tileModel) as GameObject;

				instanceTile.SetActive(true);
				TileVo tileInfo = instanceTile.GetComponent<TileVo>();
				tileInfo.rowIndex = j;
				tileInfo.columnIndex = i;
				float cubeHeight = this.cubeHeight ;
				// The column offset goes into local z, and x stays 0. Example: with tileModel at
				// world x 0, column 2 gives z = −0.65 + 2.6 = 1.95, and row 3 gives y = 3.9.
				float posX = this._view.tileModel.transform.position.x-(this.cubeWidth/2.0f)+i*this.cubeWidth;
				float posY = j*cubeHeight;
				Vector3 position = new Vector3(0,posY,posX);
				// The parent is set before localPosition so the offsets are relative to
				// levelTileContainer.
				instanceTile.transform.parent = this._view.levelTileContainer.transform;
				instanceTile.transform.localPosition = position;
				instanceTile.transform.localScale = Vector3.one;
				if(instanceTile.GetComponent<Rigidbody>() != null){
					instanceTile.GetComponent<Rigidbody>().isKinematic = true;
				}
				
			}
		}
	}
	private void Close ()
	{
		this._view.gameObject.SetActive (false);
	}

	private void OnClickBox (GameObject go)
	{
		// The previous button goes back to white and the clicked one turns green, so at most one
		// button is highlighted.
		if (prevTargetButton != null) {
			prevTargetButton.GetComponent<UISprite>().color = Color.white;
		}
		go.GetComponent<UISprite> ().color = Color.green;
		prevTargetButton = go;
		// Identity comparison against each palette field. deleteTileButton maps to EMPTY. An
		// object that matches none is still highlighted, but currentSelectType stays unchanged.
		if (go.Equals (this._view.tileBox1)) {
			currentSelectType = TileVo.TileType.BOX1;
		} else if (go.Equals (this._view.tileBox2)) {
			currentSelectType = TileVo.TileType.TWO_BOX1;
		} else if (go.Equals (this._view.tileBox3)) {
			currentSelectType = TileVo.TileType.THREE_BOX1;
		} else if (go.Equals (this._view.tileCoin)) {
			currentSelectType = TileVo.TileType.GOLD;
		} else if (go.Equals (this._view.tileJumpPont)) {
			currentSelectType = TileVo.TileType.AIR_JUMP_POINT;
		} else if (go.Equals (this._view.tileSnag)) {
			currentSelectType = TileVo.TileType.SNACK;
		} else if (go.Equals (this._view.tileSpring)) {
			currentSelectType = TileVo.TileType.Spring;
		}else if (go.Equals (this._view.tileBomBox)) {
			currentSelectType = TileVo.TileType.BOMB_BOX;
		}else if (go.Equals (this._view.deleteTileButton)) {
			currentSelectType = TileVo.TileType.EMPTY;
		
		}
	}
}
