/*
 * Returns the localized text for a TextTag by asking MasterDBManager.
 */
using UnityEngine;

public static class TextManager
{
	public static string GetText(TextTag tag)
	{
		return MasterDBManager.GetLocalText(tag);
	}
}
