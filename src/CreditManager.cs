/*
 * Scrolls a credits panel upward by 1.2 units per frame, starting at -1485 on enable and capped at
 * 1225. Dragging shifts the position by the vertical mouse movement. A touch that is not part of a
 * drag closes the credits through TitleManager.
 */
using UnityEngine;

public class CreditManager : MonoBehaviour 
{
    public TitleManager _titleMgr;
    public RectTransform contents;

    private float mouseDownPosY = 0;
    private bool beginDrag = false;
    private float speed = 1.2f;
    private float posY = -1485;

    void OnEnable()
    {
        posY = -1485f;
        contents.anchoredPosition = new Vector2(0, posY);
    }

    public void MouseDown()
    {
        beginDrag = true;
        mouseDownPosY = Input.mousePosition.y;
    }

    public void MouseUp()
    {
        beginDrag = false;
    }

    public void MouseDrag()
    {
        // Adds the vertical mouse movement since the last drag event, then resets the reference
        // point so each event applies only its own delta.
        posY += Input.mousePosition.y - mouseDownPosY;
        if (posY > 1225f)
        {
            posY = 1225f;
        }
        mouseDownPosY = Input.mousePosition.y;
    }

    public void MouseTouch()
    {
        // beginDrag is cleared only by MouseUp, so a touch during a drag does not close the
        // credits.
        if (!beginDrag)
        {
            _titleMgr.EventCreditOff();
        }
    }

    void Update()
    {
        // At exactly 1225 the check still passes, and the value is clamped back each frame.
        if (posY <= 1225f)
        {
            posY += speed;
            if (posY > 1225f)
            {
                posY = 1225f;
            }
            contents.anchoredPosition = new Vector2(0, posY);
        }

        // Dragging below -1950 snaps the panel back to -1945.
        if (posY < -1950f)
        {
            posY = -1945f;
            contents.anchoredPosition = new Vector2(0, posY);
        }
    }
}
