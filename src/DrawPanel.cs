/*
 * Shows a drawing popup that scales in on enable. While the left mouse button is down it adds each
 * frame's pointer position to a white LineRenderer on a copy of the "target" child. Positions more
 * than 400 pixels from the screen centre are ignored. Releasing the button shrinks and hides the
 * panel after two seconds, and disabling it destroys the copy so the next opening starts a new
 * line.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class DrawPanel : MonoBehaviour
{
    GameObject clone;
    LineRenderer line;
    int pointCount;
    GameObject target;
    Vector2 screenCenter;
    // Start is called before the first frame update
    void Start()
    {
        
        target = transform.Find("target").gameObject;
        // Integer division, so an odd width such as 1081 gives a centre at 540 pixels.
        screenCenter = new Vector2(Screen.width / 2, Screen.height / 2);
    }

    void OnEnable()
    {
        transform.localScale = Vector3.zero;
        transform.DOScale(1, 0.3f);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // The copy is made only once per opening, so a later press keeps adding to the same
            // line instead of starting a second one.
            if (clone == null)
            {
                clone = GameObject.Instantiate(target, target.transform.position, Quaternion.identity);
                line = clone.GetComponent<LineRenderer>();
                line.startColor = Color.white;
                line.endColor = Color.white;
                line.startWidth = 0.05f;
                line.endWidth = 0.05f;
                pointCount = 0;
            }
        }

        if (Input.GetMouseButton(0)) {
            if (Vector3.Distance(Input.mousePosition, screenCenter) > 400) {
                return;
            }
            pointCount++;
            line.positionCount = pointCount;
            // A depth of 15 places each point 15 units in front of the main camera.
            line.SetPosition(pointCount - 1,
                Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 15.0f)));
        }

        if (Input.GetMouseButtonUp(0)) {
            StartCoroutine(HidePanel());
        }
    }

    IEnumerator HidePanel() {
        yield return new WaitForSeconds(2f);
        transform.DOScale(0, 0.3f).onComplete = () => { gameObject.SetActive(false); };
    }

    void OnDisable()
    {
        if (clone != null) {
            Destroy(clone);
        }
    }
}
