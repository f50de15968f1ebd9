/*
 * Internal bit flags for four path types, combinable into one mask.
 */
using UnityEngine;

internal enum PathEnvironment_AvoidTheParent
{
    PathType1   =   1 << 0,
    PathType2   =   1 << 1,
    PathType3   =   1 << 2,
    PathType4   =   1 << 3,
}
