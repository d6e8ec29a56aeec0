using System.Collections.Generic;
using UnityEngine;

namespace Tutorial {
    public class VariableChangeEvent : Tutorial.Event {
        public VariableChange[] changes; //!< List of variable changes

        public override void Activate () {
            foreach (var change in changes) {
                // Changes are applied in array order, so a later entry for the same name acts on
                // the result of an earlier one.
                VariableManager.ApplyVariableChange(change);
            }
        }
    }

    [System.Serializable]
    public struct VariableChange {
        public string name; //!< The variable name to search for
        /// <summary>
        /// With ADDITIVE, text that does not parse counts as 0, following the Variable + operator.
        /// </summary>
        public string value; //!< The value to set on the variable. If override is used, the string will be used. If Additive is used, value will be parsed to int.
        public ChangeType changeType; //!< The type of change (override, additive)
        public bool saveChanges; //!< Bool flag that determines whether to save the changes

        public enum ChangeType {
            OVERRIDE,
            ADDITIVE
        }

        /// <summary>
        /// Only name and value are carried over; changeType and saveChanges stay on the change
        /// itself.
        /// </summary>
        public Variable ToVariable () {
            return new Variable() {
                name = name,
                value = value
            };
        }
    }
}
