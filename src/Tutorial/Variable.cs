/*
 * A serializable named string value whose operators read the value as text for equality and as an
 * integer for arithmetic and ordering.
 */
using UnityEngine;

namespace Tutorial {
    [System.Serializable]
    public struct Variable {
        public string name; //!< The variable name to search for
        public string value; //!< The value of the variable

        public static Variable operator + (Variable a, Variable b) {
            int aValue, bValue;
            // A failed TryParse leaves 0, so non-numeric text counts as 0; "5" + "abc" gives "5",
            // keeping a's name.
            int.TryParse(a.value, out aValue);
            int.TryParse(b.value, out bValue);
            return new Variable() { name = a.name, value = (aValue + bValue).ToString() };
        }

        public static bool operator == (Variable a, Variable b) {
            // Compares only values, ignoring names, letter case and surrounding spaces, so " Yes "
            // equals "yes".
            return a.value.Trim().ToLower() == b.value.Trim().ToLower();
        }

        public static bool operator != (Variable a, Variable b) {
            return a.value.Trim().ToLower() != b.value.Trim().ToLower();
        }

        /// <summary>
        /// Compares parsed integers, so "10" is greater than "9" and any unparsable value compares
        /// as 0.
        /// </summary>
        public static bool operator < (Variable a, Variable b) {
            int aValue, bValue;
            int.TryParse(a.value, out aValue);
            int.TryParse(b.value, out bValue);
            return aValue < bValue;
        }

        public static bool operator > (Variable a, Variable b) {
            int aValue, bValue;
            int.TryParse(a.value, out aValue);
            int.TryParse(b.value, out bValue);
            return aValue > bValue;
        }

        public static bool operator <= (Variable a, Variable b) {
            int aValue, bValue;
            int.TryParse(a.value, out aValue);
            int.TryParse(b.value, out bValue);
            return aValue <= bValue;
        }

        public static bool operator >= (Variable a, Variable b) {
            int aValue, bValue;
            int.TryParse(a.value, out aValue);
            int.TryParse(b.value, out bValue);
            return aValue >= bValue;
        }
    }

}
