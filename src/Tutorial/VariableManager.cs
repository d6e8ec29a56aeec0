using System.Collections.Generic;
using UnityEngine;

namespace Tutorial {
    /// <summary>
    /// The tutorial's named variables. A change lives for the rest of the run, across scenes, on a
    /// hidden object kept across scene loads (so it goes when every object is cleared, as the reset
    /// does); a change marked saveChanges is also saved through DataManager. Reading takes the live
    /// value, else the saved one, else an empty value.
    /// </summary>
    public class VariableManager : MonoBehaviour {
        private static VariableManager store;

        private Dictionary<string, string> liveValues = new Dictionary<string, string>();

        public static Variable GetVariable(string name) {
            Variable variable = new Variable() { name = name, value = string.Empty };
            string liveValue;
            if (store != null && store.liveValues.TryGetValue(ToKey(name), out liveValue)) {
                variable.value = liveValue;
                return variable;
            }

            variable = DataManager.GetVariable(variable);
            // Variable comparisons trim the value, so it is never left null.
            if (variable.value == null) {
                variable.value = string.Empty;
            }
            return variable;
        }

        /// <summary>
        /// OVERRIDE sets the value; ADDITIVE adds it to the current one as numbers.
        /// </summary>
        public static void ApplyVariableChange(VariableChange change) {
            Variable changed;
            if (change.changeType == VariableChange.ChangeType.ADDITIVE) {
                changed = GetVariable(change.name) + change.ToVariable();
            } else {
                changed = change.ToVariable();
            }

            if (changed.value == null) {
                changed.value = string.Empty;
            }

            GetStore().liveValues[ToKey(changed.name)] = changed.value;

            if (change.saveChanges) {
                DataManager.SaveVariable(changed);
            }
        }

        static VariableManager GetStore() {
            if (store == null) {
                GameObject storeObject = new GameObject("Variable Manager");
                DontDestroyOnLoad(storeObject);
                store = storeObject.AddComponent<VariableManager>();
            }
            return store;
        }

        static string ToKey(string name) {
            return name == null ? string.Empty : name;
        }
    }
}
