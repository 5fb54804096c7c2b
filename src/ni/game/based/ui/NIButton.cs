using App.Settings;
using ni.serialization;
using UnityEngine;

namespace ni.game.based.ui
{
	/// <summary>
	/// A button with a label ("text" in a layout, "%key%" translated).
	/// </summary>
	public class NIButton : NIButtonBase
	{
		protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate)
		{
			string text = serializer.getString("text", null);
			if (text != null)
				(GetComponent<TextMesh>() ?? AddComponent<TextMesh>()).text = GameContext.localization.getStr(text);
			base._unSerializeImpl(serializer, callOnCreate);
		}
	}
}
