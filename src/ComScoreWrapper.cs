#if UNITY_ANDROID
using UnityEngine;


public class ComScoreWrapper : MonoBehaviour
{
	void Start ()
	{
        SellariaComScorePlugin.LoadComScore();
	}
}
#endif
