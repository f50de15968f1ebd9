/*
 * Window that plays each listed tween forward on open and in reverse on close, and reports its
 * transition finished once no tween is still enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class CA_EndGameCutSceneLike : UIWindow
{
	public List<UITweener> _tweens = new List<UITweener>();
	
	public override bool IsTransitionFinished ()
	{
		return !_tweens.Exists ((UITweener p) =>  { return p.enabled; });
	}
	
	public override void Open ()
	{
		base.Open();
		foreach (UITweener p in _tweens) {
			p.Play (true);
			
		}
	}
	
	public override void Close ()
	{
		base.Close();     
		
		foreach (UITweener p in _tweens) {
			p.Play (false);
			
		}
	}
}
