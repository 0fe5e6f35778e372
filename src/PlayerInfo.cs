/*
 * Runs the player's race on an object that persists across scenes. Start reads the sound and
 * controller preferences and loads the main scene. OnLevelWasLoaded then resets race state and
 * prepares either scene index 2 (music, parked rig) or index 3 (checkpoints, hidden enemies,
 * camera parented to a horse). StartCount steps the shared count field through a countdown that
 * OnGUI draws, and on GO it starts the enemies. Update then tracks checkpoints and laps to the
 * finish, while GetPlayerPos ranks the player and adjusts enemy speeds.
 */
using UnityEngine;
using System.Collections;

public class PlayerInfo : MonoBehaviour {
	public Menus Menus;
	public GUIStyle racePos;
	public PlayerController controller;
	public AudioClip backgroundMusic;
	public bool playerSound;
	public int playerController;
	public bool raceStarted;
	public bool raceFinished;
	public int finishPos;
	public Transform Horse;
	public Transform HorseM;
	public Transform HorseS;
	public Transform CartS;
	public Transform Cart;
	public GameObject[] Enemies;
	public AI[] EnemyAI;
	public int currentHorse;
	public GameObject[] Horses;
	public Material material0;
	public Material material1;
	public Material material2;
	public int count;
	public AudioClip beep1;
	public AudioClip beep2;
	public AudioClip dirt;
	public Transform mainCamera;
	public Transform Path;
	Transform[] checkpoints;
	public int currentCheckpoint;
	public int currentLap;
	int lastPos;
	public Texture home2;
	public Texture FirstPlaceTexture;
	public Texture SecondPlaceTexture;
	public Texture ThirdPlaceTexture;

	void Awake () {
		// Keeping this object across loads lets OnLevelWasLoaded run for later scenes and keeps
		// the preference fields read in Start.
		DontDestroyOnLoad(transform.gameObject);
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	void Start () {
		Enemies=new GameObject[2];
		EnemyAI=new AI[2];

		// A stored 1 means sound is off; any other value, including a missing key, leaves sound
		// on.
		if(PlayerPrefs.GetInt("Sound")==1){playerSound=false;}
		else{playerSound=true;}

		if(PlayerPrefs.GetInt("Controller")==1){playerController=1;}
		else{playerController=0;}

		Menus.loadingScreen=true;
		Application.LoadLevel("Main scene");
	}

	void OnLevelWasLoaded(int level) {
		raceFinished=false;
		raceStarted=false;
		finishPos=0;
		currentHorse=0;

		if(level==2){
			if(playerSound){
				GetComponent<AudioSource>().clip=backgroundMusic;
				GetComponent<AudioSource>().volume=1;
				GetComponent<AudioSource>().Play();
			}

			Horse.gameObject.SetActive(false);
			transform.position=new Vector3(-2,-1.5f,-1);
			transform.eulerAngles=Vector3.zero;
			GetComponent<Rigidbody>().isKinematic=true;
		}

		if(level==3){
			GetComponent<AudioSource>().Stop();

			Path = GameObject.FindGameObjectWithTag("Path").GetComponent<Transform>();
			// GetComponentsInChildren also returns the Path transform itself at index 0, so
			// checkpoint counting starts at 1.
			checkpoints=Path.GetComponentsInChildren<Transform>();
			currentCheckpoint=1;
			currentLap=1;

			Enemies=GameObject.FindGameObjectsWithTag("enemy");
			int i=0;
			foreach(GameObject Enemy in Enemies){
				EnemyAI[i]=Enemy.GetComponent<AI>();
				i=i+1;
				Enemy.SetActive(false);
			}

			Horses=GameObject.FindGameObjectsWithTag("Horse");
			SpecHorse(0);

			if(playerSound){
				StartCoroutine("HSAudio");
			}

			Cart.GetComponent<Animation>().Play("Idle03");
		}
	}

	/// <summary>
	/// Each run increments count, applies that step, waits 1.5 seconds and starts itself again
	/// while count is at most 4. The fifth run matches no branch and resets count to 0, which also
	/// ends the countdown text in OnGUI. Runs 1 to 4 show 3, 2, 1 and GO!, so GO! appears 4.5
	/// seconds after the first run.
	/// </summary>
	public IEnumerator StartCount(){
		count=count+1;
		if(count==1){
			Destroy(GameObject.FindGameObjectWithTag("Cinematic"));
			GetComponent<BoxCollider>().enabled=true;
			GetComponent<Rigidbody>().isKinematic=false;

			foreach(GameObject Enemy in Enemies){
				Enemy.SetActive(true);
			}

			transform.parent=null;
			transform.position=new Vector3(60,1,92);
			transform.eulerAngles=new Vector3(0,270,0);
			mainCamera.transform.localPosition=new Vector3(0, 8,-13);
			mainCamera.transform.localEulerAngles=new Vector3(18,0,0);

			if(currentHorse==0){HorseM.GetComponent<Renderer>().material=material0;}
			if(currentHorse==1){HorseM.GetComponent<Renderer>().material=material1;}
			if(currentHorse==2){HorseM.GetComponent<Renderer>().material=material2;}
			Horse.gameObject.SetActive(true);
			HorseS.GetComponent<AudioSource>().volume=0;
			CartS.GetComponent<AudioSource>().volume=0;

			if(playerSound){
				GetComponent<AudioSource>().PlayOneShot(beep1);
			}

			controller.gallopSpeed=13.5f;
			controller.acceleration=0;
		}

		else if(count==2){
			mainCamera.transform.localPosition=new Vector3(0,3,12);
			mainCamera.transform.localEulerAngles=new Vector3(0,180,0);

			if(playerSound){
				GetComponent<AudioSource>().PlayOneShot(beep1);
			}
		}

		else if(count==3){
			mainCamera.transform.localPosition=new Vector3(0,3.219638f,-6.156354f);
			mainCamera.transform.localEulerAngles=new Vector3(0,0,0);

			if(playerSound){
				GetComponent<AudioSource>().PlayOneShot(beep1);
			}
		}

		else if(count==4){
			Cart.GetComponent<Animation>().Play("Gallop");

			if(playerSound){
				HorseS.GetComponent<AudioSource>().volume=1;
				CartS.GetComponent<AudioSource>().volume=1;
			}

			// Enemies start on the same step that sets raceStarted, so Update's checkpoint
			// tracking and the HUD begin together.
			foreach(AI e in EnemyAI){
				e.StartRace();
			}

			raceStarted=true;

			if(playerSound){
				GetComponent<AudioSource>().PlayOneShot(beep2);
			}
		}

		if(count<=4){
			yield return new WaitForSeconds(1.5f);
			StartCoroutine(StartCount());
		}
		else{
			count=0;
		}
	}

	void Update () {
		// A checkpoint counts once the player is within 20 units of it, and only the current
		// checkpoint is tested, so they must be reached in order.
		if(raceStarted && Vector3.Distance(transform.position, checkpoints[currentCheckpoint].position) <= 20f){
			// Passing the last checkpoint wraps back to index 1 and adds a lap; reaching lap 6
			// means five laps are done, matching the /5 shown in OnGUI.
			if(currentCheckpoint==(checkpoints.Length-1)){
				currentCheckpoint=1; currentLap=currentLap+1;

				if(currentLap==6){
					raceFinished=true;
					// The place is stored in finishPos here, so the result texture in OnGUI no
					// longer changes as enemies keep moving.
					finishPos=GetPlayerPos();
					HorseS.GetComponent<AudioSource>().volume=0;
					CartS.GetComponent<AudioSource>().volume=0;

					if(playerSound){
						GetComponent<AudioSource>().PlayOneShot(beep2);
						GetComponent<AudioSource>().PlayOneShot(dirt);
					}

					Cart.GetComponent<Animation>()["Gallop"].speed=0;
					controller.gallopSpeed=0;
					controller.speedBoost=0;
					controller.turnAngle=0;
					AdmobAd.Instance().LoadInterstitialAd();
				}
			}

			else{currentCheckpoint=currentCheckpoint+1;}
		}
	}

	/// <summary>
	/// Each label is drawn twice, first in black offset by one pixel and then in white, which gives
	/// the text a shadow.
	/// </summary>
	void OnGUI () {
		if(count>0){
			Menus.titles.fontSize=58;

			if(count==1){
				GUI.color=Color.black;
				GUI.Label(new Rect(Screen.width/2+1,Screen.height/2, 0f, 0f), "3", Menus.titles);
				GUI.color=Color.white;
				GUI.Label(new Rect(Screen.width/2,Screen.height/2, 0f, 0f), "3", Menus.titles);
			}

			if(count==2){
				GUI.color=Color.black;
				GUI.Label(new Rect(Screen.width/2+1,Screen.height/2, 0f, 0f), "2", Menus.titles);
				GUI.color=Color.white;
				GUI.Label(new Rect(Screen.width/2,Screen.height/2, 0f, 0f), "2", Menus.titles);
			}

			if(count==3){
				GUI.color=Color.black;
				GUI.Label(new Rect(Screen.width/2+1,Screen.height/2, 0f, 0f), "1", Menus.titles);
				GUI.color=Color.white;
				GUI.Label(new Rect(Screen.width/2,Screen.height/2, 0f, 0f), "1", Menus.titles);
			}

			if(count==4){
				GUI.color=Color.black;
				GUI.Label(new Rect(Screen.width/2+1,Screen.height/2, 0f, 0f), "GO!", Menus.titles);
				GUI.color=Color.white;
				GUI.Label(new Rect(Screen.width/2,Screen.height/2, 0f, 0f), "GO!", Menus.titles);
			}
		}

		if(raceStarted && !raceFinished){
			GUI.color=Color.black;
			GUI.Label(new Rect(Screen.width-190,10,150,40), "Place:", racePos);
			GUI.Label(new Rect(Screen.width-190,40,150,40), "Lap:", racePos);
			GUI.Label(new Rect(Screen.width-70,10,150,40),GetPlayerPos().ToString()+"/3", racePos);
			GUI.Label(new Rect(Screen.width-70,40,150,40),currentLap.ToString()+"/5", racePos);

			GUI.color=Color.white;
			GUI.Label(new Rect(Screen.width-189,9,150,40), "Place:", racePos);
			GUI.Label(new Rect(Screen.width-189,39,150,40), "Lap:", racePos);
			GUI.Label(new Rect(Screen.width-69,9,150,40),GetPlayerPos().ToString()+"/3", racePos);
			GUI.Label(new Rect(Screen.width-69,39,150,40),currentLap.ToString()+"/5", racePos);
		}

		if(raceFinished){
			if(finishPos==1){GUI.DrawTexture(new Rect(Screen.width/2-240, Screen.height/2-90, 480, 128),FirstPlaceTexture);}
			if(finishPos==2){GUI.DrawTexture(new Rect(Screen.width/2-240, Screen.height/2-90, 480, 128),SecondPlaceTexture);}
			if(finishPos==3){GUI.DrawTexture(new Rect(Screen.width/2-240, Screen.height/2-90, 480, 128),ThirdPlaceTexture);}

			GUI.DrawTexture(new Rect(Screen.width/2-128, Screen.height/2+50, 256, 64),home2);
		}
	}

	public void SpecHorse(int horse){
		// Parenting to the chosen horse makes the rig follow it at a fixed offset; horse must be a
		// valid index into Horses.
		transform.parent=Horses[horse].transform;
		transform.localPosition=new Vector3(-0.5f,-2.5f,0);
		transform.localEulerAngles=new Vector3(0,45,0);
	}

	/// <summary>
	/// After a 0.3-second delay, sets the audio volume to full on every Horse-tagged object.
	/// </summary>
	IEnumerator HSAudio(){
		yield return new WaitForSeconds(0.3f);
		foreach(GameObject Horse in Horses){
			Horse.GetComponent<AudioSource>().volume=1;
		}
	}

	/// <summary>
	/// Returns 1 plus the number of enemies ahead. An enemy is ahead if it is on a higher lap, on
	/// the same lap at a higher checkpoint, or at the same checkpoint but closer to it. With one
	/// enemy a lap ahead and one behind, the result is 2.
	/// </summary>
	int GetPlayerPos(){
		int playerPos=1;
		int num=0;
		foreach(GameObject Enemy in Enemies){
			if(currentLap<EnemyAI[num].currentLap || (currentLap==EnemyAI[num].currentLap && currentCheckpoint<EnemyAI[num].currentCheckpoint)
			   || (currentLap==EnemyAI[num].currentLap && currentCheckpoint==EnemyAI[num].currentCheckpoint && Vector3.Distance(transform.position, checkpoints[currentCheckpoint].position)
			   > Vector3.Distance(EnemyAI[num].transform.position, EnemyAI[num].checkpoints[currentCheckpoint].position))){
				playerPos=playerPos+1;
			}
			num=num+1;
		}

		num=0;
		// Leading sets every enemy's agent speed to 16, and dropping from first to second turns on
		// each enemy's speedBoost. OnGUI calls this twice per frame and each call updates lastPos,
		// so only the first call after the drop sees lastPos as 1.
		if(playerPos==1){
			foreach(GameObject Enemy in Enemies){
				EnemyAI[num].agent.speed=16f;
				num=num+1;
			}
		}

		else if(playerPos==2 && lastPos==1){
			num=0;
			foreach(GameObject Enemy in Enemies){
				EnemyAI[num].speedBoost=1;
				num=num+1;
			}
		}

		lastPos=playerPos;
		return playerPos;
	}
}
