/*
 * Base class for tutorial events gated by conditions. TryActivate checks the conditions and calls
 * the overridable Activate only when all of them pass, returning whether it ran. Subclasses
 * override Activate with their effect; the base version only logs the event name. Each Condition
 * compares its configured variable with the current variable, which is looked up by name.
 */
using UnityEngine;
using Sirenix.OdinInspector;

namespace Tutorial
{
    public class Event : MonoBehaviour
    {
        public Condition[] conditions;

        public virtual bool TryActivate()
        {
            bool isSatisfied = CheckConditions();

            if (isSatisfied)
            {
                Activate();
            }

            return isSatisfied;
        }

        public virtual void Activate()
        {
            Debug.Log(string.Format("Event :{0} -\t activated!", name));
        }

        private bool CheckConditions()
        {
            bool isSatisfied = true;

            // Every condition must hold. The first failing one ends the check, and an empty array
            // counts as satisfied, so the event then always activates.
            for (int i = 0; i < conditions.Length; i++)
            {
                if (!conditions[i].IsSatisfied())
                {
                    isSatisfied = false;
                    break;
                }
            }

            return isSatisfied;
        }
    }

    [System.Serializable]
    public struct Condition
    {
        public Variable variable;

        public ConditionType conditionType;
        public enum ConditionType { EQUAL, NOT_EQUAL, LESS, GREATER, LESS_OR_EQUAL, GREATER_OR_EQUAL }

        public bool IsSatisfied()
        {
            // Only the configured variable's name is used for the lookup; its value is then
            // compared with what is found.
            Variable checkingVariable = VariableManager.GetVariable(variable.name);

            switch (conditionType)
            {
                case ConditionType.EQUAL: return IsEqual(checkingVariable);
                case ConditionType.NOT_EQUAL: return IsNotEqual(checkingVariable);
                case ConditionType.LESS: return IsLess(checkingVariable);
                case ConditionType.GREATER: return IsGreater(checkingVariable);
                case ConditionType.LESS_OR_EQUAL: return IsLessOrEqual(checkingVariable);
                case ConditionType.GREATER_OR_EQUAL: return IsGreaterOrEqual(checkingVariable);
                // Any condition type outside the listed cases is never satisfied.
                default: return false;
            }
        }

        private bool IsEqual(Variable comparedVariable)
        {
            return variable == comparedVariable;
        }

        private bool IsNotEqual(Variable comparedVariable)
        {
            return variable != comparedVariable;
        }

        private bool IsLess(Variable comparedVariable)
        {
            // The configured variable is the left operand, so LESS holds when it compares below
            // the looked-up variable under Variable's own operators. The other ordered types
            // follow the same pattern.
            return variable < comparedVariable;
        }

        private bool IsGreater(Variable comparedVariable)
        {
            return variable > comparedVariable;
        }

        private bool IsLessOrEqual(Variable comparedVariable)
        {
            return variable <= comparedVariable;
        }

        private bool IsGreaterOrEqual(Variable comparedVariable)
        {
            return variable >= comparedVariable;
        }
    }

}
