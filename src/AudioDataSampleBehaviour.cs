/*
 * Component holding an AudioSource reference that can be assigned in the editor.
 */
using UnityEngine;

internal class AudioDataSampleBehaviour : MonoBehaviour
{
    public AudioSource AudioSourceRef;
}
