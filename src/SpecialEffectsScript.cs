using UnityEngine;

public class SpecialEffectsScript : MonoBehaviour
{
    public static SpecialEffectsScript Instance;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Plays the explosion prefab at pos; FinalProc calls it when the board is cleared.
    /// </summary>
    public void Explosion(Vector3 pos)
    {
        Object Prefab = Resources.Load("Playing/Explosion");
        Instantiate(Prefab, pos, Quaternion.identity);
    }
}
