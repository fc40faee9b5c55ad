/*
 * Shows a coloured "+N" text and a matching 2D light, tweening the text's scale between zero and
 * one and the light's intensity between zero and a target with DOTween. The light tween drives a
 * private float that Update copies into the light.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;
using UnityEngine.UI;

/// <summary>
/// Buff amount text plus a hover light that grow in together when shown and shrink away when hidden.
/// </summary>
public class BuffIndicator : MonoBehaviour
{
    public TextMeshPro textMeshPro;
    public float showHideTweenDuration;
    public Light2D hoverLight;
    public float targetLightIntensity;
    public Ease showEase;
    public Ease hideEase;

    [Header("Debug")]
    public int debugShowAmount;
    /// <summary>
    /// Tween-driven intensity value that Update mirrors into hoverLight.
    /// </summary>
    private float lightIntensity;

    private void Awake()
    {
        // Starts hidden at once: text scale zero and light off.
        HideIndicator(true);
    }

    public void ShowIndicator(int value, Color color)
    {
        textMeshPro.color = color;
        // Sets glow on the shared material, so every text using that material gets this glow
        // colour.
        textMeshPro.fontSharedMaterial.SetColor(ShaderUtilities.ID_GlowColor, color);
        hoverLight.color = color;
        textMeshPro.text = "+" + value;
        textMeshPro.transform.DOScale(Vector2.one, showHideTweenDuration).SetEase(showEase);
        DOTween.To(() => lightIntensity, x => lightIntensity = x, targetLightIntensity, showHideTweenDuration).SetEase(showEase);
    }

    private void Update()
    {
        if (hoverLight.intensity != lightIntensity)
        {
            hoverLight.intensity = lightIntensity;
        }
    }
    
    public void HideIndicator(bool immediately = false)
    {
        if (immediately)
        {
            textMeshPro.transform.localScale = Vector2.zero;
            // Resets both the field and the light, so Update has nothing left to copy.
            hoverLight.intensity = lightIntensity = 0;
        }
        else
        {
            textMeshPro.transform.DOScale(Vector2.zero, showHideTweenDuration).SetEase(hideEase);
            DOTween.To(() => lightIntensity, x => lightIntensity = x, 0, showHideTweenDuration).SetEase(hideEase);
        }
    }
}
