/*
 * Holds a fixed settings folder path as a compile-time constant.
 */
using UnityEngine;

public class SA_Config {

	public const string SettingsPath = "Extensions/StansAssetsConfig/Resources";

}
