/*
 * Runs the main menu. Button callbacks and a per-frame switch on SelFunction start the normal,
 * challenge or random game scene, a help overlay is opened and closed, and Escape or the back
 * choice quits. Choices reach the loaded scene through static fields such as SelThemes, SelPage
 * and SelModernMode. Ad flags on StartScript are raised on entry and before each scene change.
 * KeyBusyTime is a shared debounce timer for the buttons and the help overlay.
 */
using System;
using UnityEngine;

public class MenuScript : MonoBehaviour {
	GameObject manager;
	GameObject managerMenu;
	
	public KeyCode moveUp;
	public KeyCode moveDown;
	public Texture2D myGUI_PB_Random;
	public Texture2D myGUI_PB_Challenge;
	public Texture2D myGUI_PB_EasyStart;
	public Texture2D myGUI_PB_MediumStart;
	public Texture2D myGUI_PB_HardStart;
	public Texture2D myGUI_PB_Help;
	public Texture2D myGUI_PB_Home;
	public Texture2D myGUI_Dialog_Help;
	public Texture2D myGUI_Dialog_HelpZH;
	private string Language;
	
	private GUIStyle gs_PB_Random=new GUIStyle();
	private GUIStyle gs_PB_Challenge=new GUIStyle();
	private GUIStyle gs_PB_EasyStart=new GUIStyle();
	private GUIStyle gs_PB_MediumStart=new GUIStyle();
	private GUIStyle gs_PB_HardStart=new GUIStyle();
	private GUIStyle gs_Dialog_Help=new GUIStyle();
	private GUIStyle gs_Dialog_HelpZH=new GUIStyle();
	private GUIStyle gs_PB_Home=new GUIStyle();
	private GUIStyle gs_PB_Help=new GUIStyle();
	private GUIStyle gs99 = new GUIStyle();
	private float GuiHomeStartX;
	private float GuiHomeStartY;
	private float GuiHomeWidth;
	private float GuiHomeHeight;
	private float GuiHomeStepX;
	private float GuiHomeStepY;
	
	private float Scale=0.75f;
	private float ButtonScale=0.15f;
	private float DevScale=1.0f;
	private float Scale2=1.0f;
	Vector3 TextPos=Vector3.zero;

	Texture2D texture2DWeb;
	
	private bool MyAdsLoadFlag;
	private bool ShowMyAdsFlag;
	private string MyAdsUrl;

	private bool KeyPressFlag;
	private float KeyPressTime;	//for World
	private float KeyBusyTime;
	float GuiBusyCount;
	float StepCount;
	bool QuitMode;
	int MainPage;
	int SelFunction;
	bool TouchMoveModeFlag;
	int SelMenuFunction;
	int RankAccountEnable;
	
	Quaternion quatAng;
	
	public static int RunStep=0;
	public static int[] SelLevel=new int[3];
	
	public static int SelPage=0;
	public static int SelThemes=0;
	
	public static int DefMaxLevelB=100;
	public static int SelPageB=0;
	public static int SelLevelB=0;
	
	public static bool InternetExistFlag;
	
	
	public static int SelModernMode;
	public static int SelPageMax;				//For SelPage Def;
	public static int RunMaxSubLevelB;
	public static int DefMaxLevelC=50;
	public static int SelPageMaxC;				//For SelPage Def;
	public static int RunMaxSubLevelC;

	public static int SelPageC=0;
	public static int SelLevelC=0;

	void Awake(){
	}

	void Start () {
		DevScale=Screen.width/1280.0f;
		// Only the second assignment is kept, so scale follows a 720-pixel-wide reference: a
		// 1080-wide screen gives 1.5, making Scale 1.125.
		DevScale=Screen.width/720.0f;
		
		Scale*=DevScale;
		Scale2*=DevScale;
		Language=StartScript.Language;
		gs_PB_Random.normal.background=myGUI_PB_Random;
		gs_PB_Challenge.normal.background=myGUI_PB_Challenge;
		gs_PB_EasyStart.normal.background=myGUI_PB_EasyStart;
		gs_PB_MediumStart.normal.background=myGUI_PB_MediumStart;
		gs_PB_HardStart.normal.background=myGUI_PB_HardStart;
		gs_Dialog_Help.normal.background=myGUI_Dialog_Help;
		gs_Dialog_HelpZH.normal.background=myGUI_Dialog_HelpZH;
		gs_PB_Home.normal.background=myGUI_PB_Home;
		gs_PB_Help.normal.background=myGUI_PB_Help;
	
		// Home buttons are 67.5% of screen width and one sixth as tall. On a 720x1280 screen that
		// gives 486x81, starting at x 117, centred at 30% height (y 343.5), with rows 93.15 apart.
		GuiHomeWidth=Screen.width*0.675f;
		GuiHomeHeight=0.166666666666f*GuiHomeWidth;
		GuiHomeStartX=(Screen.width/2)-(GuiHomeWidth/2);
		GuiHomeStartY=((Screen.height*0.30f)-(GuiHomeHeight/2));
		GuiHomeStepY=GuiHomeHeight*1.15f;

		GuiBusyCount=0.0f;
		QuitMode=false;
		SelLevel[0]=0;
		SelLevel[1]=0;
		SelLevel[2]=0;
		SelPage=0;
		SelThemes=0;
		SelFunction=0;
		MainPage=0;
		StepCount=0.1f;
		MyAdsLoadFlag=false;
		InternetExistFlag=false;
		// Only a local-network connection sets the flag; mobile data leaves it false.
		if(Application.internetReachability==NetworkReachability.ReachableViaLocalAreaNetwork){
			InternetExistFlag=true;
		}
		// Asks StartScript to reload the banner and interstitial each time the menu opens.
		StartScript.BannerViewReloadFlag=true;
		StartScript.InterstitialReloadFlag=true;
		RunStep=0;
	}



	
	/// <summary>
	/// Static fields survive the scene load, so the next scene can read the theme, a page reset to
	/// 0, and mode 0. The challenge and random variants below set mode 1 and 2.
	/// </summary>
	void GotoLevel(int ret){
		StartScript.InterstitialShowFlag=true;
		SelThemes=ret;
		SelPage=0;
		SelModernMode=0;
		Application.LoadLevel("Level");
	}
	void GotoLevelChallenge(int ret){
		StartScript.InterstitialShowFlag=true;
		SelThemes=ret;
		SelPage=0;
		SelModernMode=1;
		Debug.Log("Goto LevelChallenge");
		Application.LoadLevel("LevelChallenge");
	}
	void GotoLevelRandom(int ret){
		StartScript.InterstitialShowFlag=true;
		SelThemes=ret;
		SelPage=0;
		SelModernMode=2;
		Debug.Log("Goto LevelRandom");
		Application.LoadLevel("LevelRandom");
	}
		
	
	void Update() {
		// Codes 1 to 3 start normal themes 0 to 2, 10 starts challenge, 20 starts random, 7 quits,
		// 8 goes back, and 90 opens MyAdsUrl. SelFunction is cleared first so the action runs
		// once.
		switch(SelFunction){
			case 1:
				SelFunction=0;
				QuitMode=true;
				GotoLevel(0);
				SelFunction=0;
				break;
			case 2:
				QuitMode=true;
				SelFunction=0;
				GotoLevel(1);
				SelFunction=0;
				break;
			case 3:
				QuitMode=true;
				SelFunction=0;
				GotoLevel(2);
				SelFunction=0;
				break;
			case 10:
				SelFunction=0;
				QuitMode=true;
				GotoLevelChallenge(0);
				SelFunction=0;
				break;
			case 20:	//Random
				SelFunction=0;
				QuitMode=true;
				GotoLevelRandom(0);
				SelFunction=0;
				break;
			case 7:
				SelFunction=0;
				Debug.Log("Bye2");
    			Application.Quit();
				break;
			case 8:
				SelFunction=0;		//Back Button
				// On the home page back quits the app; elsewhere it reloads the Main scene.
				if(MainPage==0){
		   		Application.Quit();
				}else{
					Application.LoadLevel("Main");
				}
				break;
			case 90:
	 			StepCount=0.3f;
				SelFunction=0;
				Application.OpenURL(MyAdsUrl);
				break;
		}

		if(StepCount>=0){
			StepCount-=Time.deltaTime;
		}

	 // RunStep is static and reset in Start, so this first-frame setup runs once per menu visit.
	 switch(RunStep){
		case 0:
			ShowMyAdsFlag=true;
			MainPage=0;
			RunStep++;
			break;
	 }
		if(KeyBusyTime>=0)
			KeyBusyTime-=Time.deltaTime;
		// While help is shown and the debounce has expired, a mouse press, held moveUp key, new
		// touch or Escape returns to page 0.
		if(MainPage==40 && KeyBusyTime<=0){
			if(Input.GetMouseButtonDown(0)){
 				KeyBusyTime=0.5f;
				MainPage=0;
 				StepCount=1.0f;
 				return;
			}
			if(CheckTapScreenMenu() || Input.GetKeyDown(KeyCode.Escape)){
				MainPage=0;
 				StepCount=1.0f;
				return;
			}
		}
	}
	
	/// <summary>
	/// True while moveUp is held or when any touch began this frame.
	/// </summary>
	bool CheckTapScreenMenu(){
		if(Input.GetKey(moveUp)){
			return(true);
		}
		if (Input.touchCount > 0) {
   	         foreach(Touch touch0 in Input.touches){
   	          if (touch0.phase == TouchPhase.Began) {
   	           return(true);
   	       }
   	     }
   	 }
		
		return(false);
	}
	
	/// <summary>
	/// Holding moveUp sets GuiBusyCount; a finished touch sets a half-second KeyBusyTime.
	/// </summary>
	void CheckTapScreen(){
		if(Input.GetKey(moveUp)){
		 	GuiBusyCount=0.5f;
			return;
		}
	 	 if (Input.touchCount > 0) {
	        foreach (Touch touch in Input.touches) {
	            if (touch.phase == TouchPhase.Ended) {
	                Vector2 screenPosition_ = Input.GetTouch(0).position;
 					KeyBusyTime=0.5f;
						return;
	            }
	        }
	    } 
 
		return;	 
	}
	
	public void OnButtonHome(){
	}
	
	public void OnButtonRandom(){
		// Presses within the debounce window are ignored; each accepted press blocks further
		// presses for 0.5 seconds.
		if(KeyBusyTime>0)
			return;
		KeyBusyTime=0.5f;
		SelFunction=0;
		QuitMode=true;
		GotoLevelRandom(0);
		SelFunction=0;
	}
	
	public void OnButtonChallenge(){
		if(KeyBusyTime>0)
			return;
		KeyBusyTime=0.5f;
		SelFunction=0;
		QuitMode=true;
		GotoLevelChallenge(0);
		SelFunction=0;
	}
	
	public void OnButtonEasy(){
		if(KeyBusyTime>0)
			return;
		GotoLevel(0);
		KeyBusyTime=0.5f;
	}
	
	public void OnButtonMedium(){
		if(KeyBusyTime>0)
			return;
		GotoLevel(1);
		KeyBusyTime=0.5f;
	}
	
	public void OnButtonHard(){
		if(KeyBusyTime>0)
			return;
		GotoLevel(2);
		KeyBusyTime=0.5f;
	}

	public void OnButtonHelp(){
		if(KeyBusyTime>0)
			return;
		KeyBusyTime=0.5f;
		// The later value wins, giving the overlay 0.75 seconds before Update accepts a closing
		// tap.
		KeyBusyTime=0.75f;
		MainPage=40;
		StepCount=0.5f;
		SelFunction=40;
	}
		
//================================
	void OnGUI() {
		// Checked on every GUI event regardless of page, so Escape quits even while help is open.
		if(Input.GetKeyDown(KeyCode.Escape)){
			Application.Quit();
		}

		 if(MainPage==40){
			 float GuiTmpWidth=Screen.width*0.85f;
			 float GuiTmpWidthHalf=GuiTmpWidth/2.0f;
			 // Scales the help image to 85% of screen width and keeps its aspect: a 1024x768 image
			 // on a 720-wide screen becomes 612x459, centred at 55% height.
			 float Ratio=myGUI_Dialog_Help.width/GuiTmpWidth;
			 float GuiTmpHeight=myGUI_Dialog_Help.height/Ratio;
			 float GuiTmpHeightHalf=GuiTmpHeight/2.0f;
			 
			 if(Language=="Chinese"){
				// The button only draws the dialog image; its click result is not used.
				GUI.Button(new Rect((Screen.width*0.5f)-GuiTmpWidthHalf, (Screen.height*0.55f)-GuiTmpHeightHalf, GuiTmpWidth, GuiTmpHeight),string.Empty,gs_Dialog_HelpZH);
			 }else{
				GUI.Button(new Rect((Screen.width*0.5f)-GuiTmpWidthHalf, (Screen.height*0.55f)-GuiTmpHeightHalf, GuiTmpWidth, GuiTmpHeight),string.Empty,gs_Dialog_Help);
			 }
		 }
	}
}
