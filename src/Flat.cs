/*
 * Rotates the platform while the mouse button is held within a radius of the touch point. A press
 * right of world x = 0 turns it clockwise and a press left of it turns it counter-clockwise, with
 * the step growing each physics frame. Init gives a small random tilt and sets that radius;
 * MainLogic calls it again after a ball reset.
 */
using UnityEngine;

using UnityEngine.UI;

public class Flat : MonoBehaviour
{
    public Transform touch;
    public Transform arrow;

    /// <summary>
    /// Per-step rotation in degrees. It accumulates, so holding turns ever faster until release
    /// sets it back to zero; after three held steps the platform has turned 0.01 + 0.02 + 0.03 =
    /// 0.06 degrees.
    /// </summary>
    float angle;
    bool pressed;
    float bounding;
    float delta = 0.01f;
    // Start is called before the first frame update
    void Start()
    {
        Init();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Init() {
        // Integer Random.Range excludes the upper bound, so the tilt is -1, 0 or 1 degree.
        int rnd = Random.Range(-1, 2);
        transform.Rotate(new Vector3(0, 0, rnd));
        // Only the x difference is used, so the radius is the horizontal gap between arrow and
        // touch point at this moment.
        bounding = arrow.position.x - touch.position.x;
    }

    void FixedUpdate() {
        if (Input.GetMouseButton(0)) {
            Vector3 mouse = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            float x = mouse.x, y = mouse.y;
            float dx = x - touch.position.x, dy = y - touch.position.y;
            // Compares squared distances, so no square root is needed.
            if(dx*dx + dy*dy < bounding*bounding) {
                // The side comes from world x rather than from the touch point, so a press exactly
                // at x = 0 turns nothing.
                if (x>0) {
                    angle -= delta;
                    transform.Rotate(new Vector3(0, 0, angle));
                }
                if (x<0) {
                    angle += delta;
                    transform.Rotate(new Vector3(0, 0, angle));
                }
            }

        }
        else {
            pressed = false;
            angle = 0;
        }
    }

    /// <summary>
    /// Same accumulating rotation driven by the arrow keys, with right taking priority over left.
    /// </summary>
    void KeyboardController() {
        if (Input.GetKey(KeyCode.RightArrow)) {
            angle -= delta;
            transform.Rotate(new Vector3(0, 0, angle));
        }
        else if (Input.GetKey(KeyCode.LeftArrow)) {
            angle += delta;
            transform.Rotate(new Vector3(0, 0, angle));
        }
        else {
            angle = 0;
        }
    }
}
