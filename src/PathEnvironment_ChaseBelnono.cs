/*
 * Internal bit flags for road, grass and central-place path environments, combinable into one
 * mask.
 */
using UnityEngine;

internal enum PathEnvironment_ChaseBelnono
{
    Road = 1 << 0,
    Grass = 1 << 1,
    CentralPlace = 1 << 2,
}
