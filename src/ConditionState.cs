/*
 * An asset of tutorial conditions that is satisfied only when every condition is. It checks them
 * in order and stops at the first failure; an empty list counts as satisfied.
 */
using UnityEngine;

public class ConditionState : ScriptableObject
{
    public Tutorial.Condition[] conditions;

    public virtual bool IsConditionSatisfied() {
        
        return CheckConditions();
    }

    private bool CheckConditions() {
        bool isAllSatisfied = true;
        for (int i = 0; i < conditions.Length; i++)
        {
            if(conditions[i].IsSatisfied() == false) {
                isAllSatisfied = false;
                break;
            }
        }
        return isAllSatisfied;
    }


}
