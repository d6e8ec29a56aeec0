/*
 * Moves the player from one section to the next behind a black fade. When a player who has control
 * touches the trigger, the screen fades to black over half of GlobalSettings.transitionSpeed. At
 * full black the controller is disabled, the sections are swapped, the player is placed at the new
 * start, control returns, a dead reserve package is hidden, and the fade reverses. isTransitioning
 * is set at the start and is never cleared here, so each transitioner fires once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SectionTransitioner : MonoBehaviour
{
    public Section currentSection;
    public Section nextSection;
    bool isTransitioning;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (isTransitioning) {return;}
        // Ignores triggers while the current player component is disabled.
        if (!PlayerCharacterContainer.instance.currentPlayer.enabled) {return;}

        if (other.tag == "Player")
        {
            Player player = other.GetComponentInParent<Player>();

            // Only a player who currently has control starts the transition; other "Player"-tagged
            // things (Jesterbee's pupae) do not.
            if (player != null && player.GetController().hasControl)
            {
                BeginTransition();
            }            
        }
    }

    void BeginTransition()
    {
        isTransitioning = true;
        StartCoroutine(FadeIn());
    }

    IEnumerator FadeIn()
    {
        float t = 0f;
        while (t < 1f)
        {
            Color fadeColor = new Color(0f, 0f, 0f, t);
            FadeEffect.SetEffectColor(fadeColor);
            yield return new WaitForEndOfFrame();
            // t rises by deltaTime divided by half the transition speed, so with a transitionSpeed
            // of 1, t goes from 0 to 1 in about 0.5 s. Alpha is set before t grows, so
            // OnFullFadeIn sets it to exactly 1.
            t += Time.deltaTime / (GlobalSettings.transitionSpeed / 2f);
        }
        OnFullFadeIn();
    }

    void OnFullFadeIn()
    {
        PlayerCharacterContainer.instance.currentPlayer.DisableController();
        // The old section is turned off before the new one is turned on, so that
        // Section.GetActiveSection in SetPlayerPosition finds the new one.
        currentSection.gameObject.SetActive(false);
        nextSection.gameObject.SetActive(true);     
        FadeEffect.SetEffectColor(new Color(){r = 0f,g = 0f,b = 0f,a = 1f});
        EndTransition();
    }

    void EndTransition()
    {
        GoSignal.Disable();
        Stage.instance.SetPlayerPosition();
        PlayerCharacterContainer.instance.currentPlayer.EnableController();
        PlayerCharacterContainer.instance.DisableDeadPlayer();
        StartCoroutine(FadeOut());
    }

    IEnumerator FadeOut()
    {
        float t = 1f;
        while (t > 0f)
        {
            Color fadeColor = new Color(0f, 0f, 0f, t);
            FadeEffect.SetEffectColor(fadeColor);
            yield return new WaitForEndOfFrame();
            t -= Time.deltaTime / (GlobalSettings.transitionSpeed / 2f);
        }
        OnFullFadeOut();
    }

    void OnFullFadeOut()
    {
        // Clears the small alpha left over from the loop's last drawn frame.
        FadeEffect.SetEffectColor(new Color(){r = 0f,g = 0f,b = 0f,a = 0f});
    }
}
