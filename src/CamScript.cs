using UnityEngine;

/// <summary>
/// Receives PlayScript's camera messages on "Main Camera". The board's centre is the world origin.
/// </summary>
public class CamScript : MonoBehaviour
{
    // Turns round the board's centre about the vertical axis.
    void CamRotX(float value)
    {
        transform.RotateAround(Vector3.zero, Vector3.up, value);
    }

    // Turns round the board's centre about the camera's own right axis.
    void CamRotY(float value)
    {
        transform.RotateAround(Vector3.zero, transform.right, value);
    }

    // Pans sideways; one step of 2 moves a tenth of a unit, a small part of the board's width.
    void CamMoveX(float value)
    {
        transform.Translate(new Vector3(value * 0.05f, 0, 0));
    }

    void CamMoveY(float value)
    {
        transform.Translate(new Vector3(0, value * 0.05f, 0));
    }

    // Moves along the view, nearer for a positive value; one PageUp (15) moves 0.3 units.
    void CamZoom(float value)
    {
        transform.Translate(new Vector3(0, 0, value * 0.02f));
    }

    // Moves along the view by value units.
    void CamZoom1(float value)
    {
        transform.Translate(new Vector3(0, 0, value));
    }
}
