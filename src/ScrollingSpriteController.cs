/*
 * Changes a sprite renderer's size between minTileSize and maxTileSize at tilingSpeed units per
 * second, inside a coroutine started in Start that steps once per frame. NONE stops at the
 * maximum, CONTINUOUS snaps back to the minimum, and MIRROR reverses at either bound. MIRROR
 * reverses by flipping the shared loopDirection field that AdjustTile multiplies in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScrollingSpriteController : MonoBehaviour
{
    public enum LoopType { NONE, MIRROR, CONTINUOUS }
    public SpriteRenderer spriteRenderer;
    public Vector2 minTileSize;
    public Vector2 maxTileSize;
    public Vector2 tilingSpeed;
    public LoopType loopType;
    /// <summary>
    /// Holds +1 or -1; only the MIRROR branch changes it, so the other modes always grow.
    /// </summary>
    private float loopDirection = 1f;
    // Start is called before the first frame update
    void Start()
    {
        spriteRenderer.size = minTileSize;
        StartCoroutine(MoveTile());
    }

    IEnumerator MoveTile()
    {
        while (true)
        {
            if (loopType == LoopType.NONE)
            {
                // AdjustTile clamps each axis, so both axes eventually sit exactly at the maximum
                // and this test can match.
                if (spriteRenderer.size == maxTileSize)
                {
                    yield break; // Stops Coroutine
                }
                else
                {
                    AdjustTile();
                }
            }
            if (loopType == LoopType.CONTINUOUS)
            {
                AdjustTile();
                if (spriteRenderer.size == maxTileSize)
                {
                    spriteRenderer.size = minTileSize;
                }
            }
            if (loopType == LoopType.MIRROR)
            {
                AdjustTile();
                if (spriteRenderer.size == maxTileSize)
                {
                    loopDirection = -1f;
                }
                if (spriteRenderer.size == minTileSize)
                {
                    loopDirection = 1f;
                }
            }
            yield return new WaitForEndOfFrame();
        }
    }

    void AdjustTile()
    {
        Vector2 currentSize = spriteRenderer.size;

        // Example: size x 1, speed x 2, deltaTime 0.5 and direction 1 give 2, which is then
        // clamped into the min-max range.
        float x = currentSize.x + tilingSpeed.x * Time.deltaTime * loopDirection;
        x = Mathf.Clamp(x, minTileSize.x, maxTileSize.x); // /* adjust x-axis */
        float y = currentSize.y + tilingSpeed.y * Time.deltaTime * loopDirection;
        y = Mathf.Clamp(y, minTileSize.y, maxTileSize.y);

        spriteRenderer.size = new Vector2(x, y);
    }
}
