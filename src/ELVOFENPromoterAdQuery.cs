/// <summary>
/// Asks the binding singleton to show an ad when built, and reports done once the binding stops
/// waiting.
/// </summary>
public class ELVOFENPromoterAdQuery : AdQuery
{
	public ELVOFENPromoterAdQuery(ELVOFENPromoterBinding.AdType	type)
	{
		ELVOFENPromoterBinding.Instance.ShowAd(type);
	}

	public override
	bool
	IsDone
	{
		get { return ELVOFENPromoterBinding.Instance.isWaitingELVOFEN == false; }
	}
}
