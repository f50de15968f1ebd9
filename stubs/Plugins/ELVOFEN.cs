// Stand-in for the ELVOFEN analytics and promoter SDK (outside code): each event prints one line; a promoter ad is never shown and reports closed on a later frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ELVOFENParams
{
	internal readonly string key, value;

	public ELVOFENParams(string key, string value)
	{
		this.key = key;
		this.value = value;
	}
}

public class ELVOFENAnalytics
{
	static readonly ELVOFENAnalytics instance = new ELVOFENAnalytics();
	public static ELVOFENAnalytics Instance { get { return instance; } }

	public void LogEvent(string eventId, List<ELVOFENParams> parameters)
	{
		Console.WriteLine("[Analytics] " + eventId + string.Concat(parameters.Select(p => " " + p.key + "=" + p.value)));
	}

	public void LogSimpleEvent(string eventId)
	{
		Console.WriteLine("[Analytics] " + eventId);
	}
}

public class ELVOFENPromoterBinding : MonoBehaviour
{
	public enum AdType { Splash, Interstitial }

	static ELVOFENPromoterBinding instance;
	public static ELVOFENPromoterBinding Instance { get { return NativeSide.Manager(ref instance, "ELVOFENPromoterBinding"); } }

	public bool isWaitingELVOFEN;

	public void ShowAd(AdType type)
	{
		isWaitingELVOFEN = true;
		Console.WriteLine("[Promoter] " + type + ": no ad");
		NativeSide.Later(() => isWaitingELVOFEN = false);
	}
}
