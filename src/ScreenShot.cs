using UnityEngine;
using System.Collections;

public class ScreenShot : MonoBehaviour {
    private int count;


	// Use this for initialization
	void Start () {
	    Debug.Log( "set resolution");
        // Forces full screen at this fixed resolution on start.
        Screen.SetResolution(521, 212, true);
	}

    // Update is called once per frame
    void Update() {

        if (Input.GetKeyDown("c")) {
            StartCoroutine(ScreenshotEncode());
        }
    }

    IEnumerator ScreenshotEncode() {
        // wait for graphics to render
        yield return new WaitForEndOfFrame();

        // create a texture to pass to encoding
        Texture2D texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);

        // put buffer into texture
        texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        texture.Apply();

        // wait for frame to finish
        yield return 0;

        byte[] bytes = texture.EncodeToPNG();
        // Files go next to the project's data folder; count resets each run, so earlier files are
        // overwritten.
        System.IO.File.WriteAllBytes(Application.dataPath + "/../testscreen-"+count+".png", bytes);
        this.count++;
        // destroy unused objects
        Object.DestroyObject(texture);
    }
}
