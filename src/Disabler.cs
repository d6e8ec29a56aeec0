using UnityEngine;

public class Disabler : MonoBehaviour
{
    /// <summary>
    /// Disable this GameObject - methods are called from Editor Events (callable/delayed/invokable).
    /// </summary>
    public void Disable()
    {
        // Deactivates rather than destroys, so the object can be enabled again later.
        gameObject.SetActive(false);
    }
    /// <summary>
    /// Destroy this GameObject
    /// </summary>
    public void DestroyGameObject()
    {
        Destroy(gameObject);
    }
}
