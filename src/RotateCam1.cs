/*
 * Places the camera at a per-level start pose and lets one-finger drags turn it within per-level
 * angle limits. Start reads HomeController.currentLevel to choose the yaw and pitch limits. On
 * screens up to 1090 pixels tall it overwrites some entries of the shared position table. It then
 * applies that level's position and rotation. Update turns each drag into clamped angles measured
 * from where the touch began, adding the level's starting yaw so a drag turns from the start view
 * rather than snapping to zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class RotateCam1 : MonoBehaviour {

/// <summary>
/// Screen position where the current touch began; drag distance is measured from here, not from the
/// previous frame.
/// </summary>
private Vector3 firstpoint; //change type on Vector3 since you work in 3d space
		private Vector3 secondpoint;
		private float xAngle = 0.0f; //angle for axes x for rotation
		private float yAngle = 0.0f;
		/// <summary>
		/// Angles saved when a touch begins, so each drag adds to the view left by the previous
		/// drag instead of restarting from zero.
		/// </summary>
		private float xAngTemp = 0.0f; //temp variable for angle
		private float yAngTemp = 0.0f;
		/// <summary>
		/// Limits in degrees for the drag angles; the horizontal pair bounds yaw offset and the
		/// vertical pair bounds pitch. Levels that Start does not match, such as 4 and 10, keep the
		/// values set on the component.
		/// </summary>
		public float minHorizontal;
		public float maxHorizontal;

		public float minVerticle;
		public float maxVerticle;


	/// <summary>
	/// Start positions indexed by level minus one, 20 entries for levels 1 to 20. Being static,
	/// entries replaced in Start stay replaced for later loads in the same run.
	/// </summary>
	public static Vector3[] camPositions = new Vector3[]{new Vector3 (221.3f,9.25f,177.4f),
		new Vector3(0,2.89f,-11.5f),
		new Vector3(0,2.84f,-11.77f),
		new Vector3(0,3.73f,-12.3f),
		new Vector3(-88.1f,4.6f,-129.2f),
		new Vector3(205.0f,7.73f,119.88f),
		new Vector3(136.6f,4.1f,60.1f),
		new Vector3(0,3.73f,-12.3f),
		new Vector3(7.09f,11.8f,-35f),
		new Vector3(-82.9f,12.8f,109.3f),
		new Vector3(200.3f,9.25f,113.517f),
		new Vector3(-0.25f,2.84f,-13.14f),//added for level 12
		new Vector3(-0.26f,2.84f,-26.28f),//added for level 13
		new Vector3(185.32f,9.25f,111.9f),//added for level 14
		new Vector3(-88.1f,4.6f,-134.2f),//added for level 15
		new Vector3(205f,7.73f,118.08f),//added for level 16
		new Vector3(-82.9f,12.8f,109.3f),//added for level 17
		new Vector3(7.09f,11.8f,-35f),//added for level 18
		new Vector3(0,3.73f,-12.3f),//added for level 19
		new Vector3(-184.7f,4.1f,60.1f)
	};
	/// <summary>
	/// Start rotations, same indexing as camPositions; only yaw varies, and Update adds the same
	/// yaw values back when rotating.
	/// </summary>
	public static Quaternion[] camRotations = new Quaternion[]{Quaternion.Euler(0.0f,182.2f,0.00f),
		Quaternion.Euler(0.00f,0.00f,0.00f),
		Quaternion.Euler(0.00f,0.00f,0.00f),
		Quaternion.Euler(0.00f,0.00f,0.00f),
		Quaternion.Euler(0.00f,0.00f,0.00f),
		Quaternion.Euler(0.00f,0.00f,0.00f),
		Quaternion.Euler(0.00f,-84.15f,0.00f),
		Quaternion.Euler(0.00f,0.00f,0.00f),
		Quaternion.Euler(0.00f,0.00f,0.00f),
		Quaternion.Euler(0.00f,-222.4f,0.00f),
		Quaternion.Euler(0.00f,0.00f,0.00f),
		Quaternion.Euler(0.00f,0.00f,0.00f),
		Quaternion.Euler(0.00f,0.00f,0.00f),
		Quaternion.Euler(0.00f,36.82f,0.00f),
		Quaternion.Euler(0.00f,0.00f,0.00f),
		Quaternion.Euler(0.00f,0.00f,0.0f),
		Quaternion.Euler(0.00f,-222.4f,0.0f),
		Quaternion.Euler(0.00f,0.00f,0.0f),
		Quaternion.Euler(0.00f,0.00f,0.0f),
		Quaternion.Euler(0.00f,-118.45f,0.0f)
	};
	
	GameObject dialogGameObject;
	/// <summary>
	/// Levels 17 and 18 set only horizontal limits and levels 8, 9 and 19 set none, so their
	/// vertical limits come from the component.
	/// </summary>
	void Start () {
		if(HomeController.currentLevel == 1){
			minHorizontal = -35;
			maxHorizontal = 40;
			
			minVerticle = -11;
			maxVerticle = 11;
		}else if(HomeController.currentLevel == 11){
			minHorizontal = -35;
			maxHorizontal = 40;
			
			minVerticle = -11;
			maxVerticle = 11;
		}else if(HomeController.currentLevel == 14){
			minHorizontal = -45;
			maxHorizontal = 100;
			
			minVerticle = -15;
			maxVerticle = 20;
		}
		else if(HomeController.currentLevel == 2){
			minHorizontal = -40;
			maxHorizontal = 40;
			minVerticle = -18;
			maxVerticle = 10;
		}
		else if(HomeController.currentLevel == 3){
			// Screens 1090 pixels tall or less use a different position for this level; the same
			// test repeats for levels 5, 6, 8, 9, 13, 16, 18 and 19.
			if(Screen.height<=1090)
				camPositions[2] = new Vector3(0,2.84f,-8.6f);
			minHorizontal = -35;
			maxHorizontal = 40;
			minVerticle = -17;
			maxVerticle = 15;
		}
		else if(HomeController.currentLevel == 12){
			minHorizontal = -40;
			maxHorizontal = 40;
			minVerticle = -17;
			maxVerticle = 15;
		}
		else if(HomeController.currentLevel == 13){
			if(Screen.height<=1090)
				camPositions[12] = new Vector3(-1.15f,2.84f,-23.26f);
			minHorizontal = -40;
			maxHorizontal = 40;
			minVerticle = -17;
			maxVerticle = 15;
		}
		else if(HomeController.currentLevel == 18){
			minHorizontal = -40;
			maxHorizontal = 40;
			
			if(Screen.height<=1090)
				camPositions[17] = new Vector3(7.09f,11.8f,-30.62f);
		}
		else if(HomeController.currentLevel == 5){
			minHorizontal = -43;
			maxHorizontal = 28;
			minVerticle = -10;
			maxVerticle = 10;
			if(Screen.height<=1090)
				camPositions[4] = new Vector3(-88.1f,4.6f,-113.1f);
		}
		else if(HomeController.currentLevel == 15){
			minHorizontal = -43;
			maxHorizontal = 28;
			minVerticle = -10;
			maxVerticle = 10;
		}
		else if(HomeController.currentLevel == 6){
			minHorizontal = -30;
			maxHorizontal = 30;
			minVerticle = -15;
			maxVerticle = 10;
			if(Screen.height<=1090)
				camPositions[5] = new Vector3(205.0f,7.73f,127.7f);
		}
		else if(HomeController.currentLevel == 16){
			minHorizontal = -45;
			maxHorizontal = 35;
			minVerticle = -15;
			maxVerticle = 10;
			if(Screen.height<=1090)
				camPositions[15] = new Vector3(205f,7.73f,123.45f);
		}
		else if(HomeController.currentLevel == 17){
			minHorizontal = -40;
			maxHorizontal = 35;
		}
		else if(HomeController.currentLevel == 20){
			minHorizontal = -40;
			maxHorizontal = 40;
			minVerticle = -15;
			maxVerticle = 15;
		}
		else if(HomeController.currentLevel == 7){
			minHorizontal = -28;
			maxHorizontal = 40;
			minVerticle = -15;
			maxVerticle = 15;
		}
		else if(HomeController.currentLevel == 8){
			if(Screen.height<=1090)
				camPositions[7] = new Vector3(0,3.73f,-8.34f);
		}
		else if(HomeController.currentLevel == 9){
			if(Screen.height<=1090)
				camPositions[8] = new Vector3(7.09f,11.8f,-27f);
		}
		else if(HomeController.currentLevel == 19){
			if(Screen.height<=1090)
				camPositions[18] = new Vector3(0,3.73f,-8.34f);
		}
		
		// currentLevel must be between 1 and 20, or the array index is out of range.
		transform.localPosition = camPositions [(HomeController.currentLevel)-1];
		transform.rotation = camRotations [(HomeController.currentLevel)-1];
		
		dialogGameObject = HomeController.dialogGameObject;
	}
	
	// Update is called once per frame
	void Update () {
		// Drags are ignored while the dialog is shown or SceneController.playFlag is false; only
		// the first touch is read.
		if(Input.touchCount > 0 && !dialogGameObject.active && (SceneController.playFlag==true)){
			if (Input.GetTouch (0).phase == TouchPhase.Began) {
				firstpoint = Input.GetTouch (0).position;
				xAngTemp = xAngle;
				yAngTemp = yAngle;
			}
			if (Input.GetTouch (0).phase == TouchPhase.Moved) {
				secondpoint = Input.GetTouch (0).position;
				
				// A full screen-width drag gives 180 degrees of yaw and a full screen-height drag
				// gives 90 degrees of pitch. For example, on a 1080-wide screen a 540-pixel drag
				// to the right adds 90 to xAngTemp, and clamping then cuts it to maxHorizontal,
				// such as 40 for level 1.
				xAngle = xAngTemp + (secondpoint.x - firstpoint.x)*180.0f / Screen.width;
				yAngle = yAngTemp - (secondpoint.y - firstpoint.y) * 90.0f / Screen.height;
				
				// Clamping the stored angles, not just the applied rotation, stops further
				// dragging past a limit from building up a hidden overshoot.
				yAngle = Mathf.Clamp(yAngle, minVerticle, maxVerticle);
				xAngle = Mathf.Clamp(xAngle, minHorizontal, maxHorizontal);
				
				// Scene name and the saved CurrentLevel together pick the base yaw, which matches
				// that level's camRotations entry, for example 182.2 for level 1.
				if(Application.loadedLevelName.Equals("Level1") || Application.loadedLevelName.Equals("Level14")){
					if(PlayerPrefs.GetInt("CurrentLevel",1)==1){
						transform.rotation = Quaternion.Euler (yAngle, 182.2f+xAngle, 0.0f);			
					}else if(PlayerPrefs.GetInt("CurrentLevel",1)==14){
						transform.rotation = Quaternion.Euler (yAngle, 36.82f+xAngle, 0.0f);			
					}else{
						transform.rotation = Quaternion.Euler (yAngle, xAngle, 0.0f);	
					}
				}
				else if(Application.loadedLevelName.Equals("Level4") || Application.loadedLevelName.Equals("Level7")){
					if(PlayerPrefs.GetInt("CurrentLevel",1)==20){
						transform.rotation = Quaternion.Euler (yAngle, -118.45f+xAngle, 0.0f);			
					}else if(PlayerPrefs.GetInt("CurrentLevel",1)==7){
						transform.rotation = Quaternion.Euler (yAngle, -84.15f+xAngle, 0.0f);			
					}else{
						transform.rotation = Quaternion.Euler (yAngle, xAngle, 0.0f);	
					}
			
				}
				else if(Application.loadedLevelName.Equals("Level10")){
						// Every level loading this scene starts from a yaw of -222.4, as level 10
						// and level 17 do in camRotations.
						transform.rotation = Quaternion.Euler (yAngle, -222.4f+xAngle, 0.0f);			
				}
				else{
						transform.rotation = Quaternion.Euler (yAngle, xAngle, 0.0f);	
				}
			}
		}
		
	}
	
}
