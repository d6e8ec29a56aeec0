/*
 * Keeps a pool of prefab instances under rectT and shows the first count of them, deactivating the
 * rest. It stacks the shown ones vertically with spacing and resizes rectT's height to fit. The
 * pool only grows, so a later smaller count just hides the surplus objects.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class RectContentLayout : MonoBehaviour
{
    public RectTransform rectT;
    public RectTransform prefabObject;
    public float objectSpacing;
    public List<RectTransform> objects;

    public void CreateRectObjects(int count)
    {
        for (int i = 0; i < count; i++)
        {
            // Existing pool objects are reused before any new instance is created.
            if (i < objects.Count)
            {
                objects[i].gameObject.SetActive(true);
            }
            else
            {
                RectTransform newObj = CreateInstance();
                newObj.gameObject.SetActive(true);
                objects.Add(newObj);
            }
        }

        for (int i = count; i < objects.Count; i++)
        {
            objects[i].gameObject.SetActive(false);
        }

        Arrange(count);
        SetRectSize(count);
    }

    public void Arrange(int count)
    {
        for (int i = 0; i < objects.Count; i++)
        {
            if (i >= count)
            {
                break;
            }
            // The top of item i sits below i item heights and i+1 gaps: with height 100 and
            // spacing 10, the items land at y = -10, -120 and -230.
            float yPos = prefabObject.sizeDelta.y * i + objectSpacing * (i + 1);
            objects[i].anchoredPosition = new Vector2(0, -yPos);
        }
    }

    private void SetRectSize(int count)
    {
        // With a count of 3, height 100 and spacing 10, the height is 300 + 40 = 340, which leaves
        // a gap below the last item as well.
        float height = prefabObject.sizeDelta.y * count + objectSpacing * (count + 1);
        rectT.sizeDelta = new Vector2(rectT.sizeDelta.x, height);
    }

    public T[] GetObjectsComponent<T>()
    {
        // Returns one entry for every pooled object, including the hidden ones, so its length can
        // exceed the most recent count.
        T[] list = new T[objects.Count];
        for (int i = 0; i < objects.Count; i++)
        {
            list[i] = objects[i].GetComponent<T>();
        }
        return list;
    }

    RectTransform CreateInstance()
    {
        return Instantiate(prefabObject, rectT);
    }
}
