/*
 * The engine selection screen, drawn by UIManager. Only the members other scripts use are declared
 * so far; the behaviour is not written yet.
 */
using UnityEngine;

public class EngineSelectionMenu : MonoBehaviour
{
	public void DrawScreen()
	{
	}
}
