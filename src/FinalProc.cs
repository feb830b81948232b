/*
 * Drops spawned result objects toward a resting height each frame. CreateGameOver loads a text
 * prefab, places it above the scene at half opacity, and sets a flag that makes Update slide it
 * down to y = 0. CreateFinalTime plays an explosion and sets the shared rotation that later
 * instantiations use. Start must run first, since it allocates the array both animations index
 * into.
 */
using UnityEngine;

public class FinalProc : MonoBehaviour
{

    /// <summary>
    /// Eight slots; slot 0 holds the game-over banner.
    /// </summary>
    GameObject[] resobj;
    /// <summary>
    /// Rotation given to the banner when it is created, so the banner's orientation depends on
    /// whether CreateFinalTime ran earlier.
    /// </summary>
    Quaternion quatAng;
    GameObject manager;


    private bool StartAni;
    private bool StartGameOverAni;

    void Start()
    {
        this.resobj = new GameObject[8];

        StartAni = false;
        StartGameOverAni = false;
    }

    void Update()
    {

        if (StartAni)
        {
            for (int i = 0; i < 8; i++)
            {
                // Snapping to 2.5 once the object reaches or passes that height stops it exactly
                // there.
                if (resobj[i].transform.position.y <= 2.5f)
                {
                    Vector3 fixpos = new Vector3(resobj[i].transform.position.x, 2.5f, resobj[i].transform.position.z);
                    resobj[i].transform.position = fixpos;
                }
                else
                {
                    // Ten units per second, scaled by deltaTime so the speed does not depend on
                    // frame rate.
                    Vector3 translate = new Vector3(0, -10f, 0);
                    translate *= Time.deltaTime;      // フレーム合わせ
                    // Translate works in local space by default, so each object drops along its
                    // own down axis.
                    resobj[i].transform.Translate(translate);
                }
            }
        }

        if (StartGameOverAni)
        {
            // Starting at y = 7 and falling 10 units per second, the banner lands after about 0.7
            // seconds and is then clamped to 0.
            if (resobj[0].transform.position.y <= 0)
            {
                Vector3 fixpos = new Vector3(resobj[0].transform.position.x, 0f, resobj[0].transform.position.z);
                resobj[0].transform.position = fixpos;
            }
            else
            {
                Vector3 translate = new Vector3(0, -10f, 0);
                translate *= Time.deltaTime;      // フレーム合わせ
                // In world space: the banner may carry CreateFinalTime's rotation.
                resobj[0].transform.position += translate;
            }
        }

    }

    void CreateGameOver(string str)
    {
        float fx = 0.0f;
        float fy = 7.0f;
        Vector3 pos;
        string sPrefabName = "Text/text_gameover";

        pos = new Vector3(fx, fy, -4.9f);

        Object Prefab = Resources.Load(sPrefabName);
        resobj[0] = Instantiate(Prefab, pos, quatAng) as GameObject;
        // 透明度を50％に変更する
        resobj[0].GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 0.5f);

        // Set only after resobj[0] exists, because Update reads that slot as soon as the flag is
        // true.
        StartGameOverAni = true;

    }

    void CreateFinalTime(string str)
    {
        float fx = 0.0f;
        float fy = 0.0f;
        float sx, sy, fw;

        fx = Camera.main.transform.position.x;
        fy = Camera.main.transform.position.y;
        fw = 0.6f;

        fx -= fw * 3.5f;

        sx = Camera.main.transform.position.x;
        sy = Camera.main.transform.position.y;

        Vector3 eff_p = new Vector3(0, 0, 0);
        // The effect plays at the world origin, not at the camera position.
        SpecialEffectsScript.Instance.Explosion(eff_p);


        quatAng.eulerAngles = new Vector3(-90, 0, 0);
        // This assignment replaces the one above, so the stored rotation is -90 on X with a 180
        // turn on Y.
        quatAng.eulerAngles = new Vector3(-90, 180, 0);

    }
}
