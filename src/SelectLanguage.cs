/*
 * Moves a transform to one of nine screen anchors by turning a pixel point into a world point
 * through a camera, keeping the object's depth from that camera. The public overloads take a
 * GameObject or a Transform, and they fill in a zero offset or Camera.main when those are left
 * out. All of them end in one placement routine. SelectLanguage holds language state in static
 * fields shared by every instance and offers two string lookups.
 */
using UnityEngine;
using UnityEngine.UI;


public static class ScreenPlacementExtension
{
	

	private static void DoScreenPlacement(this Transform target, ScreenPosition position, Vector2 pixelsFromEdge, Camera renderingCamera)
	{
		Vector3 newPosition = Vector3.zero;
		// ScreenToWorldPoint reads z as the distance from the camera. Target z minus camera z
		// equals that distance only while the camera faces world +z.
		float zDistance = -renderingCamera.transform.position.z + target.position.z;

		// Offsets are measured inward from the left or right edge and rightward from the centre
		// column. They are measured downward from the top edge or the centre row, and upward from
		// the bottom edge. For example, UpperRight with (10, 20) on an 800x600 screen gives the
		// screen point (790, 580). The middle row and column use integer halving, so a screen 801
		// wide centres at 400. A value that matches no case leaves the target at the world origin.
		switch (position) {
			case ScreenPosition.UpperLeft:
				newPosition = renderingCamera.ScreenToWorldPoint (new Vector3 (pixelsFromEdge.x, Screen.height - pixelsFromEdge.y, zDistance));
				break;
			
			case ScreenPosition.UpperMiddle:
				newPosition = renderingCamera.ScreenToWorldPoint (new Vector3 (Screen.width / 2 + pixelsFromEdge.x, Screen.height - pixelsFromEdge.y,zDistance));
				break;
			
			case ScreenPosition.UpperRight:
				newPosition = renderingCamera.ScreenToWorldPoint (new Vector3 (Screen.width - pixelsFromEdge.x, Screen.height - pixelsFromEdge.y, zDistance));
				break;
			
			case ScreenPosition.Left:
				newPosition = renderingCamera.ScreenToWorldPoint (new Vector3 (pixelsFromEdge.x,Screen.height / 2 - pixelsFromEdge.y, zDistance));
				break;
			
			case ScreenPosition.Middle:
				newPosition = renderingCamera.ScreenToWorldPoint (new Vector3 (Screen.width / 2 + pixelsFromEdge.x,Screen.height / 2 - pixelsFromEdge.y, zDistance));
				break;
			
			case ScreenPosition.Right:
				newPosition = renderingCamera.ScreenToWorldPoint (new Vector3 (Screen.width - pixelsFromEdge.x,Screen.height / 2 - pixelsFromEdge.y, zDistance));
				break;
			
			case ScreenPosition.LowerLeft:
				newPosition = renderingCamera.ScreenToWorldPoint (new Vector3 (pixelsFromEdge.x, pixelsFromEdge.y, zDistance));
				break;
			
			case ScreenPosition.LowerMiddle:
				newPosition = renderingCamera.ScreenToWorldPoint (new Vector3 (Screen.width / 2 + pixelsFromEdge.x,pixelsFromEdge.y, zDistance));
				break;
			
			case ScreenPosition.LowerRight:
				newPosition = renderingCamera.ScreenToWorldPoint (new Vector3 (Screen.width - pixelsFromEdge.x,pixelsFromEdge.y, zDistance));
				break;
		}

		target.transform.position = newPosition;
	}

	/// <summary>
	/// Overloads without a camera use Camera.main, and those without an offset use Vector2.zero.
	/// </summary>
	public static void ScreenPlacement(this GameObject target, ScreenPosition position)
	{
		DoScreenPlacement(target.transform, position, Vector2.zero, Camera.main);
	}

	public static void ScreenPlacement(this Transform target, ScreenPosition position)
	{
		DoScreenPlacement(target.transform, position, Vector2.zero, Camera.main);
	}

	public static void ScreenPlacement(this GameObject target, ScreenPosition position, Camera renderingCamera)
	{
		DoScreenPlacement(target.transform, position, Vector2.zero, renderingCamera);
	}

	public static void ScreenPlacement(this GameObject target, ScreenPosition position, Vector2 pixelsFromEdge)
	{
		DoScreenPlacement(target.transform, position, pixelsFromEdge, Camera.main);
	}

	public static void ScreenPlacement(this Transform target, ScreenPosition position, Camera renderingCamera)
	{
		DoScreenPlacement(target.transform, position, Vector2.zero, renderingCamera);
	}

	public static void ScreenPlacement(this Transform target, ScreenPosition position, Vector2 pixelsFromEdge)
	{
		DoScreenPlacement(target.transform, position, pixelsFromEdge, Camera.main);
	}

	public static void ScreenPlacement(this GameObject target, ScreenPosition position, Vector2 pixelsFromEdge, Camera renderingCamera)
	{
		DoScreenPlacement(target.transform, position, pixelsFromEdge, renderingCamera);
	}

	public static void ScreenPlacement(this Transform target, ScreenPosition position, Vector2 pixelsFromEdge, Camera renderingCamera)
	{
		DoScreenPlacement(target.transform, position, pixelsFromEdge, renderingCamera);
	}

}



public class SelectLanguage : MonoBehaviour
{
	public string languageFile;
	static Text[] tempLabelUI;
	static string[] permanentLabel;
	/// <summary>
	/// messageTranslate reads from this field, so it must be assigned before any call.
	/// </summary>
	public static Language LMan;
	static string currentLang;
	string lang;
	public static int length;
	public static Font rus,eng,esp;
	public static Material rusM, engM,espM;

	public void changeFont()
	{ 
	}
		

	public static void changeFont(Text t)
	{ 
	}
		


	public static void changeLanguage()
	{
	}

	public void chooseLanguage(GameObject g)
	{
	}

	public void findStaticText()
	{	
	}

	public bool Init ()
	{
		return true;
	}

	public static string messageTranslate(string text)
	{
		return LMan.getString(text);
	}

	/// <summary>
	/// Unlike messageTranslate, this does no lookup, so the text passes through untranslated.
	/// </summary>
	public static string translate (string text)
	{
		return text;
	}                             
}
