using UnityEngine;

/// <summary>
/// Keeps an effect on the screen position of UI elements: every frame it moves to the centre of
/// the reference points (the victory screen puts both points of its star dust on one star, so the
/// dust sits on that star).
/// </summary>
public class ScreenPositionEffector : MonoBehaviour
{
    [System.Serializable]
    public struct ReferenceScreenPoints
    {
        public RectTransform[] points;
    }

    public ReferenceScreenPoints[] pointsArray;

    void Start()
    {
        FollowPoints();
    }

    void LateUpdate()
    {
        FollowPoints();
    }

    /// <summary>
    /// Missing points are skipped; with none the effect stays where it is. Its own depth is kept.
    /// </summary>
    void FollowPoints()
    {
        if (pointsArray == null)
        {
            return;
        }

        Vector3 sum = new Vector3(0f, 0f, 0f);
        int count = 0;
        for (int i = 0; i < pointsArray.Length; i++)
        {
            RectTransform[] points = pointsArray[i].points;
            if (points == null)
            {
                continue;
            }
            for (int j = 0; j < points.Length; j++)
            {
                if (points[j] != null)
                {
                    sum = sum + points[j].position;
                    count++;
                }
            }
        }

        if (count == 0)
        {
            return;
        }

        Vector3 centre = sum / count;
        transform.position = new Vector3(centre.x, centre.y, transform.position.z);
    }
}
