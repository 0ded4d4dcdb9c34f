/*
 * Picks one background colour at random in Awake, then every frame copies it to the static
 * backColour, ambient light and fog. The main and flash colours are published statically once.
 */
using UnityEngine;

public class ColorManager : MonoBehaviour {
	
	public Color[] backColor;
	Color tempBackColor;
	public static Color backColour;
	public Color mainColor;
	public static Color mainColour;
	public Color flashColor;
	public static Color flashColour;

	//随机设定并缓存三种颜色
	void Awake ()
	{
		tempBackColor = backColor[Random.Range(0,backColor.Length)];
		mainColour = mainColor;
		flashColour = flashColor;
	}
	
	void Update () 
	{
		backColour = tempBackColor;
		RenderSettings.ambientLight = backColour;
		RenderSettings.fogColor = backColour;
	}
}
