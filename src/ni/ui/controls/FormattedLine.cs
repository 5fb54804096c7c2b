using System.Collections.Generic;
using ni.animation.mesh;
using ni.game.based;
using ni.game.based.text;
using ni.game.logic;
using ni.utils.calc;
using ni.utils.str;
using UnityEngine;

namespace ni.ui.controls
{
	/// <summary>
	/// A line of icons and styled texts, left to right, as high as its highest part. An icon is named
	/// after its animator and a text after its style.
	/// </summary>
	public class FormattedLine : NIContainer
	{
		private readonly List<BaseObject> myParts = new List<BaseObject>();

		/// <summary>Adds the icon of the animator of the name.</summary>
		public void addIcon(Str iconName)
		{
			MeshAnimatorObject icon = createObject<MeshAnimatorObject>();
			icon.name = iconName.String;
			icon.setMesh(iconName);
			add(icon);
		}

		/// <summary>Adds the icon of the variable's resource.</summary>
		public void addIcon(CalcVarBase resource)
		{
			addIcon(LogicHelper.getIconName(resource.getName()));
		}

		/// <summary>Adds the text ("%key%" parts translated) in the style.</summary>
		public void addText(string text, Str style)
		{
			TextObjectTMP textObject = createObject<TextObjectTMP>();
			textObject.name = style.String;
			textObject.setFontStyle(style);
			textObject.setText(text);
			add(textObject);
		}

		/// <summary>Takes all the icons and texts away.</summary>
		public void clear()
		{
			foreach (BaseObject part in myParts)
				part.destroy();
			myParts.Clear();
			arrange();
		}

		private void add(BaseObject part)
		{
			addChild(part, Vector3.zero);
			myParts.Add(part);
			arrange();
		}

		private void arrange()
		{
			float width = 0f;
			float height = 0f;
			foreach (BaseObject part in myParts)
			{
				TextObjectTMP text = part as TextObjectTMP;
				Vector2 size = text != null ? new Vector2(text.getTextWidth(), text.getTextHeight()) : part.getBoundsSize();
				part.transform.localPosition = new Vector3(width, 0f, 0f);
				width += size.x;
				height = Mathf.Max(height, size.y);
			}
			setControlWidth(width);
			setControlHeight(height);
		}
	}
}
