/*
 * Builds a layered grid of tile objects from a character layout, gives each cell a shuffled tile
 * code, lets the player remove matching pairs of free tiles, and reshuffles the board when no pair
 * is left. A Start method parses a layout into childCubeObjLoc and the DefMax extents, a SetLevel
 * method deals codes into TabDefBuf, CreateCube instantiates one prefab per layout cell, and a
 * short RepTime makes Update run RandomStartup until a pair exists. Cells are linked to objects
 * through childCubeObjIdx (an index into childCubeObj, 0 or below when empty) and
 * childCubeObjType. Each tile's name "MJ:index:x:y:z" is rewritten by RandomStartup and
 * MoveRandom, because SeledObject recovers the clicked cell by parsing that name. Update drives
 * the countdowns: removal slides, the end-of-board delay, hint expiry, the BusyTime input lockout,
 * the delayed free-tile recheck after a match, and MoveRandom's sliding.
 */
using UnityEngine;
using System.IO;

public class MakeCube : MonoBehaviour {

    /// <summary>
    /// Shared rotation for Instantiate. It is set to 180 degrees about y just before a tile, mask
    /// or hint is created and set back to zero angles right after, so CreateExp, which uses it as
    /// it stands, places its effect unrotated.
    /// </summary>
    Quaternion quatAng;

    /// <summary>
    /// Horizontal spacing of one full tile. A cell marked '@' sits half of this step to the left
    /// (see CalcLocPointX).
    /// </summary>
    float MasterStepX = 0.26000002f;
    /// <summary>
    /// Vertical spacing between rows; CalcLocPointY multiplies the row offset by it.
    /// </summary>
    float MasterStepY = 0.36f;
    /// <summary>
    /// Depth of one layer. CalcLocPointZ puts layer k at -(k-2) times this value, so layer 0 sits
    /// at z 0.34, layer 1 at 0.17 and layer 2 at 0.
    /// </summary>
    float MasterStepZ = 0.17f;

    /// <summary>
    /// Tile objects by index. CreateCube fills slots from 1 upward (slot loc+1), so an index of 0
    /// or -1 in childCubeObjIdx can stand for an empty cell.
    /// </summary>
    GameObject[] childCubeObj;
    /// <summary>
    /// Layout code per cell, indexed [x, y, layer]: 35 for '#', 64 for '@' (a tile drawn half a
    /// step to the left), 0 for no cell. The parsers start at column 1, keeping column 0 empty, and
    /// the neighbour checks read x+1, x-1 and layer+1 around a cell.
    /// </summary>
    int[, ,] childCubeObjLoc;                // 位置
    /// <summary>
    /// Per cell, the childCubeObj index of the tile sitting there; values at or below 0 mean empty.
    /// </summary>
    int[, ,] childCubeObjIdx;                // ＮＯ。
    /// <summary>
    /// Tile code per cell, taken from TabDefBuf; two tiles match when their codes are equal. Set to
    /// -1 when a pair is removed.
    /// </summary>
    int[, ,] childCubeObjType;
    /// <summary>
    /// Position a tile had when its current slide began. RandomStartup and MoveLoneTileToOpenCell
    /// set it, and MoveRandom sets it to the target once the tile arrives.
    /// </summary>
    Vector3[, ,]  childCubeObjOrgPos;
    /// <summary>
    /// Distance from the slide's start to its target. MoveRandom moves MoveSpeed * distance *
    /// deltaTime per frame, so each tile of one shuffle needs about 1 / MoveSpeed seconds whatever
    /// its distance (1.5 gives about 0.67 s).
    /// </summary>
    float[, ,]    childCubeObjDistance;
    /// <summary>
    /// Selection markers created by CreateMaskCube; childCubeMask0 marks the first tile picked in
    /// SeledObject.
    /// </summary>
    GameObject childCubeMask0;
    GameObject childCubeMask1;
    /// <summary>
    /// Markers for the two tiles of the hinted pair. SetHint creates them; Update and SetReshuffle
    /// destroy them.
    /// </summary>
    GameObject childCubeHint0;
    GameObject childCubeHint1;

    /// <summary>
    /// Cell coordinates of a removable pair, the last one CheckAllEnPair found. -1 in enPairHitX1
    /// means none, and SetHint then returns without showing anything.
    /// </summary>
    int enPairHitX1 = -1;
    int enPairHitY1 = -1;
    int enPairHitZ1 = -1;
    int enPairHitX2 = -1;
    int enPairHitY2 = -1;
    int enPairHitZ2 = -1;

    /// <summary>
    /// 1 for a tile that MaskCanbeSelect found free on its own; read by CheckGroupEnPair and
    /// CheckAllEnPair.
    /// </summary>
    int[, ,] childCubeObjEnChk;
    /// <summary>
    /// 1 once a tile is counted in a pair during CheckAllEnPair, so it is skipped afterwards;
    /// MaskCanbeSelect clears it.
    /// </summary>
    int[, ,] childCubeObjPaired;
    /// <summary>
    /// Slots for tiles being animated away after a match. An index at or below 0 marks a free slot,
    /// and slots 0 to 9 are used. Step 0 is the slide toward negative z, step 1 the slide outward
    /// along x, and Time counts down each phase.
    /// </summary>
    int[] childPreRemovedCubeIdx;
    int[] childPreRemovedCubeStep;
    float[] childPreRemovedCubeTime;
    float[] childPreRemovedCubeObjDistance;
    Vector3[] childPreRemovedCubeObjNewPos;

    /// <summary>
    /// Speed factor for the removal slides, shared by all slots: each StartupRemovedCube or
    /// StartupRemovedCube2 call resets it for every tile still in flight.
    /// </summary>
    float MoveSpeedStep;
    /// <summary>
    /// Shuffled deck of tile codes. CreateCube gives entry 0 to the first layout cell it finds,
    /// entry 1 to the next, and so on.
    /// </summary>
    int[] TabDefBuf = new int[500];
    /// <summary>
    /// 34 tile codes followed by a 0. Entry i is drawn with prefab TabDefName[i], which CreateCube
    /// finds by matching the code. SetLevel0Init and SetLevel0 copy the first 34.
    /// </summary>
    int[] TabDefInit = new int[] {  1,  2,  3,  4,  5,  6,  7,  8,  9, 
                                   17, 18, 19, 20, 21, 22, 23, 24, 25, 
                                   33, 34, 35, 36, 37, 38, 39, 40, 41,  
                                   49, 50, 51, 52, 53, 54, 55,  0}; 

    /// <summary>
    /// Extended set of 42 codes followed by a 0, matched entry by entry with TabDefName1. It is
    /// used by SetLevel1 and SetLevel2, and by CreateCube when SelThemes is not 0.
    /// </summary>
    int[] TabDefInit1 = new int[] {  1,  2,  3,  4,  5,  6,  7,  8,  9, 
                                     17, 18, 19, 20, 21, 22, 23, 24, 25, 
                                     33, 34, 35, 36, 37, 38, 39, 40, 41,  
                                     49, 50, 51, 52, 53, 54, 55,  65, 66, 67, 68, 81, 82, 83, 84, 0}; 

    /// <summary>
    /// Prefab names loaded from Resources under MjBox/, one per TabDefInit code in the same order.
    /// </summary>
    string[] TabDefName = new string[] {  "Mjbox_w1", "Mjbox_w2", "Mjbox_w3", "Mjbox_w4", "Mjbox_w5", "Mjbox_w6", "Mjbox_w7", "Mjbox_w8", "Mjbox_w9",
                                          "Mjbox_c1", "Mjbox_c2", "Mjbox_c3", "Mjbox_c4", "Mjbox_c5", "Mjbox_c6", "Mjbox_c7", "Mjbox_c8", "Mjbox_c9",
                                          "Mjbox_t1", "Mjbox_t2", "Mjbox_t3", "Mjbox_t4", "Mjbox_t5", "Mjbox_t6", "Mjbox_t7", "Mjbox_t8", "Mjbox_t9",
                                          "Mjbox_ee", "Mjbox_ss", "Mjbox_ww", "Mjbox_nn", "Mjbox_cc", "Mjbox_ff", "Mjbox_bb"}; 

    /// <summary>
    /// Prefab names for the 42 TabDefInit1 codes, in the same order.
    /// </summary>
    string[] TabDefName1 = new string[] { "Mjbox_w1", "Mjbox_w2", "Mjbox_w3", "Mjbox_w4", "Mjbox_w5", "Mjbox_w6", "Mjbox_w7", "Mjbox_w8", "Mjbox_w9",
                                          "Mjbox_c1", "Mjbox_c2", "Mjbox_c3", "Mjbox_c4", "Mjbox_c5", "Mjbox_c6", "Mjbox_c7", "Mjbox_c8", "Mjbox_c9",
                                          "Mjbox_t1", "Mjbox_t2", "Mjbox_t3", "Mjbox_t4", "Mjbox_t5", "Mjbox_t6", "Mjbox_t7", "Mjbox_t8", "Mjbox_t9",
                                          "Mjbox_ee", "Mjbox_ss", "Mjbox_ww", "Mjbox_nn", "Mjbox_cc", "Mjbox_ff", "Mjbox_bb", 
                                          "Mjbox_s1", "Mjbox_s2", "Mjbox_s3", "Mjbox_s4", "Mjbox_f1", "Mjbox_f2", "Mjbox_f3", "Mjbox_f4"}; 

    /// <summary>
    /// Grid extents set by the CopyLevelBuffer methods. Loops run to DefMax minus 1, and
    /// CalcLocPointX and CalcLocPointY centre the board on these values.
    /// </summary>
    public static int DefMaxX = 0;
    public static int DefMaxY = 0;
    public static int DefMaxZ = 0;

    /// <summary>
    /// Countdown to a reshuffle: when it crosses 0, Update tries shuffles until a pair exists.
    /// Every Start method sets it to 0.01, so the first shuffle runs on the next frame.
    /// </summary>
    public static float RepTime     = 0;
    /// <summary>
    /// -1 while idle. It is set to 0.5 when the last pair is removed, and Update sets FinalFlag
    /// once it runs out.
    /// </summary>
    float FinalDelayTime = 0.0f;
    /// <summary>
    /// Input lockout: SeledObject, SetHint and SetReshuffle return while it is above 0.
    /// </summary>
    public static float BusyTime     = 0;

    /// <summary>
    /// Slide speed factor and remaining slide time for MoveRandom. RandomStartup uses 1.5 and 2.0;
    /// Update uses 3.0 and 1.25 after moving a lone tile.
    /// </summary>
    float MoveSpeed;
    float MoveTime;


    GameObject CubeManager;

    public Camera _camPlayer;
    /// <summary>
    /// Number of pairs CheckAllEnPair counted in its last run; set to 0 when the board is cleared.
    /// </summary>
    public static int enPairAmount;
    int enPairSel1;
    int enPairSel2;

    void Awake () {
                
    }
    
    // Use this for initialization
    void Start () {
    
        // Grid arrays are 20 by 20. Loc, Idx, OrgPos and Distance have 12 layers, but Type, EnChk
        // and Paired have 10, and the parsers clear layers 0 to 8. A layout has to fit within
        // those sizes, including the layer+1 that the cover checks read.
        childCubeObj         = new GameObject[300];
        childCubeObjLoc      = new int[20, 20, 12];
        childCubeObjIdx      = new int[20, 20, 12];
        childCubeObjOrgPos   = new Vector3[20, 20, 12];
        childCubeObjType     = new int[20, 20, 10];
        childCubeObjDistance = new float[20, 20, 12];

        childCubeObjEnChk    = new int[20, 20, 10];
        childCubeObjPaired   = new int[20, 20, 10];

        // 12 removal slots are allocated and slots 0 to 9 are used.
        childPreRemovedCubeIdx        = new int[12]; 
        childPreRemovedCubeStep       = new int[12];
        childPreRemovedCubeTime       = new float[12];  
        childPreRemovedCubeObjDistance = new float[12];   
        childPreRemovedCubeObjNewPos = new Vector3[12];

        // -1 keeps the end-of-board countdown in Update idle.
        this.FinalDelayTime = -1;
        FinalFlag = false;
        SelectedCount = 0;

    }

    /// <summary>
    /// Builds a board from mjdef.txt. The order matters: LoadData fills FileTabDef0, the parser
    /// sets CardDefAmount and the DefMax extents that SetLevel0Init and CreateCube read, and
    /// CreateCube reads the deck that SetLevel0Init has just dealt.
    /// </summary>
    private void StartFile(int rel) {
        FinalFlag = false;
        SelThemes = 0;
        LoadData();
        CopyLevelBufferFile();
        SetLevel0Init(CardDefAmount);
        CreateCube(0);
        CreateMaskCube();
        RepTime = 0.01f;
    }
    /// <summary>
    /// Picks a challenge layout: rel below 50 selects entry rel of LevelCTable0, otherwise entry
    /// rel-50 of LevelCTable1. For example, 57 loads entry 7 of LevelCTable1. Codes come from the
    /// 34-code set.
    /// </summary>
    private void StartChallenge0(int rel) {
        FinalFlag = false;
        SelThemes = 0;
        if (rel < 50) {
            CopyLevelBufferC0(rel);
        } else {
            CopyLevelBufferC1(rel - 50);
        }
        SetLevel0Init(CardDefAmount);
        CreateCube(0);
        CreateMaskCube();
        RepTime = 0.01f;
    }
    /// <summary>
    /// Same sequence as StartChallenge0, with the layout taken from LevelRandTable entry rel.
    /// </summary>
    private void StartRandom0(int rel) {
        FinalFlag = false;
        SelThemes = 0;
        CopyLevelBufferR0(rel);
        SetLevel0Init(CardDefAmount);
        CreateCube(0);
        CreateMaskCube();
        RepTime = 0.01f;
    }

    /// <summary>
    /// Uses the '+'-separated LevelTable0 layouts and SetLevel0, which deals codes only for 88, 100
    /// or 120 tiles.
    /// </summary>
    private void Start0(int rel) {
        FinalFlag = false;
        SelThemes = 0;
        CopyLevelBuffer0(rel);
        SetLevel0(CardDefAmount);
        CreateCube(0);
        CreateMaskCube();
        RepTime = 0.01f;
    }
    /// <summary>
    /// SelThemes 1 and 2 make CreateCube draw from the 42-code name table, and SetLevel2 deals 252
    /// codes.
    /// </summary>
    private void Start1(int rel) {
        SelThemes = 1;
        FinalFlag = false;
        CopyLevelBuffer1(rel);
        SetLevel2(CardDefAmount);
        CreateCube(0);
        CreateMaskCube();
        RepTime = 0.01f;
    }
    private void Start2(int rel) {
        SelThemes = 2;
        FinalFlag = false;
        CopyLevelBuffer2(rel);
        SetLevel2(CardDefAmount);
        CreateCube(0);
        CreateMaskCube();
        RepTime = 0.01f;
    }

    // Update is called once per frame
    void Update () {

        // Advances the removal slides every frame, whatever BusyTime says.
        PreRemovedCubeProc();

        // End-of-board countdown; FinalFlag turns true on the frame it reaches 0.
        if (FinalDelayTime > 0.0f) {
            FinalDelayTime -= Time.deltaTime;
            if (FinalDelayTime <= 0.0f) {
                FinalFlag = true;
            }
        }
        // 提示========================
        if (ShowHintTime > 0.0f) {
            // The markers are destroyed only on the frame the time drops below 0, since the outer
            // test needs it above 0.
            ShowHintTime -= Time.deltaTime;
            if (ShowHintTime < 0) {
                if (childCubeHint0 != null) Destroy(childCubeHint0);
                if (childCubeHint1 != null) Destroy(childCubeHint1);
            }
        }


        // Counts down to a small negative value; the checks elsewhere test for above 0.
        if (BusyTime >= 0.0f) {
            BusyTime -= Time.deltaTime;
        }

        if (RepTime > 0.0f) {
            // 連動========================
            RepTime -= Time.deltaTime;
            if (RepTime <= 0.0f) {
                int i;
                // Tries up to 130 shuffles. Each RandomStartup moves tiles to new cells,
                // MaskCanbeSelect marks the free ones and CheckAllEnPair counts pairs. The first
                // arrangement with a pair is kept, and after 130 failures the last one stays. Only
                // the final RandomStartup's targets matter, because MoveRandom moves tiles only in
                // later frames.
                for (int k = 0; k < 130 ; k++) { 
                    RandomStartup();
                    MaskCanbeSelect();
                    i = CheckAllEnPair();
                    if (i > 0) break;
                }
            }
        }



        // Set to 0.01 by SeledObject after a match, so the free-tile recheck runs on the next
        // frame, after the matched cells have been cleared.
        if (MaskCanbeSelectTime > 0.0f) {
            MaskCanbeSelectTime -= Time.deltaTime;
            if (MaskCanbeSelectTime <= 0.0f) {
                int i;
                i = MaskCanbeSelect();
                // Exactly one free tile cannot form a pair, so MoveLoneTileToOpenCell moves it to
                // an open cell on layer 0 and it slides there using MoveRandom's timers; the free
                // tiles are then marked again for the pair check.
                if (i == 1) {  // 自動找到一個可用
                    i = MoveLoneTileToOpenCell();
                    // MoveLoneTileToOpenCell has set the tile's distance, so MoveSpeed 3.0 brings
                    // it to its cell in about a third of a second, well within MoveTime 1.25.
                    MoveSpeed = 3.0f;
                    MoveTime = 1.25f;
                    BusyTime = 0.5f;
                    MaskCanbeSelect();
                }
                // 找不到可用判定一次
                // If no free tiles form a pair, a reshuffle is scheduled 1.5 s later and any
                // visible hint is cut short.
                i = CheckAllEnPair();
                if (i == 0) {
                    if (ShowHintTime > 0.1f) {
                        ShowHintTime = 0.1f;
                    }
                    // BusyTime 2.0 outlasts the 1.5 s wait, so the player cannot select while the
                    // shuffle begins.
                    RepTime = 1.50f;
                    BusyTime = 2.0f;
                }
            }
        }


        // Returns at once when MoveTime is 0 or less.
        MoveRandom();
    }

    /// <summary>
    /// Deals amount codes into TabDefBuf for the layout-driven starts. Codes get four copies each,
    /// with leftover tiles dealt as pairs, and six copies each for the largest layouts; then the
    /// first amount entries are shuffled. ChooseFlowerFlag is set false here, so the 34-code branch
    /// runs.
    /// </summary>
    private void SetLevel0Init(int amount) {
        int i;
        int k;
        int idx1;
        int idx2;
        int temp;
        int[] ScatterData = new int[42];

        ChooseFlowerFlag = false;

        if (ChooseFlowerFlag == false) {   // 花色
            // 200 random swaps of the 34 codes, so a board that needs fewer than 34 codes uses a
            // different subset each time.
            for (i = 0; i < 34; i++) {
                ScatterData[i] = TabDefInit[i];
            }
            for (k = 0; k < 200; k++) {
                idx1 = Random.Range(0, 34);
                idx2 = Random.Range(0, 34);
                temp = ScatterData[idx1];
                ScatterData[idx1] = ScatterData[idx2];
                ScatterData[idx2] = temp;
            }
        } else {
            for (i = 0; i < 42; i++) {
                ScatterData[i] = TabDefInit1[i];
            }
            for (k = 0; k < 200; k++) {
                idx1 = Random.Range(0, 42);
                idx2 = Random.Range(0, 42);
                temp = ScatterData[idx1];
                ScatterData[idx1] = ScatterData[idx2];
                ScatterData[idx2] = temp;
            }
        }

        int offset = 0;
        int mxp;
        int mxp2;
        // Up to 136 tiles: amount/4 codes get four copies and, when amount is not a multiple of 4,
        // one more code gets two. For 90, 22 codes times 4 gives 88, then 90 & 3 = 2 adds two
        // copies of the 23rd code.
        if (amount <= (34 * 4)) {
            mxp = amount / 4;
            mxp2 = amount - (mxp * 4);
            mxp2 /= 2;
            for (i = 0; i < mxp; i++) {
                TabDefBuf[offset++] = ScatterData[i];
                TabDefBuf[offset++] = ScatterData[i];
                TabDefBuf[offset++] = ScatterData[i];
                TabDefBuf[offset++] = ScatterData[i];
            }
            if ((amount & 3) != 0) {
                TabDefBuf[offset++] = ScatterData[i];
                TabDefBuf[offset++] = ScatterData[i];
            }
        } else if (amount <= ((34 * 4) + (34 * 2))) {
            Debug.Log("Amount204 " + amount);
            mxp2 = amount - (34 * 4) + 1;
            mxp2 /= 2;
            for (i = 0; i < 34; i++) {
                TabDefBuf[offset++] = ScatterData[i];
                TabDefBuf[offset++] = ScatterData[i];
                TabDefBuf[offset++] = ScatterData[i];
                TabDefBuf[offset++] = ScatterData[i];
            }
            for (i = 0; i < mxp2; i++) {
                TabDefBuf[offset++] = ScatterData[i];
                TabDefBuf[offset++] = ScatterData[i];
            }
        } else if (amount <= ((34 * 6) + (34 * 2))) {
            Debug.Log("Amount272 " + amount);
            mxp2 = amount - (34 * 6) + 1;
            mxp2 /= 2;
            for (i = 0; i < 34; i++) {
                TabDefBuf[offset++] = ScatterData[i];
                TabDefBuf[offset++] = ScatterData[i];
                TabDefBuf[offset++] = ScatterData[i];
                TabDefBuf[offset++] = ScatterData[i];
                TabDefBuf[offset++] = ScatterData[i];
                TabDefBuf[offset++] = ScatterData[i];
            }
            for (i = 0; i < mxp2; i++) {
                TabDefBuf[offset++] = ScatterData[i];
                TabDefBuf[offset++] = ScatterData[i];
            }
        } else {
            // Above 272 the deck is left as it was.
            return;
        }

        // Mixes the dealt codes with 500 swaps of two random positions below amount; Unity's
        // integer Random.Range excludes its upper bound.
        for (k = 0; k < 500; k++) {
            idx1 = Random.Range(0, amount);
            idx2 = Random.Range(0, amount);
            temp = TabDefBuf[idx1];
            TabDefBuf[idx1] = TabDefBuf[idx2];
            TabDefBuf[idx2] = temp;
        }
    }

    /// <summary>
    /// Fixed deals for the LevelTable0 boards: 88 is 22 codes times 4, 100 is 16 times 4 plus 18
    /// times 2, and 120 is 26 times 4 plus 8 times 2.
    /// </summary>
    private void SetLevel0(int amount) {
        int i;
        int k;
        int idx1;
        int idx2;
        int temp;
        int[] ScatterData = new int[35];

        for (i = 0; i < 34; i++) {
            ScatterData[i] = TabDefInit[i];
        }
        for (k = 0; k < 200; k++) {
            idx1 = Random.Range(0, 34);
            idx2 = Random.Range(0, 34);
            temp = ScatterData[idx1];
            ScatterData[idx1] = ScatterData[idx2];
            ScatterData[idx2] = temp;
        }
        int offset = 0;
        switch (amount) {
        case 88:            //  88
            Debug.Log("Tal  88");
            for (i = 0; i < 22; i++) {
                TabDefBuf[offset++] = ScatterData[i];
                TabDefBuf[offset++] = ScatterData[i];
                TabDefBuf[offset++] = ScatterData[i];
                TabDefBuf[offset++] = ScatterData[i];
            }
            break;
        case 100:           // 100
            Debug.Log("Tal  100");
            for (i = 0; i < 16; i++) {
                TabDefBuf[offset++] = ScatterData[i];
                TabDefBuf[offset++] = ScatterData[i];
                TabDefBuf[offset++] = ScatterData[i];
                TabDefBuf[offset++] = ScatterData[i];
            }
            for (i = 16; i < 34; i++) {
                TabDefBuf[offset++] = ScatterData[i];
                TabDefBuf[offset++] = ScatterData[i];
            }
            break;
        case 120:           // 120
            Debug.Log("Tal  120");
            for (i = 0; i < 26; i++) {
                TabDefBuf[offset++] = ScatterData[i];
                TabDefBuf[offset++] = ScatterData[i];
                TabDefBuf[offset++] = ScatterData[i];
                TabDefBuf[offset++] = ScatterData[i];
            }
            for (i = 26; i < 34; i++) {
                TabDefBuf[offset++] = ScatterData[i];
                TabDefBuf[offset++] = ScatterData[i];
            }
            break;
        }
        // CardAmount counts tiles left; SeledObject subtracts 2 per match and ends the board at 0.
        // For an amount other than 88, 100 or 120, the switch deals nothing and the deck keeps its
        // previous contents, yet CardAmount is still set.
        CardAmount = amount;
        for (k = 0; k < 500; k++) {
            idx1 = Random.Range(0, amount);
            idx2 = Random.Range(0, amount);
            temp = TabDefBuf[idx1];
            TabDefBuf[idx1] = TabDefBuf[idx2];
            TabDefBuf[idx2] = temp;
        }
    }
    /// <summary>
    /// Deals four copies of each of the 42 extended codes (168 tiles) whatever amount is, then
    /// shuffles the first amount entries.
    /// </summary>
    private void SetLevel1(int amount) {
        int i;
        int k;
        int idx1;
        int idx2;
        int temp;
        int[] ScatterData = new int[44];

        // 有花
        for (i = 0; i < 42; i++) {
            ScatterData[i] = TabDefInit1[i];
        }
        for (k = 0; k < 200; k++) {
            idx1 = Random.Range(0, 42);
            idx2 = Random.Range(0, 42);
            temp = ScatterData[idx1];
            ScatterData[idx1] = ScatterData[idx2];
            ScatterData[idx2] = temp;
        }
        int offset = 0;
        Debug.Log("Tal  168");
        for (i = 0; i < 42; i++) {
            TabDefBuf[offset++] = ScatterData[i];
            TabDefBuf[offset++] = ScatterData[i];
            TabDefBuf[offset++] = ScatterData[i];
            TabDefBuf[offset++] = ScatterData[i];
        }
        CardAmount = amount;
        for (k = 0; k < 500; k++) {
            idx1 = Random.Range(0, amount);
            idx2 = Random.Range(0, amount);
            temp = TabDefBuf[idx1];
            TabDefBuf[idx1] = TabDefBuf[idx2];
            TabDefBuf[idx2] = temp;
        }
    }
    /// <summary>
    /// Deals six copies of each of the 42 extended codes (252 tiles), then shuffles the first
    /// amount entries.
    /// </summary>
    private void SetLevel2(int amount) {
        int i;
        int k;
        int idx1;
        int idx2;
        int temp;
        int[] ScatterData = new int[44];

        for (i = 0; i < 42; i++) {
            ScatterData[i] = TabDefInit1[i];
        }
        for (k = 0; k < 200; k++) {
            idx1 = Random.Range(0, 42);
            idx2 = Random.Range(0, 42);
            temp = ScatterData[idx1];
            ScatterData[idx1] = ScatterData[idx2];
            ScatterData[idx2] = temp;
        }
        int offset = 0;
        Debug.Log("Tal  252");
        for (i = 0; i < 42; i++) {
            TabDefBuf[offset++] = ScatterData[i];
            TabDefBuf[offset++] = ScatterData[i];
            TabDefBuf[offset++] = ScatterData[i];
            TabDefBuf[offset++] = ScatterData[i];
            TabDefBuf[offset++] = ScatterData[i];
            TabDefBuf[offset++] = ScatterData[i];
        }
        CardAmount = amount;
        for (k = 0; k < 500; k++) {
            idx1 = Random.Range(0, amount);
            idx2 = Random.Range(0, amount);
            temp = TabDefBuf[idx1];
            TabDefBuf[idx1] = TabDefBuf[idx2];
            TabDefBuf[idx2] = temp;
        }
    }
    /// <summary>
    /// Raw layout text read by LoadData and parsed by CopyLevelBufferFile.
    /// </summary>
    public static string FileTabDef0;
    /// <summary>
    /// Number of '#' and '@' cells in the parsed layout. CreateCube stops after this many tiles,
    /// and the SetLevel methods receive it as amount.
    /// </summary>
    public static int CardDefAmount;
    /// <summary>
    /// Tiles still on the board; SeledObject ends the board when it reaches 0.
    /// </summary>
    public static int CardAmount;

    /// <summary>
    /// Reads mjdef.txt from the current working directory and joins its non-empty lines, with the
    /// listed characters trimmed from both ends of each. FileInfo.OpenText throws if the file is
    /// missing.
    /// </summary>
    private void LoadData() {
        FileInfo textFilebin0 = new FileInfo("mjdef.txt");
        StreamReader sr = textFilebin0.OpenText();
        // Because '+' is trimmed from line ends, file layouts end a layer with '/', which is what
        // CopyLevelBufferFile breaks layers on.
        char[] OpData0 = {'"',' ',',','+','\r','\t'};
        string inputStrt0;
        string inputStr;
        FileTabDef0 = null;
        do {
            inputStrt0 = sr.ReadLine();
            if (inputStrt0 == null) break;
            if (inputStrt0.Length > 0) {
                inputStr = inputStrt0.Trim(OpData0);
                FileTabDef0 += inputStr;
                // Stops at the first line that starts with 'z' after trimming. That line is
                // already appended, so the parser finds its end mark.
                if (inputStr.Length > 0 && inputStr[0] == 'z') break;
            }
        } while (inputStrt0 != null);
        sr.Close();
    }

    /// <summary>
    /// Parses FileTabDef0 into childCubeObjLoc. '#' or '@' places a cell and advances a column, '-'
    /// ends a row, '/' ends a layer, 'z' ends the layout, and rows are flipped so the first text
    /// row gets the highest y. For "##-#@-/z", bandMaxX is 2 and bandMaxY is 3, so DefMaxX 3,
    /// DefMaxY 4, DefMaxZ 1 and 4 cells; text row 1 lands at y 3 and row 2 at y 2.
    /// </summary>
    private void CopyLevelBufferFile() {
        int ux, uy, uz;
        int[, ,] TabDef0 = new int[20, 20, 10];


        // Clears layers 0 to 8 of the scratch table and of childCubeObjLoc, so cells from a
        // previous board do not survive.
        for (uz = 0; uz < 9; uz++) {
            for (uy = 0; uy < 20; uy++) {
                for (ux = 0; ux < 20; ux++) {
                    TabDef0[ux, uy, uz] = 0;
                    childCubeObjLoc[ux, uy, uz] = 0;
                }
            }
        }

        int inputda;
        int bandMaxX = 0;
        int bandMaxY = 0;
        int DefNote = 0;

        ux = 1;
        uy = 1;
        uz = 0;
        int cdf = 0;


        // The text has to contain 'z' within its first 2000 characters; setting i to 9999 leaves
        // the loop, and reading past the string's end throws.
        for (int i = 0; i < 2000; i++) {
            inputda = FileTabDef0[i];
            if (inputda == 0x2d)            // '-'
            {
                uy++;
                // ux - 1 is the number of columns this row used, so bandMaxX ends as the widest
                // row.
                if (bandMaxX < ux - 1) bandMaxX = ux - 1;
                ux = 1;                   // 0 號保留
            } else if (inputda == 0x2f)             // '/'
            {
                uz++;
                // bandMaxY keeps the largest uy reached at a layer end; the last row's '-' has
                // already advanced uy past that row.
                if (bandMaxY < uy) bandMaxY = uy;
                ux = 1;
                uy = 1;
            } else if (inputda == 0x7a)       // 'z'
            {
                // DefNote counts the layers closed by '/', so a layer written after the last '/'
                // is not copied.
                DefNote = uz;
                i = 9999;
            } else if (inputda == 35)       // '#'
            {
                TabDef0[ux, uy, uz] = inputda;
                cdf++;
                ux++;
            } else if (inputda == 64)       // '@'
            {
                TabDef0[ux, uy, uz] = inputda;
                cdf++;
                ux++;
            } else {
                // Any other character is an empty cell that still takes a column.
                ux++;
            }
        }
        
        CardDefAmount = cdf;
        DefMaxX = bandMaxX + 1;               // 可調指令宣告
        DefMaxY = bandMaxY + 1;               // 可調指令宣告
        DefMaxZ = DefNote;                    // 可調指令宣告
        CardAmount = cdf;
        Debug.Log("File Max " + DefMaxX + " " + DefMaxY + " " + DefMaxZ + " " + CardDefAmount);

        // Copies only the parsed extents and flips rows: y in childCubeObjLoc reads text row
        // DefMaxY - y, so y 0 reads row DefMaxY, past the rows written.
        for (uz = 0; uz < DefMaxZ; uz++) {
            for (uy = 0; uy < DefMaxY; uy++) {
                for (ux = 0; ux < DefMaxX; ux++) {
                    childCubeObjLoc[ux, uy, uz] = TabDef0[ux, DefMaxY - uy, uz];
                }
            }
        }
    }

    /// <summary>
    /// Same parser as CopyLevelBufferFile, reading entry rel of LevelCTable0 with a 5000-character
    /// limit; it also sets CardAmount.
    /// </summary>
    private void CopyLevelBufferC0(int rel) {
        int ux, uy, uz;
        int[, ,] TabDef0 = new int[20, 20, 10];
        for (uz = 0; uz < 9; uz++) {
            for (uy = 0; uy < 20; uy++) {
                for (ux = 0; ux < 20; ux++) {
                    TabDef0[ux, uy, uz] = 0;
                    childCubeObjLoc[ux, uy, uz] = 0;
                }
            }
        }

        int inputda;
        int bandMaxX = 0;
        int bandMaxY = 0;
        int DefNote = 0;

        ux = 1;
        uy = 1;
        uz = 0;
        int cdf = 0;


        for (int i = 0; i < 5000; i++) {
            inputda = LevelCTable0.TabDef0[rel][i];
            if (inputda == 0x2d)                      // '-'
            {
                uy++;
                if (bandMaxX < ux - 1) bandMaxX = ux - 1;
                ux = 1;                            // 0 號保留
            } else if (inputda == 0x2f)                             // '/'
            {
                uz++;
                if (bandMaxY < uy) bandMaxY = uy;
                ux = 1;
                uy = 1;
            } else if (inputda == 0x7a) {            // 'z'
                DefNote = uz;
                i = 9999;
            } else if (inputda == 35)               // '#'
            {
                TabDef0[ux, uy, uz] = inputda;
                cdf++;
                ux++;
            } else if (inputda == 64)               // '@'
            {
                TabDef0[ux, uy, uz] = inputda;
                cdf++;
                ux++;
            } else {
                ux++;
            }
        }
        CardDefAmount = cdf;
        CardAmount = cdf;
        DefMaxX = bandMaxX + 1;                       // 可調指令宣告
        DefMaxY = bandMaxY + 1;                       // 可調指令宣告
        DefMaxZ = DefNote;                            // 可調指令宣告

        for (uz = 0; uz < DefMaxZ; uz++) {
            for (uy = 0; uy < DefMaxY; uy++) {
                for (ux = 0; ux < DefMaxX; ux++) {
                    childCubeObjLoc[ux, uy, uz] = TabDef0[ux, DefMaxY - uy, uz];
                }
            }
        }
    }

    /// <summary>
    /// Same parser, reading entry rel of LevelCTable1.
    /// </summary>
    private void CopyLevelBufferC1(int rel) {
        int ux, uy, uz;
        int[, ,] TabDef0 = new int[20, 20, 10];
        for (uz = 0; uz < 9; uz++) {
            for (uy = 0; uy < 20; uy++) {
                for (ux = 0; ux < 20; ux++) {
                    TabDef0[ux, uy, uz] = 0;
                    childCubeObjLoc[ux, uy, uz] = 0;
                }
            }
        }

        int inputda;
        int bandMaxX = 0;
        int bandMaxY = 0;
        int DefNote = 0;

        ux = 1;
        uy = 1;
        uz = 0;
        int cdf = 0;


        for (int i = 0; i < 5000; i++) {
            inputda = LevelCTable1.TabDef0[rel][i];
            if (inputda == 0x2d)                      // '-'
            {
                uy++;
                if (bandMaxX < ux - 1) bandMaxX = ux - 1;
                ux = 1;                            // 0 號保留
            } else if (inputda == 0x2f)                             // '/'
            {
                uz++;
                if (bandMaxY < uy) bandMaxY = uy;
                ux = 1;
                uy = 1;
            } else if (inputda == 0x7a) {            // 'z'
                DefNote = uz;
                i = 9999;
            } else if (inputda == 35)               // '#'
            {
                TabDef0[ux, uy, uz] = inputda;
                cdf++;
                ux++;
            } else if (inputda == 64)               // '@'
            {
                TabDef0[ux, uy, uz] = inputda;
                cdf++;
                ux++;
            } else {
                ux++;
            }
        }
        CardDefAmount = cdf;
        CardAmount = cdf;
        DefMaxX = bandMaxX + 1;                       // 可調指令宣告
        DefMaxY = bandMaxY + 1;                       // 可調指令宣告
        DefMaxZ = DefNote;                            // 可調指令宣告

        for (uz = 0; uz < DefMaxZ; uz++) {
            for (uy = 0; uy < DefMaxY; uy++) {
                for (ux = 0; ux < DefMaxX; ux++) {
                    childCubeObjLoc[ux, uy, uz] = TabDef0[ux, DefMaxY - uy, uz];
                }
            }
        }
    }

    /// <summary>
    /// Same parser, reading entry rel of LevelRandTable.
    /// </summary>
    private void CopyLevelBufferR0(int rel) {
        int ux, uy, uz;
        int[, ,] TabDef0 = new int[20, 20, 10];
        for (uz = 0; uz < 9; uz++) {
            for (uy = 0; uy < 20; uy++) {
                for (ux = 0; ux < 20; ux++) {
                    TabDef0[ux, uy, uz] = 0;
                    childCubeObjLoc[ux, uy, uz] = 0;
                }
            }
        }

        int inputda;
        int bandMaxX = 0;
        int bandMaxY = 0;
        int DefNote = 0;

        ux = 1;
        uy = 1;
        uz = 0;
        int cdf = 0;


        for (int i = 0; i < 5000; i++) {
            inputda = LevelRandTable.TabDef0[rel][i];
            if (inputda == 0x2d)                      // '-'
            {
                uy++;
                if (bandMaxX < ux - 1) bandMaxX = ux - 1;
                ux = 1;                            // 0 號保留
            } else if (inputda == 0x2f)                             // '/'
            {
                uz++;
                if (bandMaxY < uy) bandMaxY = uy;
                ux = 1;
                uy = 1;
            } else if (inputda == 0x7a) {            // 'z'
                DefNote = uz;
                i = 9999;
            } else if (inputda == 35)               // '#'
            {
                TabDef0[ux, uy, uz] = inputda;
                cdf++;
                ux++;
            } else if (inputda == 64)               // '@'
            {
                TabDef0[ux, uy, uz] = inputda;
                cdf++;
                ux++;
            } else {
                ux++;
            }
        }
        CardDefAmount = cdf;
        CardAmount = cdf;
        DefMaxX = bandMaxX + 1;                       // 可調指令宣告
        DefMaxY = bandMaxY + 1;                       // 可調指令宣告
        DefMaxZ = DefNote;                            // 可調指令宣告

        for (uz = 0; uz < DefMaxZ; uz++) {
            for (uy = 0; uy < DefMaxY; uy++) {
                for (ux = 0; ux < DefMaxX; ux++) {
                    childCubeObjLoc[ux, uy, uz] = TabDef0[ux, DefMaxY - uy, uz];
                }
            }
        }
    }



    /// <summary>
    /// Same parser for LevelTable0, except that '+' ends a layer instead of '/'. It leaves
    /// CardAmount to SetLevel0.
    /// </summary>
    private void CopyLevelBuffer0(int rel) {
        int ux, uy, uz;
        int[, ,] TabDef0 = new int[20, 20, 10];
        for (uz = 0; uz < 9; uz++) {
            for (uy = 0; uy < 20; uy++) {
                for (ux = 0; ux < 20; ux++) {
                    TabDef0[ux, uy, uz] = 0;
                    childCubeObjLoc[ux, uy, uz] = 0;
                }
            }
        }

        int inputda;
        int bandMaxX = 0;
        int bandMaxY = 0;
        int DefNote = 0;

        ux = 1;
        uy = 1;
        uz = 0;
        int cdf = 0;


        for (int i = 0; i < 5000; i++) {
            inputda = LevelTable0.TabDef0[rel][i];
            if (inputda == 0x2d)                      // '-'
            {
                uy++;
                if (bandMaxX < ux - 1) bandMaxX = ux - 1;
                ux = 1;                            // 0 號保留
            } else if (inputda == 0x2b)                             // '+'
            {
                uz++;
                if (bandMaxY < uy) bandMaxY = uy;
                ux = 1;
                uy = 1;
            } else if (inputda == 0x7a) {            // 'z'
                DefNote = uz;
                i = 9999;
            } else if (inputda == 35)               // '#'
            {
                TabDef0[ux, uy, uz] = inputda;
                cdf++;
                ux++;
            } else if (inputda == 64)               // '@'
            {
                TabDef0[ux, uy, uz] = inputda;
                cdf++;
                ux++;
            } else {
                ux++;
            }
        }
        CardDefAmount = cdf;
        DefMaxX = bandMaxX + 1;                       // 可調指令宣告
        DefMaxY = bandMaxY + 1;                       // 可調指令宣告
        DefMaxZ = DefNote;                            // 可調指令宣告

        for (uz = 0; uz < DefMaxZ; uz++) {
            for (uy = 0; uy < DefMaxY; uy++) {
                for (ux = 0; ux < DefMaxX; ux++) {
                    childCubeObjLoc[ux, uy, uz] = TabDef0[ux, DefMaxY - uy, uz];
                }
            }
        }
    }

    /// <summary>
    /// '+'-separated layouts from LevelTable1.TabDef1; SetLevel2 sets CardAmount afterwards.
    /// </summary>
    private void CopyLevelBuffer1(int rel) {
        int ux, uy, uz;
        int[, ,] TabDef0 = new int[20, 20, 10];
        for (uz = 0; uz < 9; uz++) {
            for (uy = 0; uy < 20; uy++) {
                for (ux = 0; ux < 20; ux++) {
                    TabDef0[ux, uy, uz] = 0;
                    childCubeObjLoc[ux, uy, uz] = 0;
                }
            }
        }

        int inputda;
        int bandMaxX = 0;
        int bandMaxY = 0;
        int DefNote = 0;

        ux = 1;
        uy = 1;
        uz = 0;
        int cdf = 0;


        for (int i = 0; i < 5000; i++) {
            inputda = LevelTable1.TabDef1[rel][i];
            if (inputda == 0x2d)                      // '-'
            {
                uy++;
                if (bandMaxX < ux - 1) bandMaxX = ux - 1;
                ux = 1;                            // 0 號保留
            } else if (inputda == 0x2b)                             // '+'
            {
                uz++;
                if (bandMaxY < uy) bandMaxY = uy;
                ux = 1;
                uy = 1;
            } else if (inputda == 0x7a) {            // 'z'
                DefNote = uz;
                i = 9999;
            } else if (inputda == 35)               // '#'
            {
                TabDef0[ux, uy, uz] = inputda;
                cdf++;
                ux++;
            } else if (inputda == 64)               // '@'
            {
                TabDef0[ux, uy, uz] = inputda;
                cdf++;
                ux++;
            } else {
                ux++;
            }
        }
        CardDefAmount = cdf;
        DefMaxX = bandMaxX + 1;                       // 可調指令宣告
        DefMaxY = bandMaxY + 1;                       // 可調指令宣告
        DefMaxZ = DefNote;                            // 可調指令宣告

        for (uz = 0; uz < DefMaxZ; uz++) {
            for (uy = 0; uy < DefMaxY; uy++) {
                for (ux = 0; ux < DefMaxX; ux++) {
                    childCubeObjLoc[ux, uy, uz] = TabDef0[ux, DefMaxY - uy, uz];
                }
            }
        }
    }

    /// <summary>
    /// '+'-separated layouts from LevelTable2.TabDef2.
    /// </summary>
    private void CopyLevelBuffer2(int rel) {
        int ux, uy, uz;
        int[, ,] TabDef0 = new int[20, 20, 10];
        for (uz = 0; uz < 9; uz++) {
            for (uy = 0; uy < 20; uy++) {
                for (ux = 0; ux < 20; ux++) {
                    TabDef0[ux, uy, uz] = 0;
                    childCubeObjLoc[ux, uy, uz] = 0;
                }
            }
        }

        int inputda;
        int bandMaxX = 0;
        int bandMaxY = 0;
        int DefNote = 0;

        ux = 1;
        uy = 1;
        uz = 0;
        int cdf = 0;


        for (int i = 0; i < 5000; i++) {
            inputda = LevelTable2.TabDef2[rel][i];
            if (inputda == 0x2d)                      // '-'
            {
                uy++;
                if (bandMaxX < ux - 1) bandMaxX = ux - 1;
                ux = 1;                            // 0 號保留
            } else if (inputda == 0x2b)                             // '+'
            {
                uz++;
                if (bandMaxY < uy) bandMaxY = uy;
                ux = 1;
                uy = 1;
            } else if (inputda == 0x7a) {            // 'z'
                DefNote = uz;
                i = 9999;
            } else if (inputda == 35)               // '#'
            {
                TabDef0[ux, uy, uz] = inputda;
                cdf++;
                ux++;
            } else if (inputda == 64)               // '@'
            {
                TabDef0[ux, uy, uz] = inputda;
                cdf++;
                ux++;
            } else {
                ux++;
            }
        }
        CardDefAmount = cdf;
        DefMaxX = bandMaxX + 1;                       // 可調指令宣告
        DefMaxY = bandMaxY + 1;                       // 可調指令宣告
        DefMaxZ = DefNote;                            // 可調指令宣告

        for (uz = 0; uz < DefMaxZ; uz++) {
            for (uy = 0; uy < DefMaxY; uy++) {
                for (ux = 0; ux < DefMaxX; ux++) {
                    childCubeObjLoc[ux, uy, uz] = TabDef0[ux, DefMaxY - uy, uz];
                }
            }
        }
    }
    /// <summary>
    /// Starts the two-phase removal slide for the tile at childCubeObj index rei in the first free
    /// slot from 0 to 9. When all ten slots are busy, the tile is destroyed at once.
    /// </summary>
    private void StartupRemovedCube(int rei) {
        int i;
        Vector3 pos;
        Vector3 pos1;

        for (i = 0; i < 10; i++) {
            if (childPreRemovedCubeIdx[i] <= 0) break;
        }

        if (i > 9) {
            Destroy(childCubeObj[rei]);
            return;
        }
        childPreRemovedCubeIdx[i] = rei;
        pos = childCubeObj[childPreRemovedCubeIdx[i]].transform.position;
        // Renaming to "Deaded..." takes the tile out of play for clicks, since SeledObject ignores
        // names that do not start with 'M'.
        childCubeObj[childPreRemovedCubeIdx[i]].name = "Deaded" + rei;

        pos1 = pos;
        // Phase 0 target is four layer steps (0.68) toward negative z, reached over a random 0.2
        // to 0.45 s.
        pos1.z = pos.z - (MasterStepZ * 4);
        childPreRemovedCubeObjNewPos[i] = pos1;
        childPreRemovedCubeObjDistance[i] = Vector3.Distance(pos, pos1);
        childPreRemovedCubeTime[i] = 0.2f + Random.Range(0,0.25f);
        childPreRemovedCubeStep[i] = 0;
        MoveSpeedStep = 2.75f;
    }
    /// <summary>
    /// Phase 1 for slot count pushes the tile 1.8 units further from x = 0, on its own side, over
    /// 0.5 s.
    /// </summary>
    private void StartupRemovedCube2(int count) {
        Vector3 pos;
        Vector3 pos1;

        pos = childCubeObj[childPreRemovedCubeIdx[count]].transform.position;
        pos1 = pos;
        if (pos1.x >= 0.0f) {
            pos1.x += 1.8f;
        } else {
            pos1.x -= 1.8f;
        }
        childPreRemovedCubeObjNewPos[count] = pos1;
        childPreRemovedCubeObjDistance[count] = Vector3.Distance(pos, pos1);
        childPreRemovedCubeTime[count] = 0.5f;
        childPreRemovedCubeStep[count] = 1;
        MoveSpeedStep = 2.50f;
    }

    /// <summary>
    /// Each active slot moves MoveSpeedStep * distance * deltaTime per frame, so a slide takes
    /// about 1 / MoveSpeedStep seconds (2.75 gives 0.36 s, 2.5 gives 0.4 s). When a phase's time
    /// runs out, phase 0 hands over to StartupRemovedCube2, and phase 1 destroys the object and
    /// frees the slot with -1.
    /// </summary>
    private void PreRemovedCubeProc() {
        for (int i = 0; i < 10; i++) {
            int rei = childPreRemovedCubeIdx[i];
            if (rei <= 0) continue;
            if (childPreRemovedCubeTime[i] > 0) {
                childPreRemovedCubeTime[i] -= Time.deltaTime;
                float dist = childPreRemovedCubeObjDistance[i];
                float val = MoveSpeedStep * dist * Time.deltaTime;
                childCubeObj[rei].transform.position =
                (Vector3.MoveTowards(
                                childCubeObj[rei].transform.position,
                                childPreRemovedCubeObjNewPos[i],
                                val
                    ));
                if (childPreRemovedCubeTime[i] <= 0) {
                    if (childPreRemovedCubeStep[i] == 0) {
                        StartupRemovedCube2(i);
                    } else {
                        Destroy(childCubeObj[childPreRemovedCubeIdx[i]]);
                        childPreRemovedCubeIdx[i] = -1;
                    }
                }
            }
        }

    }
    /// <summary>
    /// Centres columns on x = 0; column 1 is the first drawn column, so rex is lowered by 1. With
    /// DefMaxX 3 (odd), columns 1 and 2 give -0.5 and 0.5 steps, -0.13 and 0.13. With DefMaxX 4
    /// (even), columns 1 to 3 give -1, 0 and 1 steps. A non-zero check moves an '@' cell half a
    /// step left.
    /// </summary>
    private float CalcLocPointX(int rex, int rez, int check) {
        float locx;
        rex--;

        if ((DefMaxX & 1) == 0) {
            locx = (rex - DefMaxX / 2 + 1) * MasterStepX;
        } else {
            locx = (rex - DefMaxX / 2 + 0.5f) * MasterStepX;
        }
        if (check != 0) {
            locx -= 0.5f * MasterStepX;
        }
        return locx;
    }
    /// <summary>
    /// Row 1 is the lowest drawn row. With DefMaxY 4, row 1 gives (0 - 2 + 0.8) * 0.36 = -0.432 and
    /// row 3 gives 0.288, so higher y indices sit higher.
    /// </summary>
    private float CalcLocPointY(int rey) {
        float locy;
        rey--;
        locy = (rey - (float)DefMaxY / 2 + 0.8f) * MasterStepY;

        return locy;
    }
    /// <summary>
    /// Subtracts 2 before scaling, so layer 0 is at 0.34, layer 2 at 0, and each later layer 0.17
    /// further toward negative z.
    /// </summary>
    private float CalcLocPointZ(int rez) {
        float locz;
        rez--;
        rez--;
        locz = -rez * MasterStepZ;

        return locz;
    }

    /// <summary>
    /// Instantiates one tile per '#' or '@' cell, scanning layer, then row, then column from index
    /// 1, and gives the nth cell found the nth deck code. The prefab name comes from matching the
    /// code in TabDefInit or TabDefInit1, depending on SelThemes and ChooseFlowerFlag.
    /// </summary>
    private void CreateCube(int val) {
        int i;
        int j;
        int k;

        float ppx;
        float ppy;
        float ppz;
        Vector3 pos;
        Object obj = null;

        // Marks each cell up to and including the DefMax indices as empty, so the x+1 reads in the
        // free-tile checks find -1 beyond the last column.
        for (k = 0; k <= DefMaxZ; k++) {
            for (j = 0; j <= DefMaxY; j++) {
                for (i = 0; i <= DefMaxX; i++) {
                    childCubeObjIdx[i, j, k] = -1;
                }
            }
        }

        // Center Pos

        int cfx, DefCheckx, tempx;
        int loc = 0;
        for (k = 0; k < DefMaxZ; k++) {
            for (j = 1; j < DefMaxY; j++) {
                for (i = 1; i < DefMaxX; i++) {
                    DefCheckx = -1;
                    if (childCubeObjLoc[i, j, k] == 35) DefCheckx = 0;
                    if (childCubeObjLoc[i, j, k] == 64) DefCheckx = 1;
                    if (DefCheckx < 0) continue;

                    ppx = CalcLocPointX(i, k, DefCheckx);
                    ppy = CalcLocPointY(j);
                    ppz = CalcLocPointZ(k);
                    tempx = TabDefBuf[loc];

                    string strix = string.Empty;
                    if (SelThemes == 0) {
                        if (ChooseFlowerFlag == false) {
                            for (cfx = 0; cfx < TabDefName.Length; cfx++) {
                                if (TabDefInit[cfx] == tempx) {
                                    strix = TabDefName[cfx];
                                    break;
                                }
                            }
                        } else {
                            for (cfx = 0; cfx < TabDefName1.Length; cfx++) {
                                if (TabDefInit1[cfx] == tempx) {
                                    strix = TabDefName1[cfx];
                                    break;
                                }
                            }
                        }
                    } else {
                        for (cfx = 0; cfx < TabDefName1.Length; cfx++) {
                            if (TabDefInit1[cfx] == tempx) {
                                strix = TabDefName1[cfx];
                                break;
                            }
                        }
                    }
                    pos = new Vector3(ppx, ppy, ppz);
                    obj = Resources.Load("MjBox/" + strix);

                    quatAng.eulerAngles = new Vector3(0, 180, 0);
                    // Tiles are turned 180 degrees about y and stored in slot loc + 1, so object
                    // indices start at 1.
                    childCubeObj[loc + 1] = Instantiate(obj, pos, quatAng) as GameObject;
                    quatAng.eulerAngles = new Vector3(0, 0, 0);


                    // The name encodes the deck position and the cell; GetTouchedIndexXY reads the
                    // cell back from it when the tile is clicked.
                    childCubeObj[loc + 1].name = "MJ:" + loc + ":" + i + ":" + j + ":" + k;

                    childCubeObjOrgPos[i, j, k] = pos;
                    childCubeObjIdx[i, j, k] = loc + 1;
                    childCubeObjType[i, j, k] = tempx;
                    loc++;
                    // Stops after CardDefAmount tiles, the number of cells the parser counted.
                    if (loc >= CardDefAmount) return;
                }
            }
        }

    }
    /// <summary>
    /// Creates the two selection markers from MjboxMask, hidden. Their start position does not
    /// matter because ShowMaskCube sets it before showing them. Marker 0 is turned 180 degrees
    /// about y; marker 1 is not.
    /// </summary>
    private void CreateMaskCube() {
        float ppx;
        float ppy;
        float ppz;
        Vector3 pos;


        ppx = CalcLocPointX(0, 0, 0);
        ppy = CalcLocPointY(0);
        ppz = CalcLocPointZ(0);
        pos = new Vector3(ppx, ppy, ppz);
        Object obj = null;
        obj = Resources.Load("MjBox/MjboxMask");

        quatAng.eulerAngles = new Vector3(0, 180, 0);
        childCubeMask0 = Instantiate(obj, pos, quatAng) as GameObject;
        quatAng.eulerAngles = new Vector3(0, 0, 0);
        childCubeMask0.name = "MJMask0";
        childCubeMask0.SetActive(false);
        ppx = CalcLocPointX(0, 0, 0);
        ppy = CalcLocPointY(0) ;
        ppz = CalcLocPointZ(0);
        pos = new Vector3(ppx, ppy, ppz);
        quatAng.eulerAngles = new Vector3(0, 0, 0);
        childCubeMask1 = Instantiate(obj, pos, quatAng) as GameObject;
        quatAng.eulerAngles = new Vector3(0, 0, 0);
        childCubeMask1.name = "MJMask1";
        childCubeMask1.SetActive(false);

    }

    private void ShowMaskCube0(Vector3 pos) {
        childCubeMask0.transform.position = pos;
        childCubeMask0.SetActive(true);
    }
    private void ShowMaskCube1(Vector3 pos) {
        childCubeMask1.transform.position = pos;
        childCubeMask1.SetActive(true);
    }

    private void HideMaskCube0(int rei) {
        childCubeMask0.SetActive(false);
    }
    private void HideMaskCube1(int rei) {
        childCubeMask1.SetActive(false);
    }

    /// <summary>
    /// The single effect object; creating a new one destroys the previous one.
    /// </summary>
    GameObject SelectedExp;
    private void CreateExp(Vector3 pos) {
        // Places the effect one layer step toward negative z from the tile.
        pos.z -= (MasterStepZ * 1);
        if (SelectedExp != null) {
            Destroy(SelectedExp);
        }
        Object obj = Resources.Load("Playing/MyShockwave");
        SelectedExp = Instantiate(obj, pos, quatAng) as GameObject;
    }
    /// <summary>
    /// Shuffles which tile sits in which occupied cell. It gathers the index and code of each
    /// occupied cell in scan order, swaps random pairs 300 times while keeping index and code
    /// together, and writes them back in the same order. The set of occupied cells stays the same
    /// and each tile keeps its code. Tiles are not moved here: each gets its new name, its current
    /// position as OrgPos and the distance to its new cell, and MoveRandom slides them.
    /// </summary>
    private void RandomStartup() {
        int[] tabx = new int[500];
        int[] taby = new int[500];

        int i, ren;
        int loc = 0;
        int rex, rey, rez;

        for (rez = 0; rez < DefMaxZ; rez++) {
            for (rey = 0; rey < DefMaxY; rey++) {
                for (rex = 0; rex < DefMaxX; rex++) {
                    ren = childCubeObjIdx[rex, rey, rez];
                    if (ren <= 0) continue;
                    tabx[loc] = childCubeObjIdx[rex, rey, rez];
                    taby[loc] = childCubeObjType[rex, rey, rez];
                    loc++;
                }
            }
        }
        for (i = 0; i < 300; i++) {
            int g1 = Random.Range(0, loc);
            int g2 = Random.Range(0, loc);
            int temp = tabx[g1];
            tabx[g1] = tabx[g2];
            tabx[g2] = temp;
            temp = taby[g1];
            taby[g1] = taby[g2];
            taby[g2] = temp;
        }

        loc = 0;
                // 順序必須一至
        for (rez = 0; rez < DefMaxZ; rez++) {
            for (rey = 0; rey < DefMaxY; rey++) {
                for (rex = 0; rex < DefMaxX; rex++) {
                    ren = childCubeObjIdx[rex, rey, rez];
                    if (ren <= 0) continue;
                    childCubeObjIdx[rex, rey, rez] = tabx[loc];
                    childCubeObjType[rex, rey, rez] = taby[loc];
                    loc++;
                }
            }
        }
                // Master Cube

        for (rez = 0; rez < DefMaxZ; rez++) {
            for (rey = 0; rey < DefMaxY; rey++) {
                for (rex = 0; rex < DefMaxX; rex++) {
                    i = childCubeObjIdx[rex, rey, rez];
                    if (i <= 0) continue;

                    float lox, loy, loz;
                    Vector3 pos;
                    int kj = 0;
                    // '@' cells get the half-step offset in their target.
                    if (childCubeObjLoc[rex, rey, rez] == 64) kj = 1;

                    lox = CalcLocPointX(rex, rez, kj);
                    loy = CalcLocPointY(rey);
                    loz = CalcLocPointZ(rez);

                    pos = new Vector3(lox, loy, loz);
                    childCubeObjOrgPos[rex, rey, rez] = childCubeObj[i].transform.position;
                    childCubeObjDistance[rex, rey, rez] = Vector3.Distance(childCubeObjOrgPos[rex, rey, rez], pos);
                    childCubeObj[i].name = "MJ:" + i + ":" + rex + ":" + rey + ":" + rez;
                }
            }
        }
        // With distance-scaled steps, 1.5 brings each tile to its cell in about 0.67 s; MoveTime
        // 2.0 ends the slide.
        MoveSpeed = 1.5f;
        MoveTime = 2.0f;
    }


    /// <summary>
    /// While MoveTime lasts, steps each occupied cell's tile toward that cell's position. Tiles
    /// already there (Unity's Vector3 == is approximate) are renamed and skipped. On the frame
    /// MoveTime runs out, each remaining tile is snapped to its cell, so none is left between
    /// cells.
    /// </summary>
    private void MoveRandom() {
        if (MoveTime <= 0.0f) return;
        MoveTime -= Time.deltaTime;

        int i = 0;
        int rex, rey, rez;
        for (rez = 0; rez < DefMaxZ; rez++) {
            for (rey = 0; rey < DefMaxY; rey++) {
                for (rex = 0; rex < DefMaxX; rex++) {
                    i = childCubeObjIdx[rex, rey, rez];
                    if (i <= 0) continue;
                    float dist;
                    Vector3 pos;
                    float lox, loy, loz;

                    int kj = 0;
                    if (childCubeObjLoc[rex, rey, rez] == 64) kj = 1;
                    lox = CalcLocPointX(rex, rez, kj);
                    loy = CalcLocPointY(rey);
                    loz = CalcLocPointZ(rez);

                    pos = new Vector3(lox, loy, loz);

                    if (childCubeObj[i].transform.position == pos) {
                        childCubeObjOrgPos[rex, rey, rez] = pos;
                        childCubeObj[i].name = "MJ:" + i + ":" + rex + ":" + rey + ":" + rez;
                        continue;
                    }
                    dist = childCubeObjDistance[rex, rey, rez];

                    float step = MoveSpeed * dist * Time.deltaTime;
                    childCubeObj[i].transform.position = (Vector3.MoveTowards(
                                    childCubeObj[i].transform.position,
                                    pos,
                                    step
                        ));
                    if (MoveTime <= 0.0f) {
                        childCubeObj[i].transform.position = pos;
                        childCubeObjOrgPos[rex, rey, rez] = pos;
                        childCubeObj[i].name = "MJ:" + i + ":" + rex + ":" + rey + ":" + rez;
                    }
                }   // X
            }       // Y
        }           // Z
    }

    /// <summary>
    /// Moves the tile at the last free position found (SelectOneOnly) to the first empty layer-0
    /// cell among the first 20 neighbour offsets of `xy`, inside columns and rows 1 and up. Only
    /// that tile moves; if no offset is open, nothing moves. Always returns 1.
    /// </summary>
    private int MoveLoneTileToOpenCell() {	
        int j,k;
        float ppx;
        float ppy;
        float ppz;
        Vector3 pos;
        // Offsets are tried in order, starting with the tile's own column and row, then one and
        // two cells along each axis; the loop reads the first 20 of the 21 entries.
        int[,] xy = new int[,] { { 0, 0 }, { 1, 0 }, { -1, 0 }, { 0, 1 }, { 0, -1 }, { 2, 0 }, { -2, 0 }, { 0, 2 }, { 0, -2 }, 
                                 { 1,  1 }, {-1,  1 }, { -1, 1 }, { -1,-1 }, { 2, 2 }, { -2, 2 }, { -2, 2 }, { -2, -2 }, { 3, 0 },
                                 {-3,  0 }, { -3, 0 }, { 3, 0 }};
        for (k = 0; k < DefMaxZ; k++) {
            // Only the layer of the last free tile does any work.
            if (k != SelectOneOnlyZ) continue;
            for (j = 0; j < 20; j++) {
                int dj, dk;
                dj = xy[j, 0];
                dk = xy[j, 1];
                dj += SelectOneOnlyX;
                dk += SelectOneOnlyY;
                if (dj >= DefMaxX || dk >= DefMaxY) continue;
                if (dj < 1 || dk < 1) continue;
                // Skips cells on layer 0 that already hold a tile.
                if (childCubeObjIdx[dj, dk, 0] > 0) continue;
                childCubeObjIdx[dj, dk, 0] = childCubeObjIdx[SelectOneOnlyX, SelectOneOnlyY, k];
                childCubeObjType[dj, dk, 0] = childCubeObjType[SelectOneOnlyX, SelectOneOnlyY, k];
                // The old cell is emptied.
                childCubeObjIdx[SelectOneOnlyX, SelectOneOnlyY, k] = -1;

                ppx = CalcLocPointX(dj, 0, 0);
                ppy = CalcLocPointY(dk);
                ppz = CalcLocPointZ(0);

                pos = new Vector3(ppx, ppy, ppz);
                int tmp = childCubeObjIdx[dj, dk, 0];
                // The start position and distance feed MoveRandom's distance-scaled step.
                childCubeObjOrgPos[dj, dk, 0] = childCubeObj[tmp].transform.position;
                childCubeObjDistance[dj, dk, 0] = Vector3.Distance(childCubeObjOrgPos[dj, dk, 0], pos);
                // Stops at the first open offset.
                break;
            }

        }
        return 1;
    }

    /// <summary>
    /// Shows the pair CheckAllEnPair found last and spends one PlayScript.HintCount. It does
    /// nothing while BusyTime runs, when no pair is known, or when no hints are left. MjboxHint
    /// markers are placed at both cells, with the half-step shift for '@' cells, and any selection
    /// is dropped.
    /// </summary>
    private void SetHint(int rei) {
        if (BusyTime > 0.0f)
            return;
        if (enPairHitX1 < 0) 
            return;
        if (PlayScript.HintCount > 0) {
            PlayScript.HintCount--;
        } else {
            return;
        }
        if (childCubeHint0 != null) Destroy(childCubeHint0);
        Vector3 pos;
        int i;
        float ppx;
        float ppy;
        float ppz;
        Object obj;
        i = 0;
        if (childCubeObjLoc[enPairHitX1, enPairHitY1, enPairHitZ1] == 64) i = 1;
        ppx = CalcLocPointX(enPairHitX1, enPairHitZ1, i);
        ppy = CalcLocPointY(enPairHitY1);
        ppz = CalcLocPointZ(enPairHitZ1);
        pos = new Vector3(ppx, ppy, ppz);
        obj = Resources.Load("MjBox/MjboxHint");

        quatAng.eulerAngles = new Vector3(0, 180, 0);
        childCubeHint0 = Instantiate(obj, pos, quatAng) as GameObject;
        quatAng.eulerAngles = new Vector3(0, 0, 0);

        if (childCubeHint1 != null) Destroy(childCubeHint1);
        i = 0;
        if (childCubeObjLoc[enPairHitX2, enPairHitY2, enPairHitZ2] == 64) i = 1;
        ppx = CalcLocPointX(enPairHitX2, enPairHitZ2, i);
        ppy = CalcLocPointY(enPairHitY2);
        ppz = CalcLocPointZ(enPairHitZ2);
        pos = new Vector3(ppx, ppy, ppz);
        quatAng.eulerAngles = new Vector3(0, 180, 0);
        childCubeHint1 = Instantiate(obj, pos, quatAng) as GameObject;
        quatAng.eulerAngles = new Vector3(0, 0, 0);

        HideMaskCube0(0);
        HideMaskCube1(0);

        SelectedCount = 0;
        // Update destroys the markers after 10.5 s; picking a free tile cuts this to 0.3 s.
        ShowHintTime = 10.5f;
        BusyTime = 0.35f;
    }
    /// <summary>
    /// Spends one PlayScript.ReshuffleCount to schedule Update's shuffle loop 0.5 s later, blocks
    /// input for 1.2 s, and clears any selection and hint.
    /// </summary>
    private void SetReshuffle(int rei) {
        if (BusyTime > 0.0f)
            return;
        if (PlayScript.ReshuffleCount > 0) {
            PlayScript.ReshuffleCount--;
        } else {
            return;
        }
        RepTime = 0.5f;
        BusyTime = 1.2f;


        HideMaskCube0(0);
        HideMaskCube1(0);
        SelectedCount = 0;
        if (childCubeHint0 != null) Destroy(childCubeHint0);
        if (childCubeHint1 != null) Destroy(childCubeHint1);
    }

    /// <summary>
    /// Tiles picked in the current attempt, 0 or 1; SeledObject also passes it to
    /// CheckOneCanbeSelect as selc.
    /// </summary>
    public static int SelectedCount = 0;
    /// <summary>
    /// Name of the first pick, used to ignore a second click on the same tile.
    /// </summary>
    string SelectedName0;
    string SelectedName1;
    Vector3 SelectedPos0;
    Vector3 SelectedPos1;

    /// <summary>
    /// Countdown to the free-tile recheck in Update.
    /// </summary>
    float MaskCanbeSelectTime = 0;
    /// <summary>
    /// 0 makes CreateCube use TabDefName (unless ChooseFlowerFlag is set); 1 and 2 make it use
    /// TabDefName1.
    /// </summary>
    int SelThemes = 0;

    Vector3 TrackPos0;
    Vector3 TrackPos1;

    int TrackPosCount = 0;

    float DrawLineTime;
    GameObject childLinePoint0;
    GameObject childLinePoint1;
    GameObject childLineLine0;
    GameObject childLineLine1;
    GameObject childLineLine2;

    public static float ShowHintTime = 0.0f;
    int TouchType0 = 0;
    int TouchType1 = 0;
    /// <summary>
    /// Cell of the latest click, parsed by GetTouchedIndexXY.
    /// </summary>
    int TouchLocXR;
    int TouchLocYR;
    int TouchLocZR;
    /// <summary>
    /// Cell of the first pick; CheckOneCanbeSelect compares a second pick against it.
    /// </summary>
    int TouchLocX0;
    int TouchLocY0;
    int TouchLocZ0;
    /// <summary>
    /// Cell of the second pick.
    /// </summary>
    int TouchLocX1;
    int TouchLocY1;
    int TouchLocZ1;
    /// <summary>
    /// Last free tile found by MaskCanbeSelect.
    /// </summary>
    int SelectOneOnlyX = 0;
    int SelectOneOnlyY = 0;
    int SelectOneOnlyZ = 0;

    /// <summary>
    /// Marks every tile that is free on its own (selc = 0) in childCubeObjEnChk and clears the pair
    /// flags. Returns how many are free. The last free tile found is kept in SelectOneOnly for
    /// MoveLoneTileToOpenCell.
    /// </summary>
    int MaskCanbeSelect() {         // 至少要有兩隻以上可連動
        int counts = 0;
        int rex, rey, rez;
        for (rez = 0; rez < DefMaxZ; rez++) {
            for (rey = 0; rey < DefMaxY; rey++) {
                for (rex = 0; rex < DefMaxX; rex++) {
                    // Clears both flag arrays over the whole extents first, so flags of removed or
                    // moved tiles do not linger.
                    childCubeObjEnChk[rex, rey, rez] = 0;
                    childCubeObjPaired[rex, rey, rez] = 0;
                }
            }
        }

        for (rez = 0; rez < DefMaxZ; rez++) {
            // Rows and columns start at 1, the first drawn ones.
            for (rey = 1; rey < DefMaxY; rey++) {
                for (rex = 1; rex < DefMaxX; rex++) {
                    if (childCubeObjIdx[rex, rey, rez] <= 0) continue;
                    bool flow = CheckOneCanbeSelect(rex, rey, rez, 0);
                    if (flow) {
                        childCubeObjEnChk[rex, rey, rez] = 1;
                        SelectOneOnlyX = rex;
                        SelectOneOnlyY = rey;
                        SelectOneOnlyZ = rez;
                        counts++;
                    }
                }
            }
        }
        return counts;
    }

    /// <summary>
    /// Checks the same-layer tile to the right, then the one to the left. If one is occupied, not
    /// covered from above (CheckSelTwo) and has the same code, it records the pair. Such a pair can
    /// be removed even when the neighbour has tiles on both sides, because CheckOneCanbeSelect lets
    /// a second pick through when it sits beside a same-code first pick.
    /// </summary>
    bool CheckNeiCanbeSelect1(int rex, int rey, int rez) {
        bool flow;
        flow = CheckSelTwo(rex + 1, rey, rez, 0);                       // rex + 1
        if (flow == true && childCubeObjIdx[rex + 1, rey, rez] > 0 && childCubeObjType[rex + 1, rey, rez] == childCubeObjType[rex, rey, rez]) {
            enPairHitX1 = rex;
            enPairHitY1 = rey;
            enPairHitZ1 = rez;
            enPairHitX2 = rex + 1;
            enPairHitY2 = rey;
            enPairHitZ2 = rez;
            return true;
        }
        flow = CheckSelTwo(rex - 1, rey, rez, 0);                       // rex - 1
        if (flow == true && childCubeObjIdx[rex - 1, rey, rez] > 0 && childCubeObjType[rex - 1, rey, rez] == childCubeObjType[rex, rey, rez]) {
            enPairHitX1 = rex;
            enPairHitY1 = rey;
            enPairHitZ1 = rez;
            enPairHitX2 = rex - 1;
            enPairHitY2 = rey;
            enPairHitZ2 = rez;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Checks only whether a tile is covered by layer selz + 1, ignoring side neighbours. The two
    /// tests on the same x together mean that any tile there covers it. An '@' tile is also covered
    /// by a non-'@' tile at x - 1, and a '#' tile by an '@' tile at x + 1, because '@' tiles are
    /// drawn half a step left and overlap the column before them.
    /// </summary>
    bool CheckSelTwo(int selx, int sely, int selz, int selc) {           // 第一第二隻為同類型連動
        int kz = selz + 1;
        if (childCubeObjLoc[selx, sely, selz] == 64) {
            if (childCubeObjLoc[selx, sely, kz] == 64 && childCubeObjIdx[selx, sely, kz] > 0)      // 下
                return false;
            if (childCubeObjLoc[selx, sely, kz] != 64 && childCubeObjIdx[selx, sely, kz] > 0)      // 隔壁 
                return false;
            if (selx > 0) {
                if (childCubeObjLoc[selx - 1, sely, kz] != 64 && childCubeObjIdx[selx - 1, sely, kz] > 0)      // 左下
                    return false;
            }
        } else {
            if (childCubeObjLoc[selx, sely, kz] != 64 && childCubeObjIdx[selx, sely, kz] > 0)      // 下
                return false;
            if (childCubeObjLoc[selx, sely, kz] == 64 && childCubeObjIdx[selx, sely, kz] > 0)      // 隔壁
                return false;

            if (childCubeObjLoc[selx + 1, sely, kz] == 64 && childCubeObjIdx[selx + 1, sely, kz] > 0)      // 右下
                return false;
        }
        return true;
    }

    /// <summary>
    /// Decides whether a tile may be picked: the same cover test as CheckSelTwo, then the side
    /// rule. With tiles on both sides, it is blocked for a first pick (selc 0). For a second pick,
    /// it passes only if the first pick is its direct left or right neighbour on the same row and
    /// layer with the same code. Example: in a row A A B, after picking the outer A, the middle A
    /// passes even though both its sides are occupied.
    /// </summary>
    bool CheckOneCanbeSelect(int selx, int sely, int selz, int selc) {    // 唯一能選件(上下鄰居)
        int kz = selz + 1;
        if (childCubeObjLoc[selx, sely, selz] == 64) {
            if (childCubeObjLoc[selx, sely, kz] == 64 && childCubeObjIdx[selx, sely, kz] > 0)      // 下
                return false;
            if (childCubeObjLoc[selx, sely, kz] != 64 && childCubeObjIdx[selx, sely, kz] > 0)      // 隔壁 
                return false;
            if (childCubeObjLoc[selx - 1, sely, kz] != 64 && childCubeObjIdx[selx - 1, sely, kz] > 0)      // 左下
                return false;
        } else {
            if (childCubeObjLoc[selx, sely, kz] != 64 && childCubeObjIdx[selx, sely, kz] > 0)      // 下
                return false;
            if (childCubeObjLoc[selx, sely, kz] == 64 && childCubeObjIdx[selx, sely, kz] > 0)      // 隔壁
                return false;

            if (childCubeObjLoc[selx + 1, sely, kz] == 64 && childCubeObjIdx[selx + 1, sely, kz] > 0)      // 右下
                return false;
        }
        if (childCubeObjIdx[selx + 1, sely, selz] > 0 &&
            childCubeObjIdx[selx - 1, sely, selz] > 0) {                      // 鄰居同時有東
            if (selc == 0) return false;                                          // 自由選擇時不允許
            if (sely != TouchLocY0 || selz != TouchLocZ0) return false;
            if ((selx + 1) != TouchLocX0 && (selx - 1) != TouchLocX0) return false;
            if (childCubeObjType[TouchLocX0, TouchLocY0, TouchLocZ0] != childCubeObjType[selx, sely, selz])
                return false;
        }
        return true;
    }
    /// <summary>
    /// Looks, in scan order, for another free, unpaired, occupied tile with the same code as (selx,
    /// sely, selz). On success it marks both as paired and records them as the hint pair.
    /// </summary>
    bool CheckGroupEnPair(int selx, int sely, int selz) {        // 同一種是否有連結
        int rex, rey, rez;
        for (rez = 0; rez < DefMaxZ; rez++) {
            for (rey = 1; rey < DefMaxY; rey++) {
                for (rex = 1; rex < DefMaxX; rex++) {
                    if (rex == selx && rey == sely && rez == selz) continue;
                    if (childCubeObjPaired[rex, rey, rez] == 1) continue;
                    if (childCubeObjEnChk[rex, rey, rez] == 0) continue;
                    if (childCubeObjIdx[rex, rey, rez] <= 0) continue;
                    if (childCubeObjType[rex, rey, rez] == childCubeObjType[selx, sely, selz]) {
                        childCubeObjPaired[rex, rey, rez] = 1;
                        childCubeObjPaired[selx, sely, selz] = 1;
                        enPairHitX1 = rex;
                        enPairHitY1 = rey;
                        enPairHitZ1 = rez;
                        enPairHitX2 = selx;
                        enPairHitY2 = sely;
                        enPairHitZ2 = selz;
                        return true;
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Counts removable pairs among free tiles. Each free, unpaired tile first looks for a free
    /// partner anywhere with CheckGroupEnPair, then for a same-code side neighbour. Example: with
    /// four free tiles of code A, the first pairs with the second and the third with the fourth,
    /// giving 2; with three, the third finds no unpaired partner and falls back to its neighbours.
    /// Each success overwrites enPairHit, so the hint shows the last pair found.
    /// </summary>
    int CheckAllEnPair() {          // 能連動快閃先決條件
        int counts = 0;
        int rex, rey, rez;
        // Resets the hint pair, so a board with no pairs leaves enPairHitX1 at -1.
        enPairHitX1 = -1;
        int testcnt =0;
        enPairHitY1 = -1;
        enPairHitZ1 = -1;
        enPairHitX2 = -1;
        enPairHitY2 = -1;
        enPairHitZ2 = -1;

        for (rez = 0; rez < DefMaxZ; rez++) {
            for (rey = 1; rey < DefMaxY; rey++) {
                for (rex = 1; rex < DefMaxX; rex++) {
                    if (childCubeObjIdx[rex, rey, rez] <= 0) continue;
                    if (childCubeObjEnChk[rex, rey, rez] == 0) continue;
                    if (childCubeObjPaired[rex, rey, rez] == 1) continue;
                    testcnt++;
                    bool flow = CheckGroupEnPair(rex, rey, rez);
                    if (flow == true) {
                        counts++;
                    } else {                    // 創造連動條件
                        flow = CheckNeiCanbeSelect1(rex, rey, rez);
                        if (flow == true) {
                            childCubeObjPaired[rex, rey, rez] = 1;
                            counts++;
                        }
                    }
                }
            }
        }
        enPairAmount = counts;
        return counts;
    }

    /// <summary>
    /// Set once the end-of-board delay runs out.
    /// </summary>
    public static bool FinalFlag = false;
    /// <summary>
    /// Handles a click on the object named str, which has to name an active object because its
    /// position is read before any other test. Names that do not start with 'M' are ignored,
    /// including tiles renamed "Deaded" during removal. The first free tile picked is marked; a
    /// second pick with the same code removes both, while a different code makes the second tile
    /// the new first pick.
    /// </summary>
    void SeledObject(string str) {

        GameObject selectedGameObj = GameObject.Find(str);
        Vector3 selectedpos = selectedGameObj.transform.position;
        if (BusyTime > 0.0f) return;

        if (str[0] != 'M') return;

        GetTouchedIndexXY(str);                         // 解讀物件點的位置
        bool flow;

        // selc is SelectedCount, so a tile boxed in on both sides can only be the second pick,
        // beside a matching first pick.
        flow = CheckOneCanbeSelect(TouchLocXR, TouchLocYR, TouchLocZR, SelectedCount);

        if (flow == true) {
            if (ShowHintTime > 0.3f)
                ShowHintTime = 0.30f;           // 顯示連動提示時，使用者選件
        } else {
            return;
        }


        bool over = false;
        if (SelectedCount == 1) {
            if (SelectedName0 == str) return;          // 重複以同一物件清除
            TouchLocX1 = TouchLocXR;
            TouchLocY1 = TouchLocYR;
            TouchLocZ1 = TouchLocZR;
            if (childCubeObjType[TouchLocX0, TouchLocY0, TouchLocZ0] != childCubeObjType[TouchLocX1, TouchLocY1, TouchLocZ1])
                over = true;
            else {
                CreateExp(selectedpos);
                SelectedPos1 = selectedpos;
                SelectedName1 = str;
                SelectedCount++;
                // Two tiles leave the board; at 0 the board is finished.
                CardAmount -= 2;
                int xidx;
                // Object indices are read before the cells are set to -1 below.
                xidx = childCubeObjIdx[TouchLocX0, TouchLocY0, TouchLocZ0];
                StartupRemovedCube(xidx);
                xidx = childCubeObjIdx[TouchLocX1, TouchLocY1, TouchLocZ1];
                StartupRemovedCube(xidx);
                childCubeObjIdx[TouchLocX0, TouchLocY0, TouchLocZ0] = -1;
                childCubeObjIdx[TouchLocX1, TouchLocY1, TouchLocZ1] = -1;
                childCubeObjType[TouchLocX0, TouchLocY0, TouchLocZ0] = -1;
                childCubeObjType[TouchLocX1, TouchLocY1, TouchLocZ1] = -1;
                if (CardAmount == 0) {
                    enPairAmount = 0;
                    HideMaskCube0(0);
                    HideMaskCube1(0);
                    SelectedCount = 0;
                    BusyTime = 2.0f;
                    // FinalFlag turns true 0.5 s later; BusyTime 2.0 keeps input locked past that.
                    FinalDelayTime = 0.5f;
                    return;
                }

                MaskCanbeSelectTime = 0.01f;                     // Delay 一段時間
                HideMaskCube0(0);
                HideMaskCube1(0);
                SelectedCount = 0;
                return;
            }
        }

        // With nothing picked yet, this tile becomes the first pick.
        if (SelectedCount == 0) over = true;

        if (over) {
            CreateExp(selectedpos);
            TouchLocX0 = TouchLocXR;
            TouchLocY0 = TouchLocYR;
            TouchLocZ0 = TouchLocZR;
            SelectedName0 = str;
            SelectedPos0 = selectedpos;
            SelectedCount = 1;
            ShowMaskCube0(selectedpos);
            HideMaskCube1(0);

        }
    }
    /// <summary>
    /// Reads the cell from a name of the form prefix:index:x:y:z. x and y take one or two digits,
    /// the second counted only when it is a digit; z reads its second character only when one
    /// exists. For "MJ:15:3:12:1", x reads "3:" as 3, y reads "12" as 12 and z reads "1" as 1. Two
    /// digits cover the 20-cell grid.
    /// </summary>
    void GetTouchedIndexXY(string str) {
        string as1;
        int i = str.IndexOf(':', 0);
        int j = str.IndexOf(':', i + 1);
        int k = str.IndexOf(':', j + 1);
        int l = str.IndexOf(':', k + 1);
        int TouchedIndexR;

        as1 = str.Substring(0, i);
        as1 = str.Substring(i + 1);
        int rai;
        int ra0;
        int ra1;
        rai= as1[0] - 0x30;
        ra0 = as1[1] - 0x30;
        ra1 = as1[2] - 0x30;
        // Subtracting 0x30 turns a digit character into its value; a non-digit gives a value
        // outside 0 to 9 and is not added.
        if (ra0 >= 0 && ra0 <= 9) rai = rai * 10 + ra0;
        if (ra1 >= 0 && ra1 <= 9) rai = rai * 10 + ra1;
        TouchedIndexR = rai;

        as1 = str.Substring(j + 1);
        int rax;
        ra0 = as1[0] - 0x30;
        ra1 = as1[1] - 0x30;
        rax = ra0;
        if (ra1 >= 0 && ra1 <= 9) rax = rax * 10 + ra1;
        TouchLocXR = rax;

        as1 = str.Substring(k + 1);
        int ray;
        ra0 = as1[0] - 0x30;
        ra1 = as1[1] - 0x30;
        ray = ra0;
        if (ra1 >= 0 && ra1 <= 9) ray = ray * 10 + ra1;
        TouchLocYR = ray;

        as1 = str.Substring(l + 1);
        int raz;
        ra0 = as1[0] - 0x30;
        raz = ra0;
        if (as1.Length > 1) {
            ra1 = as1[1] - 0x30;
            if (ra1 >= 0 && ra1 <= 9) raz = raz * 10 + ra1;
        }
        TouchLocZR = raz;
    }

    /// <summary>
    /// False by default, and SetLevel0Init resets it to false. When it is true and SelThemes is 0,
    /// CreateCube looks names up in the 42-code tables.
    /// </summary>
    bool ChooseFlowerFlag;


}
