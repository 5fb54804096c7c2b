using App.Settings;
using ni.game.based;
using ni.serialization;
using ni.utils.str;
using UnityEngine;

namespace ni.game.based.text
{
	/// <summary>
	/// A text label ("text" in a layout). setText translates "%key%" parts; setTextAsIs does not.
	/// There is no font here: each character is CharWidth wide and each line LineHeight high.
	/// </summary>
	public class TextObjectTMP : BaseObject
	{
		public const float CharWidth = 0.15f;
		public const float LineHeight = 0.3f;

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

		private string myAlignment = "Left";
		private Str myFontStyle;

		/// <summary>The box the text is laid out in.</summary>
		public Transform getRectTransform()
		{
			return transform;
		}

		/// <summary>How the lines line up (an alignment name: Left, Center...).</summary>
		public void setAlignment(string alignment)
		{
			myAlignment = alignment;
		}

		public void setAlignment(NITextAlignmentOptions alignment)
		{
			setAlignment(alignment.ToString());
		}

		public string getAlignment()
		{
			return myAlignment;
		}

		/// <summary>Darkens the text (half its colour, the same transparency), as a darkened picture is.</summary>
		public void darkenText()
		{
			rendererHolder.setRGBT(new Vector4(0.5f, 0.5f, 0.5f, rendererHolder.rgbt.w));
		}

		/// <summary>The font and its outline, by the style's name.</summary>
		public void setFontStyle(Str fontStyle)
		{
			myFontStyle = fontStyle;
		}

		public void setAlpha(float alpha)
		{
			rendererHolder.setAlpha(alpha);
		}

		/// <summary>The width of the longest line.</summary>
		public float getTextWidth()
		{
			int longest = 0;
			foreach (string line in lines())
				longest = System.Math.Max(longest, line.Length);
			return longest * CharWidth;
		}

		public float getTextHeight()
		{
			return lines().Length * LineHeight;
		}

		private string[] lines()
		{
			string text = textMesh.text;
			return string.IsNullOrEmpty(text) ? new string[0] : text.Split('\n');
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
