/*
 * Pressing F5 saves a screenshot without the UI. The coroutine hides every cached canvas, waits
 * for the end of the frame, writes ScreenShot.png and then re-enables the canvases.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TakeScreenShot : MonoBehaviour {
    private bool TakeSS;
    private List<Canvas> AllCanvas = new List<Canvas>();
    

    private void Start() {
        // Only canvases present when Start runs are collected, so canvases created later still
        // appear in screenshots.
        Canvas[] AllCanvasFound = FindObjectsOfType<Canvas>();
        foreach (Canvas Find in AllCanvasFound) {
            AllCanvas.Add(Find);
        }
    }
    private void Update() {

        if (Input.GetKeyDown(KeyCode.F5)) {
            StartCoroutine(CaptureScreen());
        }

    }

    public IEnumerator CaptureScreen() {
        yield return null;

        if (AllCanvas.Count != 0) {
            foreach (Canvas hide in AllCanvas) {
                hide.enabled = false;
            }
        }

        yield return new WaitForEndOfFrame();

        ScreenCapture.CaptureScreenshot("ScreenShot.png");

        foreach (Canvas Show in AllCanvas) {
            Show.enabled = true;
        }

        StopCoroutine("CaptureScreen");
    }

}
