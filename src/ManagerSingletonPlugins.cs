using UnityEngine;

//The Singleton used by the plugin wrappers (AmpsWrapper, SellariaIADManager). It is the ManagerSingleton itself:
//the object is created on demand and named SingletonName, which the native side uses to send its messages back.
public class ManagerSingletonPlugins<T> : ManagerSingleton<T> where T : Component
{
}
