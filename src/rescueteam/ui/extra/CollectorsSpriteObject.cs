/*
 * When FeatureFlags.isExtra() is true and a path is set, loads the sprite from that path prefixed
 * with "Extra/" after base creation.
 */
using ni.game.based;
using ni.utils.str;
using App.Settings;

namespace rescueteam.ui.extra
{
    public class CollectorsSpriteObject : SpriteObject
    {
        protected override void onCreated()
        {
            base.onCreated();

            if (FeatureFlags.isExtra() && !Str.isNullOrEmpty(myPath))
            {
                myPath = Str.create("Extra/" + myPath);
                setSprite(myPath);
            }
        }
    }

}
