/*
 * Builds a paged level-select grid of 4 columns by 5 rows, so 20 levels per page, and routes
 * touches on it to a level, a page flip or the menu. Start reads the level count and current page
 * from MenuScript statics, loads saved progress and best times from PlayerPrefs, and sets RunStep
 * to 1000. In Update, step 1000 spawns the title, the arrow and home buttons, and one frame per
 * cell with its number and either a best time or a lock. After a 0.1 s countdown, step 1001 turns
 * on touch handling. Each new touch goes through TouchOneProc and GetTouchObjXY, which read
 * FrameLevel (the level number in each cell), and every rebuild destroys the objects it spawned
 * before.
 */
using UnityEngine;

public class LevelChallengeScript : MonoBehaviour {
    private GameObject manager;
    private GameObject managerMenu;
    /// <summary>
    /// Static, so every instance shares it and other scripts can read it. Update treats it as a
    /// step counter: 1000 rebuilds the page, 1001 waits and then enables input, and 9900 loads the
    /// menu scene.
    /// </summary>
    public static int RunStep = 0;
    public KeyCode moveUp;
    public KeyCode moveDown;
    public Texture2D myGUI_TopText;
    public Texture2D myGUI_Logo;
    public Texture2D myGUI_LogoZH;
    private GameObject MenuBackObj;
    private GameObject MenuNameObj;
    private GameObject MenuLeftObj;
    private GameObject MenuRightObj;
    private GameObject MenuHomeObj;
    private string Language;
    private GameObject MasManager;
    private GUIStyle gs_TopText = new GUIStyle();
    private GUIStyle gs99 = new GUIStyle();
    private GUIStyle gs_Logo = new GUIStyle();
    private float Scale = 0.75f;
    private float ButtonScale = 0.15f;
    private float DevScale = 1.0f;
    private float Scale2 = 1.0f;
    private float GuiFrameWidth;
    private float GuiFrameHeight;
    private float GuiFrameStepX;
    private float GuiFrameStepY;

    private float GuiHomeStartX;
    private float GuiHomeStartY;
    private float GuiHomeWidth;
    private float GuiHomeHeight;
    private float GuiHomeStepX;
    private float GuiHomeStepY;

    private float GuiFinalMessageX;
    private float GuiFinalMessageY;
    private Texture2D texture2DWeb;

    private bool MyAdsLoadFlag;
    private bool ShowMyAdsFlag;
    private string MyAdsUrl;
    private float TextTapStartX;
    private float TextTapStartY;
    private GameObject TextSlides0;
    private GameObject TextSlides1;
    private int DefMaxX = 4;
    private int DefMaxY = 5;

    /// <summary>
    /// Spawned objects per grid cell, indexed [column, row]. PutAFrame and ShowAUseTime destroy the
    /// old object in a slot before they fill it again.
    /// </summary>
    private GameObject[,] childFrameObj;
    private GameObject[,] childNum0Obj;
    private GameObject[,] childNum1Obj;
    private GameObject[,] childNum2Obj;
    /// <summary>
    /// The first index is a character slot. ShowAUseTime fills slots 0 to 4 with the five
    /// characters of "mm:ss", and ShowALock puts its lock in slot 0, so a cell shows a time or a
    /// lock but not both.
    /// </summary>
    private GameObject[,,] childTimeObj;
    private int[,]      FrameLevel;
    /// <summary>
    /// World-space size of one cell. CalcPosX, CalcPosY and the hit boxes in GetTouchObjXY are all
    /// scaled by these two values.
    /// </summary>
    private float       FrameWidth;
    private float       FrameHeight;
    private int         SelFrameIdxX;
    private int         SelFrameIdxY;
    private float       SelTouchScreenX;
    private float       SelTouchScreenY;
    private bool        ShowFinalFlag;
    private bool        KeyPressFlag;
    private float       KeyPressTime;
    private float       KeyBusyTime;
    private int         SelBallIdxX;
    private int         SelBallIdxY;
    private string      FinalTimeFormatted;

    private float   StartRunTime;
    private bool    StartRunFlag;
    private float   CurrentRunTime;
    private bool    QuitMode;
    private int     TouchCount;
    private int     LastCount;
    
    private int MainPage;
    private int SelFunction;
    private float SelButtonTime1;
    private float SelButtonTime2;
    private float SelButtonTime3;
    private float SelButtonTime5;
    private float SelButtonTime6;
    private bool ShowRecordFlag;

    private string MessageString;
    private bool TouchMoveModeFlag;
    private int         SelMenuFunction;
    private string      AddString;
    private int         RankAccountEnable;
    private float GuiUnderLimit;
    private int SelLevel;
    private int SelPage;
    private int SelThemes;
    private int SelPageMax;
    private Vector3 TextPos = Vector3.zero;
    private GUIStyle smallFont;
    private GUIStyle smallRedFont;
    private GUIStyle AnswerFont;
    private GUIStyle FinalMessFont;
    private Vector3 touchStart;

    private float TextTopHeight;
    private Animator anim;
    private Quaternion quatAng;
    private float StepCount;
    private int DefMaxLevelB;
    private float RecordTimeOne;
    private int MaxLevelOne;
    /// <summary>
    /// Best time per level in seconds, indexed by level number minus one. ReadRecord fills entries
    /// 0 to 499, and an entry of 0 means no record.
    /// </summary>
    public static float[] RecordTime;
    /// <summary>
    /// Index of the highest unlocked level. A tile whose level index is at or below this value can
    /// be played.
    /// </summary>
    private int RunMaxLevel;
    private Vector2 AdPosHide;
    private int CheckTapScreenFlag;
    private bool AD_showFlag;
    private bool ADMob_showFlag;
    private bool InternetExistFlag;
    private float TouchDisableTime;
    private int GameOverFlag;
    private int CamStep;

    // Use this for initialization
	void Awake() {
	}

	void Start()
	{
        // SelPageMax rounds up to whole pages of 20. For example, 45 levels gives (45 + 19) / 20 =
        // 3 pages, numbered 0 to 2.
        DefMaxLevelB = MenuScript.DefMaxLevelB; 
        SelPage = MenuScript.SelPageB;
        SelPageMax = (DefMaxLevelB + 20-1) / 20;
        Debug.Log("DefMaxLevelB =" + DefMaxLevelB);

        DevScale = Screen.width/ 1280f;
        // This second assignment replaces the first, so DevScale is the screen width divided by
        // 720, and the font sizes below scale by that ratio.
        DevScale = Screen.width / 720f;

        Scale *= DevScale;
		Scale2 *= DevScale;

        childFrameObj = new GameObject[DefMaxX, DefMaxY];
        childNum0Obj = new GameObject[DefMaxX, DefMaxY];
        childNum1Obj = new GameObject[DefMaxX, DefMaxY];
        childNum2Obj = new GameObject[DefMaxX, DefMaxY];
        childTimeObj = new GameObject[6, DefMaxX, DefMaxY];
        // FrameLevel is two larger in each dimension than the tile grid. InitValFrame clears one
        // extra row and column, and GetTouchObjXY treats a value of 0 or less as no tile.
        FrameLevel = new int[DefMaxX+2, DefMaxY+2];
		// One more entry than the 500 that ReadRecord loads.
		RecordTime = new float[501];
        FrameWidth = 1.1f;
        FrameHeight = 1.1f;

		smallFont = new GUIStyle();
		smallFont.normal.textColor = Color.white;
		smallFont.fontSize = (int)(50f*DevScale);

		smallRedFont = new GUIStyle();
		smallRedFont.normal.textColor = Color.red;
		smallRedFont.fontSize = (int)(50f*DevScale);

		FinalMessFont = new GUIStyle();
		FinalMessFont.normal.textColor = new Color(1f,1f,0f,0.65f);
		FinalMessFont.fontSize = (int)(84f*DevScale);
		FinalMessFont.alignment = TextAnchor.UpperCenter;

        gs_TopText.normal.background = myGUI_TopText;

        // These GUI sizes come from the screen width in pixels, so a 720-pixel-wide screen gives a
        // column step of about 102.9 pixels.
        GuiFrameStepX = Screen.width / 7f;
        GuiFrameStepY = GuiFrameStepX * 1.1f;

        GuiFrameWidth = GuiFrameStepX * 0.95f;
        GuiFrameHeight = GuiFrameStepX * 0.95f;

        GuiHomeWidth = Screen.width / 9.5f;
        GuiHomeHeight = Screen.width / 9.5f;
        GuiHomeStepX = -GuiHomeWidth * 1.5f;
        GuiHomeStartX = Screen.width- GuiHomeWidth * 2.0f;
        GuiHomeStartY = 150f*Screen.height/1280f;

        TextTapStartY = 310f * Screen.height / 1280f;
        TextTapStartX = Screen.width * 0.5f;

        TextTopHeight = 110f * Screen.height / 1280f;

        GuiUnderLimit = Screen.height - GuiHomeStartY - GuiHomeHeight;
        ShowRecordFlag = false;

        ShowFinalFlag = false;
        CamStep = 0;

        GameOverFlag = 0;
        QuitMode = false;
        CheckTapScreenFlag = 0;
        StartRunFlag = false;
        StartRunTime = Time.time;

		SelFunction = 0;
		MainPage = 0;

        StepCount = 0.1f;
        Language = Application.systemLanguage.ToString();
        Debug.Log("Lang = "+Language);
		MasManager = GameObject.Find ("Master");
        InternetExistFlag = MenuScript.InternetExistFlag;
        RankAccountEnable = PlayerPrefs.GetInt("RankAccountEnable");
        StartScript.BannerViewReloadFlag = true;
        // Must run before RunStep 1000 builds the page, because InitPutFrame compares tiles
        // against RunMaxLevel and ShowAUseTime reads RecordTime.
        ReadRecord();
        TouchCount = 1;
        MainPage = 1;
        SelFunction = 0;
        // Makes the first Update build the page for SelPage.
        RunStep = 1000;
	}
    
    // Update is called once per frame
    void Update()
    {
        // Cases 1, 2 and 3 restart the page build, and case 8 quits when MainPage is 0 or loads
        // the "Main" scene otherwise. Case 90 opens MyAdsUrl and sets a 0.3 s countdown. Each case
        // resets SelFunction to 0, so each request runs once.
        switch (SelFunction)
        {
            case 1: // Run Main Game
                MainPage = 1;
                SelFunction = 0;
                RunStep = 1000;
                break;
            case 2: // Run Main Game
                MainPage = 1;
                SelFunction = 0;
                RunStep = 1000;
                break;
            case 3: // Run Main Game
                MainPage = 1;
                SelFunction = 0;
                RunStep = 1000;
                break;
            case 10: // Run Main Menu
                SelFunction = 0;
                break;
            case 8: // Run Main Menu
                SelFunction = 0;
                if (MainPage == 0)
                {
                    Application.Quit();
                }
                else
                {
                    Application.LoadLevel("Main");
                }
                break;
            case 90: // Move to AD 
                StepCount = 0.3f;
                SelFunction = 0;
                Application.OpenURL(MyAdsUrl);
                break;
            default:
                break;

        }

		// StepCount is the countdown shared by the RunStep cases. It stops once it goes below
		// zero.
		if(StepCount>=0.0f){
			StepCount-= Time.deltaTime;
		}
		
        switch (RunStep)
        {
	        case 0:
                StartRunFlag = false;
                MainPage = 0;

                RunStep++;
	        break;
	        case 1:
	        break;

            // Rebuilds the whole page. The order matters: InitValFrame must fill FrameLevel before
            // InitPutFrame reads it to spawn the frames, and ShowAllFrame runs last so that it
            // moves the digits just spawned.
            case 1000: // initial value
                ShowRecordFlag = true;
                GameOverFlag = 0;
                TouchCount = 1;
                ShowNameAndArrow(SelPage);
                InitValFrame(SelPage);
                InitPutFrame(SelPage);
                ShowAllFrame(true);
                MainPage = 1;
                StepCount = 0.1f;
                RunStep++;
            break;
            // Waits for the 0.1 s set in step 1000, then enables touch input. RunStep then becomes
            // 1002, which matches no case, so the screen stays idle until something sets RunStep
            // again.
            case 1001: // Page Out
                if (StepCount > 0.0f) { break; }
                ShowRecordFlag = false;
                GameOverFlag = 0;
                StepCount = 1.0f;
                StartRunFlag = true;
                StepCount = -1.0f;
                RunStep++;
            break;

            // RunStep is set again after the scene load is requested because it is static and the
            // next scene may read it.
            case 9900: // Now Run Menu
                RunStep = 9999;
                QuitMode = true;
                Application.LoadLevel("Menu");
                RunStep = 9999;
			break;
            default:
                break;
	    }

        if (KeyBusyTime >= 0.0f)
        {
            KeyBusyTime -= Time.deltaTime;
        }
        // Value 3 leaves for the menu scene. Values of 100 or more clear the key state and return
        // early, so touches are ignored for that frame.
        if (SelMenuFunction > 0)
        {
            switch (SelMenuFunction)
            {
                case 3:
                    SelMenuFunction = 0;
                    KeyBusyTime = 0.5f;
                    QuitMode = true;
                    Debug.Log("GUI Run to menu");
                    Application.LoadLevel("Menu");
                    break;
                default:
                    if (SelMenuFunction >= 100)
                    {
                        KeyPressFlag = false;
                        KeyPressTime = 0.0f;
                        SelMenuFunction = 0;
                        KeyBusyTime = 0.5f;
                        TouchDisableTime = 0.3f;
                        return;
                    }
                    break;
            }
        }
        // Only touches in the Began phase are handled, so a finger held down selects once. Several
        // new fingers in one frame are each processed in turn.
        if (GameOverFlag == 0)
        {
            if (StartRunFlag)
            {
                foreach (Touch token in Input.touches)
                {
                    if (token.phase == TouchPhase.Began)
                    {
                        KeyPressTime = 0.0f;
                        KeyPressFlag = false;
                        Vector2 fingerPos = token.position;
                        TouchOneProc(fingerPos);
                    }
                }
            }
        }
        // With no finger down, the move and key-press state is cleared so the next touch starts
        // fresh.
        if (Input.touchCount == 0)
        {
            TouchMoveModeFlag = false;
            KeyPressTime = 0.0f;
            KeyPressFlag = false;
        }

    }
    /// <summary>
    /// Returns true if the moveUp key is held or any touch began this frame, and false otherwise.
    /// </summary>
    bool CheckTapScreenMenu()
    {
        if (Input.GetKey(moveUp))
        {
            return true;
        }

        if (Input.touchCount > 0)
        {
            foreach (Touch token in Input.touches)
            {
                if (token.phase == TouchPhase.Began)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Maps a screen touch to world space and acts on the code from GetTouchObjXY: 1 is a tile, 2
    /// the left arrow, 3 the right arrow, 4 home, and 0 a miss, which does nothing.
    /// </summary>
    void TouchOneProc(Vector2 fingerPos)
    {
        Vector3 input = Camera.main.ScreenToWorldPoint(fingerPos);
        Vector2 touchPos = new Vector2(input.x, input.y);
        int flag = GetTouchObjXY(touchPos.x, touchPos.y);
        if (flag == 1)
        {
            // GetTouchObjXY stored the hit cell in SelFrameIdxX and SelFrameIdxY just before this
            // line. The level index is the tile number minus one, so tile 21 is index 20.
            int levelIdx = FrameLevel[SelFrameIdxX, SelFrameIdxY] - 1;
            Debug.Log("sel locked ??" + levelIdx + " " + RunMaxLevel + " " + SelPage);
            // Tiles beyond the last level and locked tiles are ignored. For example, with
            // RunMaxLevel 5, indexes 0 to 5 open and index 6 is rejected.
            if (levelIdx >= DefMaxLevelB)
            {
                Debug.Log("sel Out Range!");
                return;
            }
            if (levelIdx > RunMaxLevel)
            {
                Debug.Log("sel locked!");
                return;
            }
            SelThemes = 0;
            Debug.Log("tap " + FrameLevel[SelFrameIdxX, SelFrameIdxY]);
            // The chosen level is handed to the MainGame scene through the static
            // MenuScript.SelLevelB, with themes fixed at 0.
            SelLevel = FrameLevel[SelFrameIdxX, SelFrameIdxY]-1;
            MenuScript.SelLevelB = SelLevel;
            MenuScript.SelThemes = 0;
            Application.LoadLevel("MainGame");
        }

        if (flag == 2)
        {
            // Paging wraps around. With SelPageMax 3, pressing left on page 0 goes to page 2, and
            // pressing right on page 2 goes back to page 0.
            if (SelPage > 0)
            {
                SelPage--;
            }
            else
            {
                SelPage = SelPageMax-1;
            }
            // Storing the page in MenuScript keeps it when this scene is loaded again. Setting
            // RunStep to 1000 rebuilds the grid on the next Update.
            MenuScript.SelPageB = SelPage;
            RunStep = 1000;
            Debug.Log("sel Left"+SelPage);
        }
        if (flag == 3)
        {
            if (SelPage < SelPageMax - 1)
            {
                SelPage++;
            }
            else
            {
                SelPage = 0;
            }
            MenuScript.SelPageB = SelPage;
            RunStep = 1000;
            Debug.Log("sel right"+SelPage+" "+SelPageMax);
        }
        // Home uses the same exit path as Escape, step 9900, which loads the menu scene.
        if (flag == 4)
        {
            RunStep = 9900;
            Debug.Log("sel home"+SelPage);
        }
    }

    /// <summary>
    /// Sets CheckTapScreenFlag to 2 when moveUp is held or a touch ended this frame, and to 1
    /// otherwise. A touch that ended also blocks keys for 0.5 s.
    /// </summary>
    void CheckTapScreen()
    {
        if (Input.GetKey(moveUp))
        {
            CheckTapScreenFlag = 2;
            return;
        }
        foreach (Touch token in Input.touches)
        {
            if (token.phase == TouchPhase.Ended)
            {
                CheckTapScreenFlag = 2;
                KeyBusyTime = 0.5f;
                return;
            }
        }
        CheckTapScreenFlag = 1;
        return;


    }

    /// <summary>
    /// Loads saved progress. PlayerPrefs returns 0 for keys that are missing, so a fresh install
    /// starts with only level index 0 unlocked and no times.
    /// </summary>
    void ReadRecord()
    {
        int i;
        string sss = "RunMaxLevelB";
        Debug.Log("str =" + sss);
        RunMaxLevel = PlayerPrefs.GetInt(sss);
        // The value is published before the clamp below, so MenuScript gets the stored value
        // unchanged.
        MenuScript.RunMaxSubLevelB = RunMaxLevel;

        for (i = 0; i < 500; i++)
        {
            sss = "RecordTimeB_" + i;
            RecordTime[i] = PlayerPrefs.GetFloat(sss);
            // Zero or negative stored times become 0, which ShowAUseTime treats as no record
            // because it skips anything under 2 s.
            if (RecordTime[i] <= 0.0f)
            {
                RecordTime[i] = 0.0f;
            }

        }


        if (RunMaxLevel < 0)
        {
            RunMaxLevel = 0;
        }
    }

    /// <summary>
    /// The Escape key, which is also the Android back button, goes to step 9900 on the next Update,
    /// which loads the menu.
    /// </summary>
    void OnGUI()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            RunStep = 9900;
            return;
        }
    }

    /// <summary>
    /// Numbers the 20 cells of page rep. Each cell holds 1 + 20 × rep plus its position. Cells are
    /// filled row by row from the top row down, left to right, so on page 1 the top-left cell is 21
    /// and the bottom-right cell is 40.
    /// </summary>
    void InitValFrame(int rep){
        int rex;
        int rey;
        // pref has 1500 entries, so the fill loop needs DefMaxLevelB to be at most 1500. If there
        // are fewer than 20 levels in total, entries past DefMaxLevelB stay 0.
        int[] pref = new int[1500];

        // Clears one extra column and one extra row beyond the grid, inside the padded bounds of
        // FrameLevel.
        for (rey = 0; rey < DefMaxY+1 ; rey++)
        {
            for (rex = 0; rex < DefMaxX+1 ; rex++)
            {
                FrameLevel[rex, rey] = 0;
            }
        }

        for (rex = 0; rex < DefMaxLevelB; rex++)
        {
            pref[rex] = rex + 1+20*rep;
        }

        int nn = 0;

        // Row DefMaxY - 1 has the highest world y in CalcPosY, so counting down the rows puts the
        // lowest level number at the top of the screen.
        for (rey = DefMaxY - 1; rey >= 0; rey--)
        {
            for (rex = 0; rex < DefMaxX; rex++)
            {
                FrameLevel[rex, rey] = pref[nn];
                nn++;
            }
        }
    }

    /// <summary>
    /// Spawns each cell by comparing its level index with RunMaxLevel. Unlocked cells get a frame
    /// with raised digits and their best time. Locked cells get a frame with centred digits and a
    /// lock. Cells numbered past the last level keep a bare frame, with their time and lock slots
    /// cleared.
    /// </summary>
    void InitPutFrame(int rep){
        int rex;
        int rey;
        int vid;
        int rpx = rep/2;
        int maxX = RunMaxLevel;

        Debug.Log("InitPutFrame "+maxX+" "+DefMaxLevelB);

        for (rex = 0; rex < DefMaxX; rex++)
        {
            for (rey = 0; rey < DefMaxY; rey++)
            {
                // vid is the zero-based level index here, while FrameLevel holds the one-based
                // number.
                vid = FrameLevel[rex, rey] - 1;
                // A tile numbered 0 ends the whole build and leaves the remaining tiles unchanged.
                // On a page that InitValFrame filled, this never happens.
                if (vid < 0) { return; }
                Debug.Log("InitPutFrame " + vid + ">> "+DefMaxLevelB);
                if (vid <= maxX)
                {
                    PutAFrame(rex, rey, FrameLevel[rex, rey], true);
                    // The last page can number cells past DefMaxLevelB. With 45 levels, page 2
                    // holds 41 to 60, and for the cells from 46 to 60 the time and lock slots are
                    // only cleared.
                    if (vid >= DefMaxLevelB) {
                        ShowAUseTime(rex, rey, rep, FrameLevel[rex, rey], false);
                    }  else{
                        ShowAUseTime(rex, rey, rep, FrameLevel[rex, rey], true);
                    }
                }
                else
                {
                    PutAFrame(rex, rey, FrameLevel[rex, rey], false);
                    if (vid >= DefMaxLevelB) {
                        ShowALock(rex,rey,false);
                    }else{
                        ShowALock(rex,rey,true);
                    }
                }
            }
        }
        // LastCount is set to the page size, 20.
        LastCount = 20;
    }

    /// <summary>
    /// Rebuilds the frame and digit objects for one cell. The number drawn is read from FrameLevel
    /// at that cell, which matches val in the calls from InitPutFrame. When flag is true the digits
    /// are raised by 0.12 to leave room for the time underneath.
    /// </summary>
    void PutAFrame(int rex,int rey,int val,bool flag){

        float x;
        float y;
        int vid = FrameLevel[rex, rey];
        
        x = CalcPosX(rex);
        y = CalcPosY(rey);

        // The old frame and digits are destroyed first, so a rebuild after a page flip leaves no
        // stacked objects.
        if (childFrameObj[rex, rey] != null)
        {
            Destroy(childFrameObj[rex, rey]);
        }

        string spp;
        spp = "Level/fr__blue";
        Object pref = Resources.Load(spp);

        Vector3 posFrame = new Vector3(x, y, -2.9f);

        // Frames and digits are drawn at half opacity by setting the alpha of each material
        // colour.
        float wa = 0.5f;

        childFrameObj[rex, rey] = Instantiate(pref, posFrame, quatAng) as GameObject;
        Vector4 tmp = new Vector4(0, 0, 0, 0);
        tmp = childFrameObj[rex, rey].GetComponent<Renderer>().material.color;
        tmp.w = wa;
        childFrameObj[rex, rey].GetComponent<Renderer>().material.color = tmp;

        Vector3 scale = new Vector3(0.22f, 0.22f, 0.22f);


        if (childNum0Obj[rex, rey] != null) { Destroy(childNum0Obj[rex, rey]); }
        if (childNum1Obj[rex, rey] != null) { Destroy(childNum1Obj[rex, rey]); }
        if (childNum2Obj[rex, rey] != null) { Destroy(childNum2Obj[rex, rey]); }

        // Here vid is one-based, so the last level still gets its digits and only numbers above
        // DefMaxLevelB are left as bare frames.
        if (vid > DefMaxLevelB)
        {
            return;
        }

        if (flag)
        {
            y = y + 0.12f;
        }
        // Digits are centred 0.2 apart. For example, 37 puts 3 at x - 0.1 and 7 at x + 0.1, and
        // 125 puts 1, 2 and 5 at x - 0.2, x and x + 0.2. A number of 1000 or more draws no digits.
        if (vid < 10)
        {
            Vector3 pos0 = new Vector3(x, y, -2.92f);
            spp = "NumW/num_" + vid;
            pref = Resources.Load(spp);

            childNum0Obj[rex, rey] = Instantiate(pref, pos0, quatAng) as GameObject;
            childNum0Obj[rex, rey].transform.localScale = scale;
            tmp = new Vector4(0, 0, 0, 0);
            tmp = childNum0Obj[rex, rey].GetComponent<Renderer>().material.color;
            tmp.w = wa;
            childNum0Obj[rex, rey].GetComponent<Renderer>().material.color = tmp;
        }
        else if (vid < 100)
        {
            Vector3 pos0 = new Vector3(x - 0.1f, y, -2.92f);
            spp = "NumW/num_" + vid / 10;
            pref = Resources.Load(spp);

            childNum0Obj[rex, rey] = Instantiate(pref, pos0, quatAng) as GameObject;
            childNum0Obj[rex, rey].transform.localScale = scale;
            childNum0Obj[rex, rey].transform.position = pos0;
            tmp = new Vector4(0, 0, 0, 0);
            tmp = childNum0Obj[rex, rey].GetComponent<Renderer>().material.color;
            tmp.w = wa;
            childNum0Obj[rex, rey].GetComponent<Renderer>().material.color = tmp;

            Vector3 pos1 = new Vector3(x + 0.1f, y, -2.92f);
            spp = "NumW/num_" + vid % 10;
            pref = Resources.Load(spp);

            childNum1Obj[rex, rey] = Instantiate(pref, pos1, quatAng) as GameObject;
            childNum1Obj[rex, rey].transform.localScale = scale;
            childNum1Obj[rex, rey].transform.position = pos1;
            tmp = new Vector4(0, 0, 0, 0);
            tmp = childNum1Obj[rex, rey].GetComponent<Renderer>().material.color;
            tmp.w = wa;
            childNum1Obj[rex, rey].GetComponent<Renderer>().material.color = tmp;
        }
        else if (vid < 1000)
        {
            Vector3 pos0 = new Vector3(x - 0.2f, y, -2.92f);
            spp = "NumW/num_" + vid / 100;
            pref = Resources.Load(spp);

            childNum0Obj[rex, rey] = Instantiate(pref, pos0, quatAng) as GameObject;
            childNum0Obj[rex, rey].transform.localScale = scale;
            childNum0Obj[rex, rey].transform.position = pos0;
            tmp = new Vector4(0, 0, 0, 0);
            tmp = childNum0Obj[rex, rey].GetComponent<Renderer>().material.color;
            tmp.w = wa;
            childNum0Obj[rex, rey].GetComponent<Renderer>().material.color = tmp;

            Vector3 pos1 = new Vector3(x, y, -2.92f);
            spp = "NumW/num_" + vid / 10 % 10;
            pref = Resources.Load(spp);

            childNum1Obj[rex, rey] = Instantiate(pref, pos1, quatAng) as GameObject;
            childNum1Obj[rex, rey].transform.localScale = scale;
            childNum1Obj[rex, rey].transform.position = pos1;
            tmp = new Vector4(0, 0, 0, 0);
            tmp = childNum1Obj[rex, rey].GetComponent<Renderer>().material.color;
            tmp.w = wa;
            childNum1Obj[rex, rey].GetComponent<Renderer>().material.color = tmp;

            Vector3 pos2 = new Vector3(x + 0.2f, y, -2.92f);
            spp = "NumW/num_" + vid % 10;
            pref = Resources.Load(spp);

            childNum2Obj[rex, rey] = Instantiate(pref, pos2, quatAng) as GameObject;
            childNum2Obj[rex, rey].transform.localScale = scale;
            childNum2Obj[rex, rey].transform.position = pos2;
            tmp = new Vector4(0, 0, 0, 0);
            tmp = childNum2Obj[rex, rey].GetComponent<Renderer>().material.color;
            tmp.w = wa;
            childNum2Obj[rex, rey].GetComponent<Renderer>().material.color = tmp;
        }
    }

    /// <summary>
    /// Sets the depth of every spawned digit: -2.92 when flag is true, the depth they are built at,
    /// or +2.92 when it is false. Frames, times and locks are not moved.
    /// </summary>
    void ShowAllFrame(bool flag){
        int rex;
        int rey;
        float posz;

        if (flag) { 
            posz = -2.92f;
        } else {
            posz = 2.92f;
        }
        for (rex = 0; rex < DefMaxX; rex++)
        {
            for (rey = 0; rey < DefMaxY; rey++)
            {
                if (childNum0Obj[rex, rey] != null)
                {
                    Vector3 tmp = new Vector3(0, 0, 0);
                    tmp = childNum0Obj[rex, rey].transform.position;
                    tmp.z = posz;
                    childNum0Obj[rex, rey].transform.position = tmp;
                }
                if (childNum1Obj[rex, rey] != null)
                {
                    Vector3 tmp = new Vector3(0, 0, 0);
                    tmp = childNum1Obj[rex, rey].transform.position;
                    tmp.z = posz;
                    childNum1Obj[rex, rey].transform.position = tmp;
                }
                if (childNum2Obj[rex, rey] != null)
                {
                    Vector3 tmp = new Vector3(0, 0, 0);
                    tmp = childNum2Obj[rex, rey].transform.position;
                    tmp.z = posz;
                    childNum2Obj[rex, rey].transform.position = tmp;
                }
            }
        }
    }
    /// <summary>
    /// Spawns the page title and the three buttons that GetTouchObjXY tests. All three buttons sit
    /// below the bottom row of tiles.
    /// </summary>
    void ShowNameAndArrow(int rep)
    {
        float x;
        float y ;
        Vector4 tmp; 
        string spp=string.Empty;
        if (MenuBackObj != null) { Destroy(MenuBackObj); }
        Vector3 pos = new Vector3(0, 0, -2.88f);
        // The title prefab is the same on every page, loaded from this path and placed at y 4.1.
        spp = "Level/pblv_challenge";
        Object pref = Resources.Load(spp);

        x = Screen.width / 2.0f;
        y = 4.1f;
        if (MenuNameObj != null) { Destroy(MenuNameObj); }
        pos = new Vector3(0.0f, y, -2.7f);
        pref = Resources.Load(spp);

        MenuNameObj = Instantiate(pref, pos, quatAng) as GameObject;
        if (MenuLeftObj != null) { Destroy(MenuLeftObj); }
        if (MenuRightObj != null) { Destroy(MenuRightObj); }
        if (MenuHomeObj != null) { Destroy(MenuHomeObj); }

        // The row index -0.5 is half a row below row 0, and the extra 0.75 of a frame drops the
        // buttons further. That gives y = (-0.5 - 2.5) × 1.1 + 1.1 - 0.825 = -3.025 world units.
        y = CalcPosY(-0.5f);
        y = y - FrameHeight * 0.75f;

        // The left and right arrows sit at x ±1.4 and home at x 0, all drawn at 0.7 opacity.
        x = -1.4f;
        pos = new Vector3(x, y, -2.9f);
        pref = Resources.Load("Level/pblv_left");
        
        MenuLeftObj = Instantiate(pref, pos, quatAng) as GameObject;
        
        tmp = new Vector4(0, 0, 0, 0);
        tmp = MenuLeftObj.GetComponent<Renderer>().material.color;
        tmp.w = 0.7f;
        MenuLeftObj.GetComponent<Renderer>().material.color = tmp;


        y = CalcPosY(-0.5f);
        y = y - FrameHeight * 0.75f;

        x = 1.4f;
        pos = new Vector3(x, y, -2.9f);
        pref = Resources.Load("Level/pblv_right");

        MenuRightObj = Instantiate(pref, pos, quatAng) as GameObject;

        tmp = new Vector4(0, 0, 0, 0);
        tmp = MenuRightObj.GetComponent<Renderer>().material.color;
        tmp.w = 0.7f;
        MenuRightObj.GetComponent<Renderer>().material.color = tmp;

        y = CalcPosY(-0.5f);
        y = y - FrameHeight * 0.75f;

        x = 0f;
        pos = new Vector3(x, y, -2.9f);
        pref = Resources.Load("Level/pblv_menu");
        MenuHomeObj = Instantiate(pref, pos, quatAng) as GameObject;
        tmp = new Vector4(0, 0, 0, 0);
        tmp = MenuHomeObj.GetComponent<Renderer>().material.color;
        tmp.w = 0.7f;
        MenuHomeObj.GetComponent<Renderer>().material.color = tmp;
    }


	/// <summary>
	/// Draws the best time for one cell as five digit objects. It first clears the time slots, so
	/// passing flag as false only removes what was there. vid arrives one-based and is turned into
	/// the RecordTime index.
	/// </summary>
	void ShowAUseTime(int rex, int rey, int rep,int vid,bool flag){

		float x = CalcPosX(rex);
		float y = CalcPosY(rey);
		int digit;

		if (childTimeObj[0,rex,rey] != null) { Destroy(childTimeObj[0,rex,rey]); }
		if (childTimeObj[1,rex,rey] != null) { Destroy(childTimeObj[1,rex,rey]); }
		if (childTimeObj[2,rex,rey] != null) { Destroy(childTimeObj[2,rex,rey]); }
		if (childTimeObj[3,rex,rey] != null) { Destroy(childTimeObj[3,rex,rey]); }
		if (childTimeObj[4,rex,rey] != null) { Destroy(childTimeObj[4,rex,rey]); }

		if (!flag) { return; }

        vid = vid - 1;

		Vector3 scale = new Vector3 (0.15f,0.15f,0.15f);
		Debug.Log ("usetime " + vid);
		// The caller only passes indexes below DefMaxLevelB, so the lookup stays within the level
		// range.
		float utime = RecordTime [vid];
		Debug.Log ("usetime " + vid+"  "+utime);


		// Times under 2 s, including the 0 that marks no record, draw nothing.
		if (utime < 2.0f) { return; }
		// The time is split into whole minutes and seconds. For example, 125.7 s gives 2 and 5,
		// which formats as "02:05".
		int ff = (int)(utime / 60);
		int ss = (int)(utime % 60);
		string strTime = string.Format ("{0:D2}:{1:D2}", ff, ss);
		digit = strTime [0] - 48;
		string sss;

		x -= 0.3f;
		y -= 0.2f;
		// Only the first five characters are drawn. Subtracting 48, the code of '0', turns each
		// digit character into the number in its prefab name, and the colon uses its own prefab.
		for(ss=0;ss<5;ss++){

			if (strTime [ss] == ':') {
				sss = "NumW/num_colon";
			} else {
				digit = strTime [ss] - 48;
				sss = "NumW/num_" + digit;
			}
			Vector3 pos0 = new Vector3 (x, y, -2.92f);
			Object pref = Resources.Load (sss);

			childTimeObj [ss,rex,rey] = Instantiate (pref, pos0, quatAng) as GameObject;
			childTimeObj [ss,rex,rey].transform.localScale = scale;
			Vector4 tmp = new Vector4 (0, 0, 0, 0);
			tmp = childTimeObj [ss,rex,rey].GetComponent<Renderer> ().material.color;
			tmp.w = 0.6f;
			childTimeObj [ss,rex,rey].GetComponent<Renderer> ().material.color = tmp;
			// The characters start 0.3 left of the cell centre, 0.2 below it, and step 0.15 to the
			// right, at 0.6 opacity and 0.15 scale.
			x = x + 0.15f;
		}
	}

    /// <summary>
    /// Clears the same time slots as ShowAUseTime, then places a lock at 0.45 opacity in slot 0
    /// when flag is true. With flag false the cell is just cleared.
    /// </summary>
    void ShowALock(int rex,int rey,bool flag){

		float x = CalcPosX(rex);
		float y = CalcPosY(rey);

		if (childTimeObj[0,rex,rey] != null) { Destroy(childTimeObj[0,rex,rey]); }
		if (childTimeObj[1,rex,rey] != null) { Destroy(childTimeObj[1,rex,rey]); }
		if (childTimeObj[2,rex,rey] != null) { Destroy(childTimeObj[2,rex,rey]); }
		if (childTimeObj[3,rex,rey] != null) { Destroy(childTimeObj[3,rex,rey]); }
		if (childTimeObj[4,rex,rey] != null) { Destroy(childTimeObj[4,rex,rey]); }



        if (!flag) { return; }
        string spp = "Level/fr__lock";
        Vector3 pos0 = new Vector3(x, y, -2.91f);
        Vector4 tmp;

        Object pref = Resources.Load(spp);

        childTimeObj[0,rex,rey] = Instantiate(pref, pos0, quatAng) as GameObject;
        tmp = new Vector4(0, 0, 0, 0);
        tmp = childTimeObj[0, rex, rey].GetComponent<Renderer>().material.color;
        tmp.w = 0.45f;
        childTimeObj[0, rex, rey].GetComponent<Renderer>().material.color = tmp;
    }
    /// <summary>
    /// Centres the 4 columns on x = 0. The result is (x - 2) × 1.1 + 0.55, so column 0 is at -1.65
    /// and column 3 at 1.65. It takes a float so that fractional positions also work.
    /// </summary>
    float CalcPosX(float x)
    {
        float ratX;
        float w = FrameWidth;

        ratX = x - DefMaxX / 2.0f;
        ratX = ratX * w + w * 0.5f;
        return ratX;
    }
    /// <summary>
    /// The result is (y - 2.5) × 1.1 + 1.1, so row 0 is at -1.65 and row 4 at 2.75, one cell apart
    /// and shifted up by half a cell from the centre.
    /// </summary>
    float CalcPosY(float y)
    {
        float ratY;
        float h = FrameHeight;

        ratY = y - DefMaxY / 2.0f;
        ratY = ratY * h + h * 1.0f;
        return ratY;
    }

    /// <summary>
    /// Tests the world point against every numbered tile first, then the left arrow, the right
    /// arrow and home, and returns the first hit. A hit on a tile also stores its cell in
    /// SelFrameIdxX and SelFrameIdxY.
    /// </summary>
    int GetTouchObjXY(float thx, float thy)
    {
        int rex;
        int rey;
        float posx;
        float posy;
        // A tile hit box is half a cell each way, ±0.55, with edges included. Tile rows stop at y
        // -2.2, above the button band from -3.575 to -2.475, so a tile and a button never overlap.
        float w = FrameWidth / 2.0f;
        float h = FrameHeight / 2.0f;

        for (rey = 0; rey < DefMaxY; rey++)
        {
            for (rex = 0; rex < DefMaxX; rex++)
            {
                if (FrameLevel[rex, rey] <= 0) { continue; }
                posx = CalcPosX(rex);
                posy = CalcPosY(rey);
                if (thx < posx - w) { continue; }
                if (thx > posx + w) { continue; }
                if (thy < posy - h) { continue; }
                if (thy > posy + h) { continue; }
                SelFrameIdxX = rex;
                SelFrameIdxY = rey;
                return 1;
            }
        }
        // The arrows use the full cell width as their half-width, so the left arrow covers x from
        // -2.5 to -0.3 and the right arrow x from 0.3 to 2.5, with edges excluded.
        w = FrameWidth ;
        h = FrameHeight / 2.0f;
        Vector3 pp = MenuLeftObj.transform.position;
        if (thx > pp.x - w)
        {
            if (thx < pp.x + w ){
                if (thy > pp.y - h) {
                    if (thy < pp.y + h) {
                        return 2;   // Left Arrow
                    }
                }
            }
        }

        pp = MenuRightObj.transform.position;
        if (thx > pp.x - w)
        {
            if (thx < pp.x + w){
                if (thy > pp.y - h) {
                    if (thy < pp.y + h) {
                        return 3;   // Right Arrow
                    }
                }
            }
        }

        // Home is narrower, ±0.55, and is checked after the arrows, so it only answers for x
        // between -0.3 and 0.3.
        w = FrameWidth / 2.0f;
        h = FrameHeight / 2.0f;
        pp = MenuHomeObj.transform.position;
        if (thx > pp.x - w)
        {
            if (thx < pp.x + w){
                if (thy > pp.y - h){
                    if (thy < pp.y + h){
                        return 4;
                    }
                }
            }
        }

        // On a miss the selected cell is reset to -1 and 0 is returned, which TouchOneProc
        // ignores.
        SelFrameIdxX = -1;
        SelFrameIdxY = -1;
        MessageString = "-1";
        return 0;
    }
}
