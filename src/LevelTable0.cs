using UnityEngine;

public class LevelTable0 : MonoBehaviour{

    /// <summary>
    /// Theme 0 layouts: '#' a tile, '@' a tile half a step to the left, any other character an
    /// empty cell, '-' ends a row, '+' ends a layer, 'z' ends the layout. MakeCube.SetLevel0 deals 88,
    /// 100 or 120 tiles. Layout 1 is also the menu background: MenuAniProc reads up to 1000 characters and
    /// takes the width and height from the last row and layer, so rows and layers are padded to full size.
    /// </summary>
    public static string[] TabDef0 = new string[] {
        // 0: 88 tiles, 1 layer
        "###########-###########-###########-###########-###########-###########-###########-###########-+z",
        // 1: 120 tiles, 4 layers
        "########-########-########-########-########-########-+" +
        ".######.-.######.-.######.-.######.-.######.-.######.-+" +
        "..####..-..####..-..####..-..####..-..####..-..####..-+" +
        "...##...-...##...-...##...-...##...-...##...-...##...-+z",
    };
}
