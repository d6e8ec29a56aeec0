/*
 * Polls the combo manager's count every frame and reacts only when it differs from the last count
 * seen. A positive count cancels any running fade, restores full text opacity, writes the number
 * and re-enables the animation object. A count of zero or less starts a fade that ends by hiding
 * that object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ComboDisplay : MonoBehaviour {
    public ComboManager comboManager; //!< The combo manager
    public Text txtComboCount; //!< The text for the count
    public Text txtComboText; //!< The text for the combo word
    public GameObject animationObject; //!< The animation object
    public float hideDelay = 0.5f; //!< The delay for hiding animation

    /// <summary>
    /// Starts at 0, so a manager count of 0 at start triggers nothing.
    /// </summary>
    private int currentCombo;

	private void Update () {
        CheckComboCountChange();
	}

    /// <summary>
    /// Checks whether the combo counter has changed
    /// </summary>
    private void CheckComboCountChange () {
        int comboCount = comboManager.currentCombo;
        if (comboCount != currentCombo) {
            currentCombo = comboCount;
            OnComboCountChange();
        }
    }

    /// <summary>
    /// Do displaying actions for combo counts
    /// </summary>
    private void OnComboCountChange () {
        if (currentCombo > 0) {
            // Cancels a fade still running, which would otherwise hide the object after a new
            // combo began.
            StopAllCoroutines();
            ResetColor();
            // Switching off before on re-enables the object for each new count, not only the
            // first.
            animationObject.SetActive(false);
            txtComboCount.text = currentCombo.ToString();
            animationObject.SetActive(true);
        }

        else {
            Hide();
        }
    }

    private void Hide () {
        StartCoroutine(StartFade());
    }

    private void ResetColor () {
        var color = txtComboText.color;
        color.a = 1f;
        var color2 = txtComboCount.color;
        color2.a = 1f;
        txtComboText.color = color;
        txtComboCount.color = color2;
    }

    private IEnumerator StartFade () {
        float alpha = 1f;
        float rate = 0;
        while (alpha > 0) {
            var color = txtComboText.color;
            color.a = alpha;
            var color2 = txtComboCount.color;
            color2.a = alpha;
            txtComboText.color = color;
            txtComboCount.color = color2;
            // Rate moves toward hideDelay by scaled frame time, so alpha falls linearly to 0 over
            // hideDelay seconds; with hideDelay 0.5 and 0.1 s frames alpha goes 0.8, 0.6, 0.4,
            // 0.2, 0.
            rate = Mathf.MoveTowards(rate, hideDelay, Time.deltaTime);
            alpha = (hideDelay - rate) / hideDelay;
            yield return new WaitForEndOfFrame();
        }
        animationObject.SetActive(false);
    }
}
