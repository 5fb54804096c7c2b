using ni.serialization;

namespace ni.game.logic.features
{
	/// <summary>
	/// Buying an object: its actions make the object for its cost; "showCostInInfoPopup" shows the
	/// cost in the object's info popup.
	/// </summary>
	public class BuyObjectFeature : FeatureBase
	{
		public bool showCostInInfoPopup;

		public override void loadFromJson(JsonSerializer json)
		{
			base.loadFromJson(json);
			showCostInInfoPopup = json.getBool("showCostInInfoPopup", false);
		}
	}
}
