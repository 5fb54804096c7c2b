/*
 * Tutorial-box script expression named "faceTutorialBox" through its base constructor, whose
 * create factory returns fresh instances and whose message box is a ui.FaceTutorialBox.
 */
using ni.game.based;
using ni.manuscript.expressions;
using ni.manuscript.expressions.functions;

namespace rescueteam.manuscript
{
    public class OpenFaceTutorialBox : OpenTutorialBox
    {
        public OpenFaceTutorialBox() : base("faceTutorialBox")
        {
        }

        public override IManuscriptExpression create()
        {
            return new OpenFaceTutorialBox();
        }

        protected override void createMessageBox()
        {
            myMessageBox = BaseObject.createObject<ui.FaceTutorialBox>(null, true);
        }
    }
}
