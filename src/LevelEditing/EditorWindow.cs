using System.Collections.Generic;
using a;
using Behaviours;
using e;
using ni.animation;
using ni.camera;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.ui;
using ni.utils.str;
using UnityEngine;

namespace LevelEditing
{
	/// <summary>
	/// The level editor's HUD, built in code: a status line (the current layer, the panel's mode and
	/// the selection, with the one selected object's name and place) and a hover line (the object
	/// under the mouse). Its palette (Data/Windows/EditorPalette) lists the object types the editor
	/// can make (the spots' and the animators'), a page of buttons at a time: a press chooses the
	/// palette type, the object type the editor makes at the mouse and fills the screen with. When
	/// it comes up, the editor's layer state (shown, frozen) applies to the level's objects.
	/// </summary>
	public class EditorWindow : UIWindowBaseObject
	{
		private EditorMode myMode = EditorMode.B;
		private Str myPaletteType = Str.Empty;
		private TextObjectTMP myStatus;
		private TextObjectTMP myHoverInfo;
		private static readonly Str str_DataWindows_EditorPalette = Str.create("Data/Windows/EditorPalette");
		/// <summary>The palette's buttons on a page ("PaletteItem1".."PaletteItem12").</summary>
		private const int PaletteItems = 12;
		private BaseObject myPalette;
		private List<Str> myPaletteTypes;
		private int myPalettePage;

		protected override void onCreated()
		{
			base.onCreated();
			float left = CameraUtils.getMinX() + 0.5f;
			myStatus = createText("EditorStatus", new Vector3(left, 12f, 0f));
			myHoverInfo = createText("EditorHoverInfo", new Vector3(left, 11.4f, 0f));
			myHoverInfo.setActive(false);
			createPalette();
			LevelEditor editor = EditorSession.getInstance().getEditor();
			// The panel's layers as the editor holds them (each shown or hidden, frozen or not)
			// apply to the level's objects: only the objects of unfrozen layers can be clicked.
			for (int i = 0; editor != null && i < App.Settings.FeatureFlags.getLayersCount(); i++)
			{
				editor.SetLayerFrozen(i, editor.IsLayerFrozen(i));
				editor.SetLayerVisible(i, editor.IsLayerVisible(i));
			}
			showNothingSelected();
		}

		private TextObjectTMP createText(string textName, Vector3 position)
		{
			TextObjectTMP text = createObject<TextObjectTMP>();
			text.name = textName;
			addChild(text, position);
			return text;
		}

		private void createPalette()
		{
			myPalette = createObject<BaseObject>();
			myPalette.name = "EditorPalette";
			addChild(myPalette, Vector3.zero);
			myPalette.loadFromFile(str_DataWindows_EditorPalette);
			myPaletteTypes = new List<Str>(EELevelObject.getSpotTypeNames());
			myPaletteTypes.AddRange(AnimatorRegistry.getNames());
			for (int i = 0; i < PaletteItems; i++)
			{
				int item = i;
				myPalette.getChildByName<NIButton>("PaletteItem" + (i + 1)).addListener(button => setPaletteType(myPaletteTypes[myPalettePage * PaletteItems + item]));
			}
			myPalette.getChildByName<NIButton>("PalettePrevious").addListener(button => showPalettePage(myPalettePage - 1));
			myPalette.getChildByName<NIButton>("PaletteNext").addListener(button => showPalettePage(myPalettePage + 1));
			showPalettePage(0);
		}

		/// <summary>Shows the page's object types on the palette's buttons; the pages go round.</summary>
		private void showPalettePage(int page)
		{
			int pages = (myPaletteTypes.Count + PaletteItems - 1) / PaletteItems;
			myPalettePage = (page + pages) % pages;
			for (int i = 0; i < PaletteItems; i++)
			{
				int index = myPalettePage * PaletteItems + i;
				NIButton item = myPalette.getChildByName<NIButton>("PaletteItem" + (i + 1));
				item.setActive(index < myPaletteTypes.Count);
				if (index < myPaletteTypes.Count)
					item.setTextAsIs("Text", myPaletteTypes[index].String);
			}
		}

		/// <summary>The panel's mode.</summary>
		public EditorMode getMode()
		{
			return myMode;
		}

		/// <summary>Sets the panel's mode and shows it.</summary>
		public void setMode(EditorMode mode)
		{
			myMode = mode;
			updateStatus();
		}

		/// <summary>The palette's object type (empty when none is chosen).</summary>
		public Str getPaletteType()
		{
			return myPaletteType;
		}

		public void setPaletteType(Str type)
		{
			myPaletteType = type;
			myPalette.setTextAsIs("PaletteType", type.String);
		}

		/// <summary>Shows the editor's state: the layer, the mode and the selection.</summary>
		public void updateStatus()
		{
			LevelEditor editor = EditorSession.getInstance().getEditor();
			if (editor == null || editor.GetSelectionCount() == 0)
			{
				showNothingSelected();
				return;
			}
			string status = header(editor) + "  " + editor.GetSelectionCount() + " %editor_selected%";
			GameEntity single = editor.GetSingleSelectedEntity();
			if (single != null)
				status += ": " + describe(single);
			myStatus.setText(status);
		}

		/// <summary>Shows the editor's state with nothing selected.</summary>
		public void showNothingSelected()
		{
			LevelEditor editor = EditorSession.getInstance().getEditor();
			myStatus.setText((editor == null ? "" : header(editor) + "  ") + "%editor_nothing_selected%");
		}

		private string header(LevelEditor editor)
		{
			return "%editor_layer% " + editor.GetCurrentLayer() + "  " + (myMode == EditorMode.B ? "%editor_mode_layers%" : "%editor_mode_dots%");
		}

		/// <summary>The object's name and place.</summary>
		private static string describe(Entity entity)
		{
			InteractionComponent interaction = entity.getComponent<InteractionComponent>(InteractionComponent.TypeId);
			TransformDataComponent2 transform = entity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
			string name = interaction == null || interaction.getName() == null ? "" : interaction.getName().String;
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} {1:0.00} {2:0.00}", name, transform.x, transform.y);
		}

		/// <summary>Shows what the object under the mouse is.</summary>
		public void showHoverInfo(Entity entity)
		{
			myHoverInfo.setTextAsIs(describe(entity));
			myHoverInfo.setActive(true);
		}

		/// <summary>Hides the hover line.</summary>
		public void hideHoverInfo()
		{
			myHoverInfo.setActive(false);
		}

		/// <summary>Shows the selected object's place again, after it has moved.</summary>
		public void updateTransformProperty()
		{
			updateStatus();
		}
	}
}
