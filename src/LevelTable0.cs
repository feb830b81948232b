using UnityEngine;

public class LevelTable0 : MonoBehaviour{

    /// <summary>
    /// Theme 0 layouts: '#' a tile, '@' a tile half a step to the left, any other character an
    /// empty cell, '-' ends a row, '+' ends a layer, 'z' ends the layout. MakeCube.SetLevel0 deals 88,
    /// 100 or 120 tiles; layout 1 is also the menu background, read up to 1000 characters.
    /// </summary>
    public static string[] TabDef0 = new string[] {
        // 0: 88 tiles, 1 layer
        "###########-###########-###########-###########-###########-###########-###########-###########-+z",
        // 1: 120 tiles, 4 layers
        "########-########-########-########-########-########-+" +
        ".######-.######-.######-.######-.######-.######-+" +
        "..####-..####-..####-..####-..####-..####-+" +
        "...##-...##-...##-...##-...##-...##-+z",
    };
}
