/*
 * Empty UIWindow subclass; all behaviour comes from the inherited window.
 */
using UnityEngine;

public class MonstersUniversityMenu : UIWindow
{
}
