/*
 * Static helpers. handleException logs a caught exception's stack trace as an error.
 * SendEmail opens the device's mail app through a mailto: link with no address; type 1, which the
 * main menu's suggestion prompt sends, fills in a "Suggestion" subject.
 */
using System;
using UnityEngine;

public static class FeatureManager
{
	public static void handleException(string exception)
	{
		Debug.LogError(exception);
	}

	public static void SendEmail(int type)
	{
		if (type == 1)
		{
			Application.OpenURL("mailto:?subject=" + Uri.EscapeDataString("Suggestion"));
		}
		else
		{
			Application.OpenURL("mailto:");
		}
	}
}
