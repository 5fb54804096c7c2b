using ni.game.logic.features;

namespace rescueteam.logic.actions
{
	public class WorkCompletedFeature : FeatureBase
	{
	}
}
