/*
 * Triggers an enclosing effect's collision handler as if a hit had happened, once at start and
 * again on every later re-enable.
 */
using UnityEngine;

public class OnStartSendCollision : MonoBehaviour
{
    private EffectSettings effectSettings;
    private bool isInitialized;

    /// <summary>
    /// Climbs one parent at a time and searches each parent's whole subtree. It stops at the first
    /// match, or at the root with the field left null.
    /// </summary>
    private void GetEffectSettingsComponent(Transform tr)
    {
        Transform parentTransform = tr.parent;
        if (parentTransform != null)
        {
            effectSettings = parentTransform.GetComponentInChildren<EffectSettings>();
            if (effectSettings == null)
            {
                GetEffectSettingsComponent(parentTransform.transform);
            }
        }
    }

    private void Start()
    {
        GetEffectSettingsComponent(transform);
        // The CollisionInfo is new and empty, so it carries no hit data.
        effectSettings.OnCollisionHandler(new CollisionInfo());
        isInitialized = true;
    }

    private void OnEnable()
    {
        // Skips the first enable, which comes before Start has run the lookup.
        if (isInitialized)
            effectSettings.OnCollisionHandler(new CollisionInfo());
    }
}
