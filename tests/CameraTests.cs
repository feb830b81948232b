/*
 * Checks how touches, keys and mouse drags move the main camera in challenge level 1. Each test
 * notes where the camera is and which way it faces, sends input through Run, and reads the move
 * back along the camera's own axes. A turn shows as a changed forward direction, and an orbit as
 * an unchanged distance from the world origin.
 */
using UnityEngine;
using Xunit;

public class CameraTests : Game
{
    static Transform Cam => Camera.main.transform;

    // Moves and turns of the camera since the start: along its own axes, and round the board's centre.
    static (float right, float up, float forward, bool turned) Since((Vector3 position, Vector3 forward) start)
    {
        var d = Cam.position - start.position;
        // The move is split along the camera's current axes, not those at the start, and turned
        // uses Vector3's 1e-5 tolerance; a move of 0.2 along right alone gives (0.2, 0, 0, false).
        return (Vector3.Dot(d, Cam.right), Vector3.Dot(d, Cam.up), Vector3.Dot(d, Cam.forward), Cam.forward != start.forward);
    }

    static (Vector3, Vector3) Now => (Cam.position, Cam.forward);

    [Fact]
    public void OneFingerDraggedTurnsTheViewRoundTheBoard()
    {
        Challenge(1);
        var start = Now;
        float distance = Cam.position.magnitude;
        Run("touch 100 1100", "wait 0.3", "touch 200 1100", "release");
        Assert.True(Since(start).turned);
        Assert.Equal(distance, Cam.position.magnitude, 3);
    }

    [Fact]
    public void TwoFingersPanTogetherAndZoomApart()
    {
        Challenge(1);
        var start = Now;
        Run("touch 300 600 420 600", "touch 310 600 430 600", "release");
        var pan = Since(start);
        Assert.True(pan.right > 0.05f && !pan.turned);
        start = Now;
        Run("touch 300 600 420 600", "touch 300 620 420 620", "release");
        Assert.True(Since(start).up > 0.05f);
        start = Now;
        // The fingers spread from 120 to 160 pixels apart, which should move the camera forward.
        Run("touch 300 600 420 600", "touch 280 600 440 600", "release");
        var pinch = Since(start);
        Assert.True(pinch.forward > 0.5f && !pinch.turned);
    }

    [Fact]
    public void PageUpAndPageDownZoom()
    {
        Challenge(1);
        var start = Now;
        Run("key PageUp");
        Assert.True(Since(start).forward > 0.1f);
        start = Now;
        Run("key PageDown");
        Assert.True(Since(start).forward < -0.1f);
    }

    [Fact]
    public void AMouseDragFromATileTurnsTheViewAndFromEmptySpacePansIt()
    {
        Challenge(1);
        var start = Now;
        float distance = Cam.position.magnitude;
        Run($"drag {At(Cell(2, 2, 1))} 700 620", "wait 0.5");
        Assert.True(Since(start).turned);
        Assert.Equal(distance, Cam.position.magnitude, 3);
        start = Now;
        Run("drag 50 1200 50 800");
        var pan = Since(start);
        Assert.True(pan.up < -0.5f && !pan.turned);
    }
}
