/*
 * Snaps the object once, in Awake, to an edge of the main camera's orthographic view plus offsets,
 * keeping its z.
 */
using UnityEngine;

public class ScreenRelativePosition : MonoBehaviour {

    public enum ScreenEdge {
        LEFT,
        RIGHT,
        TOP,
        BOTTOM,
    }

    public ScreenEdge screenEdge = ScreenEdge.LEFT;

    public float yOffset = 0;
    public float xOffset = 0;

    private Camera cam;

    void Awake() {

        cam = Camera.main;

        Vector3 newPos = transform.position;

        switch (screenEdge) {
            case ScreenEdge.RIGHT:
                // Half-width is aspect times orthographicSize: size 5 at 16:9 puts RIGHT at about
                // 8.89 plus xOffset.
                newPos.x = cam.aspect * cam.orthographicSize + xOffset;
                newPos.y = yOffset;
                break;
            case ScreenEdge.LEFT:
                // LEFT and BOTTOM negate the offset too, so positive offsets push outward on every
                // edge.
                newPos.x = -(cam.aspect * cam.orthographicSize + xOffset);
                newPos.y = yOffset;
                break;
            case ScreenEdge.TOP:
                newPos.x = xOffset;
                newPos.y = cam.orthographicSize + yOffset;
                break;
            case ScreenEdge.BOTTOM:
                newPos.x = xOffset;
                newPos.y = -cam.orthographicSize - yOffset;
                break;
            default:
                break;
        }

        transform.position = newPos;
    }
}
