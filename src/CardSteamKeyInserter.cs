/*
 * Shows each line of a text block in turn in the UI Text on this object and saves one screenshot
 * per line. Start splits the source string and shows the first line. After the first Space press,
 * Update alternates frames: one frame requests a capture, and the next frame advances counter and
 * shows the next line. This continues until it reaches an empty line or runs past the array.
 */
using UnityEngine;
using UnityEngine.UI;

using System;

public class CardSteamKeyInserter : MonoBehaviour {
    private string[] splitText;
    /// <summary>
    /// Lines are separated by \r\n and the string also ends with one, so Split returns one more
    /// element than there are lines, and that last element is empty; Update treats the empty
    /// element as the end.
    /// </summary>
    private string sourceText = "KEY01-XXXXX-XXXXX\r\n" +
        "KEY02-XXXXX-XXXXX\r\n" +
        "KEY03-XXXXX-XXXXX\r\n" +
        "KEY04-XXXXX-XXXXX\r\n" +
        "KEY05-XXXXX-XXXXX\r\n" +
        "KEY06-XXXXX-XXXXX\r\n" +
        "KEY07-XXXXX-XXXXX\r\n" +
        "KEY08-XXXXX-XXXXX\r\n" +
        "KEY09-XXXXX-XXXXX\r\n" +
        "KEY10-XXXXX-XXXXX\r\n" +
        "KEY11-XXXXX-XXXXX\r\n" +
        "KEY12-XXXXX-XXXXX\r\n" +
        "KEY13-XXXXX-XXXXX\r\n" +
        "KEY14-XXXXX-XXXXX\r\n" +
        "KEY15-XXXXX-XXXXX\r\n" +
        "KEY16-XXXXX-XXXXX\r\n" +
        "KEY17-XXXXX-XXXXX\r\n" +
        "KEY18-XXXXX-XXXXX\r\n" +
        "KEY19-XXXXX-XXXXX\r\n" +
        "KEY20-XXXXX-XXXXX\r\n" +
        "KEY21-XXXXX-XXXXX\r\n" +
        "KEY22-XXXXX-XXXXX\r\n" +
        "KEY23-XXXXX-XXXXX\r\n" +
        "KEY24-XXXXX-XXXXX\r\n" +
        "KEY25-XXXXX-XXXXX\r\n" +
        "KEY26-XXXXX-XXXXX\r\n" +
        "KEY27-XXXXX-XXXXX\r\n" +
        "KEY28-XXXXX-XXXXX\r\n" +
        "KEY29-XXXXX-XXXXX\r\n" +
        "KEY30-XXXXX-XXXXX\r\n" +
        "KEY31-XXXXX-XXXXX\r\n" +
        "KEY32-XXXXX-XXXXX\r\n" +
        "KEY33-XXXXX-XXXXX\r\n" +
        "KEY34-XXXXX-XXXXX\r\n" +
        "KEY35-XXXXX-XXXXX\r\n" +
        "KEY36-XXXXX-XXXXX\r\n" +
        "KEY37-XXXXX-XXXXX\r\n" +
        "KEY38-XXXXX-XXXXX\r\n" +
        "KEY39-XXXXX-XXXXX\r\n" +
        "KEY40-XXXXX-XXXXX\r\n" +
        "KEY41-XXXXX-XXXXX\r\n" +
        "KEY42-XXXXX-XXXXX\r\n" +
        "KEY43-XXXXX-XXXXX\r\n" +
        "KEY44-XXXXX-XXXXX\r\n" +
        "KEY45-XXXXX-XXXXX\r\n" +
        "KEY46-XXXXX-XXXXX\r\n" +
        "KEY47-XXXXX-XXXXX\r\n" +
        "KEY48-XXXXX-XXXXX\r\n" +
        "KEY49-XXXXX-XXXXX\r\n" +
        "KEY50-XXXXX-XXXXX\r\n";

    Text keyText;
    bool started;
    bool done;

    /// <summary>
    /// Index of the line currently shown; it starts at 0 and is appended to each screenshot file
    /// name.
    /// </summary>
    int counter;

	// Use this for initialization
	void Start () {
        keyText = GetComponent<Text>();
        splitText = sourceText.Split(new string[] { "\r\n" }, StringSplitOptions.None);
        keyText.text = splitText[counter];
	}

    /// <summary>
    /// True when the next started frame should capture and false when it should advance. Starting
    /// true means the first line is captured before anything changes, and a line set in one frame
    /// is captured only in the following frame.
    /// </summary>
    bool screenshotFrame = true;

	// Update is called once per frame
	void Update () {
        if(!done) {
            if(Input.GetKeyDown(KeyCode.Space) && !started) {
                started = true;
            }
            if(started) {
                if(screenshotFrame == true) {
                    // The counter in the name keeps file names distinct when several captures fall
                    // within the same second.
                    string screenshotFile = "Screenshots/CardBack" + DateTime.Now.ToString("yyyy-M-dd--HH-mm-ss") + "_" + counter + ".png";
                    Application.CaptureScreenshot(screenshotFile, 1);
                    Debug.Log("Saved screenshot: " + screenshotFile + " (key: " + keyText.text + ")");

                    screenshotFrame = false;
                }
                else {
                    // With 50 lines the array has 51 elements: captures run for counter 0 to 49,
                    // then counter becomes 50, index 50 holds the empty string and done is set,
                    // giving 50 screenshots.
                    counter += 1;
                    if(counter < splitText.Length) {
                        keyText.text = splitText[counter];
                        if(keyText.text == string.Empty) {
                            done = true;
                        }
                    }
                    else {
                        done = true;
                    }

                    screenshotFrame = true;
                }
            }
        }
	}
}
