/*
 * Tracks a list of objective objects and whether the player is inside this area's collider. Each
 * frame until it is done, it checks whether every objective GameObject is inactive, and if so it
 * activates nextArea. When the player enters, the area marks itself active and enables its
 * AreaBounds. Once the player has left it and stands inside nextArea, it deactivates its whole
 * GameObject. The position checks read PlayerCharacterContainer.instance.currentPlayer and are
 * skipped while that player component is disabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class SectionArea : MonoBehaviour
{
    public bool isActive;
    public AreaBounds bounds;
    public List<GameObject> objectives;
    public SectionArea nextArea;

    Collider2D myCollider;

    bool isComplete;

    void Start()
    {
        // Cached in Start. Until then, or when the object has no Collider2D, IsInBounds reports
        // false.
        myCollider = GetComponent<Collider2D>();
    }

    void Update()
    {
        if (!isComplete)
        {
            CheckObjectives();
        }     
        CheckTransition();
    }

    void CheckObjectives()
    {
        if (IsObjectivesComplete())
        {
            ObjectivesComplete();
        }
    }

    public bool IsObjectivesComplete()
    {
        // Objectives count as done when their GameObject is inactive, and an empty list counts as
        // complete at once.
        for (int i = 0; i < objectives.Count; i++)
        {
            if (objectives[i].activeSelf)
            {
                return false;
            }
        }
        return true;
    }

    void ObjectivesComplete()
    {
        isComplete = true;
        if (nextArea != null)
        {
            nextArea.gameObject.SetActive(true);
        }
    }

    void CheckTransition()
    {
        if (!PlayerCharacterContainer.instance.currentPlayer.enabled) {return;}
        CheckTransitionActiveArea();
        CheckTransitionInactiveArea();
    }

    void CheckTransitionActiveArea()
    {
        if (isActive)
        {
            if (HasPlayerLeftArea() && IsPlayerInNextArea())
            {
                // Requiring the player to be inside nextArea keeps this area on when the player
                // steps out of it somewhere else.
                gameObject.SetActive(false);
            }
        }
    }

    void CheckTransitionInactiveArea()
    {
        if (!isActive)
        {
            if (IsPlayerInArea())
            {
                // Enabling the bounds object lets AreaBounds.GetActiveAreaBounds find it, because
                // FindObjectOfType returns only active objects.
                bounds.gameObject.SetActive(true);
                isActive = true;
            }
        }
    }

    bool IsPlayerInNextArea()
    {
        Player player = PlayerCharacterContainer.instance.currentPlayer;
        Vector3 playerPosition = player.transform.position;

        if (nextArea == null)
        {
            return false;
        }
        return nextArea.IsInBounds(playerPosition);
    }

    bool HasPlayerLeftArea()
    {
        Player player = PlayerCharacterContainer.instance.currentPlayer;
        Vector3 playerPosition = player.transform.position;
        return !(IsInBounds(playerPosition));
    }

    bool IsPlayerInArea()
    {
        return !HasPlayerLeftArea();
    }

    public bool IsInBounds(Vector3 position)
    {
        bool isContained = false;
        if (myCollider != null)
        {
            isContained = myCollider.bounds.Contains(position);
        }
        return isContained;
    }
}
