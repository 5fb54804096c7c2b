using ni.game.based;
using ni.game.based.text;
using UnityEngine;

namespace ni.ui.controls
{
	/// <summary>
	/// A box around a text: as wide as the text and as high as its lines take, counted in steps of
	/// HeightStep; the text sits in the box as its alignment says.
	/// </summary>
	public class NITextContainer : NIContainer
	{
		/// <summary>The height of the box goes up in steps of this.</summary>
		public float HeightStep = TextObjectTMP.LineHeight;

		private TextObjectTMP myText;

		public TextObjectTMP Text
		{
			get { return myText; }
		}

		protected override void onCreated()
		{
			base.onCreated();
			myText = createObject<TextObjectTMP>();
			myText.name = "text";
			addChild(myText, Vector3.zero);
		}

		/// <summary>Fits the box to the text.</summary>
		public void initSize()
		{
			setControlWidth(myText.getTextWidth());
			setControlHeight(HeightStep > 0f ? Mathf.Ceil(myText.getTextHeight() / HeightStep) * HeightStep : myText.getTextHeight());
		}

		/// <summary>Fits the box to the text and puts the text at the box's left edge, centre or right edge, as its alignment says.</summary>
		public void applyAlignment()
		{
			initSize();
			float fromLeft = myText.getAlignment() == NITextAlignmentOptions.Center.ToString() ? 0.5f : myText.getAlignment() == NITextAlignmentOptions.Right.ToString() ? 1f : 0f;
			myText.transform.localPosition = new Vector3(fromLeft * getControlWidth(), 0f, myText.transform.localPosition.z);
		}
	}
}
