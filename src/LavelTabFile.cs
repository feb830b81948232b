using UnityEngine;

public class LavelTabFile : MonoBehaviour{

    /// <summary>
    /// Static, so one value is shared by every instance and read through the class name.
    /// </summary>
    public static string TabDef0;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
