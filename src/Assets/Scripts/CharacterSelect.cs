/*
 * Lets one player pick a color, body and face by stepping through each option list. The selection
 * is mirrored onto preview images and written into Game's static per-player lists at playerId,
 * which Player reads when a level starts. Every Up or Down method moves its index, wraps it to the
 * other end of its list, then calls UpdatePreview. UpdatePreview reads Game.instance's sprite
 * lists, so a Game must have started and filled its static slots first, and playerId must index
 * them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CharacterSelect : MonoBehaviour
{
    public List<Color> colorList = new List<Color>();
    public RawImage selectColor;

    public RawImage previewBody;
    public RawImage previewLeftLeg;
    public RawImage previewRightLeg;
    public RawImage previewFace;

    public RawImage selectBody;
    public RawImage selectFace;

    [HideInInspector]
    public int colorIndex;
    [HideInInspector]
    public int bodyIndex;
    [HideInInspector]
    public int faceIndex;

    public int playerId = 1;

    void Start()
    {
        // The int overload of Random.Range excludes its max, so this yields 0 to Count-1. With an
        // empty colorList it yields 0, which UpdatePreview cannot index.
        colorIndex = Random.Range(0, colorList.Count);
        UpdatePreview();
    }

    public void ColorUp()
    {
        colorIndex += 1;
        // Wraps forward: with four colors, index 3 becomes 4 here and is reset to 0.
        if (colorIndex > colorList.Count - 1)
        {
            colorIndex = 0;
        }
        UpdatePreview();
    }

    public void ColorDown()
    {
        colorIndex -= 1;
        if (colorIndex < 0)
        {
            // Wraps backward: from 0 this becomes -1, so it jumps to the last color.
            colorIndex = colorList.Count - 1;
        }
        UpdatePreview();
    }

    public void UpdatePreview()
    {
        var color = colorList[colorIndex];

        selectColor.color = color;
        previewBody.color = color;
        Game.colors[playerId] = color;
        previewLeftLeg.color = color;
        previewRightLeg.color = color;

        // The same body and face sprites go to both the preview figure and the selector images, so
        // the two always match.
        previewBody.texture = Game.instance.possibleBodies[bodyIndex].texture;
        previewFace.texture = Game.instance.possibleFaces[faceIndex].texture;

        selectBody.texture = Game.instance.possibleBodies[bodyIndex].texture;
        selectFace.texture = Game.instance.possibleFaces[faceIndex].texture;

        Game.bodies[playerId] = Game.instance.possibleBodies[bodyIndex];
        Game.faces[playerId] = Game.instance.possibleFaces[faceIndex];
        // Jump faces are chosen by faceIndex, so possibleJumpFaces must line up index for index
        // with possibleFaces.
        Game.jumpFaces[playerId] = Game.instance.possibleJumpFaces[faceIndex];
    }

    public void BodyUp()
    {
        bodyIndex += 1;
        if (bodyIndex > Game.instance.possibleBodies.Count - 1)
        {
            bodyIndex = 0;
        }
        UpdatePreview();
    }

    public void BodyDown()
    {
        bodyIndex -= 1;
        if (bodyIndex < 0)
        {
            bodyIndex = Game.instance.possibleBodies.Count - 1;
        }
        UpdatePreview();
    }

    public void FaceUp()
    {
        faceIndex += 1;
        if (faceIndex > Game.instance.possibleFaces.Count - 1)
        {
            faceIndex = 0;
        }
        UpdatePreview();
    }

    public void FaceDown()
    {
        faceIndex -= 1;
        if (faceIndex < 0)
        {
            faceIndex = Game.instance.possibleFaces.Count - 1;
        }
        UpdatePreview();
    }
}
