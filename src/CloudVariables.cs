using UnityEngine;

/// <summary>
/// This is a central list for Cloud Variables -- use to check key names & types
/// </summary>
public class CloudVariables : MonoBehaviour {
    #region Player Data
    /// <summary>
    /// A user's personal best score.
    /// </summary>
    public static int Highscore { get; set; }
    #endregion
}
