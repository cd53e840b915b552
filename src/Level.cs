// Level.cs
// Attached to Level
using UnityEngine;
using System.Collections;

// generates the level for current turn

public class Level : MonoBehaviour
{
	public Sprite wallSprite;
	public Sprite cornerSprite;
	public Sprite entrySprite1;
	public Sprite entrySprite2;
	public Sprite exitSprite1;
	public Sprite exitSprite2;
	public Sprite obstacleSprite;

	private GameManager gm;
	private bool needRedraw;
	private GameObject levelRoot;
	private int levelNumber;

	private ArrayList recycled = new ArrayList();
	private int lastGateway = -1;
	private int lastGatewayVal = -1;

	//singleton
	protected Level () {}
	private static Level _instance = null;
	public static Level Instance{
		get {
			if (_instance == null) {
				_instance = FindObjectOfType(typeof(Level)) as Level;
			}
			return _instance;
		}
	}

	void Start ()
	{

	}

	/// <summary>
	/// Caches the GameManager here so Update and the drawing methods can use gm from the first
	/// frame.
	/// </summary>
	void Awake(){
		gm = GameManager.Instance;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Rebuilds the arena once the player passes 340 on either axis, beyond the walls at about
		// 320; needRedraw is set on every frame inside the limits and cleared by DrawLevel, so
		// each crossing triggers only one rebuild.
		if (gm.player.transform.position.y > 340 || gm.player.transform.position.y < -340 ||
						gm.player.transform.position.x > 340 || gm.player.transform.position.x < -340) {
			DrawLevel ();
		} else {
			needRedraw = true;
		}
	}

	public void resetLevel ()
	{
		levelNumber = 0;
		needRedraw = true;
		// With lastGateway at -1, DrawLevel puts the first exit on wall 0 at index 6 and draws no
		// entry gap.
		lastGateway = -1;
		DrawLevel ();
	}

	private GameObject createBrick (Sprite sprite)
	{
		GameObject brick;
		// Reuses the oldest hidden brick from the pool before loading a new Brick prefab.
		if (recycled.Count > 0) {
			brick = recycled [0] as GameObject;
			recycled.RemoveAt (0);
		} else {
			brick = Instantiate (Resources.Load ("Brick")) as GameObject;
		}
		brick.GetComponent<SpriteRenderer> ().sprite = sprite;
		// Scales the sprite to gm.blockSize world units, using rect height for x and rect width
		// for y.
		brick.transform.localScale = new Vector3 (gm.blockSize / sprite.rect.height, gm.blockSize / sprite.rect.width, 1);
		brick.GetComponent<Renderer> ().enabled = true;
		return brick;
	}

	private void drawBrick (float x, float y, int gatewayDir, int wallDir, int idx, int val, ArrayList obsArray)
	{
		// Exit gap is two bricks at indexes val and val+1 where wallDir equals gatewayDir.
		bool isExit = (idx == val || idx == val + 1);
		bool isEntry = false;
		GameObject brick;
		int order = 10;
		Sprite sprite = wallSprite;
		if (gatewayDir == wallDir) {
			if (isExit) {
				sprite = (idx == val ? exitSprite1 : exitSprite2);
			}
		}
		// The entry gap is on the wall opposite the previous exit, with its index mirrored; for
		// example, with nbBlocks 16 and lastGatewayVal 6, the entry bricks are at indexes 8 and 9.
		if (lastGateway == (wallDir + 2) % 4) {
			if (idx == gm.nbBlocks - lastGatewayVal - 2 || idx == gm.nbBlocks - lastGatewayVal - 1) {
				sprite = (idx == gm.nbBlocks - lastGatewayVal - 2 ? entrySprite1 : entrySprite2);
				order = 9;
				isEntry = true;
			}
		}
		// Index 0 is the corner brick of each wall, and it overrides any exit or entry sprite.
		if (idx == 0) {
			sprite = cornerSprite;
			order = 9;
		}
		brick = createBrick (sprite);
		if (gatewayDir == wallDir && isExit) {
			brick.tag = "gateway";
			brick.GetComponent<Renderer> ().enabled = true;
		} else {
			brick.tag = "wall";
			brick.GetComponent<Renderer> ().enabled = true;
		}

		// The z value is used as the draw order, so entry and corner bricks sit at 9 and plain
		// walls at 10.
		brick.transform.position = new Vector3 (x, y, order);
		brick.transform.parent = levelRoot.transform;
		brick.transform.localRotation = Quaternion.Euler (0, 0, -wallDir * 90);	
		// Exit and entry positions are recorded so DrawLevel can keep obstacles away from the
		// gaps.
		if ((gatewayDir == wallDir && isExit) || isEntry) {
			obsArray.Add (brick.transform.position);
		}
	}
	private void DrawLevel ()
	{
		if (!needRedraw) {
			return;
		}
		levelRoot = GameObject.Find ("Level");
		//recycle old level bricks
		foreach (Transform child in levelRoot.transform) {
			if (recycled.Contains(child.gameObject)){
				continue;
			}
			child.gameObject.GetComponent<Renderer> ().enabled = false;
			recycled.Add(child.gameObject);
		}
		levelNumber++;
		GameObject go;
		// Random.Range with ints excludes the upper bound, so this gives 0 to 2, and level 2 gives
		// 1 or 3.
		int gatewayDirection = lastGateway == -1 ? 0 : Random.Range (0, 3);
		if(levelNumber == 2){
			gatewayDirection = 2 * Random.Range(0,2)+1;
		}
		// Rerolls until the exit is not on the entry wall.
		while ((gatewayDirection + 2) % 4 == lastGateway) {
			gatewayDirection = Random.Range (0, 3);
		}
		int gatewayVal = lastGateway == -1 ? 6 : Random.Range (1, 8);
		if (gatewayDirection == lastGateway) {
			// On the same wall as last time, the exit offset (1 to 7) must differ.
			while(gatewayVal == lastGatewayVal){
				gatewayVal = Random.Range(1,8);
			}
		}
		ArrayList gatewayObstacles = new ArrayList();
		int i = 0;
		float distFromLimit = 320 - gm.blockSize / 2;
		// Each pass draws one brick on each wall: 0 bottom, 1 left, 2 top, 3 right. The
		// coordinates are mirrored so that index i counts from a different corner on each wall.
		for (float f = -distFromLimit; f<distFromLimit; f+= gm.blockSize) {
			drawBrick (f, -distFromLimit, gatewayDirection, 0, i, gatewayVal, gatewayObstacles);
			drawBrick (-f, distFromLimit, gatewayDirection, 2, i, gatewayVal, gatewayObstacles);
			drawBrick (-distFromLimit, -f, gatewayDirection, 1, i, gatewayVal, gatewayObstacles);
			drawBrick (distFromLimit, f, gatewayDirection, 3, i, gatewayVal, gatewayObstacles);	
			i++;
		}
		lastGatewayVal = gatewayVal;
		lastGateway = gatewayDirection;

		// One obstacle per 6 points, capped at 8; for example, a score of 20 gives 3 obstacles.
		int obsNum = Mathf.Min (Mathf.FloorToInt (gm.score / 6), 8);
		Vector3 arena = new Vector3(0,0,10);
		int gatewaysAdded = gatewayObstacles.Count;
		for (int j = 0; j < obsNum; j++) {
			go = createBrick (obstacleSprite);
			Vector3 pos = Vector3.zero;
			// Vector3.zero marks a rejected spot, and sampling repeats until a spot is accepted.
			// Spots must be 4 blocks from the gateway bricks and 1 block from earlier obstacles.
			// After game over, they must also be 3 blocks from the centre.
			while (pos == Vector3.zero) {
				pos = new Vector3 (Random.Range (-250, 250), Random.Range (-250, 250), 10);
				int o = 0;
				foreach (Vector3 v in gatewayObstacles) {
					float dist = Vector3.Distance (pos, v);
					float distArena = Vector3.Distance(pos, arena);
					float minDist = (o<gatewaysAdded)?4 * gm.blockSize : gm.blockSize;
					float minDistArena = (gm.gameOver)? 3*gm.blockSize : 0;
					if (dist < minDist || distArena < minDistArena) {
						pos = Vector3.zero;
						break;
					}
					else{
						o++;
					}
				}
			}
			// Adding the spot makes later obstacles keep their distance from it.
			gatewayObstacles.Add (pos);
			go.transform.position = pos;
			go.transform.parent = levelRoot.transform;
			go.tag = "wall";
			go.GetComponent<Renderer> ().enabled = true;
		}
		needRedraw = false;
	}
}
