/*
 * Small helpers the scene builders use to make objects, UI controls and blank placeholder art.
 */
using UnityEngine;
using UnityEngine.UI;

public static class SceneKit
{
	/// A new object, under parent when one is given, at a local position.
	public static GameObject Make(string name, GameObject parent = null, float x = 0f, float y = 0f, float z = 0f)
	{
		GameObject g = new GameObject(name);
		if (parent != null) g.transform.parent = parent.transform;
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	/// A UI button: an Image and a Button on a new object.
	public static Button MakeButton(string name, GameObject parent)
	{
		GameObject g = Make(name, parent);
		g.AddComponent<Image>().sprite = Blank(name);
		return g.AddComponent<Button>();
	}

	/// A UI image with blank art on a new object.
	public static Image MakeImage(string name, GameObject parent)
	{
		Image i = Make(name, parent).AddComponent<Image>();
		i.sprite = Blank(name);
		return i;
	}

	/// A UI text on a new object.
	public static Text MakeText(string name, GameObject parent, string text = "")
	{
		Text t = Make(name, parent).AddComponent<Text>();
		t.text = text;
		return t;
	}

	/// Blank placeholder art.
	public static Sprite Blank(string name) { return new Sprite { name = name }; }
}
