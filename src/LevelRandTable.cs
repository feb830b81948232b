using UnityEngine;

public class LevelRandTable : MonoBehaviour{

    /// <summary>
    /// Random-mode layout; an even count. '/' ends a layer, otherwise the grammar of LevelTable0.
    /// </summary>
    public static string[] TabDef0 = new string[] {
        // 0: 144 tiles, 4 layers
        "#########-#########-#########-#########-#########-#########-/" +
        ".#######-.#######-.#######-.#######-.#######-.#######-/" +
        "..#####-..#####-..#####-..#####-..#####-..#####-/" +
        "...###-...###-...###-...###-...###-...###-/z",
    };
}
