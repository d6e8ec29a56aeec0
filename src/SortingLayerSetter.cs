using UnityEngine;

/// <summary>
/// Sets the Sorting Layer of the attached MeshRenderer
/// </summary>
[ExecuteInEditMode]
public class SortingLayerSetter : MonoBehaviour
{
    public string sortingLayerName;
    public int sortingOrder;
    /// <summary>
    /// Looked up on every access, not cached.
    /// </summary>
    private MeshRenderer renderer { get { return GetComponent<MeshRenderer>(); } }

    // Start is called before the first frame update
    void Start()
    {
        // With ExecuteInEditMode, Start also runs in the editor, so the sorting shows there too.
        if (renderer != null)
        {
            renderer.sortingLayerName = sortingLayerName;
            renderer.sortingOrder = sortingOrder;
        }
    }
}
