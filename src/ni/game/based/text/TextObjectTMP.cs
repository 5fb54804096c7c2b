using App.Settings;
using ni.game.based;
using ni.serialization;
using UnityEngine;

namespace ni.game.based.text
{
	/// <summary>
	/// A text label ("text" in a layout). setText translates "%key%" parts; setTextAsIs does not.
	/// </summary>
	public class TextObjectTMP : BaseObject
	{
		private TextMesh textMesh
		{
			get { return GetComponent<TextMesh>() ?? AddComponent<TextMesh>(); }
		}

		public void setText(string text, params object[] args)
		{
			string translated = GameContext.localization.getStr(text);
			setTextAsIs(args.Length == 0 ? translated : string.Format(translated, args));
		}

		public void setTextAsIs(string text)
		{
			textMesh.text = text;
		}

		protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate)
		{
			string text = serializer.getString("text", null);
			if (text != null)
				setText(text);
			base._unSerializeImpl(serializer, callOnCreate);
		}
	}
}
