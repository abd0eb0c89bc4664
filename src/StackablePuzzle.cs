/*
 * Holds one puzzle with the camera active before it, a last-in-first-out stack of action-list
 * assets, and the first camera's starting position and rotation.
 */
using AC;
using UnityEngine;
using System.Collections.Generic;

// StackablePuzzle helper class
public class StackablePuzzle
{
    public Puzzle puzzle;
    public _Camera lastActiveCamera;
    public Stack<ActionListAsset> actionLists;
    public Vector3 firstCamStartPos;
    public Quaternion firstCamStartRot;

    public StackablePuzzle()
    {
        puzzle = null;
        lastActiveCamera = null;
        firstCamStartPos = Vector3.zero;
        firstCamStartRot = Quaternion.identity;
        // Starts empty rather than null, so callers can push at once.
        actionLists = new Stack<ActionListAsset>();
    }
}
