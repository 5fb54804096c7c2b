using a;
using Behaviours;
using e;
using ni.camera;
using ni.game.based;
using ni.game.based.text;
using ni.ui;
using ni.utils.str;
using UnityEngine;

namespace LevelEditing
{
	/// <summary>
	/// The level editor's HUD, built in code: a status line (the current layer, the panel's mode and
	/// the selection, with the one selected object's name and place) and a hover line (the object
	/// under the mouse). Its palette type is the object type the editor fills the screen with. When
	/// it comes up, the editor's layer state (shown, frozen) applies to the level's objects.
	/// </summary>
	public class EditorWindow : UIWindowBaseObject
	{
		private EditorMode myMode = EditorMode.B;
		private Str myPaletteType = Str.Empty;
		private TextObjectTMP myStatus;
		private TextObjectTMP myHoverInfo;

		protected override void onCreated()
		{
			base.onCreated();
			float left = CameraUtils.getMinX() + 0.5f;
			myStatus = createText("EditorStatus", new Vector3(left, 12f, 0f));
			myHoverInfo = createText("EditorHoverInfo", new Vector3(left, 11.4f, 0f));
			myHoverInfo.setActive(false);
			LevelEditor editor = EditorSession.c().getEditor();
			// The panel's layers as the editor holds them (each shown or hidden, frozen or not)
			// apply to the level's objects: only the objects of unfrozen layers can be clicked.
			for (int i = 0; editor != null && i < App.Settings.FeatureFlags.getLayersCount(); i++)
			{
				editor.SetLayerFrozen(i, editor.IsLayerFrozen(i));
				editor.SetLayerVisible(i, editor.IsLayerVisible(i));
			}
			g();
		}

		private TextObjectTMP createText(string textName, Vector3 position)
		{
			TextObjectTMP text = createObject<TextObjectTMP>();
			text.name = textName;
			addChild(text, position);
			return text;
		}

		/// <summary>The panel's mode.</summary>
		public EditorMode f()
		{
			return myMode;
		}

		/// <summary>Sets the panel's mode and shows it.</summary>
		public void A(EditorMode mode)
		{
			myMode = mode;
			G();
		}

		/// <summary>The palette's object type (empty when none is chosen).</summary>
		public Str e()
		{
			return myPaletteType;
		}

		public void setPaletteType(Str type)
		{
			myPaletteType = type;
		}

		/// <summary>Shows the editor's state: the layer, the mode and the selection.</summary>
		public void G()
		{
			LevelEditor editor = EditorSession.c().getEditor();
			if (editor == null || editor.GetSelectionCount() == 0)
			{
				g();
				return;
			}
			string status = header(editor) + "  " + editor.GetSelectionCount() + " %editor_selected%";
			GameEntity single = editor.GetSingleSelectedEntity();
			if (single != null)
				status += ": " + describe(single);
			myStatus.setText(status);
		}

		/// <summary>Shows the editor's state with nothing selected.</summary>
		public void g()
		{
			LevelEditor editor = EditorSession.c().getEditor();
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
		public void A(Entity entity)
		{
			myHoverInfo.setTextAsIs(describe(entity));
			myHoverInfo.setActive(true);
		}

		/// <summary>Hides the hover line.</summary>
		public void F()
		{
			myHoverInfo.setActive(false);
		}

		/// <summary>Shows the selected object's place again, after it has moved.</summary>
		public void updateTransformProperty()
		{
			G();
		}
	}
}
