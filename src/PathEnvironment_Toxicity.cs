/*
 * Bit flags for small, medium and big path sizes, combinable into one mask.
 */
using UnityEngine;

public enum PathEnvironment_Toxicity
{
    SmallPath = 1 << 0,
    MediumPath = 1 << 1,
    BigPath = 1 << 2,
}
