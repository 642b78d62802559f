/*
 * Holds the level editor's scene references and turns left-clicks on grid tiles into tile-type
 * changes. init must run before a click reaches Update, because Update reads the mediator's
 * currentSelectType.
 */
using UnityEngine;

public class EditLevelView : MonoBehaviour {

		public GameObject levelListPanel;
		public GameObject levelEditPanel;
		public GameObject returnMainButton;
		public GameObject randomTestButton;
		public GameObject orderTestButton;
		public GameObject exportLevelDataButton;
		public UITable levelListTable;
		public GameObject levelButonModel;
		public GameObject addButton;
		public GameObject deleteButton;
		public GameObject sortButton;
	
		public GameObject returnListButton;
		public GameObject deleteTileButton;
		public UILabel waitTimeLabel;

		public UILabel SpeedLabel;
		public GameObject testPlayButton;
		public GameObject tileBox1;
		public GameObject tileBox2;
		public GameObject tileBox3;
		public GameObject tileBomBox;
		public GameObject tileJumpPont;
		public GameObject tileSnag;
		public GameObject tileSpring;
		public GameObject tileCoin;
		public GameObject levelTileContainer;
		public GameObject tileModel;
		public GameObject plantObject;
	public EditLevelMediator mediator;
	public TileVo selectTile;

	public  void init(){
		
		// The mediator's constructor wires listeners to the fields above, so those fields must
		// already be assigned.
		mediator = new EditLevelMediator (this);
	}

	private Ray _ray;
	// Update is called once per frame
	void Update () {
		if(Input.GetMouseButtonDown(0)){
			_ray = Main.instance.shopView.sceneCamera.ScreenPointToRay(Input.mousePosition);
			// Casts up to 200 units against the "tiles" layer only. The loop breaks after the
			// first returned hit, so at most one tile changes per click, and with no hits nothing
			// changes.
			RaycastHit[] hits = Physics.RaycastAll(_ray, 200, 1 << LayerMask.NameToLayer("tiles"));
			foreach (RaycastHit hit in hits){
				TileVo tile = hit.collider.GetComponent<TileVo>();
				selectTile = tile;
				tile.SetTileType(mediator.currentSelectType);
				break;
			}
		}
	}

	void OnDrag (Vector2 delta)
	{
		// The horizontal drag delta is added unscaled to plantObject's local z. The vertical delta
		// is ignored.
		this.plantObject.transform.localPosition += new Vector3 (0, 0, delta.x);
	}
}
