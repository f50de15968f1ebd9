/*
 * Subclass of the librarian controller that adds nothing of its own.
 */
using UnityEngine;

public class ATPLibrarianController_AI : ATPLibrarianController
{
}
