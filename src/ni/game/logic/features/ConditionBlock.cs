/*
 * Groups conditions into a block that passes only when every condition's check returns true, and
 * each Condition adds itself to its block when it is constructed. A condition built without a
 * delegate reports true only while its own checkAllConditions runs, so calling that method tests
 * the rest of the block.
 */
using System.Collections.Generic;
using ni.events;
using Synchronization;

namespace ni.game.logic.features
{
    public class ConditionBlock
    {
        public readonly List<Condition> myConditions = new List<Condition>();

        public bool checkAllConditions()
        {
            for (int i = 0; i < myConditions.Count; i++)
            {
                if (!myConditions[i].check())
                {
                    return false;
                }
            }

            return true;
        }
    }

    public class Condition
    {
        private bool context;

        public readonly ArrivalCondition check;

        private readonly ConditionBlock myConditionBlock;

        public ni.utils.str.Str type;

        public Condition(ConditionBlock conditionBlock, ArrivalCondition checkDelegate = null)
        {
            myConditionBlock = conditionBlock;
            myConditionBlock.myConditions.Add(this);
            if (checkDelegate != null)
            {
                check = checkDelegate;
            }
            else
            {
                check = () => context;
            }
        }

        public bool checkAllConditions()
        {
            context = true;
            // context is reset after the block check, so later block checks see this default
            // condition as false again.
            var returnValue = myConditionBlock.checkAllConditions();
            context = false;
            return returnValue;
        }
    }
}
