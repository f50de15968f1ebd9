/*
 * Empty base type deriving from Sellaria_GameObject, which urchin variants such as
 * TCUrchinSlingshot inherit from.
 */
using UnityEngine;

public class TCUrchin : Sellaria_GameObject
{
}
