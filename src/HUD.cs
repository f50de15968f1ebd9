using UnityEngine;

// This class component is a necessary one since [Object.FindObjectOfType] uses "components" in order to
//   find the component in the scene. See http://stackoverflow.com/questions/16231508/object-findobjectoftype-returns-null-but-typeof-shows-thats-type-exists
public class HUD : MonoBehaviour
{
}
