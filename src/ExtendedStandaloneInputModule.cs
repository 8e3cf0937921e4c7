using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Gives static access to the pointer data that StandaloneInputModule keeps per pointer id.
/// </summary>
public class ExtendedStandaloneInputModule : StandaloneInputModule
{
    static ExtendedStandaloneInputModule _instance;

    /// <summary>
    /// Get last known PointerEventData for given pointerId.
    /// Note, that this information could be outdated, but in simple cases we could assume that
    /// device behind this pointerId still did not move and PointerEventData is still valid.
    /// </summary>
    public static PointerEventData GetPointerEventData(int pointerId = PointerInputModule.kMouseLeftId)
    {
        PointerEventData eventData;
        // With create set to true, an id that has no entry yet gets a fresh PointerEventData
        // instead of null. If no module has run Awake, _instance is null and the call throws.
        _instance.GetPointerData(pointerId, out eventData, create: true);
        return eventData;
    }

    protected override void Awake()
    {
        base.Awake();
        // The last module to wake becomes the instance used by the static accessor.
        _instance = this;
    }
}
