/*
 * Static show and hide entry points whose bodies are empty, so calling them has no effect.
 */
using UnityEngine;

public class IndicatorPluginBinding : MonoBehaviour
{

    public static void IndicatorShow()
    {
    }

    public static void IndicatorHide()
    {
    }
}
