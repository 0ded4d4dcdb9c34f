/*
 * Locks game time to frameRate steps per rendered frame and saves every frame as a PNG in a
 * randomly numbered folder under mainFolder.
 */
using UnityEngine;
using System.IO;

public class CaptureScreenshots : MonoBehaviour {
	
	public int frameRate = 25;
	public string mainFolder = "Screenshot";
	int thisTime;
	string dir;
	
	// Use this for initialization
	void Start () {
		Time.captureFramerate = frameRate;
		thisTime = Random.Range(0,999999);	//设定本次截图的临时文件夹名称
		dir = mainFolder + "//No."+thisTime;	//临时文件夹的位置
		//create folder
		Directory.CreateDirectory(dir);
	}

	void Update () 
	{
		//设定文件名
		string name = string.Format("{0}/{1:D04} shot.png", dir, Time.frameCount-1);
		// A frameCount of 7 gives "0006 shot.png", zero-padded to four digits.
		Application.CaptureScreenshot(name, 1);
	}
}
