using ni.game.based;
using ni.utils.str;

namespace ni.ui
{
	/// <summary>
	/// A splash screen: one picture over the whole screen, from the resources' root (Common/).
	/// </summary>
	public class SplashWindow : UIWindowBaseObject
	{
		public void showSplash(string imageName)
		{
			SpriteObject picture = createObject<SpriteObject>();
			picture.name = imageName;
			addChild(picture);
			picture.setSprite(Str.create("Common/" + imageName));
		}
	}
}
