/*
 * Runs one play session of a level scene. Start reads the selection made in MenuScript's static
 * fields, sets the hint and reshuffle allowances and arms a step sequence. Update drives that
 * sequence through RunStep: it sends the level start message, positions the camera, then starts
 * the clock. Each frame, touch, mouse and keyboard input become camera messages and raycast
 * selections, sent by SendMessage to the "Scripts" and "Main Camera" objects. When
 * MakeCube.FinalFlag turns true after the clock has started, Update jumps to the finish step,
 * which shows the final panel and saves the best time and play count to PlayerPrefs. OnGUI keeps
 * the on-screen timer in CurrentRunTime and refreshes the labels.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayScript : MonoBehaviour {

    public GUISkin skin;
    /// <summary>
    /// Object named "Scripts", found in Start; it receives the level start, selection, hint,
    /// reshuffle and final-time messages.
    /// </summary>
    GameObject CubeManager;
    /// <summary>
    /// Object named "Main Camera", found in Start; it receives every rotate, move and zoom message.
    /// </summary>
    GameObject CamManager;
    private float dirX;
    private float score;
    private bool CollisionOcc;
    private bool BeganPressFlag;
    Vector3 touchStart;  // screen space
    private float RateWH;

    /// <summary>
    /// Screen width divided by 720, used to scale font sizes. On a 1080-wide screen it is 1.5, so
    /// smallFont becomes 48.
    /// </summary>
    private float DevScale = 1f;
    private float DevVScale = 1f;
    private float CollBusyTime;
    /// <summary>
    /// Pending command code that Update handles and then resets to 0: 1 replays or moves to the
    /// next level, 3 returns to level select, 4 asks for a hint and 5 asks for a reshuffle.
    /// </summary>
    private int SelMenuFunction;
    private float MasterStep = 3f;
    /// <summary>
    /// Button debounce counter. Buttons return early while it is positive, so presses in the first
    /// half second of the scene are ignored.
    /// </summary>
    private float KeyBusyTime = 0.5f;
    private bool QuitMode;
    private bool InternetExistFlag;
    /// <summary>
    /// 0 while playing and 2 once the level is finished. OnGUI advances the timer only while it is
    /// 0, and Update checks for the finish only while it is 0.
    /// </summary>
    private int GameOverType;
    private float ShowGameOverTime;
    /// <summary>
    /// OnGUI holds this at Time.time until StartRunFlag becomes true, so the timer reads zero
    /// during the start sequence.
    /// </summary>
    private float StartRunTime;
    private bool StartRunFlag;
    private float CurrentRunTime;
    private string FinalTimeFormatted;
    GUIStyle smallFont;
    GUIStyle smallBlackFont;
    private Quaternion quatAng;
    private float MaxScore;
    private int FinalMessCount;
    private float PauseMoveMasterTime;
    private float PressRepeatTime;
    private bool ShowMaps;
    private int SelLevel0;
    private int SelLevel1;
    private int SelThemes0;
    private int SelThemes1;
    private int SelModernMode;
    /// <summary>
    /// Countdown in seconds that the start sequence waits on. Update lowers it before the RunStep
    /// switch runs.
    /// </summary>
    private float StepCount;
    /// <summary>
    /// Current state of the step sequence in Update. No case handles 1002 or 10001, so the switch
    /// does nothing once it reaches those values.
    /// </summary>
    private int RunStep;
    /// <summary>
    /// Starts at -1, which differs from any count Start assigns, so the first OnGUI call always
    /// writes the label.
    /// </summary>
    private int ReshuffleCountOld = -1;
    private int HintCountOld = -1;

    //------------------------------------------
    public Camera _camPlayer;
    Ray _ray;
    RaycastHit _rayhit;
    /// <summary>
    /// Longest distance, in world units, that every selection raycast reaches.
    /// </summary>
    float _fDistance = 20;
    /// <summary>
    /// Cooldown before Checkray accepts the next mouse press. It is 1.55 s after a press, and a
    /// release replaces it with 0.25 s.
    /// </summary>
    private float CheckRayTime;
    /// <summary>
    /// Shared by CheckTouch and CheckMouse. Both lower it while it is not negative, so it drains
    /// about twice as fast as real time.
    /// </summary>
    private float CheckTouchTime;
    /// <summary>
    /// Blocks all touch handling while it is not negative. Start sets it to 3 s, and step 1006
    /// clears it once the camera is positioned.
    /// </summary>
    private float CheckTouchTime1;

    /// <summary>
    /// Remaining reshuffles. OnButtonReshuffle refuses when it is 0, and SetReshuffleTextValue
    /// shows it on the label.
    /// </summary>
    public static int ReshuffleCount;  //shuffle
    public static int HintCount;  //hint

    private Touch ScrTouch0;
    private Touch ScrTouch1;

    /// <summary>
    /// Distance between the two fingers at the last point a two-finger gesture was anchored. Pinch
    /// zoom compares the current distance against it.
    /// </summary>
    private float initialFingersDistance;
    private Touch ScrTouchDistance;

    /// <summary>
    /// Anchor that touch motion is measured from. It is reset after each applied step, so each step
    /// measures only the motion since the last one.
    /// </summary>
    private Vector3 initialTouch0Position = new Vector3(0f, 0f, 0f);
    private Vector3 initialTouch1Position = new Vector3(0f, 0f, 0f);
    private Vector3 initialCameraPosition = new Vector3(0f, 0f, 0f);
    private Vector3 initialMidPointScreen = new Vector3(0f, 0f, 0f);

    /// <summary>
    /// True once the first two-finger frame has captured its baseline. Later two-finger frames then
    /// measure pan and pinch against that baseline.
    /// </summary>
    private bool ScrZoom;
    private bool ScrMove;
    private bool ScrRot;

    /// <summary>
    /// Set on the first frame of a single-finger touch, so a touch raycasts for selection only once
    /// until every finger lifts.
    /// </summary>
    private bool OneTouchFlag;

    /// <summary>
    /// Pixels both fingers must travel along x before a pan fires. Once an x pan fires it drops to
    /// 0.2 and y rises to 1.5, which keeps a pan on its current axis.
    /// </summary>
    private float panThresholdX;
    private float panThresholdY;
    private float CamRotScale;

    /// <summary>
    /// Time the single finger has been down. Rotation begins only after 0.15 s.
    /// </summary>
    private float RotRepeatTime;
    private bool MouseDownFlag;
    private bool MouseRightDownFlag;
    /// <summary>
    /// Whether the last mouse press hit a collider. In CheckMouse a drag that starts on an object
    /// rotates the camera, and one that starts on empty space pans it.
    /// </summary>
    private bool GetACardFlag;
    //*************************************************
    private float TestValY;
    private float TestValX;
    private float TestFval;
    private Text LevelText;
    private Text HintText;
    private Text ReshuffleText;
    private GameObject FinalPanelObjects;

    // Use this for initialization
    void Awake () {

	}
	
	// Use this for initialization
	void Start () {

        // Both objects are looked up by name. If either is absent from the scene, later
        // SendMessage calls on it throw NullReferenceException.
        CubeManager = GameObject.Find("Scripts");
        CamManager = GameObject.Find("Main Camera");

        RateWH = (float)Screen.width / Screen.height;
        DevScale = (Screen.width) / 720f;
        DevVScale = (Screen.height) / 1280f;

        CamRotScale = 1f;
        CamRotScale = 1.5f;

        smallFont = new GUIStyle();
        smallFont.normal.textColor = new Color(1f, 1f, 1f, 0.5f);
        smallFont.fontSize = (int)(32 * DevScale);

        smallBlackFont = new GUIStyle();
        smallBlackFont.normal.textColor = Color.black;
        smallBlackFont.fontSize = (int)(36 * DevScale);

        //***********************************************
        InitGuiPanel();
        //**************************************************Level
        SelModernMode=MenuScript.SelModernMode;
        // Themed mode takes the theme index from the menu and that theme's level from the
        // per-theme array. SelThemes1 and SelLevel1 are the 1-based values shown to the player.
        if (SelModernMode == 0)
        {
            SelThemes0 = MenuScript.SelThemes;
            SelThemes1 = MenuScript.SelThemes + 1;
            SelLevel0 = MenuScript.SelLevel[SelThemes0];
        }
        else if (SelModernMode == 1)
        {
            // Challenge mode uses theme 0 and MenuScript.SelLevelB. The remaining modes below use
            // MenuScript.SelLevelC.
            SelThemes0 = 0;
            SelThemes1 = 1;
            SelLevel0 = MenuScript.SelLevelB;

        }
        else
        {
            SelThemes0 = 0;
            SelThemes1 = 1;
            SelLevel0 = MenuScript.SelLevelC;

        }
        SelLevel1 = SelLevel0 + 1;

        InternetExistFlag = MenuScript.InternetExistFlag;

        //*****************************************
        string str = "MaxScore" + SelLevel0;
        // The key ends with the level index, for example "MaxScore4". PlayerPrefs.GetFloat returns
        // 0 for an absent key, and the check turns any negative value into 0.
        MaxScore = PlayerPrefs.GetFloat(str); ;
        if (MaxScore <= 0) MaxScore = 0f;


        str = "FinalMessCount" + SelLevel0;
        FinalMessCount = PlayerPrefs.GetInt(str);
        if (FinalMessCount <= 0) FinalMessCount = 0;
        //---------------------------------------

        QuitMode = false;

        // The defaults are 3 hints and 1 reshuffle. Themed theme 0 gets 5 and 3, and challenge
        // levels below 5 also get 5 and 3. Every other case ends at 3 and 1.
        HintCount = 3;  //Hint
        ReshuffleCount = 1;

        if (SelModernMode == 0)
        {
            switch (SelThemes0)
            {
                case 0:
                    HintCount = 5;
                    ReshuffleCount = 3;
                    break;
                case 1:
                    HintCount = 3;
                    ReshuffleCount = 1;
                    break;
            }
        }
        else if (SelModernMode == 1)
        {
            if (SelLevel0 < 5)
            {
                HintCount = 5;
                ReshuffleCount = 3;
            }
            else if (SelLevel0 < 10)
            {
                HintCount = 3;
                ReshuffleCount = 1;
            }
        }

        StartScript.BannerViewCloseFlag = true;
        GameOverType = 0;

        // Touch stays blocked for at most 3 s. The start sequence normally clears it sooner, at
        // about 1.9 s, in step 1006.
        CheckTouchTime1 = 3f;
        // 1000 is the first case of the start sequence in Update. Setting it to 0 instead
        // would run cases 0 and 1 and then stop, since no case handles 2.
        RunStep = 1000;

    }
	
	// Update is called once per frame
	void Update () {

        if (CollBusyTime >= 0f) CollBusyTime -= Time.deltaTime;
        CheckKeyboard();

        // The finish is checked only after the clock has started and only while playing. Setting
        // GameOverType to 2 makes this fire once. Returning skips the rest of the frame, so step
        // 10000 runs on the next frame with the time from the last OnGUI call.
        if (GameOverType == 0)
        {
            if (StartRunFlag && MakeCube.FinalFlag)
            {
                GameOverType = 2;
                RunStep = 10000;
                return;
            }
        }
        if (KeyBusyTime >= 0f) KeyBusyTime -= Time.deltaTime;
        //----------------------------------------------------
        if (SelMenuFunction > 0)
        {
            // Each case clears SelMenuFunction first, so the command runs once even if the scene
            // load is deferred.
            switch (SelMenuFunction)
            {
                case 1: //replay
                    //----------------------------------
                    SelMenuFunction = 0;
                    KeyBusyTime = 0.5f;
                    QuitMode = true;
                    if (SelModernMode == 0)
                    {
                        Debug.Log("Play Again");
                        Application.LoadLevel("MainGame");
                    }
                    else if (SelModernMode == 1)
                    {
                        // Challenge mode moves to the next level. When the new index reaches
                        // DefMaxLevelB it wraps to 0 and opens the challenge level list instead of
                        // replaying.
                        MenuScript.SelLevelB++;
                        if (MenuScript.SelLevelB >= MenuScript.DefMaxLevelB)
                        {
                            MenuScript.SelLevelB = 0;
                            Debug.Log("GUI Run to menu");
                            Application.LoadLevel("LevelChallenge");
                        }
                        else
                        {
                            Application.LoadLevel("MainGame");
                        }
                    }
                    else
                    {
                        Debug.Log("Play Again");
                        Application.LoadLevel("MainGame");
                    }
                    break;
                case 3: //goto menu

                    SelMenuFunction = 0;
                    KeyBusyTime = 0.5f;
                    QuitMode = true;
                    if (SelModernMode == 0)
                    {
                        Application.LoadLevel("Level");
                    }
                    else if (SelModernMode == 1)
                    {
                        Application.LoadLevel("LevelChallenge");
                    }
                    else
                    {
                        Application.LoadLevel("LevelRandom");
                    }
                    break;

                case 4://--Hint
                    SelMenuFunction = 0;
                    KeyBusyTime = 0.5f;
                    SelMenuFunction = 0;
                    KeyBusyTime = 0.5f;
                    // DontRequireReceiver means that nothing is reported when no component on the
                    // target has a method of this name.
                    CubeManager.SendMessage("SetHint", 0, SendMessageOptions.DontRequireReceiver);
                    break;
                case 5://--Reshuffle
                    SelMenuFunction = 0;
                    KeyBusyTime = 0.5f;
                    //----------------------------------
                    CubeManager.SendMessage("SetReshuffle", 0, SendMessageOptions.DontRequireReceiver);
                    //------------------------------
                    break;
            }

        }

        //----------------------------------
        if (StepCount >= 0)
        {
            StepCount -= Time.deltaTime;
        }
        // Start sets the sequence to 1000. Step 1000 starts the level and waits 1.5 s. Step 1001
        // sets up the camera and waits 0.4 s. Step 1006 enables touch and starts the clock, then
        // the switch idles. Step 10000 handles the finish.
        switch (RunStep)
        {
            case 0:
                StartRunFlag = false;
                RunStep++;
                break;
            case 1:
                RunStep++;
                break;
            //-------------------------------
            case 1000:
                // The message name is chosen by theme and carries the level index. A theme index
                // outside 0 to 2 sends nothing, but the sequence still advances.
                if (SelModernMode == 0)
                {
                    if (SelThemes0 == 0)
                    {
                        CubeManager.SendMessage("Start0", SelLevel0, SendMessageOptions.DontRequireReceiver);
                    }
                    if (SelThemes0 == 1)
                    {
                        CubeManager.SendMessage("Start1", SelLevel0, SendMessageOptions.DontRequireReceiver);
                    }
                    if (SelThemes0 == 2)
                    {
                        CubeManager.SendMessage("Start2", SelLevel0, SendMessageOptions.DontRequireReceiver);
                    }
                }
                else if (SelModernMode == 1)
                {
                    CubeManager.SendMessage("StartChallenge0", SelLevel0, SendMessageOptions.DontRequireReceiver);
                }
                else
                {
                    CubeManager.SendMessage("StartRandom0", SelLevel0, SendMessageOptions.DontRequireReceiver);
                }
                GameOverType = 0;
                StepCount = 1.5f;
                RunStep++;
                break;
            case 1001:
                // Breaking here leaves RunStep unchanged, so the case runs again each frame until
                // Update has counted StepCount down past zero.
                if (StepCount > 0) break;
                //CamManager
                float cz;
                float cy;
                // cy is the tilt and cz the zoom. Themed mode uses 0 and -30, except theme 2,
                // which uses 3.5 and -60. Challenge mode zooms by level: below 40 gives 5, below
                // 60 gives 6.5, otherwise 8.5. Random mode uses 8.5. For example, challenge level
                // 45 sends CamZoom1 -6.5.
                if (SelModernMode == 0)
                {
                    cz = 0f;
                    cy = -30f;
                    if (SelThemes0 == 2)
                    {
                        cz = 3.5f;
                        cy = -60f;
                    }
                }
                else
                {
                    if (SelModernMode == 1)
                    {
                        if (SelLevel0 < 40)
                        {
                            cz = 5f;
                            cy = -60f;
                        }
                        else if (SelLevel0 < 60)
                        {
                            cz = 6.5f;
                            cy = -60f;
                        }
                        else
                        {
                            cz = 8.5f;
                            cy = -60f;
                        }
                    }
                    else
                    {
                        cz = 8.5f;
                        cy = -60f;
                    }
                }

                CamManager.SendMessage("CamRotY", cy, SendMessageOptions.DontRequireReceiver);
                CamManager.SendMessage("CamZoom1", -cz, SendMessageOptions.DontRequireReceiver);

                GameOverType = 0;
                StepCount = 0.4f;
                // The sequence jumps straight from 1001 to 1006.
                RunStep = 1006;
                break;
            case 1006:
                if (StepCount > 0) break;

                // Clearing CheckTouchTime1 lets CheckTouch run. Setting StartRunFlag stops OnGUI
                // from resetting StartRunTime, so the clock counts from this frame, and it also
                // enables the finish check.
                CheckTouchTime1 = -1;
                GameOverType = 0;
                StepCount = 1.0f;
                StartRunFlag = true;
                StepCount = -1f;
                RunStep++;

                break;
            //-----------------------------
            case 10000:
                GameOverType = 2;
                // The panel was hidden in InitGuiPanel, and this cached reference is the only way
                // back to it.
                FinalPanelObjects.SetActive(true);
                CubeManager.SendMessage("CreateFinalTime", string.Empty, SendMessageOptions.DontRequireReceiver);
                // The time passed is the value OnGUI last computed, frozen since GameOverType
                // became 2.
                WriteRecord(SelThemes0, SelLevel0, CurrentRunTime);

                StepCount = 1.0f;
                StartRunFlag = true;
                StepCount = -1f;
                RunStep++;
                break;
        }
        // Input is polled every frame in any step. Touch is gated by CheckTouchTime1, and mouse
        // presses are gated by the MakeCube timers inside Checkray.
        CheckTouch();
        Checkray();
        CheckMouse();
    }

    private void CheckTouch()
    {
        if (CheckTouchTime >= 0) CheckTouchTime -= Time.deltaTime;
        // While the start block is active the method returns before anything else, so no gesture
        // state is reset during it either.
        if (CheckTouchTime1 >= 0)
        {
            CheckTouchTime1 -= Time.deltaTime;
            return;
        }

        string str=string.Empty;    

        // For one finger, the first frame raycasts a selection and arms a 0.15 s delay. Rotation
        // takes over only once the finger has been held past 0.15 s and CheckTouchTime has
        // expired.
        if (Input.touchCount == 1)
        {
            ScrTouch0 = Input.GetTouch(0);

            ScrZoom = false;
            ScrMove = false;

            RotRepeatTime += Time.deltaTime;
            if (RotRepeatTime > 0.15f && CheckTouchTime < 0)
            {
                //---------------------------------
                float v = 0.1f;
                // On the first rotation frame the anchor is reset to the finger and the threshold
                // is 1.5 px, so that frame rotates nothing. Afterwards the threshold is 0.1 px.
                if (!ScrRot)
                {
                    v = 1.5f;
                    initialTouch0Position = ScrTouch0.position;
                }
                ScrRot = true;

                float difx = Mathf.Abs(ScrTouch0.position.x - initialTouch0Position.x);
                float dify = Mathf.Abs(ScrTouch0.position.y - initialTouch0Position.y);

                if (difx > v)
                {
                    // Per-frame motion is clamped to ±60 px before scaling. An 80 px jump to the
                    // right sends CamRotX 60 × 1.5 = 90.
                    float f = (ScrTouch0.position.x - initialTouch0Position.x);
                    if (f > 60f) f = 60f;
                    if (f < -60f) f = -60f;
                    CamManager.SendMessage("CamRotX", f * CamRotScale, SendMessageOptions.DontRequireReceiver);
                    initialTouch0Position.x = ScrTouch0.position.x;
                }
                if (dify > v)
                {
                    float f = (ScrTouch0.position.y - initialTouch0Position.y);
                    if (f > 60f) f = 60f;
                    if (f < -60f) f = -60f;
                    // The sign is flipped, so dragging up sends a negative CamRotY.
                    CamManager.SendMessage("CamRotY", -f * CamRotScale, SendMessageOptions.DontRequireReceiver);
                    initialTouch0Position.y = ScrTouch0.position.y;
                }

            }
            else if (!OneTouchFlag)
            {
                CheckTouchTime = 0.15f;
                ScrRot = false;
                //One finger = can tap for select
                RotRepeatTime = 0f;
                OneTouchFlag = true;
                initialTouch0Position = ScrTouch0.position;
                // The name of the object hit within 20 units is sent as SeledObject. A miss sends
                // nothing.
                _ray = _camPlayer.ScreenPointToRay(ScrTouch0.position);
                if (Physics.Raycast(_ray, out _rayhit, _fDistance))
                {

                    str = _rayhit.collider.gameObject.name;
                    CubeManager.SendMessage("SeledObject", str, SendMessageOptions.DontRequireReceiver);

                }
            }

        }
        else if (Input.touchCount == 2)
        {
            // A second finger cancels single-finger rotation, so lifting back to one finger
            // restarts the 0.15 s delay.
            ScrRot = false;
            RotRepeatTime = 0f;
            //Check zoom
            ScrTouch0 = Input.GetTouch(0);
            ScrTouch1 = Input.GetTouch(1);


            // The first two-finger frame only records the baseline and resets both pan thresholds
            // to 1.5. Gestures start on the following frames.
            if (!ScrZoom)
            {
                //---------------------
                initialTouch0Position = ScrTouch0.position;
                initialTouch1Position = ScrTouch1.position;
                initialCameraPosition = Camera.main.transform.position;
                initialMidPointScreen = (ScrTouch0.position + ScrTouch1.position) / 2;
                //-------------------------------
                //Start finger distance 
                initialFingersDistance = Vector3.Distance(initialTouch0Position, initialTouch1Position);
                ScrZoom = true;
                panThresholdX = 1.5f;
                panThresholdY = 1.5f;
            }
            else
            {

                // A pan fires only when both fingers move the same way past the threshold. Each
                // pan sends a fixed step, ±1.5 on y or ±2 on x, whatever the distance travelled.
                // Vertical motion is tested first, so a diagonal drag pans only on y.
                float difX0 = ScrTouch0.position.x - initialTouch0Position.x;
                float difX1 = ScrTouch1.position.x - initialTouch1Position.x;
                float difY0 = ScrTouch0.position.y - initialTouch0Position.y;
                float difY1 = ScrTouch1.position.y - initialTouch1Position.y;
                //Move 
                if (difY0 > panThresholdY && difY1 > panThresholdY)
                {
                    CamManager.SendMessage("CamMoveY", 1.5f, SendMessageOptions.DontRequireReceiver);
                    initialTouch0Position = ScrTouch0.position;
                    initialTouch1Position = ScrTouch1.position;
                    initialMidPointScreen = (ScrTouch0.position + ScrTouch1.position) / 2;
                    initialFingersDistance = Vector3.Distance(initialTouch0Position, initialTouch1Position);
                    // Lowering the y threshold to 0.1 makes a continued vertical drag keep
                    // panning, while x now needs 1.5.
                    panThresholdY = 0.1f;
                    panThresholdX = 1.5f;
                }
                else if (difY0 < -panThresholdY && difY1 < -panThresholdY)
                {
                    CamManager.SendMessage("CamMoveY", -1.5f, SendMessageOptions.DontRequireReceiver);
                    initialTouch0Position = ScrTouch0.position;
                    initialTouch1Position = ScrTouch1.position;
                    initialMidPointScreen = (ScrTouch0.position + ScrTouch1.position) / 2;
                    initialFingersDistance = Vector3.Distance(initialTouch0Position, initialTouch1Position);
                    panThresholdY = 0.1f;
                    panThresholdX = 1.5f;
                }
                else if (difX0 > panThresholdX && difX1 > panThresholdX)
                {
                    CamManager.SendMessage("CamMoveX", 2, SendMessageOptions.DontRequireReceiver);
                    initialTouch0Position = ScrTouch0.position;
                    initialTouch1Position = ScrTouch1.position;
                    initialMidPointScreen = (ScrTouch0.position + ScrTouch1.position) / 2;
                    initialFingersDistance = Vector3.Distance(initialTouch0Position, initialTouch1Position);
                    panThresholdX = 0.2f;
                    panThresholdY = 1.5f;
                }
                else if (difX0 < -panThresholdX && difX1 < -panThresholdX)
                {
                    CamManager.SendMessage("CamMoveX", -2, SendMessageOptions.DontRequireReceiver);
                    initialTouch0Position = ScrTouch0.position;
                    initialTouch1Position = ScrTouch1.position;
                    initialMidPointScreen = (ScrTouch0.position + ScrTouch1.position) / 2;
                    initialFingersDistance = Vector3.Distance(initialTouch0Position, initialTouch1Position);
                    panThresholdX = 0.2f;
                    panThresholdY = 1.5f;
                }
                 //--------------------------------
                else
                {
                    // The change in finger spacing is scaled by 1.5 and must exceed 1.75. For
                    // example, fingers going from 200 to 210 px apart send CamZoom 15. Below the
                    // threshold the baseline stays, so small changes add up across frames.
                    float currentFingersDistance = (Vector3.Distance(ScrTouch0.position, ScrTouch1.position));
                    float zoomAmount = currentFingersDistance - initialFingersDistance;
                    //-------------------------------
                    zoomAmount *= 1.5f;
                    float ss = 1.75f;
                    if (Mathf.Abs(zoomAmount) > ss)
                    { //Treshold to prevent false zoom
                        CamManager.SendMessage("CamZoom", zoomAmount, SendMessageOptions.DontRequireReceiver);
                        initialFingersDistance = currentFingersDistance;
                        initialTouch0Position = ScrTouch0.position;
                        initialTouch1Position = ScrTouch1.position;
                        initialMidPointScreen = (ScrTouch0.position + ScrTouch1.position) / 2;
                        ScrMove = false;
                        panThresholdX = 1.5f;
                        panThresholdY = 1f;
                    }
                }
            }

        }
        else
        {
            // With no touch, or three or more, every gesture flag resets, so the next single touch
            // can select again.
            RotRepeatTime = 0f;
            ScrRot = false;
            ScrZoom = false;
            ScrMove = false;
            OneTouchFlag = false;
        }
    }

    private void CheckMouse()
    {
        //---------------------------------------------
        if (Input.GetMouseButtonUp(0))
        {
            // Releasing after a press clears the hit flag and gives Checkray a 0.25 s cooldown
            // before it accepts the next press.
            if (MouseDownFlag)
            {
                GetACardFlag = false;
                CheckRayTime = 0.25f;
                float ax = Input.GetAxis("Mouse X");
                float ay = Input.GetAxis("Mouse Y");
            }
            MouseDownFlag = false;
        }
        //---------------------------------------------
        if (CheckTouchTime >= 0) CheckTouchTime -= Time.deltaTime;
        else
        {
            float ax = Input.GetAxis("Mouse X");
            float ay = Input.GetAxis("Mouse Y");
            if (MouseDownFlag && GetACardFlag)
            {
                // Mouse axis deltas below 0.75 are ignored. A drag from an object rotates by 20
                // times the delta, and a drag from empty space pans by twice the delta.
                if (Mathf.Abs(ax) > 0.75f) CamManager.SendMessage("CamRotX", ax * 20, SendMessageOptions.DontRequireReceiver);
                if (Mathf.Abs(ay) > 0.75f) CamManager.SendMessage("CamRotY", -ay * 20, SendMessageOptions.DontRequireReceiver);
            }
            //------------------------------------
            if (MouseDownFlag && (!GetACardFlag))
            {
                if (Mathf.Abs(ax) > 0.75f) CamManager.SendMessage("CamMoveX", (ax) * 2, SendMessageOptions.DontRequireReceiver);
                if (Mathf.Abs(ay) > 0.75f) CamManager.SendMessage("CamMoveY", ay * 2, SendMessageOptions.DontRequireReceiver);
            }
        }

    }

    //------------------------
    private void Checkray()
    {
        // Presses are read only after the cooldown expires. A press made during the cooldown is
        // dropped, since GetMouseButtonDown is true only on its own frame.
        if (CheckRayTime >= 0) CheckRayTime -= Time.deltaTime;
        else
        {

            // While either MakeCube timer is positive, presses are ignored outright.
            if (MakeCube.BusyTime > 0) return;
            if (MakeCube.RepTime > 0) return;//-------
            if (Input.GetMouseButtonDown(0))
            {
                GetACardFlag = false;
                MouseDownFlag = true;
                // The long cooldown after a press stops a second press from being read until the
                // button is released, which shortens it to 0.25 s.
                CheckRayTime = 1.55f;
                CheckTouchTime = 0.25f;
                _ray = _camPlayer.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(_ray, out _rayhit, _fDistance))
                {
                    GetACardFlag = true;
                    string str = _rayhit.collider.gameObject.name;
                    CubeManager.SendMessage("SeledObject", str, SendMessageOptions.DontRequireReceiver);
                }
            }

        }
    }

    private void CheckKeyboard()
    {
        if (Input.GetKeyDown(KeyCode.PageUp))
        {
            // Keyboard zoom sends the same CamZoom message as a pinch, in fixed steps of ±15.
            CamManager.SendMessage("CamZoom", 15, SendMessageOptions.DontRequireReceiver);
        }
        if (Input.GetKeyDown(KeyCode.PageDown))
        {
            CamManager.SendMessage("CamZoom", -15, SendMessageOptions.DontRequireReceiver);
        }
    }

    //------------------------------------
    private void InitGuiPanel()
    {
        GameObject ob1;
        // Each label is found by its full hierarchy path, and the names are used as they stand. If
        // a path is missing, Find returns null and GetComponent then throws.
        ob1 = GameObject.Find("GuiPanel/UpperPanel/Canvas/LebelText");
        LevelText = ob1.GetComponent<Text>();

        ob1 = GameObject.Find("GuiPanel/UpperPanel/Canvas/PbHint/Text");
        HintText = ob1.GetComponent<Text>();

        ob1 = GameObject.Find("GuiPanel/UpperPanel/Canvas/PbReshuffle/Text");
        ReshuffleText = ob1.GetComponent<Text>();

        LevelText.text = string.Empty;
        HintText.text = string.Empty;
        ReshuffleText.text = string.Empty;
        //---------------------------
        FinalPanelObjects = GameObject.Find("FinalPanel");
        FinalPanelObjects.SetActive(false);
    }

    //---------------------------------------------
    public void OnButtonPlay()
    {
        if (KeyBusyTime > 0) return;
        //--------------------------
        SelMenuFunction = 1;
        KeyBusyTime = 0.75f;
        KeyBusyTime = 0.5f;
    }
    //-------------------------------
    public void OnButtonHome()
    {
        if (KeyBusyTime > 0) return;
        //--------------------------
        SelMenuFunction = 0;
        KeyBusyTime = 0.5f;
        // Loads the level-select scene for the current mode directly, without going through
        // SelMenuFunction: "Level" for themed, "LevelChallenge" for challenge, "LevelRandom"
        // otherwise.
        if (SelModernMode == 0)
        {
            Application.LoadLevel("Level");
        }
        else if (SelModernMode == 1)
        {
            Application.LoadLevel("LevelChallenge");
        }
        else
        {
            Application.LoadLevel("LevelRandom");
        }

    }
    //-----------
    public void OnButtonHint()
    {
        if (KeyBusyTime > 0) return;
        // No hint is requested while a hint is being shown, during the debounce, or when no hints
        // remain.
        if (MakeCube.ShowHintTime > 0) return;

        //------------
        //Hint.
        if (HintCount == 0) return;
        //---------------
        SelMenuFunction = 0;
        KeyBusyTime = 0.5f;
        SelMenuFunction = 0;
        KeyBusyTime = 0.5f;
        CubeManager.SendMessage("SetHint", 0, SendMessageOptions.DontRequireReceiver);

    }
    //--------
    public void OnButtonReshuffle()
    {
        if (KeyBusyTime > 0) return;
        //----------------
        if (ReshuffleCount==0) return;
        //---------------------
        SelMenuFunction = 0;
        KeyBusyTime = 0.5f;
        //------------------------------------
        CubeManager.SendMessage("SetReshuffle", 0, SendMessageOptions.DontRequireReceiver);
        //------------------------
    }
    //--------------------------
    private void SetReshuffleTextValue()
    {
        // OnGUI can run several times per frame, so the label is rewritten only when the count
        // actually changes.
        if (ReshuffleCountOld == ReshuffleCount) return;
        ReshuffleText.text = string.Empty + ReshuffleCount;
        ReshuffleCountOld = ReshuffleCount;
    }

    private void SetHintTextValue()
    {
        if (HintCountOld == HintCount) return;
        HintText.text = string.Empty + HintCount;
        HintCountOld = HintCount;
    }


    void OnGUI()
    {
        GUI.skin = skin;

        // This pins the clock start to now until play begins, so the elapsed time stays zero
        // through the start sequence.
        if (!StartRunFlag) StartRunTime = Time.time;

        float dif;
        string strlev;
        System.TimeSpan ct;
        int disSel = SelLevel1;
        if (GameOverType == 0)
        {
            //CurrentRunTime
            dif = Time.time - StartRunTime;
            // Elapsed time stops updating at 6000 s. The format folds hours into minutes, so 125.7
            // s shows "02:05" and 3700 s shows "61:40".
            if (dif < 6000)
            {
                CurrentRunTime = dif;
            }
            ct = System.TimeSpan.FromSeconds(CurrentRunTime);
            FinalTimeFormatted = string.Format("{0:D2}:{1:D2}", (ct.Hours * 60 + ct.Minutes), ct.Seconds);

        }
        // Themed mode shows theme and level as "Level:2-5". The other modes show only the level.
        // Both values are 1-based.
        if (SelModernMode == 0)
            strlev = "Level:" + SelThemes1 + "-" + SelLevel1 + "  Tiles:" + MakeCube.CardAmount + "(" + MakeCube.enPairAmount + ")  Time:" + FinalTimeFormatted;
        else
            strlev = "Level:" + SelLevel1 + "  Tiles:" + MakeCube.CardAmount + "(" + MakeCube.enPairAmount + ")  Time:" + FinalTimeFormatted;

        SetReshuffleTextValue();
        SetHintTextValue();

        // The label is rewritten on every OnGUI call, including after the finish, when the time
        // text stays frozen.
        LevelText.text = strlev;

    }

    //---------------------------
    private void WriteRecord(int ret, int rel, float val)
    {
        // Runs shorter than 5 s are not recorded at all.
        if (val < 5) return;
        string str;
        int valn;
        float valf;
        if (SelModernMode == 0)
        {
            // Themed keys combine theme and level, for example "RecordTime1_4". A stored value
            // below 5 counts as no record, and an absent key reads 0, so the first finish always
            // writes. After that only a faster time replaces it.
            str = "RecordTime" + ret + "_" + rel;
            valf = PlayerPrefs.GetFloat(str);
            if (valf < 5 || val < valf) PlayerPrefs.SetFloat(str, val);

            str = "RecordCount" + ret + "_" + rel;
            valn = PlayerPrefs.GetInt(str);
            // The play count stops increasing at 999999.
            if (valn < 999999)
            {
                valn++;
                PlayerPrefs.SetInt(str, valn);
            }
        }
        else if (SelModernMode == 1)
        {
            // Finishing the furthest challenge level stores the next level number, rel + 1, under
            // "RunMaxLevelB". For example, clearing level 7 when the maximum was 7 stores 8 and
            // sets RunMaxSubLevelB to 7.
            if (rel >= MenuScript.RunMaxSubLevelB)
            {
                str = "RunMaxLevelB";
                PlayerPrefs.SetInt(str, rel + 1);
                MenuScript.RunMaxSubLevelB = rel;
            }
            str = "RecordTimeB_" + rel;
            valf = PlayerPrefs.GetFloat(str);
            // A stored value below 2 counts as no record here, and any faster time replaces the
            // stored one.
            if (valf < 2 || val < valf) PlayerPrefs.SetFloat(str, val);

            str = "RecordCountB_" + rel;
            valn = PlayerPrefs.GetInt(str);
            if (valn < 999999)
            {
                valn++;
                PlayerPrefs.SetInt(str, valn);
            }
            
            Debug.Log("Write b " + rel + " " + val + " " + MenuScript.RunMaxSubLevelB);
        }
        else
        {
            // Random mode always writes under theme 0, so its keys read "RecordTimeC0_" followed
            // by the level.
            ret = 0;
            str = "RecordTimeC" + ret + "_" + rel;
            valf = PlayerPrefs.GetFloat(str);
            if (valf < 5 || val < valf) PlayerPrefs.SetFloat(str, val);

            str = "RecordCountC" + ret + "_" + rel;
            valn = PlayerPrefs.GetInt(str);
            if (valn < 999999)
            {
                valn++;
                PlayerPrefs.SetInt(str, valn);
            }
            Debug.Log("Write c " + rel + " " + val + " " +str);

        }
        //*********************************
    }
}
