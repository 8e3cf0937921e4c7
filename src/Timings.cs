/*
 * Holds fixed default speeds for menus and puzzle rotation.
 */
using UnityEngine;

public class Timings {

    public float MenuSpeed;
    public float PuzzleRotationAngleSpeed;

    public Timings() 
    {
        MenuSpeed = 2000f;
        PuzzleRotationAngleSpeed = 6.0f;
    }

}
